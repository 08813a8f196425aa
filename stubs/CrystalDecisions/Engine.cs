// Stand-in for SAP Crystal Reports' Engine (CrystalDecisions.CrystalReports.Engine; Windows-only, COM-based,
// not served by NuGet): the ReportDocument view over the one report model of ReportAppServer.cs. Its objects
// are found by name each time they are read, so they show what the RAS controllers have changed.
// ReportDocument.Load reads a plain XML layout (SAP's .rpt format is not read; no rendering, printing or export):
//
// <Report>
//   <Section Name="ReportHeaderSection1" Kind="ReportHeader">          Kind: a CrystalDecisions.Shared.AreaSectionKind
//     <Formula Kind="crSectionAreaConditionFormulaTypeEnableSuppress">...</Formula>   a section condition formula
//     <TextObject Name="Text1" Font="Arial" Size="10" CanGrow="Y">      Font, Size and CanGrow may be left out
//       <Paragraph><TextElement>Company </TextElement><FieldElement>{Root/SystemInformation.CompanyName}</FieldElement></Paragraph>
//     </TextObject>
//     <FieldObject Name="Field1" DataSource="{Root/SystemInformation.CompanyName}">
//       <Formula Kind="crSuppress">...</Formula>                        an object condition formula
//     </FieldObject>
//     <SubreportObject Name="Subreport1" SubreportName="Lines"/>
//   </Section>
//   <FormulaField Name="Title">...</FormulaField>
//   <Table Name="Customer" QualifiedName="Customers/Customer" Connection="crConnectionInfoKindCRQE"/>
//   <Subreport Name="Lines"> sections, formula fields and tables, as in Report </Subreport>
// </Report>
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.Shared;
using RAS = CrystalDecisions.ReportAppServer.ReportDefModel;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private ReportClientDocument document;
        private readonly bool isSubreport;

        public ReportDocument()
        {
        }

        internal ReportDocument(ReportClientDocument Document, string Name)
        {
            document = Document;
            this.Name = Name;
            isSubreport = true;
        }

        public string Name { get; private set; }

        // as the engine: a subreport has no client document and no subreports; the main report's SubreportController reaches it
        public ISCDReportClientDocument ReportClientDocument
        {
            get { return isSubreport ? throw new NotSupportedException("Not supported within subreports.") : document; }
        }

        public ReportDefinition ReportDefinition
        {
            get { return new ReportDefinition(document); }
        }

        public List<ReportDocument> Subreports
        {
            get { return isSubreport ? throw new NotSupportedException("Not supported within subreports.") : document.Subreports.Select(subreport => new ReportDocument(subreport.Value, subreport.Key)).ToList(); }
        }

        public void Load(string filename)
        {
            var layout = new XmlDocument { PreserveWhitespace = true };
            // A missing or unreadable file raises the XmlDocument's own exceptions here, such as
            // FileNotFoundException or XmlException, while Crystal Reports reports a failed load
            // as a LoadSaveReportException.
            layout.Load(filename);
            document = Read(layout.DocumentElement);
        }

        // the document edits the subreport itself, so disposing of it loses nothing
        public ReportDocument OpenSubreport(string subreportName)
        {
            return new ReportDocument(document.Subreports[subreportName], subreportName);
        }

        /// <summary>
        /// An empty body in this stub, whereas in Crystal Reports Refresh discards the report's
        /// saved data so that it is read again from the data source the next time the report is
        /// viewed or exported.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Does nothing in this stub, unlike Crystal Reports, where disposing of the document
        /// closes the loaded report and releases what the engine holds for it.
        /// </summary>
        public void Dispose()
        {
        }

        private static ReportClientDocument Read(XmlElement Report)
        {
            var document = new ReportClientDocument();
            foreach (var element in Report.ChildNodes.OfType<XmlElement>())
            {
                switch (element.Name)
                {
                    case "Section":
                        var section = new RAS.Section { Name = element.GetAttribute("Name"), Kind = (AreaSectionKind)Enum.Parse(typeof(AreaSectionKind), element.GetAttribute("Kind")) };
                        foreach (var child in element.ChildNodes.OfType<XmlElement>())
                        {
                            if (child.Name == "Formula")
                            {
                                ReadFormula(section.Format.ConditionFormulas, child);
                            }
                            else
                            {
                                section.ReportObjects.Add(ReadObject(child, section.Name));
                            }
                        }
                        document.ReportDefinition.Sections.Add(section);
                        break;
                    case "FormulaField":
                        document.DataDefinition.Formulas.Add(new FormulaField { Name = element.GetAttribute("Name"), Text = element.InnerText });
                        break;
                    case "Table":
                        var table = new Table { Name = element.GetAttribute("Name"), QualifiedName = element.GetAttribute("QualifiedName") };
                        table.ConnectionInfo.Kind = (CrConnectionInfoKindEnum)Enum.Parse(typeof(CrConnectionInfoKindEnum), element.GetAttribute("Connection"));
                        document.Database.TableList.Add(table);
                        break;
                    case "Subreport":
                        document.Subreports.Add(element.GetAttribute("Name"), Read(element));
                        break;
                }
            }
            return document;
        }

        private static RAS.ReportObject ReadObject(XmlElement Element, string SectionName)
        {
            RAS.ReportObject reportObject;
            switch (Element.Name)
            {
                case "TextObject":
                    var textObject = new RAS.TextObjectClass();
                    foreach (var paragraphElement in Element.GetElementsByTagName("Paragraph").OfType<XmlElement>())
                    {
                        var paragraph = new RAS.ParagraphClass();
                        foreach (var child in paragraphElement.ChildNodes.OfType<XmlElement>())
                        {
                            paragraph.ParagraphElements.Add(child.Name == "FieldElement"
                                ? (RAS.ParagraphElement)new RAS.ParagraphFieldElementClass { DataSource = child.InnerText }
                                : new RAS.ParagraphTextElementClass { Text = child.InnerText });
                        }
                        textObject.Paragraphs.Add(paragraph);
                    }
                    reportObject = textObject;
                    break;
                case "FieldObject":
                    reportObject = new RAS.FieldObject { DataSourceName = Element.GetAttribute("DataSource") };
                    break;
                case "SubreportObject":
                    reportObject = new RAS.SubreportObject { SubreportName = Element.GetAttribute("SubreportName") };
                    break;
                default:
                    throw new FormatException("Unknown report object '" + Element.Name + "'");
            }
            reportObject.Name = Element.GetAttribute("Name");
            reportObject.SectionName = SectionName;
            reportObject.Format.EnableCanGrow = Element.GetAttribute("CanGrow") == "Y";
            if (Element.HasAttribute("Font"))
            {
                reportObject.Font = new Font(Element.GetAttribute("Font"), float.Parse(Element.GetAttribute("Size"), CultureInfo.InvariantCulture));
            }
            foreach (var formula in Element.ChildNodes.OfType<XmlElement>().Where(child => child.Name == "Formula"))
            {
                ReadFormula(reportObject.Format.ConditionFormulas, formula);
            }
            return reportObject;
        }

        private static void ReadFormula<TKind>(RAS.ConditionFormulas<TKind> Formulas, XmlElement Formula)
        {
            Formulas[(TKind)Enum.Parse(typeof(TKind), Formula.GetAttribute("Kind"))].Text = Formula.InnerText;
        }
    }

    public class ReportDefinition
    {
        private readonly ReportClientDocument document;

        internal ReportDefinition(ReportClientDocument Document)
        {
            document = Document;
        }

        public List<Section> Sections
        {
            get { return document.ReportDefinition.Sections.Select(section => new Section(document, section)).ToList(); }
        }

        public ReportObjects ReportObjects
        {
            get { return new ReportObjects(document, document.ReportDefinition.Sections.SelectMany(section => section.ReportObjects)); }
        }
    }

    public class Section
    {
        private readonly ReportClientDocument document;
        private readonly RAS.Section section;

        internal Section(ReportClientDocument Document, RAS.Section Section)
        {
            document = Document;
            section = Section;
        }

        public string Name
        {
            get { return section.Name; }
        }

        public AreaSectionKind Kind
        {
            get { return section.Kind; }
        }

        public SectionFormat SectionFormat
        {
            get { return new SectionFormat(section.Format); }
        }

        public ReportObjects ReportObjects
        {
            get { return new ReportObjects(document, section.ReportObjects); }
        }
    }

    public class SectionFormat
    {
        private readonly RAS.SectionFormat format;

        internal SectionFormat(RAS.SectionFormat Format)
        {
            format = Format;
        }

        public bool EnableSuppress
        {
            get { return format.EnableSuppress; }
            set { format.EnableSuppress = value; }
        }

        public Color BackgroundColor
        {
            get { return format.BackgroundColor; }
            set { format.BackgroundColor = value; }
        }
    }

    // the objects by index, or by name: null for a name that it lacks
    public class ReportObjects : List<ReportObject>
    {
        internal ReportObjects(ReportClientDocument Document, IEnumerable<RAS.ReportObject> Objects)
            : base(Objects.Select(item => ReportObject.View(Document, item)))
        {
        }

        public ReportObject this[string name]
        {
            get { return Find(item => item.Name == name); }
        }
    }

    public class ReportObject
    {
        protected readonly ReportClientDocument document;

        internal ReportObject(ReportClientDocument Document, string Name)
        {
            document = Document;
            this.Name = Name;
        }

        internal static ReportObject View(ReportClientDocument Document, RAS.ReportObject Object)
        {
            switch (Object.Kind)
            {
                case RAS.CrReportObjectKindEnum.crReportObjectKindText:
                    return new TextObject(Document, Object.Name);
                case RAS.CrReportObjectKindEnum.crReportObjectKindField:
                    return new FieldObject(Document, Object.Name);
                case RAS.CrReportObjectKindEnum.crReportObjectKindSubreport:
                    return new SubreportObject(Document, Object.Name);
                default:
                    return new ReportObject(Document, Object.Name);
            }
        }

        // the model's object of this name, as it stands now
        internal RAS.ReportObject Model
        {
            get { return document.ReportDefinition.FindObject(Name); }
        }

        public string Name { get; }

        public ReportObjectKind Kind
        {
            get { return (ReportObjectKind)Model.Kind; }
        }

        public ObjectFormat ObjectFormat
        {
            get { return new ObjectFormat(this); }
        }
    }

    public class FieldObject : ReportObject
    {
        internal FieldObject(ReportClientDocument Document, string Name) : base(Document, Name)
        {
        }

        public Font Font
        {
            get { return Model.Font; }
        }

        public Color Color
        {
            get { return Model.Color; }
            set { Model.Color = value; }
        }

        // as the engine, it takes the font's properties: the caller may dispose of the font
        public void ApplyFont(Font font)
        {
            Model.Font = (Font)font?.Clone();
        }
    }

    public class TextObject : ReportObject
    {
        internal TextObject(ReportClientDocument Document, string Name) : base(Document, Name)
        {
        }

        public Font Font
        {
            get { return Model.Font; }
        }

        public Color Color
        {
            get { return Model.Color; }
            set { Model.Color = value; }
        }

        // the paragraphs' text, a field element as its data source; setting it leaves one text element
        public string Text
        {
            get
            {
                return string.Join("\r\n", ((RAS.TextObject)Model).Paragraphs.Select(paragraph => string.Concat(paragraph.ParagraphElements.Select(element =>
                    element is RAS.ParagraphFieldElement ? ((RAS.ParagraphFieldElement)element).DataSource : ((RAS.ParagraphTextElement)element).Text))));
            }
            set
            {
                var paragraph = new RAS.ParagraphClass();
                paragraph.ParagraphElements.Add(new RAS.ParagraphTextElementClass { Text = value });
                var paragraphs = ((RAS.TextObject)Model).Paragraphs;
                paragraphs.RemoveAll();
                paragraphs.Add(paragraph);
            }
        }

        // as the engine, it takes the font's properties: the caller may dispose of the font
        public void ApplyFont(Font font)
        {
            Model.Font = (Font)font?.Clone();
        }
    }

    public class SubreportObject : ReportObject
    {
        internal SubreportObject(ReportClientDocument Document, string Name) : base(Document, Name)
        {
        }

        public string SubreportName
        {
            get { return ((RAS.SubreportObject)Model).SubreportName; }
        }

        public ReportDocument OpenSubreport(string subreportName)
        {
            return new ReportDocument(document.Subreports[subreportName], subreportName);
        }
    }

    public class ObjectFormat : IDisposable
    {
        private readonly ReportObject owner;

        internal ObjectFormat(ReportObject Owner)
        {
            owner = Owner;
        }

        private RAS.ObjectFormat Format
        {
            get { return owner.Model.Format; }
        }

        public Alignment HorizontalAlignment
        {
            get { return (Alignment)Format.HorizontalAlignment; }
            set { Format.HorizontalAlignment = (RAS.CrAlignmentEnum)value; }
        }

        public bool EnableSuppress
        {
            get { return Format.EnableSuppress; }
            set { Format.EnableSuppress = value; }
        }

        public bool EnableKeepTogether
        {
            get { return Format.EnableKeepTogether; }
            set { Format.EnableKeepTogether = value; }
        }

        public bool EnableCloseAtPageBreak
        {
            get { return Format.EnableCloseAtPageBreak; }
            set { Format.EnableCloseAtPageBreak = value; }
        }

        public bool EnableCanGrow
        {
            get { return Format.EnableCanGrow; }
            set { Format.EnableCanGrow = value; }
        }

        public string CssClass
        {
            get { return Format.CssClass; }
            set { Format.CssClass = value; }
        }

        public void Dispose()
        {
        }
    }
}
