/*
 * Holds the shared static state of the SRSReport class: private references to a reporting-services
 * object and two XML preference documents, public option flags, connection and operator strings,
 * and a tree of nested static classes that store company preference values as strings grouped by
 * module. Because every member is static, a value set by one caller is seen by every other caller
 * in the process. Fields start as false, zero, null or empty until other code assigns them. The
 * one method, ReplaceXpathQueries, reads XmlRootNode and the SystemInformation key/value pairs to
 * swap brace-delimited placeholders in a query for quoted values, so both must be set before it is
 * called.
 */
using System;
using System.Collections.Generic;

namespace ZalvoTor
{
    public static partial class SRSReport
    {
        /// <summary>
        /// These private fields start as false or empty, so code that reads them before assignment
        /// sees those defaults.
        /// </summary>
        private static bool hasUserDefined = false;
        private static string sysproInst = string.Empty;
        private static string _strGetUserDefined = string.Empty;
        /// <summary>
        /// Starts null, so any member call on it before it is assigned throws
        /// NullReferenceException.
        /// </summary>
        private static sysproreportingservices.sysproreportingservices CCIObject = null;
        /// <summary>
        /// Both preference documents start null and must be assigned before any node is read from
        /// them.
        /// </summary>
        private static System.Xml.XmlDocument xmlPreference = null;
        private static System.Xml.XmlDocument xmlCompPreference = null;
        /// <summary>
        /// Prefix placed between the opening brace and "/SystemInformation." in the placeholder
        /// tokens that ReplaceXpathQueries looks for.
        /// </summary>
        private static string XmlRootNode = string.Empty;
        // Public variables
        public static bool PrintCoverSheet = false;
        public static bool ClientServer = false;
        public static bool isVSDevEnvironment = false;
        public static bool themesEnabled = true;
        /// <summary>
        /// The save-options and archive flags are independent booleans; nothing here ties a checked
        /// flag to its disabled flag, so both can be true at once.
        /// </summary>
        public static bool saveOptionsChecked = false;
        public static bool saveOptionsDisabled = false;
        public static bool saveOptionsDefault = false;

        public static bool archiveReportChecked = false;
        public static bool archiveReportDisabled = false;


        public static int defaultPrintPageSize = 0;
        public static string CompanyId = string.Empty; 
        /// <summary>
        /// Preference values are grouped in nested static classes and all stored as strings, so any
        /// numeric or date meaning has to be parsed by the caller.
        /// </summary>
        public static class COMPRF 
        { 
            public static class AP
            {
                public static class UserDefinedPrompts
                {
                    public static string Field1 = "";
                    public static string Field2 = "";
                }
                public static class General {
                    public static string APCurrentFinMonth = string.Empty; 
                    public static string APCurrentFinYear = string.Empty; 
                    public static string APCheckPrintRequirements = string.Empty; 
                }
            }
            public static class AR 
            {
                public static class UserDefinedPrompts
                {
                    public static string Field1 = "";
                    public static string Field2 = "";
                }
                public static class General
                {
                    public static string InvoiceAgeingMethod = "";
                    public static string ForeignCurrencySalesRequired = "";
                    public static string ARCurrentFinYear = string.Empty;
                    public static string ARCurrentFinMonth = string.Empty;
                }
            }
            public static class ASS
            {
                public static class General
                {
                    public static string CurrentFinancialYear = "";
                    public static string CurrentFinancialMonth = "";
                }
                public static class UserDefinedPrompts
                {
                    public static string AltValuation1 = "";
                    public static string AltValuation2 = "";
                    public static string AltValuation3 = "";
                }
                public static class Options
                {
                    public static string SubAssetsAllowed = "";
                }
            }
            public static class EFT
            {
                public static class UserDefinedPrompts
                {
                    /// <summary>
                    /// The supplier and cash book prompts sit in separate classes, so Field1 and
                    /// Field2 mean different values depending on the path used to reach them.
                    /// </summary>
                    public static class ApSupplierEFT
                    {
                        public static string Field1 = "";
                        public static string Field2 = "";
                    }
                    public static class CashBookEFT
                    {
                        public static string Field1 = "";
                        public static string Field2 = "";
                    }
                }
            }
            public static class INV 
            {
                public static class General
                {
                    public static string FIFOValuation = "";
                    public static string CostingPerWarehouse = "";
                    public static string ApplyWhBOMCosts = "";
                    public static string CostingMethod = string.Empty;
                    public static string INVCurrentFinYear = string.Empty;
                    public static string INVCurrentFinMonth = string.Empty;
                    public static string YearEndDate1 = string.Empty;
                    public static string YearEndDate2 = string.Empty;
                    public static string YearEndDate3 = string.Empty;
                    public static string YearEndDate4 = string.Empty;
                    public static string YearEndDate5 = string.Empty;
                    public static string DefaultForecastCalendar = string.Empty;
                    public static string UserDefinedField1 = string.Empty;
                    public static string UserDefinedField2 = string.Empty;
                    public static string InventoryIntegratedFlag = string.Empty;
                    public static string MovementGlCodesPrompt = string.Empty;
                    public static string MovCreditGlCodesPrompt = string.Empty;
                    public static string MultipleBins = string.Empty;
                }
                public static class UserDefinedPrompts
                {
                    /// <summary>
                    /// Stock codes, warehouses and alternate keys each keep their own Field1 and
                    /// Field2, so the same name under a different class is a separate value.
                    /// </summary>
                    public static class StockCodes
                    {
                        public static string Field1 = "";
                        public static string Field2 = "";
                        public static string Field3 = "";
                        public static string Field4 = "";
                        public static string Field5 = "";
                    }
                    public static class Warehouses
                    {
                        public static string Field1 = "";
                        public static string Field2 = "";
                        public static string Field3 = "";
                    }

