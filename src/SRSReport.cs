/*
 * Loads operator and company preferences over a CCIObject session and prepares a Crystal Reports
 * ReportDocument for output: system-information setup, text translation, cover-sheet removal,
 * themes, and pointing tables at an XML data file and schema. Every server request is an XML
 * string built by hand and sent through callBOQuery. callBOQuery adds licence elements, turns any
 * ErrorDescription in the reply into an exception, and resends once on a fresh session when the
 * instance is reported invalid. GetPreferences has to run first, because GetBaseDir sets
 * sysproInst before StartSession uses it, and the preference values it stores (defaultTheme among
 * them) are read later by ApplyReportTheme. Most methods rethrow unchanged. Only per-object
 * translation errors, duplicate system-information keys, failed table relocations and errors in
 * the cover-sheet scan are absorbed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using sysproreportingservices;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.ReportAppServer.ReportDefModel;
using CrystalDecisions.Shared;
using Microsoft.Win32;
using Application = System.Windows.Forms.Application;
using Section = CrystalDecisions.CrystalReports.Engine.Section;
using ReportObject = CrystalDecisions.CrystalReports.Engine.ReportObject;
using ReportObjects = CrystalDecisions.CrystalReports.Engine.ReportObjects;
using SubreportObject = CrystalDecisions.CrystalReports.Engine.SubreportObject;
using TextObject = CrystalDecisions.CrystalReports.Engine.TextObject;
using FieldObject = CrystalDecisions.CrystalReports.Engine.FieldObject;
using XmlNode = System.Xml.XmlNode;

namespace ZalvoTor {
  public static partial class SRSReport {
    /// <summary>
    /// Maps each element name inside the first &lt;SystemInformation&gt; block of the saved XML to
    /// its text. SetupSystemInformation rebuilds it on every call.
    /// </summary>
    private static Dictionary<string, string> SystemInformation;
    /// <summary>
    /// Set by SetupSystemInformation before its per-object setup calls. Methods taking a ref
    /// parameter of the same name use that parameter, not this field.
    /// </summary>
    private static ReportDocument _ReportDocument;
    private static ISCDReportClientDocument _clientReportDoc;


    #region SRSReport events

    /// <summary>
    /// Handlers receive a LogMessageArgs whose Message the example program prints.
    /// </summary>
    public static event EventHandler<LogMessageArgs> WriteLogMessage;

    #endregion

    #region SRSReport methods
    
    /// <summary>
    /// Does nothing for a null report or when PrintCoverSheet is set. Otherwise it drops the header
    /// section tied to a "zzzreportoptions" object and then suppresses the first report-header
    /// section.
    /// </summary>
    public static void ApplyRemoveCoverSheet(ref ReportDocument _ReportDocument) {
      try {
        if (_ReportDocument == null) {
          return;
        }
        if (!PrintCoverSheet) {
          CrystalDecisions.ReportAppServer.ReportDefModel.Section coverSheetHeader;
          ISCDReportClientDocument clientReportDoc = _ReportDocument.ReportClientDocument;
          // For each engine section holding an object named "zzzreportoptions", removes the client
          // document's report-header section at the same index and refreshes, so the engine's
          // section list reflects the removal.
          for (var i = 0; i < _ReportDocument.ReportDefinition.Sections.Count; i++) {
            try {
              if (_ReportDocument.ReportDefinition.Sections[i].ReportObjects["zzzreportoptions"] != null) {
                coverSheetHeader = clientReportDoc.ReportDefController.ReportDefinition.ReportHeaderArea.Sections[i];
                clientReportDoc.ReportDefController.ReportSectionController.Remove(coverSheetHeader);
                _ReportDocument.Refresh();
              }
            }
            catch (Exception) {
              // Any failure ends the scan, and the suppression below still runs.
              break;
            }
          }

          // Only the first ReportHeader section found is suppressed. Later ones keep their
          // setting.
          foreach (Section section in _ReportDocument.ReportDefinition.Sections) {
            if (section.Kind == AreaSectionKind.ReportHeader) {
              section.SectionFormat.EnableSuppress = true;
              break;
            }
          }
        }
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// OutThemeName starts empty and stays empty unless theme 0 picks the company default. Errors
    /// from fetching or applying the theme propagate to the caller.
    /// </summary>
    public static void ApplyReportTheme(ref ReportDocument _ReportDocument, int OutTheme, out string OutThemeName) {
      try {
        OutputLogMessage("OutTheme: " + OutTheme);
        OutputLogMessage("defaultTheme: " + defaultTheme);
        OutThemeName = string.Empty;
        // With theme 0, a default named "No Theme" in any letter case applies nothing.
        // GetCompanyPreferences also stores that name when the company sets none.
        if (OutTheme == 0) {
          if (!defaultTheme.ToLower().Equals("no theme")) {
            OutputLogMessage("Setting theme name to default theme");
            OutThemeName = defaultTheme;
            ShowThemeOnReport(ref _ReportDocument, OutThemeName);
          }
        }
        else if (OutTheme > 1) {
          ShowThemeOnReport(ref _ReportDocument, OutThemeName);
        }
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// Translates fixed text in every section of the report and, through recursion, of each
    /// subreport it contains. A null report is left alone.
    /// </summary>
    public static void ApplyTranslation(ref ReportDocument _ReportDocument) {
      try {
        if (_ReportDocument == null) {
          return;
        }
        ReportObjects ReportObjects;
        SubreportObject subReportObject;
        ReportDocument subReport = null;
        TextObject txtObject;

        foreach (Section Section in _ReportDocument.ReportDefinition.Sections) {
          ReportObjects = Section.ReportObjects;

          foreach (ReportObject crReportObject in ReportObjects) {
            // Each subreport is opened, translated by the same rules and disposed before the
            // section's own text objects are handled.
            if (crReportObject.Kind == ReportObjectKind.SubreportObject) {
              subReportObject = (SubreportObject) crReportObject;
              subReport = subReportObject.OpenSubreport(subReportObject.SubreportName);
              ApplyTranslation(ref subReport);
              subReport.Dispose();
            }
          }

          for (var i = 0; i < Section.ReportObjects.Count; i++) {
            if (Section.ReportObjects[i] is TextObject) {
              try {
                txtObject = (TextObject) Section.ReportObjects[i];
                // An object whose name begins "notrans" in any case keeps its text, for example
                // "NoTransTitle".
                if (txtObject.Name.ToLower().StartsWith("notrans")) {
                  continue;
                }
                // For example, a fixed-height "Customer" is passed to GetTranslateText with the
                // object's name, while "{Orders.Total}" or text containing "PageNumber" stays as
                // it is. Can-grow text is skipped only for braces, so "[Code]" in it is still
                // translated. A failure on one object is ignored and the loop moves to the next.
                if (!txtObject.ObjectFormat.EnableCanGrow) {
                  //no multi lines we can translate straight
                  if (!txtObject.Text.Contains("[") && !txtObject.Text.Contains("]") && !txtObject.Text.Contains("{") && !txtObject.Text.Contains("}") && !txtObject.Text.Contains("PageNumber")) {
                    txtObject.Text = GetTranslateText(txtObject.Text, txtObject.Name);
                  }
                }
                else {
                  //multilines translate to variables
                  if (!txtObject.Text.Contains("{") && !txtObject.Text.Contains("}")) {
                    txtObject.Text = GetTranslateText(txtObject.Text, txtObject.Name);
                  }
                }
              }
              catch (Exception) {
                //do nothing
              }
            }
          }
        }
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// The order matters. GetBaseDir sets sysproInst, which StartSession inside
    /// GetOperatorPreferences sends, and that session opens before the company and COMPRF queries.
    /// </summary>
    public static void GetPreferences() {
      try {
        if (CCIObject == null) {
          LoadCCIObject();
        }
        GetBaseDir();
        OutputLogMessage("Loaded SYSPRO base folder");
        GetOperatorPreferences();
        OutputLogMessage("Loaded operator preferences");
        GetCompanyPreferences();
        OutputLogMessage("Loaded company preferences");
        CallCOMPRF();
        OutputLogMessage("Loaded COMPRF details");
      }
      catch{
        throw;
      }
      finally {
        // The session is closed whether loading succeeded or failed. Theme fetches made afterwards
        // go through callBOQuery with its own retry path.
        if (CCIObject != null) {
          CCIObject.CloseSession(sysproSession);
        }
      }
    }

    /// <summary>
    /// Points the main report's tables, then subreport tables, at the same XML file and schema.
    /// </summary>
    public static void SetDataSource(ref ReportDocument _ReportDocument, string SchemaFile, string XmlFile, string[] SubReportNames, bool DocumentPrinting = false) {
      DatabaseController dbController;

      try {
        dbController = _ReportDocument.ReportClientDocument.DatabaseController;
        SetTablesDataSource(dbController, SchemaFile, XmlFile, DocumentPrinting);
        // With DocumentPrinting, every subreport in the document is set and SubReportNames is
        // ignored. Otherwise only the named ones are set, and a null array sets none.
        if (DocumentPrinting) {
          for (var i = 0; i < _ReportDocument.Subreports.Count; i++) {
            SetSubReportDataSource(_ReportDocument, SchemaFile, XmlFile, DocumentPrinting, _ReportDocument.Subreports[i].Name);
          }
        }
        else if (SubReportNames != null) {
          for (var j = 0; j < SubReportNames.Length; j++) {
            SetSubReportDataSource(_ReportDocument, SchemaFile, XmlFile, DocumentPrinting, SubReportNames[j]);
          }
        }
      }
      catch{
        throw;
      }
      finally {
        dbController = null;
      }
    }

    /// <summary>
    /// Reads system information from the saved XML, then runs the setup helpers over every report
    /// object, every section and the formula fields of this report's client document.
    /// </summary>
    public static void SetupSystemInformation(ref ReportDocument ReportDocument, string SaveXmlFileName) {
      try {
        SystemInformation = new Dictionary<string, string>();
        var lastElement = string.Empty;
        using (var reader = XmlReader.Create(SaveXmlFileName)) {
          while (reader.Read()) {
            // XmlRootNode is filled only while it equals string.Empty, so it takes the name of the
            // first element read.
            if (reader.NodeType == XmlNodeType.Element && XmlRootNode == string.Empty) {
              XmlRootNode = reader.Name;
            }
            // Only a block reached while the dictionary is empty is read. Once it holds an entry,
            // later <SystemInformation> blocks are passed over.
            if (SystemInformation.Count == 0 && reader.Name == "SystemInformation") {
              while (reader.Read()) {
                if (reader.Name == "SystemInformation" && !reader.IsStartElement()) {
                  break;
                }
                if (!string.IsNullOrEmpty(reader.Name)) {
                  lastElement = reader.Name;
                  // Steps to the node after the start tag and stores its Value. For
                  // <CompanyId>0</CompanyId> the entry is "CompanyId" → "0", and an element whose
                  // first child is another element stores "". Add throws on a repeated name, which
                  // keeps the first value.
                  if (reader.IsStartElement()) {
                    reader.Read();
                    try {
                      SystemInformation.Add(lastElement, reader.Value);
                    }
                    catch (Exception) {
                      //do nothing ..it just means duplicate variables contain multiple values, and we only want the first occurance
                    }
                  }
                }
              }
            }
          }
          reader.Close();
        }

        // The fields are set after the file is read, so a missing or malformed file throws before
        // the report is touched.
        _ReportDocument = ReportDocument;
        _clientReportDoc = _ReportDocument.ReportClientDocument;
        var _ReportObjectController = _clientReportDoc.ReportDefController.ReportObjectController;

        // Every object gets its conditional formulas set up first. Only field and text objects get
        // further setup, and the other kinds listed pass through.
        foreach (CrystalDecisions.ReportAppServer.ReportDefModel.ReportObject Obj in _ReportObjectController.GetAllReportObjects()) {
          SetupConditionalFormulas(Obj);

          switch (Obj.Kind) {
            case CrReportObjectKindEnum.crReportObjectKindField:
              SetupFieldObject(Obj);
              break;
            case CrReportObjectKindEnum.crReportObjectKindText:
              SetupTextObject(Obj);
              break;
            case CrReportObjectKindEnum.crReportObjectKindLine:
              break;
            case CrReportObjectKindEnum.crReportObjectKindBox:
              break;
            case CrReportObjectKindEnum.crReportObjectKindSubreport:
              break;
            case CrReportObjectKindEnum.crReportObjectKindPicture:
              break;
            case CrReportObjectKindEnum.crReportObjectKindChart:
              break;
            case CrReportObjectKindEnum.crReportObjectKindCrossTab:
              break;
            case CrReportObjectKindEnum.crReportObjectKindBlobField:
              break;
            case CrReportObjectKindEnum.crReportObjectKindFieldHeading:
              break;
          }
        }

        // Engine sections are matched to client-document sections by name for their condition
        // formulas.
        foreach (Section section in _ReportDocument.ReportDefinition.Sections) {
          SectionConditionFormula(_clientReportDoc.ReportDefinition.FindSectionByName(section.Name));
        }

        SetupFormulaFields();
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// Appends Product and Token elements to the request's
    /// //Report/FunctionCredentials/ExtendedData/Logon node and rewrites XmlIn in place. Each
    /// request built here carries that Logon element.
    /// </summary>
    private static void AppendLicence(ref string XmlIn) {
      try {
        var doc = new XmlDocument();
        doc.LoadXml(XmlIn);
        var logon = doc.SelectSingleNode("//Report/FunctionCredentials/ExtendedData/Logon");
        var product = doc.CreateElement("Product");
        product.InnerText = "SYSPRO Reporting Services";
        logon.AppendChild(product);
        var token = doc.CreateElement("Token");
        token.InnerText = "YOUR_LICENCE_TOKEN";
        logon.AppendChild(token);
        XmlIn = doc.OuterXml;
        doc = null;
        product = null;
        logon = null;
      }
      catch{
        throw;
      }
    }

    private static void ApplyTheme(ref ReportDocument _ReportDocument, XmlDocument xmlTheme) {
      Font themeFont;
      try {
        //each area that the theme names: its font and colours to its sections and their text and field objects
        foreach (XmlNode themeArea in xmlTheme.SelectNodes("//Area")) {
          // Enum.Parse is case-sensitive and throws on a Kind that AreaSectionKind lacks. A
          // missing attribute fails when its Value is read.
          var areaKind = (AreaSectionKind) Enum.Parse(typeof(AreaSectionKind), themeArea.Attributes.GetNamedItem("Kind").Value);
          // Size is parsed with the invariant culture, so "8.5" means eight and a half points in
          // any locale. Bold must be exactly "Y" for bold, and any other value gives regular.
          themeFont = new Font(themeArea.Attributes.GetNamedItem("Font").Value, float.Parse(themeArea.Attributes.GetNamedItem("Size").Value, System.Globalization.CultureInfo.InvariantCulture), themeArea.Attributes.GetNamedItem("Bold").Value == "Y" ? FontStyle.Bold : FontStyle.Regular);
          var areaColour = Color.FromName(themeArea.Attributes.GetNamedItem("Colour").Value);
          foreach (Section section in _ReportDocument.ReportDefinition.Sections) {
            if (section.Kind != areaKind) {
              continue;
            }
            section.SectionFormat.BackgroundColor = Color.FromName(themeArea.Attributes.GetNamedItem("BackColour").Value);
            foreach (ReportObject crReportObject in section.ReportObjects) {
              if (crReportObject.Kind == ReportObjectKind.TextObject) {
                ((TextObject) crReportObject).ApplyFont(themeFont);
                ((TextObject) crReportObject).Color = areaColour;
              }
              else if (crReportObject.Kind == ReportObjectKind.FieldObject) {
                ((FieldObject) crReportObject).ApplyFont(themeFont);
                ((FieldObject) crReportObject).Color = areaColour;
              }
            }
          }
          // One font is built per Area element and disposed after it has been applied to every
          // matching section.
          themeFont.Dispose();
        }
      }
      catch{
        throw;
      }
      finally {
        themeFont = null;
      }
    }

    /// <summary>
    /// The licence elements are added to the local XmlIn before sending, so a retry resends the
    /// already-extended request without adding them again.
    /// </summary>
    private static string callBOQuery(string XmlIn) {
      string XmlReturn = null;
      try {
        AppendLicence(ref XmlIn);
        XmlReturn = CCIObject.CallSYSPRO("", XmlIn);
        CheckExceptions(XmlReturn);
        return XmlReturn;
      }
      catch (Exception error) {
        // Matched case-insensitively against any failure, including an ErrorDescription raised by
        // CheckExceptions. The request is resent once on a new session, and a second failure
        // propagates.
        if (error.Message.ToLower().Contains("syspro instance no longer valid")) {
          //attempt to resolve
          return SYSPRONotValid(XmlIn);
        }
        throw;
      }
      finally {
        XmlReturn = null;
      }
    }

    /// <summary>
    /// Sends a COMPRF query for the listed modules and hands the parsed reply to PopulateClsHelper.
    /// </summary>
    private static void CallCOMPRF() {
      StringBuilder XMLStringBuilder;
      XmlDocument xmlDoc;
      try {
        XMLStringBuilder = new StringBuilder();
        XMLStringBuilder.Append("<Report>");
        XMLStringBuilder.Append("<FunctionInformation>");
        XMLStringBuilder.Append("<FunctionMethod>Query</FunctionMethod>");
        XMLStringBuilder.Append("<FunctionObject>COMPRF</FunctionObject>");
        XMLStringBuilder.Append("</FunctionInformation>");
        XMLStringBuilder.Append("<FunctionCredentials>");
        XMLStringBuilder.Append("<UserName><![CDATA[" + UserLoginCode + "]]></UserName>");
        XMLStringBuilder.Append("<Password/>");
        XMLStringBuilder.Append("<CompanyID><![CDATA[" + CompanyId + "]]></CompanyID>");
        XMLStringBuilder.Append("<CompanyPassword/>");
        XMLStringBuilder.Append("<LanguageCode/>");
        XMLStringBuilder.Append("<LogLevel/>");
        XMLStringBuilder.Append("<ServiceAccount/>");
        XMLStringBuilder.Append("<ExtendedData>");
        XMLStringBuilder.Append("<Logon><reporting>Y</reporting></Logon>");
        XMLStringBuilder.Append("</ExtendedData>");
        XMLStringBuilder.Append("</FunctionCredentials>");
        XMLStringBuilder.Append("<FunctionRequest><Printer/><Schema/>");
        XMLStringBuilder.Append("<RouteTo><Person>ADMIN</Person></RouteTo>");
        XMLStringBuilder.Append("<ReportName>Customer Query</ReportName>");
        XMLStringBuilder.Append("<ReportExtractType/>");
        XMLStringBuilder.Append("</FunctionRequest>");
        XMLStringBuilder.Append("<FunctionData>");
        XMLStringBuilder.Append("<FunctionParameterXmlIn><D>try</D></FunctionParameterXmlIn>");
        XMLStringBuilder.Append("<FunctionXMLIn><Query><Option><IncludeModules>ar,csh,ap,inv,eft,ass,bom,gen,cms,rqp,rma,wip,sor,io,dis,por</IncludeModules></Option></Query></FunctionXMLIn></FunctionData></Report>");
        xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(callBOQuery(XMLStringBuilder.ToString()));

        PopulateClsHelper(ref xmlDoc);
      }
      catch{
        throw;
      }
      finally {
        XMLStringBuilder = null;
        xmlDoc = null;
      }
    }

    private static void CheckDocumentTableNames(ref ISCRTable crTableNew, ISCRTable CrTableOld) {
      try {
        //set correct QualifiedName in case of SSRS
        if (string.Compare(CrTableOld.Name, "Documents/Document/DetailData/DetailLine/BalanceBroughtForward", true) == 0) {
          // For example, a QualifiedName ending ".../BalanceBroughtForward" becomes
          // ".../Balance_Brought_Forward". Replace changes every occurrence in the name, and names
          // are compared case-insensitively.
          crTableNew.QualifiedName = CrTableOld.QualifiedName.Replace("BalanceBroughtForward", "Balance_Brought_Forward");
        }
        else if (string.Compare(CrTableOld.Name, "Documents/Document/DetailData/DetailLine/Monthtodate", true) == 0) {
          crTableNew.QualifiedName = CrTableOld.QualifiedName.Replace("Monthtodate", "Month_to_date");
        }
        else if (string.Compare(CrTableOld.Name, "Documents/Document/DetailData/DetailLine/PostDatedCheck", true) == 0) {
          crTableNew.QualifiedName = CrTableOld.QualifiedName.Replace("PostDatedCheck", "Post_Dated_Check");
        }
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// Throws with the text of the first ErrorDescription found at any depth. A reply that is not
    /// XML throws XmlException from LoadXml.
    /// </summary>
    private static void CheckExceptions(string XmlReturn) {
      var replyDoc = new XmlDocument();
      try {
        replyDoc.LoadXml(XmlReturn);
        if (replyDoc.SelectSingleNode("//ErrorDescription") != null) {
          throw new Exception(replyDoc.SelectSingleNode("//ErrorDescription").InnerText);
        }
      }
      catch{
        throw;
      }
      finally {
        replyDoc = null;
      }
    }

    /// <summary>
    /// Sends a COMSET update the first time a company-preference document lacks ServerUpdated, then
    /// makes sure the Output node has DefaultSave.
    /// </summary>
    private static void CheckServerUpdate(ref XmlNode Option) {
      try {
        if (xmlCompPreference.DocumentElement.Attributes.GetNamedItem("ServerUpdated") != null) {
          return;
        }
        // The marker is added before the update is sent, so it stays on the document even if the
        // call fails. A fresh reply from GetCompanyPreferences starts without it.
        var Attr = xmlCompPreference.CreateAttribute("ServerUpdated");
        Attr.Value = "0";
        xmlCompPreference.DocumentElement.Attributes.Append(Attr);
        Attr = null;

        var XMLStringBuilder = new StringBuilder();
        XMLStringBuilder.Append("<Report>");
        XMLStringBuilder.Append("<FunctionInformation>");
        XMLStringBuilder.Append("<FunctionMethod>Update</FunctionMethod>");
        XMLStringBuilder.Append("<FunctionObject>COMSET</FunctionObject>");
        XMLStringBuilder.Append("</FunctionInformation>");
        XMLStringBuilder.Append("<FunctionCredentials>");
        XMLStringBuilder.Append("<UserName><![CDATA[" + UserLoginCode + "]]></UserName>");
        XMLStringBuilder.Append("<Password/>");
        XMLStringBuilder.Append("<CompanyID><![CDATA[" + CompanyId + "]]></CompanyID>");
        XMLStringBuilder.Append("<CompanyPassword/>");
        XMLStringBuilder.Append("<LanguageCode/>");
        XMLStringBuilder.Append("<LogLevel/>");
        XMLStringBuilder.Append("<ServiceAccount/>");
        XMLStringBuilder.Append("<ExtendedData>");
        XMLStringBuilder.Append("<Logon><reporting>Y</reporting></Logon>");
        XMLStringBuilder.Append("</ExtendedData>");
        XMLStringBuilder.Append("</FunctionCredentials>");
        XMLStringBuilder.Append("<FunctionRequest><Printer/><Schema/>");
        XMLStringBuilder.Append("<RouteTo><Person>ADMIN</Person></RouteTo>");
        XMLStringBuilder.Append("<ReportName>Customer Query</ReportName>");
        XMLStringBuilder.Append("<ReportExtractType/>");
        XMLStringBuilder.Append("</FunctionRequest>");
        XMLStringBuilder.Append("<FunctionData>");
        XMLStringBuilder.Append("<FunctionParameterXmlIn><SetupComset><Parameters><filetype>MC</filetype>");
        XMLStringBuilder.Append("<ValidateOnly>N</ValidateOnly></Parameters></SetupComset></FunctionParameterXmlIn>");
        XMLStringBuilder.Append("<FunctionXMLIn>");
        XMLStringBuilder.Append("<try>d</try>");
        XMLStringBuilder.Append("</FunctionXMLIn></FunctionData></Report>");

        callBOQuery(XMLStringBuilder.ToString());
        SetNewCompanyOptions(ref Option, false);
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// Finds the value under the registry key whose name begins "BASEDIR" and whose data equals the
    /// startup folder, both compared upper-cased, and takes the instance from that name.
    /// </summary>
    private static void GetBaseDir() {
      RegistryKey RegKey = null;
      try {
        var Path = Application.StartupPath;
        var bDir = "Software\\SYSPRO\\e.net solutions";
        RegKey = Registry.LocalMachine.OpenSubKey(bDir);
        var ValueNames = RegKey == null ? new string[0] : RegKey.GetValueNames();
        var bFound = false;

        foreach (string ValueName in ValueNames) {
          if (ValueName.ToUpper().StartsWith("BASEDIR")) {
            if (RegKey.GetValue(ValueName).ToString().ToUpper() == Path.ToUpper()) {
              bFound = true;
              // "BaseDir" gives "0", and "BaseDir2" gives "2". Only the eighth character is used,
              // so "BaseDir12" gives "1". When several values match, the last one read wins.
              sysproInst = ValueName.Length == 7 ? "0" : ValueName.Substring(7, 1);
            }
          }
        }
        // A missing key counts as no match, and that throws unless isVSDevEnvironment is set.
        if (!bFound && (!isVSDevEnvironment)) {
          throw new InvalidProgramException("SRS is unable to find a valid BaseDir entry in the registry.");
        }
      }
      catch{
        throw;
      }
      finally {
        if (RegKey != null) {
          RegKey.Close();
        }
      }
    }

    /// <summary>
    /// Queries the company's reporting options with COMGET file type RO, keeps the whole reply in
    /// xmlCompPreference and copies the options into static fields. A missing node or attribute
    /// throws.
    /// </summary>
    private static void GetCompanyPreferences() {
      try {
        var XMLStringBuilder = new StringBuilder();
        //get the company's preferences
        XMLStringBuilder.Append("<Report>");
        XMLStringBuilder.Append("<FunctionInformation>");
        XMLStringBuilder.Append("<FunctionMethod>Query</FunctionMethod>");
        XMLStringBuilder.Append("<FunctionObject>COMGET</FunctionObject>");
        XMLStringBuilder.Append("</FunctionInformation>");
        XMLStringBuilder.Append("<FunctionCredentials>");
        XMLStringBuilder.Append("<UserName><![CDATA[" + UserLoginCode + "]]></UserName>");
        XMLStringBuilder.Append("<Password/>");
        XMLStringBuilder.Append("<CompanyID><![CDATA[" + CompanyId + "]]></CompanyID>");
        XMLStringBuilder.Append("<CompanyPassword/>");
        XMLStringBuilder.Append("<LanguageCode/>");
        XMLStringBuilder.Append("<LogLevel/>");
        XMLStringBuilder.Append("<ServiceAccount/>");
        XMLStringBuilder.Append("<ExtendedData>");
        XMLStringBuilder.Append("<Logon><reporting>Y</reporting></Logon>");
        XMLStringBuilder.Append("</ExtendedData>");
        XMLStringBuilder.Append("</FunctionCredentials>");
        XMLStringBuilder.Append("<FunctionRequest><Printer/><Schema/>");
        XMLStringBuilder.Append("<RouteTo><Person>ADMIN</Person></RouteTo>");
        XMLStringBuilder.Append("<ReportName>Customer Query</ReportName>");
        XMLStringBuilder.Append("<ReportExtractType/>");
        XMLStringBuilder.Append("</FunctionRequest>");
        XMLStringBuilder.Append("<FunctionData>");
        XMLStringBuilder.Append("<FunctionParameterXmlIn><D>try</D></FunctionParameterXmlIn>");
        XMLStringBuilder.Append("<FunctionXMLIn><Query><Key><FileType>RO</FileType></Key></Query></FunctionXMLIn></FunctionData></Report>");

        xmlCompPreference = new XmlDocument();
        xmlCompPreference.LoadXml(callBOQuery(XMLStringBuilder.ToString()));
        {
          var Option = xmlCompPreference.SelectSingleNode("//ReportingServicesOptions/Archive");
          var Type = Option.Attributes.GetNamedItem("Type").Value;
          // Only "RPT", "PDF" and "BTH" are taken, and any other Type leaves archiveType
          // unchanged.
          if (Type == "RPT") {
            archiveType = "RPT";
          }
          if (Type == "PDF") {
            archiveType = "PDF";
          }
          if (Type == "BTH") {
            archiveType = "BTH";
          }

          Option = xmlCompPreference.SelectSingleNode("//ReportingServicesOptions/Theme");
          defaultTheme = Option.Attributes.GetNamedItem("Name").Value;
          if (string.IsNullOrEmpty(defaultTheme)) {
            defaultTheme = "No Theme";
          }
          // bool.Parse accepts only "true" or "false" in any case. A value such as "Y" throws
          // FormatException.
          themesEnabled = bool.Parse(Option.Attributes.GetNamedItem("Enabled").Value);


          Option = xmlCompPreference.SelectSingleNode("//ReportingServicesOptions/Output");
          saveOptionsChecked = bool.Parse(Option.Attributes.GetNamedItem("Save").Value);
          saveOptionsDisabled = bool.Parse(Option.Attributes.GetNamedItem("DisableSave").Value);
          // Adds DefaultSave="false" when it is absent, so the parse below always finds it.
          if (Option.Attributes.GetNamedItem("DefaultSave") == null) {
            SetNewCompanyOptions(ref Option, true);
          }
          saveOptionsDefault = bool.Parse(Option.Attributes.GetNamedItem("DefaultSave").Value);
          archiveReportChecked = bool.Parse(Option.Attributes.GetNamedItem("Archive").Value);
          archiveReportDisabled = bool.Parse(Option.Attributes.GetNamedItem("DisableArchive").Value);

          // PaperSize is read only when a Printing element sits directly under the root, and it
          // must be an integer.
          if (xmlCompPreference.DocumentElement.SelectSingleNode("Printing") != null) {
            var PrintingPreferences = xmlCompPreference.DocumentElement.SelectSingleNode("Printing");
            defaultPrintPageSize = int.Parse(PrintingPreferences.Attributes.GetNamedItem("PaperSize").Value);
          }
          CheckServerUpdate(ref Option);
        }
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// Opens the session and loads the operator preferences (COMGET file type PR) into
    /// xmlPreference, which is created once and reloaded on later calls.
    /// </summary>
    private static void GetOperatorPreferences() {
      try {
        var XMLStringBuilder = new StringBuilder();
        //get the operator's preferences
        XMLStringBuilder.Append("<Report>");
        XMLStringBuilder.Append("<FunctionInformation>");
        XMLStringBuilder.Append("<FunctionMethod>Query</FunctionMethod>");
        XMLStringBuilder.Append("<FunctionObject>COMGET</FunctionObject>");
        XMLStringBuilder.Append("</FunctionInformation>");
        XMLStringBuilder.Append("<FunctionCredentials>");
        XMLStringBuilder.Append("<UserName><![CDATA[" + UserLoginCode + "]]></UserName>");
        XMLStringBuilder.Append("<Password/>");
        XMLStringBuilder.Append("<CompanyID><![CDATA[" + CompanyId + "]]></CompanyID>");
        XMLStringBuilder.Append("<CompanyPassword/>");
        XMLStringBuilder.Append("<LanguageCode/>");
        XMLStringBuilder.Append("<LogLevel/>");
        XMLStringBuilder.Append("<ServiceAccount/>");
        XMLStringBuilder.Append("<ExtendedData>");
        XMLStringBuilder.Append("<Logon><reporting>Y</reporting></Logon>");
        XMLStringBuilder.Append("</ExtendedData>");
        XMLStringBuilder.Append("</FunctionCredentials>");
        XMLStringBuilder.Append("<FunctionRequest><Printer/><Schema/>");
        XMLStringBuilder.Append("<RouteTo><Person>ADMIN</Person></RouteTo>");
        XMLStringBuilder.Append("<ReportName>Customer Query</ReportName>");
        XMLStringBuilder.Append("<ReportExtractType/>");
        XMLStringBuilder.Append("</FunctionRequest>");
        XMLStringBuilder.Append("<FunctionData>");
        XMLStringBuilder.Append("<FunctionParameterXmlIn><D>try</D></FunctionParameterXmlIn>");
        XMLStringBuilder.Append("<FunctionXMLIn><Query><Key><FileType>PR</FileType></Key></Query></FunctionXMLIn></FunctionData></Report>");

        if (xmlPreference == null) {
          xmlPreference = new XmlDocument();
        }
        // The session starts here, after GetBaseDir has set sysproInst and before the first query
        // is sent.
        StartSession();

        //get operator preferences
        xmlPreference.LoadXml(callBOQuery(XMLStringBuilder.ToString()));
        XMLStringBuilder = null;
        OutputLogMessage("Did Session Initialize");
        OutputLogMessage("Got Operator Preference");

        // An operator file without TickOver gets the value "3" on the in-memory document.
        if (xmlPreference.DocumentElement.Attributes.GetNamedItem("TickOver") == null) {
          var Attr = xmlPreference.CreateAttribute("TickOver");
          Attr.Value = "3";
          xmlPreference.DocumentElement.Attributes.Append(Attr);
        }
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// Returns what follows the mask's length, so ("BaseDir2", "BaseDir") gives "2". A mask longer
    /// than the input throws ArgumentOutOfRangeException.
    /// </summary>
    private static string GetSubString(string inputString, string maskString) {
      try {
        return inputString.Substring(maskString.Length);
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// Queries COMGET file type RT for the named theme and returns the raw reply, which
    /// ShowThemeOnReport loads as the theme.
    /// </summary>
    private static string GetThemeFile(string ThemeName) {
      try {
        var XMLStringBuilder = new StringBuilder();
        XMLStringBuilder.Append("<Report>");
        XMLStringBuilder.Append("<FunctionInformation>");
        XMLStringBuilder.Append("<FunctionMethod>Query</FunctionMethod>");
        XMLStringBuilder.Append("<FunctionObject>COMGET</FunctionObject>");
        XMLStringBuilder.Append("</FunctionInformation>");
        XMLStringBuilder.Append("<FunctionCredentials>");
        XMLStringBuilder.Append("<UserName><![CDATA[" + UserLoginCode + "]]></UserName>");
        XMLStringBuilder.Append("<Password/>");
        XMLStringBuilder.Append("<CompanyID><![CDATA[" + CompanyId + "]]></CompanyID>");
        XMLStringBuilder.Append("<CompanyPassword/>");
        XMLStringBuilder.Append("<LanguageCode/>");
        XMLStringBuilder.Append("<LogLevel/>");
        XMLStringBuilder.Append("<ServiceAccount/>");
        XMLStringBuilder.Append("<ExtendedData>");
        XMLStringBuilder.Append("<Logon><reporting>Y</reporting></Logon>");
        XMLStringBuilder.Append("</ExtendedData>");
        XMLStringBuilder.Append("</FunctionCredentials>");
        XMLStringBuilder.Append("<FunctionRequest><Printer/><Schema/>");
        XMLStringBuilder.Append("<RouteTo><Person>ADMIN</Person></RouteTo>");
        XMLStringBuilder.Append("<ReportName>Customer Query</ReportName>");
        XMLStringBuilder.Append("<ReportExtractType/>");
        XMLStringBuilder.Append("</FunctionRequest>");
        XMLStringBuilder.Append("<FunctionData>");
        XMLStringBuilder.Append("<FunctionParameterXmlIn><D>try</D></FunctionParameterXmlIn>");
        // SecurityElement.Escape turns &, <, >, quotes and apostrophes into entities, so a name
        // like "Blue & Grey" keeps the request well-formed.
        XMLStringBuilder.Append("<FunctionXMLIn><Query><Key><FileType>RT</FileType><FileName>" + System.Security.SecurityElement.Escape(ThemeName) + "</FileName></Key></Query>");
        XMLStringBuilder.Append("</FunctionXMLIn></FunctionData></Report>");

        return callBOQuery(XMLStringBuilder.ToString());
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// With OptionsMissing true, DefaultSave is set to "false" even if present, since SetNamedItem
    /// replaces an attribute of that name. With false, it is only added when absent.
    /// </summary>
    private static void SetNewCompanyOptions(ref XmlNode Option, bool OptionsMissing) {
      try {
        //an older company file lacks the newer output options: give them their defaults
        if (OptionsMissing || Option.Attributes.GetNamedItem("DefaultSave") == null) {
          var Attr = Option.OwnerDocument.CreateAttribute("DefaultSave");
          Attr.Value = "false";
          Option.Attributes.SetNamedItem(Attr);
        }
      }
      catch{
        throw;
      }
    }

    private static void SetSubReportDataSource(ReportDocument _ReportDocument, string SchemaFile, string XmlFile, bool DocumentPrinting, string SubReportName) {
      try {
        //the subreport's tables get what the main report's tables get: the engine gives a subreport no client document, so the main report's subreport controller reaches them
        OutputLogMessage(string.Format("Setting datasource for subreport '{0}'", SubReportName));
        SetTablesDataSource(_ReportDocument.ReportClientDocument.SubreportController.GetSubreport(SubReportName).DatabaseController, SchemaFile, XmlFile, DocumentPrinting);
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// Every table is cloned, but only tables whose connection kind is CRQE are re-pointed. A
    /// failed SetTableLocation is logged and the next table is still tried.
    /// </summary>
    private static void SetTablesDataSource(DatabaseController dbController, string SchemaFile, string XmlFile, bool DocumentPrinting) {
      CrystalDecisions.ReportAppServer.DataDefModel.ConnectionInfo tableConnectionInfo;
      CrystalDecisions.ReportAppServer.DataDefModel.PropertyBag dataConnectionInfoAttributes;
      CrystalDecisions.ReportAppServer.DataDefModel.PropertyBag dataConnectionInfoPropertyBag;
      ISCRTable clonedTable;

      try {
        OutputLogMessage("Retrieved report database controller");
        OutputLogMessage("Database table count: " + dbController.Database.Tables.Count);
        foreach (ISCRTable table in dbController.Database.Tables) {
          OutputLogMessage(string.Format("Checking table '{0}'", table.Name));
          // The clone receives the new names and connection attributes, then replaces the original
          // through SetTableLocation.
          clonedTable = table.Clone(true);
          tableConnectionInfo = clonedTable.ConnectionInfo;
          dataConnectionInfoAttributes = tableConnectionInfo.Attributes;

          if (DocumentPrinting) {
            CheckDocumentTableNames(ref clonedTable, table);
          }

          if (tableConnectionInfo.Kind == CrConnectionInfoKindEnum.crConnectionInfoKindCRQE) {
            OutputLogMessage(string.Format("   Setting datasource for table '{0}'", table.Name));

            dataConnectionInfoPropertyBag = new PropertyBagClass();
            dataConnectionInfoPropertyBag.Add("Local Schema File", SchemaFile);
            dataConnectionInfoPropertyBag.Add("Local XML File", XmlFile);
            dataConnectionInfoAttributes["QE_LogonProperties"] = dataConnectionInfoPropertyBag;
            // For XmlFile "data.xml" and SchemaFile "data.xsd" the description is "data.xml
            // data.xsd".
            dataConnectionInfoAttributes["QE_ServerDescription"] = XmlFile + " " + SchemaFile;

            try {
              dbController.SetTableLocation(table, clonedTable);
              OutputLogMessage("Set table location");
            }
            catch (Exception ex) {
              OutputLogMessage("Exception: " + ex.Message);
            }
          }
        }
      }
      catch{
        throw;
      }
      finally {
        clonedTable = null;
        dataConnectionInfoPropertyBag = null;
        dataConnectionInfoAttributes = null;
        tableConnectionInfo = null;
      }
    }

    /// <summary>
    /// Fetches the named theme from the server and applies its areas. An unknown name or malformed
    /// reply throws out to ApplyReportTheme.
    /// </summary>
    private static void ShowThemeOnReport(ref ReportDocument _ReportDocument, string ThemeName) {
      XmlDocument xmlTheme;
      try {
        xmlTheme = new XmlDocument();
        xmlTheme.LoadXml(GetThemeFile(ThemeName));
        ApplyTheme(ref _ReportDocument, xmlTheme);
      }
      catch{
        throw;
      }
      finally {
        xmlTheme = null;
      }
    }

    /// <summary>
    /// Builds the InitializeSession request from the connection settings and stores the returned
    /// session in sysproSession. A call here replaces any session already held, and TimeOut is
    /// always sent empty.
    /// </summary>
    private static void StartSession() {
      try {
        var sbSessionString = new StringBuilder();
        sbSessionString.Append("<InitializeSession>");
        sbSessionString.Append("<sysproinstance><![CDATA[" + sysproInst + "]]></sysproinstance>");
        sbSessionString.Append("<IMPWRK><![CDATA[" + WrkFile + "]]></IMPWRK>");
        sbSessionString.Append("<IMPACTINI><![CDATA[" + IniFile + "]]></IMPACTINI>");
        sbSessionString.Append("<TimeOut></TimeOut>");
        sbSessionString.Append("<PortNumber><![CDATA[" + PortNumber + "]]></PortNumber>");
        // ClientServer is sent as 1 or 0.
        if (ClientServer) {
          sbSessionString.Append("<ClientServer>1</ClientServer>");
        }
        else {
          sbSessionString.Append("<ClientServer>0</ClientServer>");
        }
        sbSessionString.Append("<IPAddress><![CDATA[" + IpAddress + "]]></IPAddress>");
        sbSessionString.Append("<Serv><![CDATA[" + Server + "]]></Serv>");
        sbSessionString.Append("</InitializeSession>");
        OutputLogMessage("IpAddress: " + IpAddress);
        OutputLogMessage("Serv: " + Server);
        OutputLogMessage("Calling Initialize:");
        sysproSession = CCIObject.InitializeSession(sbSessionString.ToString());
        OutputLogMessage("CALLED Initialize:");
        sbSessionString = null;
      }
      catch{
        throw;
      }
    }

    /// <summary>
    /// Called only from callBOQuery's retry path. It opens a new session and resends the request
    /// once, and any failure propagates without another retry.
    /// </summary>
    private static string SYSPRONotValid(string XmlIn) {
      string XmlReturn = null;
      try {
        OutputLogMessage("SYSPRO instance no longer valid: starting a new session");
        StartSession();
        XmlReturn = CCIObject.CallSYSPRO("", XmlIn);
        CheckExceptions(XmlReturn);
        return XmlReturn;
      }
      catch{
        throw;
      }
      finally {
        XmlReturn = null;
      }
    }

    #endregion
  }
}
