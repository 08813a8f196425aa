// Does the SRS report runner's part on the stand-ins: loads the preferences, prepares a report with each job
// of SRSReport, and prints what each did.
// Arguments: a report layout (the Crystal Reports stand-in's XML form), the saved XML with <SystemInformation>,
// a data XML file and its schema.
using System;
using System.Linq;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.DataDefModel;
using Microsoft.Win32;
using ZalvoTor;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Attached first, so messages raised through the event during any step print indented
            // under that step's heading.
            SRSReport.WriteLogMessage += (sender, e) => Console.WriteLine("  log: " + e.Message);

            // as SYSPRO's installation would: this folder as its base folder, when none is registered yet
            var key = Registry.LocalMachine.CreateSubKey("Software\\SYSPRO\\e.net solutions");
            // Names are compared upper-cased, as GetBaseDir does, so an existing "BaseDir" or
            // "BASEDIR1" leaves the key alone. A value written here is named "BaseDir", seven
            // characters, so a matching GetBaseDir sets the instance to "0".
            if (!key.GetValueNames().Any(name => name.ToUpper().StartsWith("BASEDIR")))
            {
                key.SetValue("BaseDir", Application.StartupPath);
            }

            Console.WriteLine("GetPreferences:");
            // GetPreferences rethrows any failure, such as no matching base folder or a failed
            // server call. Catching it here lets the report steps still run on the loaded layout.
            try
            {
                SRSReport.GetPreferences();
                Console.WriteLine("  loaded");
            }
            catch (Exception error)
            {
                Console.WriteLine("  ended: " + error.Message);
            }

            var report = new ReportDocument();
            // A missing argument throws IndexOutOfRangeException before any report step.
            report.Load(args[0]);
            Console.WriteLine("SetupSystemInformation:");
            SRSReport.SetupSystemInformation(ref report, args[1]);
            Console.WriteLine("ApplyTranslation:");
            SRSReport.ApplyTranslation(ref report);
            Console.WriteLine("ApplyRemoveCoverSheet:");
            SRSReport.ApplyRemoveCoverSheet(ref report);
            Console.WriteLine("ApplyReportTheme:");
            // Theme 0 asks for the company default, which is fetched from the server. A failure is
            // reported and the remaining steps continue.
            try
            {
                SRSReport.ApplyReportTheme(ref report, 0, out var themeName);
                Console.WriteLine("  theme: '" + themeName + "'");
            }
            catch (Exception error)
            {
                Console.WriteLine("  ended: " + error.Message);
            }
            Console.WriteLine("SetDataSource:");
            // SetDataSource takes the schema (args[3]) before the XML file (args[2]). With
            // DocumentPrinting left false only named subreports are reached, so every subreport's
            // name is passed.
            SRSReport.SetDataSource(ref report, args[3], args[2], report.Subreports.Select(subreport => subreport.Name).ToArray());

            Print("Report", report, report.ReportClientDocument.DataDefController, report.ReportClientDocument.DatabaseController);
            foreach (var subreport in report.Subreports)
            {
                // the engine gives a subreport no client document: the main report's subreport controller reaches it
                var subreportDocument = report.ReportClientDocument.SubreportController.GetSubreport(subreport.Name);
                Print("Subreport " + subreport.Name, subreport, subreportDocument.DataDefController, subreportDocument.DatabaseController);
            }
        }

        private static void Print(string title, ReportDocument report, DataDefController dataDefController, DatabaseController databaseController)
        {
            Console.WriteLine();
            Console.WriteLine(title);
            foreach (var section in report.ReportDefinition.Sections)
            {
                // The suppressed flag shows the effect of ApplyRemoveCoverSheet.
                Console.WriteLine("  section {0} ({1}){2}", section.Name, section.Kind, section.SectionFormat.EnableSuppress ? " suppressed" : "");
                foreach (var reportObject in section.ReportObjects)
                {
                    var textObject = reportObject as TextObject;
                    var fieldObject = reportObject as FieldObject;
                    // Only text and field objects carry a font. Other kinds print their kind and
                    // name with empty text.
                    var font = textObject != null ? textObject.Font : fieldObject != null ? fieldObject.Font : null;
                    Console.WriteLine("    {0} {1}: '{2}'{3}", reportObject.Kind, reportObject.Name, textObject != null ? textObject.Text : "",
                        font == null ? "" : " font " + font.Name + " " + font.Size);
                }
            }
            foreach (var formulaField in dataDefController.DataDefinition.FormulaFields)
            {
                Console.WriteLine("  formula {0}: {1}", formulaField.Name, formulaField.Text);
            }
            foreach (var table in databaseController.Database.Tables)
            {
                // A null attribute prints "not set". Otherwise it prints the two paths held for
                // the table.
                var logon = (PropertyBag)table.ConnectionInfo.Attributes["QE_LogonProperties"];
                Console.WriteLine("  table {0}: {1}", table.Name, logon == null ? "not set" : "XML " + logon["Local XML File"] + ", schema " + logon["Local Schema File"]);
            }
        }
    }
}