                    public static class AlternateKeys
                    {
                        public static string Field1 = "";
                        public static string Field2 = "";
                    }
                }
            }
            public static class BOM 
            {
                public static class General
                {
                    public static string ActivityBasedCostingRequired = string.Empty;
                }
                public static class ECC
                {
                    public static class UserDefinedPrompts
                    {
                        public static string RevisionPrompt = "";
                        public static string ReleasePrompt = "";
                        public static string ShortRevisionPrompt = "";
                        public static string ShortReleasePrompt = "";
                        public static string StockControlLevel = "";
                        public static string ECCInstalled = "";
                        /// <summary>
                        /// These abCostingField1 to abCostingField3 are separate from the
                        /// same-named fields under ABCosting, so assigning one set leaves the other
                        /// unchanged.
                        /// </summary>
                        public static string abCostingField1 = string.Empty;
                        public static string abCostingField2 = string.Empty;
                        public static string abCostingField3 = string.Empty;
                    }
                }

                public static class ABCosting
                {
                    public static class UserDefinedPrompts
                    {
                        public static string abCostingField1 = string.Empty;
                        public static string abCostingField2 = string.Empty;
                        public static string abCostingField3 = string.Empty;
                    }                    
                }
            }
			public static class GEN 
            {
				public static class General
                {
					public static string CurrentLedgerYear = "";
					public static string CurrentLedgerMonth = "";					
				}
				/// <summary>
				/// Eight budget description slots, Budget1 to Budget8, each empty until assigned.
				/// </summary>
				public static class BudgetDescriptions
                {
					public static string Budget1 = string.Empty; 
					public static string Budget2 = string.Empty; 
					public static string Budget3 = string.Empty; 
					public static string Budget4 = string.Empty; 
					public static string Budget5 = string.Empty; 
					public static string Budget6 = string.Empty; 
					public static string Budget7 = string.Empty; 
					public static string Budget8 = string.Empty; 
				}					
			}
			public static class CB
            {
				public static class General
                {
					public static string CbCurrentFinMonth = "";
					public static string CbCurrentFinYear = "";
                    public static string DefaultBank = string.Empty;
				}
			}
			public static class CMS
            {
				public static class UserDefinedPrompts
                {
                    public static string Field1 = string.Empty;
                    public static string Field2 = string.Empty;
                    public static string Field3 = string.Empty;
                    public static string Field4 = string.Empty;
                    public static string Field5 = string.Empty;
                    public static string ActField1 = string.Empty;
                    public static string ActField2 = string.Empty;
                    public static string ActField3 = string.Empty; 
				}
			}
			public static class RQP
            {
				public static class General
                {
                    public static string DefaultPeriodSize = string.Empty;
                    public static string NoDaysInPeriod = string.Empty;
                    public static string FirstDayOfWeek = string.Empty;
                    public static string ConsolidateSelectedWH = string.Empty;
				}
			}
			public static class RMA
            {
				public static class UserDefined
                {
                    public static string UserDefHeaderDetail = string.Empty;
                    public static string UserDefDetail1 = string.Empty;
                    public static string UserDefDetail2 = string.Empty;
				}
			}
			public static class WIP 
            {
				public static class General
                {
					public static string WIPCurrentFinYear = string.Empty; 
					public static string WIPCurrentFinMonth = string.Empty; 
					public static string UseManufacturingUM = string.Empty; 
				}			
			}
			public static class SO
            {
				public static class General
                {
					public static string OrderTypeDescription = string.Empty; 
					public static string AlternateKeyDescription = string.Empty;					
				}
				public static class Details
                {
					public static string ShippingInstructions = string.Empty;
					public static string SpecialInstructions = string.Empty;
					public static string UserDefined = string.Empty;
				}				 
			}
            public static class POSetup
            {
                public static class General
                {
                    public static string CurrentFinancialYear = string.Empty;
                    public static string CurrentFinancialMonth = string.Empty;
                }
            }
        }
        public static string CompanyName = string.Empty;
        public static string IniFile = string.Empty;
        public static string IpAddress = string.Empty;
        public static string LanguageCode = string.Empty;
        public static string OperatorEmail = string.Empty;
        public static string OperatorLocation = string.Empty;
        public static string operatorDefaultWh = string.Empty;
        public static string operatorDefaultWhDesc = string.Empty;
        /// <summary>
        /// The port is kept as a string, so it must be parsed before being used as a number.
        /// </summary>
        public static string PortNumber = string.Empty;   
        public static string Server = string.Empty;        
        public static string UserLoginCode = string.Empty;
        public static string WrkFile = string.Empty;
        public static string localCurrencyCode = string.Empty;
        public static string localCurrencyDescription = string.Empty;

