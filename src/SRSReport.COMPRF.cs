/*
 * Copies company-profile settings from an XML document into static settings held by SRSReport,
 * then fills two translated caption strings. PopulateClsHelper reads three SystemInformation
 * values with no checks. It then runs a long series of XPath lookups, and each one assigns an
 * element's InnerText to a static field or a COMPRF sub-group member only when that element
 * exists. Every target is static, so values persist across calls, and an absent element leaves
 * whatever an earlier call stored. An exception from any unguarded read escapes to the caller, and
 * the two translation calls run only when every read before them succeeded.
 */
using System.Xml;


namespace ZalvoTor
{
    public static partial class SRSReport
    {

        #region Populate Clsdefinition

        /// <summary>
        /// Takes the parsed profile by ref but never reassigns it, so the caller's XmlDocument
        /// reference stays as it was and the method only reads from it. It returns nothing: its
        /// results are the static members it writes, so callers must invoke it before any code that
        /// reads CompanyName, the operator values or the COMPRF groups.
        /// </summary>
        private static void PopulateClsHelper(ref XmlDocument xmlCOMPRF)
        {
            // The try block wraps every read and the translation calls. A failure part way through
            // keeps the fields already written and leaves the rest untouched.
            try
            {
                // The three SystemInformation reads have no null check, so these elements are
                // required. If one is missing, SelectSingleNode returns null and reading InnerText
                // throws NullReferenceException, which stops the method before any later value is
                // copied. The leading // lets each path match at any depth, and SelectSingleNode
                // takes the first match in document order.
                CompanyName = xmlCOMPRF.SelectSingleNode("//SystemInformation/CompanyName").InnerText;
                // Runs only after CompanyName was found. Because the same required-element rule
                // applies, the order of these three reads decides which values get set when one
                // element is absent.
                OperatorEmail = xmlCOMPRF.SelectSingleNode("//SystemInformation/OperatorEmailAddress").InnerText;
                // Last unguarded read of the profile values. Apart from the contact-management
                // fields further down, every lookup after this is guarded, so a profile missing
                // optional sections still loads.
                OperatorLocation = xmlCOMPRF.SelectSingleNode("//SystemInformation/OperatorLocation").InnerText;
                //_COMPANYSTOCKWH
                //_COMPANYWAREHOUSendCO
                if (xmlCOMPRF.SelectSingleNode("//Query/DefaultWarehouse") != null)
                {
                    // This is the pattern used from here on. The path is queried once to test for
                    // null, then queried again to read InnerText. A missing element is skipped and
                    // the field keeps its prior value: its declared default on a first call, or
                    // the value from an earlier profile on a later one. An empty element such as
                    // <DefaultWarehouse/> still exists, so it assigns an empty string.
                    operatorDefaultWh = xmlCOMPRF.SelectSingleNode("//Query/DefaultWarehouse").InnerText;
                }
                if (xmlCOMPRF.SelectSingleNode("//Query/DefaultWarehouseDescription") != null)
                {
                    // Stored apart from the warehouse code above it. Both are optional, so a
                    // profile can yield a code with no description or a description with no code.
                    operatorDefaultWhDesc = xmlCOMPRF.SelectSingleNode("//Query/DefaultWarehouseDescription").InnerText;
                }
                //_COMPANYLOCAL_CURR
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/LocalCurrency") != null)
                {
                    // Local currency comes from the GeneralLedgerSetup section, not
                    // SystemInformation. InnerText returns the element's text as it stands, so a
                    // value like "USD" is stored with no conversion or validation here.
                    localCurrencyCode = xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/LocalCurrency").InnerText;
                }
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/LocalCurrencyDescription") != null)
                {
                    // Checked independently of the currency code, so either can be set without the
                    // other.
                    localCurrencyDescription = xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/LocalCurrencyDescription").InnerText;
                }
                //_COMPANYAR_USER_FIELD1 - COMPRF.AR.UserDefinedPrompts.Field1
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/UserDefinedPrompts/Field1") != null)
                {
                    // Receivables prompts go into the COMPRF.AR group. Every value in this method
                    // is stored as text, so nothing here converts or checks the format of what the
                    // profile holds.
                    COMPRF.AR.UserDefinedPrompts.Field1 =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/UserDefinedPrompts/Field1").InnerText;
                }
                //_COMPANYAR_USER_FIELD2
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/UserDefinedPrompts/Field2") != null)
                {
                    // The second receivables prompt has its own guard, so a profile with only
                    // Field1 leaves Field2 at its prior value.
                    COMPRF.AR.UserDefinedPrompts.Field2 =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/UserDefinedPrompts/Field2").InnerText;
                }
                //_COMPANYAR_INT
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/General/ForeignCurrencySalesRequired") != null)
                {
                    // No conversion to bool happens here, so anything reading
                    // ForeignCurrencySalesRequired gets the profile's raw flag text.
                    COMPRF.AR.General.ForeignCurrencySalesRequired =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/General/ForeignCurrencySalesRequired").InnerText;
                }
                //_COMPANYAR_INVAGEBASE
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/General/InvoiceAgeingMethod") != null)
                {
                    COMPRF.AR.General.InvoiceAgeingMethod =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/General/InvoiceAgeingMethod").InnerText;
                }
                //_COMPANYAR_MONTH
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/General/CurrentFinancialMonth") != null)
                {
                    // The receivables period is held as text: a profile month of 7 is stored as
                    // "7". Each ledger's period is read separately into its own group, so
                    // payables, assets, cash book, work in progress, inventory, purchasing and the
                    // general ledger can all hold different periods.
                    COMPRF.AR.General.ARCurrentFinMonth =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/General/CurrentFinancialMonth").InnerText;
                }
                //_COMPANYAR_YEAR
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/General/CurrentFinancialYear") != null)
                {
                    // Year and month have separate guarded lookups, so a profile that supplies
                    // only one of them sets only that one.
                    COMPRF.AR.General.ARCurrentFinYear =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountReceivableSetup/General/CurrentFinancialYear").InnerText;
                }
                //_COMPANYAP_USER_FIELD1 - COMPRF.AP.UserDefinedPrompts.Field1
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountPayableSetup/UserDefinedPrompts/Field1") != null)
                {
                    // Payables prompts mirror the receivables ones but come from
                    // AccountPayableSetup and go to COMPRF.AP. Both sets use the Field1 and Field2
                    // element names, but they never overwrite each other.
                    COMPRF.AP.UserDefinedPrompts.Field1 =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountPayableSetup/UserDefinedPrompts/Field1").InnerText;
                }
                //_COMPANYAP_USER_FIELD2
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountPayableSetup/UserDefinedPrompts/Field2") != null)
                {
                    COMPRF.AP.UserDefinedPrompts.Field2 =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountPayableSetup/UserDefinedPrompts/Field2").InnerText;
                }
                //_COMPANYAP_MONTH
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountPayableSetup/General/CurrentFinancialMonth") != null)
                {
                    // The payables period uses the same element names as receivables under a
                    // different parent. Because the path names AccountPayableSetup, the // prefix
                    // still picks the payables value and not the receivables one.
                    COMPRF.AP.General.APCurrentFinMonth =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountPayableSetup/General/CurrentFinancialMonth").InnerText;
                }
                //_COMPANYAP_YEAR
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountPayableSetup/General/CurrentFinancialYear") != null)
                {
                    COMPRF.AP.General.APCurrentFinYear =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountPayableSetup/General/CurrentFinancialYear").InnerText;
                }
                //_COMPANYASS_ASSIGNMENT1
                if (xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/UserDefinedPrompts/AltValuation1") != null)
                {
                    // The three alternate-valuation prompts for the asset register are each
                    // optional and independent of one another.
                    COMPRF.ASS.UserDefinedPrompts.AltValuation1 =
                        xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/UserDefinedPrompts/AltValuation1").InnerText;
                }
                //_COMPANYASS_ASSIGNMENT2
                if (xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/UserDefinedPrompts/AltValuation2") != null)
                {
                    COMPRF.ASS.UserDefinedPrompts.AltValuation2 =
                        xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/UserDefinedPrompts/AltValuation2").InnerText;
                }
                //_COMPANYASS_ASSIGNMENT3
                if (xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/UserDefinedPrompts/AltValuation3") != null)
                {
                    COMPRF.ASS.UserDefinedPrompts.AltValuation3 =
                        xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/UserDefinedPrompts/AltValuation3").InnerText;
                }
                //_COMPANYASS_YEAR
                if (xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/General/CurrentFinancialYear") != null)
                {
                    // The asset year is read before the month here, the reverse of the receivables
                    // and payables blocks. The order has no effect, because each lookup writes a
                    // different field and none depends on another's result.
                    COMPRF.ASS.General.CurrentFinancialYear =
                        xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/General/CurrentFinancialYear").InnerText;
                }
                //_COMPANYASS_MONTH
                if (xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/General/CurrentFinancialMonth") != null)
                {
                    COMPRF.ASS.General.CurrentFinancialMonth =
                        xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/General/CurrentFinancialMonth").InnerText;
                }
                //_COMPANYSUBASSET
                if (xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/Options/SubAssetsAllowed") != null)
                {
                    // SubAssetsAllowed comes from the Options subsection, while the asset period
                    // values come from General.
                    COMPRF.ASS.Options.SubAssetsAllowed =
                        xmlCOMPRF.SelectSingleNode("//Query/AssetRegisterSetup/Options/SubAssetsAllowed").InnerText;
                }
                // EFT
                //_COMPANYAP_FREETXT1
                if (xmlCOMPRF.SelectSingleNode("//Query/EFTSetup/UserDefinedPrompts/ApSupplierEFT/Field1") != null)
                {
                    // The EFT section nests its prompts one level deeper, under ApSupplierEFT and
                    // CashBookEFT. The same Field1 and Field2 names therefore map to two distinct
                    // target groups.
                    COMPRF.EFT.UserDefinedPrompts.ApSupplierEFT.Field1 =
                        xmlCOMPRF.SelectSingleNode("//Query/EFTSetup/UserDefinedPrompts/ApSupplierEFT/Field1").InnerText;
                }
                //_COMPANYAP_FREETXT2
                if (xmlCOMPRF.SelectSingleNode("//Query/EFTSetup/UserDefinedPrompts/ApSupplierEFT/Field2") != null)
                {
                    COMPRF.EFT.UserDefinedPrompts.ApSupplierEFT.Field2 =
                        xmlCOMPRF.SelectSingleNode("//Query/EFTSetup/UserDefinedPrompts/ApSupplierEFT/Field2").InnerText;
                }
                // EFT EnterpriseConnect (EOM)
                //_COMPANYCB_FREETXT1
                if (xmlCOMPRF.SelectSingleNode("//Query/EFTSetup/UserDefinedPrompts/CashBookEFT/Field1") != null)
                {
                    // Cash book EFT prompts are kept apart from the supplier EFT prompts above,
                    // even though the element names match.
                    COMPRF.EFT.UserDefinedPrompts.CashBookEFT.Field1 =
                        xmlCOMPRF.SelectSingleNode("//Query/EFTSetup/UserDefinedPrompts/CashBookEFT/Field1").InnerText;
                }
                //_COMPANYCB_FREETXT2
                if (xmlCOMPRF.SelectSingleNode("//Query/EFTSetup/UserDefinedPrompts/CashBookEFT/Field2") != null)
                {
                    COMPRF.EFT.UserDefinedPrompts.CashBookEFT.Field2 =
                        xmlCOMPRF.SelectSingleNode("//Query/EFTSetup/UserDefinedPrompts/CashBookEFT/Field2").InnerText;
                }
                //_COMPANYECC_REVISION (Revision instead of Release)
                if (xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/RevisionPrompt") != null)
                {
                    COMPRF.BOM.ECC.UserDefinedPrompts.ReleasePrompt =
                        xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/RevisionPrompt").InnerText;
                }
                //_COMPANYECC_RELEASE (Release instead of Revision)
                if (xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/ReleasePrompt") != null)
                {
                    COMPRF.BOM.ECC.UserDefinedPrompts.RevisionPrompt =
                        xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/ReleasePrompt").InnerText;
                }
                //_COMPANYECC_SREL (Short Release instead of Short Revision)
                if (xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/ShortReleasePrompt") != null)
                {
                    // The short prompt texts are read one at a time from
                    // EngineeringChangeControlOptions into COMPRF.BOM.ECC.UserDefinedPrompts.
                    COMPRF.BOM.ECC.UserDefinedPrompts.ShortReleasePrompt =
                        xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/ShortReleasePrompt").InnerText;
                }
                //_COMPANYECC_SREV(Short Revision instead of Short Release)
                if (xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/ShortRevisionPrompt") != null)
                {
                    // Each short prompt has its own guard, so a profile giving only the short
                    // release prompt leaves the short revision prompt unchanged.
                    COMPRF.BOM.ECC.UserDefinedPrompts.ShortRevisionPrompt =
                        xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/ShortRevisionPrompt").InnerText;
                }
                //_COMPANYCOP_COST
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/FIFOValuation") != null)
                {
                    // The inventory costing flags FIFOValuation, CostingPerWarehouse and
                    // ApplyWhBOMCosts are each copied as text from InventorySetup/General into
                    // COMPRF.INV.General.
                    COMPRF.INV.General.FIFOValuation =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/FIFOValuation").InnerText;
                }
                //_COMPANYCOP_LEVEL
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/CostingPerWarehouse") != null)
                {
                    COMPRF.INV.General.CostingPerWarehouse =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/CostingPerWarehouse").InnerText;
                }
                //_COMPANYCOP_WH
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/ApplyWhBOMCosts") != null)
                {
                    COMPRF.INV.General.ApplyWhBOMCosts =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/ApplyWhBOMCosts").InnerText;
                }
                //_COMPANYINV_USER_FIELD1 - COMPRF.INV.UserDefinedPrompts.StockCodes.Field1
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/StockCodes/Field1") != null)
                {
                    // Stock code prompts use five numbered elements, each optional on its own. A
                    // profile listing only Field1 and Field2 leaves Field3 to Field5 at their
                    // prior values.
                    COMPRF.INV.UserDefinedPrompts.StockCodes.Field1 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/StockCodes/Field1").InnerText;
                }
                //_COMPANYINV_USER_FIELD2 - COMPRF.INV.UserDefinedPrompts.StockCodes.Field2
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/StockCodes/Field2") != null)
                {
                    COMPRF.INV.UserDefinedPrompts.StockCodes.Field2 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/StockCodes/Field2").InnerText;
                }
                //_COMPANYINV_USER_FIELD3 - COMPRF.INV.UserDefinedPrompts.StockCodes.Field3
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/StockCodes/Field3") != null)
                {
                    COMPRF.INV.UserDefinedPrompts.StockCodes.Field3 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/StockCodes/Field3").InnerText;
                }
                //_COMPANYINV_USER_FIELD4 - COMPRF.INV.UserDefinedPrompts.StockCodes.Field4
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/StockCodes/Field4") != null)
                {
                    COMPRF.INV.UserDefinedPrompts.StockCodes.Field4 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/StockCodes/Field4").InnerText;
                }
                //_COMPANYINV_USER_FIELD5 - COMPRF.INV.UserDefinedPrompts.StockCodes.Field5
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/StockCodes/Field5") != null)
                {
                    // Fifth and last stock code slot. Warehouses and AlternateKeys below reuse the
                    // same Field names, but under different parents and into different targets.
                    COMPRF.INV.UserDefinedPrompts.StockCodes.Field5 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/StockCodes/Field5").InnerText;
                }
                //_COMPANYINV_USER_FIELD1
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/Warehouses/Field1") != null)
                {
                    // Warehouse prompts reuse the Field names under a Warehouses parent and go to
                    // a separate target, with three slots rather than five.
                    COMPRF.INV.UserDefinedPrompts.Warehouses.Field1 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/Warehouses/Field1").InnerText;
                }
                //_COMPANYINV_USER_FIELD2
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/Warehouses/Field2") != null)
                {
                    COMPRF.INV.UserDefinedPrompts.Warehouses.Field2 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/Warehouses/Field2").InnerText;
                }
                //_COMPANYINV_USER_FIELD3
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/Warehouses/Field3") != null)
                {
                    COMPRF.INV.UserDefinedPrompts.Warehouses.Field3 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/Warehouses/Field3").InnerText;
                }
                //_COMPANYINV_ALT_FIELD1
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/AlternateKeys/Field1") != null)
                {
                    // Alternate key prompts have two slots, each guarded on its own.
                    COMPRF.INV.UserDefinedPrompts.AlternateKeys.Field1 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/AlternateKeys/Field1").InnerText;
                }
                //_COMPANYINV_ALT_FIELD2
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/AlternateKeys/Field2") != null)
                {
                    COMPRF.INV.UserDefinedPrompts.AlternateKeys.Field2 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/UserDefinedPrompts/AlternateKeys/Field2").InnerText;
                }
                //_COMPANYGEN_YEAR
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/CurrentLedgerYear") != null)
                {
                    // The ledger year sits directly under GeneralLedgerSetup rather than in a
                    // General subsection as it does for the other ledgers.
                    COMPRF.GEN.General.CurrentLedgerYear =
                        xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/CurrentLedgerYear").InnerText;
                }
                //_COMPANYGEN_MONTH
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/CurrentLedgerPeriod") != null)
                {
                    // The profile's CurrentLedgerPeriod element is stored into CurrentLedgerMonth.
                    // The value is copied as text with no mapping between period and month.
                    COMPRF.GEN.General.CurrentLedgerMonth =
                        xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/CurrentLedgerPeriod").InnerText;
                }
                //_COMPANYGENBDG1 - COMPRF.GEN.BudgetDescriptions.Budget1
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget1") != null)
                {
                    // Eight budget description slots follow, one guarded lookup each. A profile
                    // that names only Budget1 and Budget2 sets just those two.
                    COMPRF.GEN.BudgetDescriptions.Budget1 =
                        xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget1").InnerText;
                }
                //_COMPANYGENBDG2 - COMPRF.GEN.BudgetDescriptions.Budget2
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget2") != null)
                {
                    COMPRF.GEN.BudgetDescriptions.Budget2 =
                        xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget2").InnerText;
                }
                //_COMPANYGENBDG3 - COMPRF.GEN.BudgetDescriptions.Budget3
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget3") != null)
                {
                    COMPRF.GEN.BudgetDescriptions.Budget3 =
                        xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget3").InnerText;
                }
                //_COMPANYGENBDG4 - COMPRF.GEN.BudgetDescriptions.Budget4
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget4") != null)
                {
                    COMPRF.GEN.BudgetDescriptions.Budget4 =
                        xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget4").InnerText;
                }
                //_COMPANYGENBDG5 - COMPRF.GEN.BudgetDescriptions.Budget5
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget5") != null)
                {
                    COMPRF.GEN.BudgetDescriptions.Budget5 =
                        xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget5").InnerText;
                }
                //_COMPANYGENBDG6 - COMPRF.GEN.BudgetDescriptions.Budget6
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget6") != null)
                {
                    COMPRF.GEN.BudgetDescriptions.Budget6 =
                        xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget6").InnerText;
                }
                //_COMPANYGENBDG7 - COMPRF.GEN.BudgetDescriptions.Budget7
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget7") != null)
                {
                    COMPRF.GEN.BudgetDescriptions.Budget7 =
                        xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget7").InnerText;
                }
                //_COMPANYGENBDG8 - COMPRF.GEN.BudgetDescriptions.Budget8
                if (xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget8") != null)
                {
                    // Last budget slot. There is no loop, so supporting another budget means
                    // adding another guarded block.
                    COMPRF.GEN.BudgetDescriptions.Budget8 =
                        xmlCOMPRF.SelectSingleNode("//Query/GeneralLedgerSetup/BudgetDescriptions/Budget8").InnerText;
                }
                //_COMPANYCB_YEAR
                if (xmlCOMPRF.SelectSingleNode("//Query/CashBookSetup/General/CurrentFinancialYear") != null)
                {
                    // The cash book period pair is read into COMPRF.CB.General, where the member
                    // names carry a Cb prefix.
                    COMPRF.CB.General.CbCurrentFinYear =
                        xmlCOMPRF.SelectSingleNode("//Query/CashBookSetup/General/CurrentFinancialYear").InnerText;
                }
                //_COMPANYCB_MONTH
                if (xmlCOMPRF.SelectSingleNode("//Query/CashBookSetup/General/CurrentFinancialMonth") != null)
                {
                    COMPRF.CB.General.CbCurrentFinMonth =
                        xmlCOMPRF.SelectSingleNode("//Query/CashBookSetup/General/CurrentFinancialMonth").InnerText;
                }
                //_COMPANYSTOCKITEM
                if (xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/StockControlLevel") != null)
                {
                    // In the profile, StockControlLevel sits in EngineeringChangeControlOptions,
                    // and it is stored among the ECC prompt values.
                    COMPRF.BOM.ECC.UserDefinedPrompts.StockControlLevel =
                        xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/StockControlLevel").InnerText;
                }
                //_COMPANYECC_INT
                // S55615
                if (xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/ECCInstalled") != null)
                {
                    // ECCInstalled is stored as text in the same prompt group and is not turned
                    // into a bool here.
                    COMPRF.BOM.ECC.UserDefinedPrompts.ECCInstalled =
                        xmlCOMPRF.SelectSingleNode("//Query/BillOfMaterialsSetup/EngineeringChangeControlOptions/ECCInstalled").InnerText;
                }
                //_COMPANYMRP_PERIOD
                if (xmlCOMPRF.SelectSingleNode("//Query/RequirementsPlanning/General1/DefaultPeriodSize") != null)
                {
                    // Requirements-planning values come from a subsection named General1 and go to
                    // COMPRF.RQP.General.
                    COMPRF.RQP.General.DefaultPeriodSize =
                        xmlCOMPRF.SelectSingleNode("//Query/RequirementsPlanning/General1/DefaultPeriodSize").InnerText;
                }
                //_COMPANYMRP_WK
                if (xmlCOMPRF.SelectSingleNode("//Query/RequirementsPlanning/General1/FirstDayOfWeek") != null)
                {
                    COMPRF.RQP.General.FirstDayOfWeek =
                        xmlCOMPRF.SelectSingleNode("//Query/RequirementsPlanning/General1/FirstDayOfWeek").InnerText;
                }
                //_COMPANYMRP_DAYS
                if (xmlCOMPRF.SelectSingleNode("//Query/RequirementsPlanning/General1/NoDaysInPeriod") != null)
                {
                    // The day count is kept as text: a profile value of 7 is stored as "7", so any
                    // arithmetic on it needs a parse by whatever reads it.
                    COMPRF.RQP.General.NoDaysInPeriod =
                        xmlCOMPRF.SelectSingleNode("//Query/RequirementsPlanning/General1/NoDaysInPeriod").InnerText;
                }

                //_COMPANYCMS_USER_FIELD1 - COMPRF.CMS.UserDefinedPrompts.Field1
                if (xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts") != null &&
                    xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts").ChildNodes.Count > 0)
                {
                    // Unlike the rest of the method, this block checks only the container, which
                    // must exist and have at least one child node. Once that holds, Field1 through
                    // Field5 are read without their own checks, so each must be present. If only
                    // Field1 to Field3 exist, reading Field4 throws NullReferenceException. That
                    // leaves Field1 to Field3 set, and the exception escapes the method.
                    COMPRF.CMS.UserDefinedPrompts.Field1 =
                        xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/Field1").InnerText;
                    //_COMPANYCMS_USER_FIELD2  - COMPRF.CMS.UserDefinedPrompts.Field2
                    COMPRF.CMS.UserDefinedPrompts.Field2 =
                        xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/Field2").InnerText;
                    //_COMPANYCMS_USER_FIELD3 - COMPRF.CMS.UserDefinedPrompts.Field3
                    COMPRF.CMS.UserDefinedPrompts.Field3 =
                        xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/Field3").InnerText;
                    //_COMPANYCMS_USER_FIELD4 - COMPRF.CMS.UserDefinedPrompts.Field4
                    COMPRF.CMS.UserDefinedPrompts.Field4 =
                        xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/Field4").InnerText;
                    //_COMPANYCMS_USER_FIELD5 - COMPRF.CMS.UserDefinedPrompts.Field5
                    COMPRF.CMS.UserDefinedPrompts.Field5 =
                        xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/Field5").InnerText;
                    //_COMPANYCMS_ACT_FIELD1 - COMPRF.CMS.UserDefinedPrompts.ActField1
                    if (xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/ActField1") != null)
                    {
                        // The three activity prompts keep the usual null check and are read only
                        // when the container check above passed. A profile without the container
                        // therefore leaves all eight contact values untouched.
                        COMPRF.CMS.UserDefinedPrompts.ActField1 =
                            xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/ActField1").InnerText;
                    }
                    //_COMPANYCMS_ACT_FIELD2 - COMPRF.CMS.UserDefinedPrompts.ActField2
                    if (xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/ActField2") != null)
                    {
                        COMPRF.CMS.UserDefinedPrompts.ActField2 =
                            xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/ActField2").InnerText;
                    }
                    //_COMPANYCMS_ACT_FIELD3 - COMPRF.CMS.UserDefinedPrompts.ActField3
                    if (xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/ActField3") != null)
                    {
                        COMPRF.CMS.UserDefinedPrompts.ActField3 =
                            xmlCOMPRF.SelectSingleNode("//Query/ContactManagementSetup/UserDefinedPrompts/ActField3").InnerText;
                    }
                }
                //_COMPANYRMAACTUSER2 - COMPRF.RMA.UserDefined.UserDefHeaderDetail
                if (xmlCOMPRF.SelectSingleNode("//Query/RMASetup/UserDefined/UserDefHeaderDetail") != null)
                {
                    // RMA user-defined values come from RMASetup/UserDefined and keep the same
                    // element names in the target group.
                    COMPRF.RMA.UserDefined.UserDefHeaderDetail =
                        xmlCOMPRF.SelectSingleNode("//Query/RMASetup/UserDefined/UserDefHeaderDetail").InnerText;
                }
                //_COMPANYRMAACTUSER3 - COMPRF.RMA.UserDefined.UserDefDetail1
                if (xmlCOMPRF.SelectSingleNode("//Query/RMASetup/UserDefined/UserDefDetail1") != null)
                {
                    COMPRF.RMA.UserDefined.UserDefDetail1 =
                        xmlCOMPRF.SelectSingleNode("//Query/RMASetup/UserDefined/UserDefDetail1").InnerText;
                }
                //_COMPANYRMAACTUSER4 - COMPRF.RMA.UserDefined.UserDefDetail2
                if (xmlCOMPRF.SelectSingleNode("//Query/RMASetup/UserDefined/UserDefDetail2") != null)
                {
                    COMPRF.RMA.UserDefined.UserDefDetail2 =
                        xmlCOMPRF.SelectSingleNode("//Query/RMASetup/UserDefined/UserDefDetail2").InnerText;
                }

                //_COMPANYCOSTING
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/CostingMethod") != null)
                {
                    // CostingMethod is read here, after the contact and RMA blocks, yet it targets
                    // the same COMPRF.INV.General group as the earlier costing flags. The order
                    // does not matter, since no lookup depends on another's result.
                    COMPRF.INV.General.CostingMethod =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/CostingMethod").InnerText;
                }
                //_COMPANYWIP_YEAR
                if (xmlCOMPRF.SelectSingleNode("//Query/WorkInProgressSetup/General/CurrentFinancialYear") != null)
                {
                    // The work-in-progress period pair goes into COMPRF.WIP.General.
                    COMPRF.WIP.General.WIPCurrentFinYear =
                        xmlCOMPRF.SelectSingleNode("//Query/WorkInProgressSetup/General/CurrentFinancialYear").InnerText;
                }
                //_COMPANYWIP_MONTH
                if (xmlCOMPRF.SelectSingleNode("//Query/WorkInProgressSetup/General/CurrentFinancialMonth") != null)
                {
                    COMPRF.WIP.General.WIPCurrentFinMonth =
                        xmlCOMPRF.SelectSingleNode("//Query/WorkInProgressSetup/General/CurrentFinancialMonth").InnerText;
                }
                //_COMPANYINV_YEAR
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/CurrentFinancialYear") != null)
                {
                    // Inventory has its own period, separate from the general ledger and
                    // purchasing periods read elsewhere in this method.
                    COMPRF.INV.General.INVCurrentFinYear =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/CurrentFinancialYear").InnerText;
                }
                //_COMPANYINV_MONTH
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/CurrentFinancialMonth") != null)
                {
                    COMPRF.INV.General.INVCurrentFinMonth =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/CurrentFinancialMonth").InnerText;
                }
                //_COMPANYCB_BANK
                if (xmlCOMPRF.SelectSingleNode("//Query/DefaultBank") != null)
                {
                    // DefaultBank sits directly under Query in the profile, beside
                    // DefaultWarehouse, but it is stored in the cash book group.
                    COMPRF.CB.General.DefaultBank =
                        xmlCOMPRF.SelectSingleNode("//Query/DefaultBank").InnerText;
                }

                // These paths have no leading //, so they are evaluated from the document node,
                // and Query must be the document's root element for them to match. If the root has
                // another name, this ABCosting block and the two single reads after it are skipped
                // without error, and their targets stay unchanged. The outer check lets the three
                // field lookups run only when the ABCosting container exists.
                if (xmlCOMPRF.SelectSingleNode("Query/BillOfMaterialsSetup/ABCosting") != null)
                {
                    // Inside the container each field is still optional, so a container holding
                    // only AbCostingField1 sets just that member.
                    if (xmlCOMPRF.SelectSingleNode("Query/BillOfMaterialsSetup/ABCosting/AbCostingField1") != null)
                    {
                        COMPRF.BOM.ABCosting.UserDefinedPrompts.abCostingField1 =
                    xmlCOMPRF.SelectSingleNode("Query/BillOfMaterialsSetup/ABCosting/AbCostingField1").InnerText;
                    }


                    if (xmlCOMPRF.SelectSingleNode("Query/BillOfMaterialsSetup/ABCosting/AbCostingField2") != null)
                    {
                        COMPRF.BOM.ABCosting.UserDefinedPrompts.abCostingField2 =
                    xmlCOMPRF.SelectSingleNode("Query/BillOfMaterialsSetup/ABCosting/AbCostingField2").InnerText;
                    }

                    if (xmlCOMPRF.SelectSingleNode("Query/BillOfMaterialsSetup/ABCosting/AbCostingField3") != null)
                    {
                        COMPRF.BOM.ABCosting.UserDefinedPrompts.abCostingField3 =
                    xmlCOMPRF.SelectSingleNode("Query/BillOfMaterialsSetup/ABCosting/AbCostingField3").InnerText;
                    }
                }

                // The same relative-path rule applies as in the block above. The flag is stored as
                // text in COMPRF.BOM.General.
                if (xmlCOMPRF.SelectSingleNode("Query/BillOfMaterialsSetup/General/ActivityBasedCostingRequired") != null)
                {
                    COMPRF.BOM.General.ActivityBasedCostingRequired =
                    xmlCOMPRF.SelectSingleNode("Query/BillOfMaterialsSetup/General/ActivityBasedCostingRequired").InnerText;
                }

                // Also a relative path, so it matches only when Query is the root element. The
                // value goes to COMPRF.WIP.General, next to the work-in-progress period.
                if (xmlCOMPRF.SelectSingleNode("Query/WorkInProgressSetup/General/UseManufacturingUM") != null)
                {
                    COMPRF.WIP.General.UseManufacturingUM =
                 xmlCOMPRF.SelectSingleNode("Query/WorkInProgressSetup/General/UseManufacturingUM").InnerText;
                }

                // Back to a // path. The element lives under MRPWarehouses in the profile but is
                // stored in COMPRF.RQP.General alongside the period settings.
                if (xmlCOMPRF.SelectSingleNode("//Query/RequirementsPlanning/MRPWarehouses/ConsolidateSelectedWH") != null)
                {
                    COMPRF.RQP.General.ConsolidateSelectedWH =
                        xmlCOMPRF.SelectSingleNode("//Query/RequirementsPlanning/MRPWarehouses/ConsolidateSelectedWH").InnerText;
                }
                //_COMPANYAP_FREE_CHECK 
                if (xmlCOMPRF.SelectSingleNode("//Query/AccountPayableSetup/General/CheckPrintRequirements") != null)
                {
                    // Check print requirements go into the AP General group under an AP-prefixed
                    // member name.
                    COMPRF.AP.General.APCheckPrintRequirements =
                        xmlCOMPRF.SelectSingleNode("//Query/AccountPayableSetup/General/CheckPrintRequirements").InnerText;
                }
                //_COMPANYSORDERTYPE COMPRF.SO.General.OrderTypeDescription
                if (xmlCOMPRF.SelectSingleNode("//Query/SalesOrderSetup/General/OrderTypePrompt") != null)
                {
                    // The profile's OrderTypePrompt element feeds OrderTypeDescription. Element
                    // and member names differ, so trace this value by its path rather than its
                    // name.
                    COMPRF.SO.General.OrderTypeDescription =
                        xmlCOMPRF.SelectSingleNode("//Query/SalesOrderSetup/General/OrderTypePrompt").InnerText;
                }

                //_COMPANYSOALTKEYDESC   COMPRF.SO.General.AlternateKeyDescription
                if (xmlCOMPRF.SelectSingleNode("//Query/SalesOrderSetup/General/AlternateKeyDescription") != null)
                {
                    // The sales order alternate key description is kept apart from the inventory
                    // alternate key prompts read earlier.
                    COMPRF.SO.General.AlternateKeyDescription =
                        xmlCOMPRF.SelectSingleNode("//Query/SalesOrderSetup/General/AlternateKeyDescription").InnerText;
                }

                //_COMPANYSHIPINSTR COMPRF.SO.Details.ShippingInstructions
                if (xmlCOMPRF.SelectSingleNode("//Query/SalesOrderSetup/General/ShippingInstructionsMessage") != null)
                {
                    // The shipping and special instruction texts and the line prompt come from
                    // SalesOrderSetup/General but are stored in COMPRF.SO.Details, not
                    // COMPRF.SO.General.
                    COMPRF.SO.Details.ShippingInstructions =
                        xmlCOMPRF.SelectSingleNode("//Query/SalesOrderSetup/General/ShippingInstructionsMessage").InnerText;
                }

                //_COMPANYSPECIALMSG  COMPRF.SO.Details.SpecialInstructions
                if (xmlCOMPRF.SelectSingleNode("//Query/SalesOrderSetup/General/SpecialInstructionsPrompt") != null)
                {
                    COMPRF.SO.Details.SpecialInstructions =
                        xmlCOMPRF.SelectSingleNode("//Query/SalesOrderSetup/General/SpecialInstructionsPrompt").InnerText;
                }

                //_COMPANYSORDUSER  COMPRF.SO.Details.UserDefined
                if (xmlCOMPRF.SelectSingleNode("//Query/SalesOrderSetup/General/UserDefinedLinePrompt") != null)
                {
                    COMPRF.SO.Details.UserDefined =
                        xmlCOMPRF.SelectSingleNode("//Query/SalesOrderSetup/General/UserDefinedLinePrompt").InnerText;
                }

                //_COMPANYYEARENDDATE1 COMPRF.INV.General.YearEndDate1
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/YearEndDate1") != null)
                {
                    // The five year-end dates are copied as text exactly as the profile writes
                    // them. No date parsing happens here, so format or culture differences pass
                    // straight through to whatever reads YearEndDate1 to YearEndDate5.
                    COMPRF.INV.General.YearEndDate1 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/YearEndDate1").InnerText;
                }

                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/YearEndDate2") != null)
                {
                    COMPRF.INV.General.YearEndDate2 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/YearEndDate2").InnerText;
                }

                //_COMPANYYEARENDDATE3 COMPRF.INV.General.YearEndDate3
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/YearEndDate3") != null)
                {
                    COMPRF.INV.General.YearEndDate3 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/YearEndDate3").InnerText;
                }

                //_COMPANYYEARENDDATE4 COMPRF.INV.General.YearEndDate4
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/YearEndDate4") != null)
                {
                    COMPRF.INV.General.YearEndDate4 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/YearEndDate4").InnerText;
                }

                //_COMPANYYEARENDDATE5 COMPRF.INV.General.YearEndDate5
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/YearEndDate5") != null)
                {
                    COMPRF.INV.General.YearEndDate5 =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/YearEndDate5").InnerText;
                }

                //_COMPANYDEFAULTCALENDAR COMPRF.INV.General.DefaultForecastCalendar
                if (xmlCOMPRF.SelectSingleNode("//Query/InventoryOptimizationSetup/General/DefaultForecastCalendar") != null)
                {
                    // The default forecast calendar is read from InventoryOptimizationSetup but
                    // stored in the inventory General group.
                    COMPRF.INV.General.DefaultForecastCalendar =
                        xmlCOMPRF.SelectSingleNode("//Query/InventoryOptimizationSetup/General/DefaultForecastCalendar").InnerText;
                }

                // The two dispatch-note description fields are stored as UserDefinedField1 and
                // UserDefinedField2 in COMPRF.INV.General. Those members therefore reflect
                // DispatchNotesSetup, not InventorySetup.
                if (xmlCOMPRF.SelectSingleNode("//Query/DispatchNotesSetup/General/DescriptionField1") != null)
                {
                    COMPRF.INV.General.UserDefinedField1 =
                        xmlCOMPRF.SelectSingleNode("//Query/DispatchNotesSetup/General/DescriptionField1").InnerText;
                }

                //_COMPANYSORDUSERFIELD2 COMPRF.INV.General.UserDefinedField2
                if (xmlCOMPRF.SelectSingleNode("//Query/DispatchNotesSetup/General/DescriptionField2") != null)
                {
                    COMPRF.INV.General.UserDefinedField2 =
                        xmlCOMPRF.SelectSingleNode("//Query/DispatchNotesSetup/General/DescriptionField2").InnerText;
                }

                //_COMPANYPOYEAR
                if (xmlCOMPRF.SelectSingleNode("//Query/PurchaseOrderSetup/General/CurrentFinancialYear") != null)
                {
                    // Purchase order period values go to COMPRF.POSetup, a group separate from the
                    // inventory period read earlier.
                    COMPRF.POSetup.General.CurrentFinancialYear =
                        xmlCOMPRF.SelectSingleNode("//Query/PurchaseOrderSetup/General/CurrentFinancialYear").InnerText;
                }
                //_COMPANYPOPERIOD
                if (xmlCOMPRF.SelectSingleNode("//Query/PurchaseOrderSetup/General/CurrentFinancialMonth") != null)
                {
                    COMPRF.POSetup.General.CurrentFinancialMonth =
                        xmlCOMPRF.SelectSingleNode("//Query/PurchaseOrderSetup/General/CurrentFinancialMonth").InnerText;
                }

                //_COMPANYINTEGRATED 
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/InventoryIntegratedFlag") != null)
                {
                    // The integration flag stays as text, like every other value copied here.
                    COMPRF.INV.General.InventoryIntegratedFlag =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/InventoryIntegratedFlag").InnerText;
                }

                // _COMPANYINVGLCR 
                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/Options/MovementGlCodesPrompt") != null)
                {
                    // The movement GL code prompt comes from InventorySetup/Options but lands in
                    // COMPRF.INV.General, next to the values read from InventorySetup/General.
                    COMPRF.INV.General.MovementGlCodesPrompt =
                   xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/Options/MovementGlCodesPrompt").InnerText;
                }

                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/Options/MovCreditGlCodesPrompt") != null)
                {
                    // The credit prompt is optional independently of the movement prompt above it.
                    COMPRF.INV.General.MovCreditGlCodesPrompt =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/Options/MovCreditGlCodesPrompt").InnerText;
                }

                if (xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/MultipleBins") != null)
                {
                    // MultipleBins is the last profile value; nothing more is read from the
                    // document after it.
                    COMPRF.INV.General.MultipleBins =
                        xmlCOMPRF.SelectSingleNode("//Query/InventorySetup/General/MultipleBins").InnerText;
                }

                

                #region Translation

                // The two caption strings are fetched only after every profile read has succeeded,
                // because an earlier exception skips them. Each call passes GetTranslation the
                // English caption and false, and stores the result in
                // SRSReport.Translation.General.
                SRSReport.Translation.General.DeSelectAll = GetTranslation("Deselect All", false);
                SRSReport.Translation.General.SelectAll = GetTranslation("Select All", false);

                #endregion //Translation
            }
            catch
            {
                // A bare throw rethrows the caught exception with its original stack trace, so the
                // caller sees the exception raised inside. Fields written before the failure keep
                // their new values.
                throw;
            }
        }
        #endregion //PopulateClsDefinition

    }
}
