/*
 * Tests the static SRSReport helpers against report documents loaded from the XML layout below,
 * and against the session client that refuses every query. Each test gets a fresh instance: the
 * constructor makes a private temporary folder, writes a translation file, points the process
 * environment at it and subscribes to the static log event. Dispose undoes the subscription and
 * deletes the folder. Load writes the layout and opens it, and the system-information helpers
 * write the saved XML before SetupSystemInformation reads it. Static settings such as
 * defaultTheme, PrintCoverSheet and COMPRF are set by the tests that need them and are never
 * reset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.ReportAppServer.ReportDefModel;
using CrystalDecisions.Shared;
using Microsoft.Win32;
using Xunit;
using FieldObject = CrystalDecisions.CrystalReports.Engine.FieldObject;
using TextObject = CrystalDecisions.CrystalReports.Engine.TextObject;

namespace ZalvoTor.Tests
{
    // SRSReport is static: its tests run one at a time, in this one class
    public class SRSReportTests : IDisposable
    {
        /// <summary>
        /// Layout each test loads: a cover-sheet header, a page header whose section, field and
        /// formula field refer to Root/SystemInformation values, labels for the translation tests,
        /// a detail field outside SystemInformation, three tables (two with CRQE connections, one
        /// with a DBFile connection) and a subreport named Lines with its own table.
        /// </summary>
        private const string Layout = @"<Report>
  <Section Name='ReportHeaderSection1' Kind='ReportHeader'>
    <TextObject Name='zzzreportoptions'><Paragraph><TextElement>Options</TextElement></Paragraph></TextObject>
  </Section>
  <Section Name='ReportHeaderSection2' Kind='ReportHeader'>
    <TextObject Name='Title'><Paragraph><TextElement>Customer list</TextElement></Paragraph></TextObject>
  </Section>
  <Section Name='PageHeaderSection1' Kind='PageHeader'>
    <Formula Kind='crSectionAreaConditionFormulaTypeEnableSuppress'>{Root/SystemInformation.Operator} &lt;&gt; 'ADMIN'</Formula>
    <FieldObject Name='CompanyField' DataSource='{Root/SystemInformation.CompanyName}' Font='Arial' Size='12'>
      <Formula Kind='crSuppress'>{Root/SystemInformation.Operator} = 'GUEST' // SystemInformation</Formula>
    </FieldObject>
    <TextObject Name='CompanyText'><Paragraph><TextElement>Company </TextElement><FieldElement>{Root/SystemInformation.CompanyName}</FieldElement><TextElement> for </TextElement><FieldElement>{Root/SystemInformation.Operator}</FieldElement></Paragraph></TextObject>
    <TextObject Name='CustomerLabel'><Paragraph><TextElement>Customer</TextElement></Paragraph></TextObject>
    <TextObject Name='notransCustomer'><Paragraph><TextElement>Customer</TextElement></Paragraph></TextObject>
    <TextObject Name='arfield1Label'><Paragraph><TextElement>Customer</TextElement></Paragraph></TextObject>
  </Section>
  <Section Name='DetailSection1' Kind='Detail'>
    <TextObject Name='BalanceText'><Paragraph><FieldElement>{Customer.Balance}</FieldElement></Paragraph></TextObject>
    <SubreportObject Name='LinesObject' SubreportName='Lines'/>
  </Section>
  <FormulaField Name='Heading'>'Customers of ' + {Root/SystemInformation.CompanyName}</FormulaField>
  <Table Name='Customer' QualifiedName='Customers/Customer' Connection='crConnectionInfoKindCRQE'/>
  <Table Name='Documents/Document/DetailData/DetailLine/BalanceBroughtForward' QualifiedName='Documents/Document/DetailData/DetailLine/BalanceBroughtForward' Connection='crConnectionInfoKindCRQE'/>
  <Table Name='Legacy' QualifiedName='Legacy' Connection='crConnectionInfoKindDBFile'/>
  <Subreport Name='Lines'>
    <Section Name='DetailSection1' Kind='Detail'>
      <TextObject Name='LineLabel'><Paragraph><TextElement>Customer</TextElement></Paragraph></TextObject>
    </Section>
    <Table Name='Line' QualifiedName='Lines/Line' Connection='crConnectionInfoKindCRQE'/>
  </Subreport>
</Report>";

        /// <summary>
        /// Supplies the values behind the {Root/SystemInformation.CompanyName} and
        /// {Root/SystemInformation.Operator} references in Layout.
        /// </summary>
        private const string SavedXml = "<Root><SystemInformation><CompanyName>Outdoors Ltd</CompanyName><Operator>ADMIN</Operator></SystemInformation></Root>";
        private const string BaseDirKey = "Software\\SYSPRO\\e.net solutions";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test writes into its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "srsreport-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> messages = new List<string>();

        public SRSReportTests()
        {
            // The translation file, report.xml and saved.xml all live here and go with it in
            // Dispose.
            Directory.CreateDirectory(folder);
            // Two entries that the client's Translate finds by exact text: "Customer" gives
            // "Kunde" and "Select All" gives "Alle wählen"; text that is not listed comes back
            // unchanged.
            File.WriteAllText(Path.Combine(folder, "translations.txt"), "Customer=Kunde\nSelect All=Alle wählen\n");
            Environment.SetEnvironmentVariable("SYSPRO_TRANSLATION_FILE", Path.Combine(folder, "translations.txt"));
            // The event is static, so a handler left attached would keep adding to the list of a
            // test that has already finished.
            SRSReport.WriteLogMessage += Log;
        }

        public void Dispose()
        {
            SRSReport.WriteLogMessage -= Log;
            // The environment variable still names the deleted file, so any later Translate finds
            // no file and returns text unchanged.
            Directory.Delete(folder, true);
        }

        private void Log(object sender, LogMessageArgs e)
        {
            messages.Add(e.Message);
        }

        /// <summary>
        /// Writes the layout afresh on each call, so a test never sees changes another test made.
        /// </summary>
        private ReportDocument Load()
        {
            File.WriteAllText(Path.Combine(folder, "report.xml"), Layout);
            var report = new ReportDocument();
            report.Load(Path.Combine(folder, "report.xml"));
            return report;
        }

        private ReportDocument LoadWithSystemInformation()
        {
            return WithSystemInformation(Load());
        }

        private ReportDocument WithSystemInformation(ReportDocument report)
        {
            File.WriteAllText(Path.Combine(folder, "saved.xml"), SavedXml);
            // The call takes the report by ref and may hand back a different document, so the
            // updated variable is returned.
            SRSReport.SetupSystemInformation(ref report, Path.Combine(folder, "saved.xml"));
            return report;
        }

        /// <summary>
        /// Invokes a non-public static SRSReport method by name. A name with no match makes
        /// GetMethod return null, and the call then fails with NullReferenceException.
        /// </summary>
        private static object CallPrivate(string name, params object[] arguments)
        {
            try
            {
                return typeof(SRSReport).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);
            }
            catch (TargetInvocationException error)
            {
                // Rethrows the method's own exception, so callers see its real type rather than
                // the reflection wrapper.
                throw error.InnerException;
            }
        }

        private static string Text(ReportDocument report, string name)
        {
            // The cast fails for objects that are not text objects, such as a field object left in
            // place.
            return ((TextObject)report.ReportDefinition.ReportObjects[name]).Text;
        }

        [Fact]
        public void WriteLogMessage_ReachesSubscriber_AndNoThemeAppliesNone()
        {
            var report = Load();
            // "No Theme" needs no server call: the exact list shows only these two messages are
            // logged, and the theme name comes back empty.
            SRSReport.defaultTheme = "No Theme";

            SRSReport.ApplyReportTheme(ref report, 0, out var themeName);

            Assert.Equal(new[] { "OutTheme: 0", "defaultTheme: No Theme" }, messages);
            Assert.Equal(string.Empty, themeName);
        }

        [Fact]
        public void GetPreferences_EndsInLicenceRefusal_ThenThemeRequestStartsNewSession()
        {
            // BaseDir9 must name the test runner's own folder for GetPreferences to get as far as
            // logging in.
            var key = Registry.LocalMachine.CreateSubKey(BaseDirKey);
            key.SetValue("BaseDir9", Application.StartupPath);
            try
            {
                // The client gives every query asked inside an open session a licence refusal, so
                // loading stops before any operator preferences.
                var refusal = Assert.Throws<Exception>(() => SRSReport.GetPreferences());
                Assert.StartsWith("Licence refused", refusal.Message);
                Assert.Contains("Loaded SYSPRO base folder", messages);
                Assert.Contains("CALLED Initialize:", messages);
                Assert.DoesNotContain("Loaded operator preferences", messages);

                // GetPreferences closed its session: the theme request finds the instance no longer valid
                var report = Load();
                SRSReport.defaultTheme = "Corporate";
                // CloseSession cleared the client's session, so the first query is answered "no
                // longer valid". The log shows that a new session is then started, and the
                // repeated query gets the licence refusal.
                refusal = Assert.Throws<Exception>(() => SRSReport.ApplyReportTheme(ref report, 0, out var themeName));
                Assert.StartsWith("Licence refused", refusal.Message);
                Assert.Contains("SYSPRO instance no longer valid: starting a new session", messages);
            }
            finally
            {
                // Removed even when an assertion fails, so the next test finds the key without
                // BaseDir9.
                key.DeleteValue("BaseDir9");
            }
        }

        [Fact]
        public void GetPreferences_WithoutBaseDirOfThisFolder_Throws()
        {
            // The key exists but holds no BaseDir9 value, which is the case that must raise
            // InvalidProgramException.
            Registry.LocalMachine.CreateSubKey(BaseDirKey);

            Assert.Throws<InvalidProgramException>(() => SRSReport.GetPreferences());
        }

        [Fact]
        public void SetupSystemInformation_FieldObjectBecomesTextOfItsValue_KeepingItsAlignment()
        {
            var report = Load();
            // The alignment is set through the client object model before the replacement. The
            // Engine's Alignment follows CrAlignmentEnum's order, so crAlignmentRight reads back
            // as RightAlign.
            report.ReportClientDocument.ReportDefController.ReportObjectController.GetAllReportObjects().Single(item => item.Name == "CompanyField").Format.HorizontalAlignment = CrAlignmentEnum.crAlignmentRight;
            report = WithSystemInformation(report);

            // After the replacement the object named CompanyField is a text object holding the
            // value, and it keeps the size 12 from Layout.
            var company = (TextObject)report.ReportDefinition.ReportObjects["CompanyField"];
            Assert.Equal("Outdoors Ltd", company.Text);
            Assert.Equal(12, company.Font.Size);
            Assert.Equal(Alignment.RightAlign, company.ObjectFormat.HorizontalAlignment);
        }

        [Fact]
        public void SetupSystemInformation_TextObjectKeepsTextBesideValue_AndOtherFields()
        {
            var report = LoadWithSystemInformation();

            // Traced: "Company " + "Outdoors Ltd" + " for " + "ADMIN". {Customer.Balance} is not a
            // SystemInformation field and keeps its braces.
            Assert.Equal("Company Outdoors Ltd for ADMIN", Text(report, "CompanyText"));
            Assert.Equal("{Customer.Balance}", Text(report, "BalanceText"));
        }

        [Fact]
        public void SetupSystemInformation_ReplacesConditionAndFormulaFieldValues()
        {
            var report = LoadWithSystemInformation();

            var definition = report.ReportClientDocument.ReportDefinition;
            var field = report.ReportClientDocument.ReportDefController.ReportObjectController.GetAllReportObjects().Single(item => item.Name == "CompanyField");
            // The reference becomes the quoted value "ADMIN"; the rest of the formula, its
            // trailing comment included, stays as it was.
            Assert.Equal("\"ADMIN\" = 'GUEST' // SystemInformation", field.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crSuppress].Text);
            var section = definition.FindSectionByName("PageHeaderSection1");
            // The section condition is rewritten the same way, giving "ADMIN" <> 'ADMIN'.
            Assert.Equal("\"ADMIN\" <> 'ADMIN'", section.Format.ConditionFormulas.get_Formula(CrSectionAreaFormatConditionFormulaTypeEnum.crSectionAreaConditionFormulaTypeEnableSuppress).Text);
            var heading = report.ReportClientDocument.DataDefController.DataDefinition.FormulaFields.Single();
            // The formula field gets the quoted company name after its literal text.
            Assert.Equal("'Customers of ' + \"Outdoors Ltd\"", heading.Text);
        }

        [Fact]
        public void ApplyTranslation_TranslatesLabels()
        {
            var report = Load();

            SRSReport.ApplyTranslation(ref report);

            Assert.Equal("Kunde", Text(report, "CustomerLabel"));
        }

        [Fact]
        public void ApplyTranslation_LeavesNotransAndBraces_PromptBeforeTranslation_AndSubreports()
        {
            var report = Load();
            // This static prompt stays set for later tests in the run.
            SRSReport.COMPRF.AR.UserDefinedPrompts.Field1 = "Region";

            SRSReport.ApplyTranslation(ref report);

            // The notrans prefix keeps the label untranslated, and text holding braces stays
            // whole. The arfield1 label takes the prompt instead of the "Kunde" its text would
            // give, and the subreport label is translated as well.
            Assert.Equal("Customer", Text(report, "notransCustomer"));
            Assert.Equal("Company {Root/SystemInformation.CompanyName} for {Root/SystemInformation.Operator}", Text(report, "CompanyText"));
            Assert.Equal("Region", Text(report, "arfield1Label"));
            Assert.Equal("Kunde", Text(report.OpenSubreport("Lines"), "LineLabel"));
        }

        [Fact]
        public void ApplyRemoveCoverSheet_RemovesItAndSuppressesReportHeader()
        {
            var report = Load();
            SRSReport.PrintCoverSheet = false;

            SRSReport.ApplyRemoveCoverSheet(ref report);

            // With PrintCoverSheet false the options object is gone, and so is its section, which
            // leaves ReportHeaderSection2 first. That remaining report header is suppressed.
            Assert.Null(report.ReportDefinition.ReportObjects["zzzreportoptions"]);
            var header = report.ReportDefinition.Sections.First();
            Assert.Equal("ReportHeaderSection2", header.Name);
            Assert.True(header.SectionFormat.EnableSuppress);
        }

        [Fact]
        public void ApplyRemoveCoverSheet_KeepsItWithPrintCoverSheet()
        {
            var report = Load();
            SRSReport.PrintCoverSheet = true;

            SRSReport.ApplyRemoveCoverSheet(ref report);

            Assert.NotNull(report.ReportDefinition.ReportObjects["zzzreportoptions"]);
            // The page header's suppress condition formula does not set the plain EnableSuppress
            // flag, so no section has it.
            Assert.DoesNotContain(report.ReportDefinition.Sections, section => section.SectionFormat.EnableSuppress);
        }

        [Fact]
        public void ThemeApplying_SetsAreaFontAndColours()
        {
            var report = Load();
            var theme = new XmlDocument();
            // Only the PageHeader area is themed, with a font, size, bold flag, text colour and
            // section background.
            theme.LoadXml("<Theme><Areas><Area Kind='PageHeader' Font='Arial' Size='9' Bold='Y' Colour='Navy' BackColour='LightGray'/></Areas></Theme>");

            CallPrivate("ApplyTheme", report, theme);

            // The section gets the background colour; its text objects take the font, size, bold
            // flag and colour, and its field object takes the colour. Title, in a report header
            // the theme does not list, keeps a null font.
            var header = report.ReportDefinition.Sections.Single(section => section.Kind == AreaSectionKind.PageHeader);
            Assert.Equal(Color.LightGray, header.SectionFormat.BackgroundColor);
            var label = (TextObject)header.ReportObjects["CustomerLabel"];
            Assert.Equal(Color.Navy, label.Color);
            Assert.Equal(9, label.Font.Size);
            Assert.True(label.Font.Bold);
            Assert.Equal(Color.Navy, ((FieldObject)header.ReportObjects["CompanyField"]).Color);
            Assert.Null(((TextObject)report.ReportDefinition.ReportObjects["Title"]).Font);
        }

        private static string XmlFileOf(ISCRTable table)
        {
            // Reads the XML file from the table's QE_LogonProperties bag; it gives null where the
            // table has no such bag or entry.
            return (string)((PropertyBag)table.ConnectionInfo.Attributes["QE_LogonProperties"])?["Local XML File"];
        }

        [Fact]
        public void SetDataSource_PointsXmlTablesAndNamedSubreportsAtFiles()
        {
            var report = Load();

            // Only subreports named in the array are pointed at the files.
            SRSReport.SetDataSource(ref report, "data.xsd", "data.xml", new[] { "Lines" });

            var tables = report.ReportClientDocument.DatabaseController.Database.Tables;
            // The two CRQE tables get data.xml, while Legacy, a DBFile table, is left with none.
            Assert.Equal(new[] { "data.xml", "data.xml", null }, tables.Select(XmlFileOf));
            Assert.Equal("data.xsd", ((PropertyBag)tables[0].ConnectionInfo.Attributes["QE_LogonProperties"])["Local Schema File"]);
            Assert.Equal("data.xml", XmlFileOf(report.ReportClientDocument.SubreportController.GetSubreport("Lines").DatabaseController.Database.Tables.Single()));
        }

        [Fact]
        public void SetDataSource_DocumentPrinting_RenamesTablesAndSetsEverySubreport()
        {
            var report = Load();

            // With the final flag set and no subreport list, the BalanceBroughtForward table is
            // renamed Balance_Brought_Forward and Lines is still pointed at the files.
            // Customers/Customer keeps its name.
            SRSReport.SetDataSource(ref report, "data.xsd", "data.xml", null, true);

            var tables = report.ReportClientDocument.DatabaseController.Database.Tables;
            Assert.Equal("Documents/Document/DetailData/DetailLine/Balance_Brought_Forward", tables[1].QualifiedName);
            Assert.Equal("Customers/Customer", tables[0].QualifiedName);
            Assert.Equal("data.xml", XmlFileOf(report.ReportClientDocument.SubreportController.GetSubreport("Lines").DatabaseController.Database.Tables.Single()));
        }

        [Fact]
        public void SetDataSource_SubreportsNotNamed_AreLeftAlone()
        {
            var report = Load();

            SRSReport.SetDataSource(ref report, "data.xsd", "data.xml", null);

            // With no list and no flag, the subreport's table keeps no XML file.
            Assert.Null(XmlFileOf(report.ReportClientDocument.SubreportController.GetSubreport("Lines").DatabaseController.Database.Tables.Single()));
        }

        [Fact]
        public void PopulateClsHelper_FillsCompanyDetailsAndTranslations()
        {
            var reply = new XmlDocument();
            // A reply holding only some setup sections; the elements it leaves out are not
            // asserted.
            reply.LoadXml("<Query><SystemInformation><CompanyName>Outdoors Ltd</CompanyName><OperatorEmailAddress>admin@outdoors.test</OperatorEmailAddress>"
                + "<OperatorLocation>Head office</OperatorLocation></SystemInformation>"
                + "<AccountPayableSetup><UserDefinedPrompts><Field2>Buyer</Field2></UserDefinedPrompts></AccountPayableSetup>"
                + "<BillOfMaterialsSetup><EngineeringChangeControlOptions><RevisionPrompt>Rev</RevisionPrompt></EngineeringChangeControlOptions>"
                + "<ABCosting><AbCostingField1>Machine</AbCostingField1></ABCosting></BillOfMaterialsSetup></Query>");

            CallPrivate("PopulateClsHelper", reply);

            Assert.Equal("Outdoors Ltd", SRSReport.CompanyName);
            Assert.Equal("admin@outdoors.test", SRSReport.OperatorEmail);
            Assert.Equal("Buyer", SRSReport.COMPRF.AP.UserDefinedPrompts.Field2);
            // RevisionPrompt is stored as ECC's ReleasePrompt, and AbCostingField1 as
            // abCostingField1.
            Assert.Equal("Rev", SRSReport.COMPRF.BOM.ECC.UserDefinedPrompts.ReleasePrompt);
            Assert.Equal("Machine", SRSReport.COMPRF.BOM.ABCosting.UserDefinedPrompts.abCostingField1);
            // "Select All" is found in the translation file, but "Deselect All" is not listed, so
            // Translate returns it unchanged.
            Assert.Equal("Alle wählen", SRSReport.Translation.General.SelectAll);
            Assert.Equal("Deselect All", SRSReport.Translation.General.DeSelectAll);
        }

        [Fact]
        public void SetNewCompanyOptions_AddsMissingDefaultSave_KeepsOneThereAfterServerUpdate()
        {
            var options = new XmlDocument();
            // The first Output has no DefaultSave attribute, while the second already has
            // DefaultSave='true'.
            options.LoadXml("<ReportingServicesOptions><Output Save='true'/><Output Save='true' DefaultSave='true'/></ReportingServicesOptions>");
            var older = (XmlNode)options.DocumentElement.FirstChild;
            var newer = (XmlNode)options.DocumentElement.LastChild;

            CallPrivate("SetNewCompanyOptions", older, true);
            CallPrivate("SetNewCompanyOptions", newer, false);

            // With true, the missing attribute is added as "false" and Save keeps "true". With
            // false, the existing "true" is left as it is.
            Assert.Equal("false", older.Attributes["DefaultSave"].Value);
            Assert.Equal("true", older.Attributes["Save"].Value);
            Assert.Equal("true", newer.Attributes["DefaultSave"].Value);
        }
    }
}