        public static string defaultTheme = string.Empty;
        /// <summary>
        /// Caption strings for the select-all and deselect-all actions start empty, so anything
        /// showing them before assignment shows no text.
        /// </summary>
        public static class Translation { 
            public static class General
            {
                public static string SelectAll = string.Empty;
                public static string DeSelectAll = string.Empty;
            }                    
		}

        /// <summary>
        /// The only string field here with a non-empty default, so reading it before any assignment
        /// yields "RPT".
        /// </summary>
        public static string archiveType = "RPT";


        public static string sysproSession = string.Empty;

        /// <summary>
        /// Replaces each placeholder of the form {XmlRootNode/SystemInformation.Key} in the query
        /// with the matching SystemInformation value wrapped in double quotes, and returns the
        /// result. For example, with XmlRootNode "Report" and a pair Company -&gt; ABC, the query
        /// /Report[Name={Report/SystemInformation.Company}] becomes /Report[Name="ABC"].
        /// Placeholders whose key has no pair stay as written.
        /// </summary>
        private static string ReplaceXpathQueries(string query)
        {
            try
            {
                // Pairs are tried in the collection's enumeration order; if two pairs shared a
                // key, the first would replace the token and the second would find nothing left to
                // replace.
                foreach (KeyValuePair<string, string> info in SystemInformation)
                {
                    // Stops as soon as the query lacks either brace, because no placeholder can
                    // remain; a query whose braces are not placeholders still checks every pair.
                    if ((query.Contains("{") == false) || (query.Contains("}") == false))
                        break;
                    // string.Replace swaps every occurrence, so a token that appears twice in the
                    // query is filled in both places in one pass.
                    if (query.Contains("{" + XmlRootNode + "/SystemInformation." + info.Key + "}"))
                        query = query.Replace("{" + XmlRootNode + "/SystemInformation." + info.Key + "}", "\"" + info.Value + "\"");
                }
                // If SystemInformation has no pairs, the loop body never runs and the query is
                // returned as given, even when it is null.
                return query;
            }
            catch
            {
                // Rethrows with the original stack trace, so callers see exceptions unchanged,
                // such as the NullReferenceException raised by Contains when the query is null and
                // at least one pair exists.
                throw;
            }
        }
    }
}
