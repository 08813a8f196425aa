// Stand-in for SAP Crystal Reports' Report Application Server (RAS) object model (CrystalDecisions.ReportAppServer:
// ClientDoc, Controllers, DataDefModel, ReportDefModel; Windows-only, COM-based, not served by NuGet).
// It holds the one report model: the sections with their objects, the formula fields, the tables and the subreports.
// The RAS controllers edit it, and the Engine view (ReportDocument, Engine.cs) reads and formats the same objects by name.
// No rendering, printing or export.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.ReportAppServer.ReportDefModel;
using CrystalDecisions.Shared;

namespace CrystalDecisions.ReportAppServer.ClientDoc
{
    public interface ISCDReportClientDocument
    {
        ReportDefController ReportDefController { get; }
        DataDefController DataDefController { get; }
        DatabaseController DatabaseController { get; }
        SubreportController SubreportController { get; }
        ReportDefinition ReportDefinition { get; }
    }

    public class ReportClientDocument : ISCDReportClientDocument
    {
        internal readonly DataDefinition DataDefinition = new DataDefinition();
        internal readonly Database Database = new Database();
        internal readonly Dictionary<string, ReportClientDocument> Subreports = new Dictionary<string, ReportClientDocument>();

        internal ReportClientDocument()
        {
            ReportDefController = new ReportDefController(ReportDefinition);
            DataDefController = new DataDefController(DataDefinition);
            DatabaseController = new DatabaseController(Database);
            SubreportController = new SubreportController(Subreports);
        }

        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();
        public ReportDefController ReportDefController { get; }
        public DataDefController DataDefController { get; }
        public DatabaseController DatabaseController { get; }
        public SubreportController SubreportController { get; }
    }

    // a subreport, as the main report's SubreportController gives it
    public class SubreportClientDocument
    {
        internal SubreportClientDocument(ReportClientDocument Document)
        {
            DataDefController = Document.DataDefController;
            DatabaseController = Document.DatabaseController;
        }

        public DataDefController DataDefController { get; }
        public DatabaseController DatabaseController { get; }
    }
}

namespace CrystalDecisions.ReportAppServer.Controllers
{
    public class ReportDefController
    {
        internal ReportDefController(ReportDefinition Definition)
        {
            ReportDefinition = Definition;
            ReportSectionController = new ReportSectionController(Definition);
            ReportObjectController = new ReportObjectController(Definition);
        }

        public ReportDefinition ReportDefinition { get; }
        public ReportSectionController ReportSectionController { get; }
        public ReportObjectController ReportObjectController { get; }
    }

    public class ReportSectionController
    {
        private readonly ReportDefinition definition;

        internal ReportSectionController(ReportDefinition Definition)
        {
            definition = Definition;
        }

        public void Remove(Section Section)
        {
            definition.Sections.Remove(Section);
        }
    }

    public class ReportObjectController
    {
        private readonly ReportDefinition definition;

        internal ReportObjectController(ReportDefinition Definition)
        {
            definition = Definition;
        }

        // a new collection each call: the objects may be removed, added or modified while it is walked
        public List<ReportObject> GetAllReportObjects()
        {
            return definition.Sections.SelectMany(section => section.ReportObjects).ToList();
        }

        public void Add(ReportObject ReportObject, Section Section, int Index)
        {
            ReportObject.SectionName = Section.Name;
            Section.ReportObjects.Insert(Index < 0 ? Section.ReportObjects.Count : Index, ReportObject);
        }

        public void Remove(ReportObject ReportObject)
        {
            definition.FindSectionByName(ReportObject.SectionName).ReportObjects.RemoveAll(item => item.Name == ReportObject.Name);
        }

        public void Modify(ReportObject OldObject, ReportObject NewObject)
        {
            var objects = definition.FindSectionByName(OldObject.SectionName).ReportObjects;
            NewObject.SectionName = OldObject.SectionName;
            objects[objects.FindIndex(item => item.Name == OldObject.Name)] = NewObject;
        }
    }

    public class DataDefController
    {
        internal DataDefController(DataDefinition Definition)
        {
            DataDefinition = Definition;
            FormulaFieldController = new FormulaFieldController(Definition);
        }

        public DataDefinition DataDefinition { get; }
        public FormulaFieldController FormulaFieldController { get; }
    }

    public class FormulaFieldController
    {
        private readonly DataDefinition definition;

        internal FormulaFieldController(DataDefinition Definition)
        {
            definition = Definition;
        }

        public void Modify(FormulaField OldField, FormulaField NewField)
        {
            definition.Formulas[definition.Formulas.FindIndex(field => field.Name == OldField.Name)] = NewField;
        }
    }

    public class SubreportController
    {
        private readonly Dictionary<string, ReportClientDocument> subreports;

        internal SubreportController(Dictionary<string, ReportClientDocument> Subreports)
        {
            subreports = Subreports;
        }

        public SubreportClientDocument GetSubreport(string SubreportName)
        {
            return new SubreportClientDocument(subreports[SubreportName]);
        }
    }

    public class DatabaseController
    {
        internal DatabaseController(Database Database)
        {
            this.Database = Database;
        }

        public Database Database { get; }

        public void SetTableLocation(ISCRTable CurTable, ISCRTable NewTable)
        {
            Database.TableList[Database.TableList.IndexOf(CurTable)] = NewTable;
        }
    }
}

namespace CrystalDecisions.ReportAppServer.DataDefModel
{
    public enum CrConnectionInfoKindEnum
    {
        crConnectionInfoKindDBFile,
        crConnectionInfoKindCRQE
    }

    [Serializable]
    public class PropertyBag
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string Name]
        {
            get { return values.TryGetValue(Name, out var value) ? value : null; }
            set { values[Name] = value; }
        }

        public void Add(string Name, object Value)
        {
            values.Add(Name, Value);
        }
    }

    [Serializable]
    public class PropertyBagClass : PropertyBag
    {
    }

    [Serializable]
    public class ConnectionInfo
    {
        public CrConnectionInfoKindEnum Kind { get; set; }
        public PropertyBag Attributes { get; } = new PropertyBag();
    }

    public interface ISCRTable
    {
        string Name { get; }
        string QualifiedName { get; set; }
        ConnectionInfo ConnectionInfo { get; }
        ISCRTable Clone(bool DeepClone);
    }

    [Serializable]
    public class Table : ISCRTable
    {
        public string Name { get; set; }
        public string QualifiedName { get; set; }
        public ConnectionInfo ConnectionInfo { get; } = new ConnectionInfo();

        public ISCRTable Clone(bool DeepClone)
        {
            return DeepClone ? Copy.Deep(this) : (ISCRTable)MemberwiseClone();
        }
    }

    public class Database
    {
        internal readonly List<ISCRTable> TableList = new List<ISCRTable>();

        // a new collection each call: a table's location may be set while it is walked
        public List<ISCRTable> Tables
        {
            get { return TableList.ToList(); }
        }
    }

    [Serializable]
    public class FormulaField
    {
        public string Name { get; set; }
        public string Text { get; set; }

        public object Clone(bool DeepClone)
        {
            return DeepClone ? Copy.Deep(this) : MemberwiseClone();
        }
    }

    public class Fields : List<FormulaField>
    {
        internal Fields(IEnumerable<FormulaField> Items) : base(Items)
        {
        }
    }

    public class DataDefinition
    {
        internal readonly List<FormulaField> Formulas = new List<FormulaField>();

        // a new collection each call: a formula field may be modified while it is walked
        public Fields FormulaFields
        {
            get { return new Fields(Formulas); }
        }
    }
}

namespace CrystalDecisions.ReportAppServer.ReportDefModel
{
    // in the order of CrystalDecisions.Shared.ReportObjectKind
    public enum CrReportObjectKindEnum
    {
        crReportObjectKindField,
        crReportObjectKindText,
        crReportObjectKindLine,
        crReportObjectKindBox,
        crReportObjectKindSubreport,
        crReportObjectKindPicture,
        crReportObjectKindChart,
        crReportObjectKindCrossTab,
        crReportObjectKindBlobField,
        crReportObjectKindFieldHeading
    }

    // in the order of CrystalDecisions.Shared.Alignment
    public enum CrAlignmentEnum
    {
        crAlignmentDefault,
        crAlignmentLeft,
        crAlignmentHorizontalCenter,
        crAlignmentRight,
        crAlignmentJustified,
        crAlignmentDecimal
    }

    public enum CrParagraphElementKindEnum
    {
        crParagraphElementKindText,
        crParagraphElementKindField
    }

    public enum CrObjectFormatConditionFormulaTypeEnum
    {
        crSuppress,
        crSuppressIfDuplicated,
        crCanGrowTooHigh,
        crCanShrinkTooNarrow,
        crCanShrinkTooShort,
        crBorderBackgroundColor,
        crBorderBottomColor,
        crBorderLeftColor,
        crBorderRightColor,
        crBorderTopColor,
        crFontColor
    }

    public enum CrSectionAreaFormatConditionFormulaTypeEnum
    {
        crSectionAreaConditionFormulaTypeBackgroundColor,
        crSectionAreaConditionFormulaTypeGroupNumberPerPage,
        crSectionAreaConditionFormulaTypeEnableHideForDrillDown,
        crSectionAreaConditionFormulaTypeEnableNewPageBefore,
        crSectionAreaConditionFormulaTypeEnablePrintAtBottomOfPage,
        crSectionAreaConditionFormulaTypeEnableNewPageAfter,
        crSectionAreaConditionFormulaTypeEnableSuppress,
        crSectionAreaConditionFormulaTypeEnableSuppressIfBlank,
        crSectionAreaConditionFormulaTypeEnableKeepTogether,
        crSectionAreaConditionFormulaTypeEnableResetPageNumberAfter,
        crSectionAreaConditionFormulaTypeEnableUnderlaySection,
        crSectionAreaConditionFormulaTypeEnableClampPageFooter,
        crSectionAreaConditionFormulaTypeCssClass
    }

    // the deep copy that Clone(true) gives
    internal static class Copy
    {
        internal static T Deep<T>(T Source)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, Source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }

    [Serializable]
    public class ConditionFormula
    {
        public string Text { get; set; } = string.Empty;
    }

    // every kind answers a formula, whose Text is empty until it is set
    [Serializable]
    public class ConditionFormulas<TKind>
    {
        private readonly Dictionary<string, ConditionFormula> formulas = new Dictionary<string, ConditionFormula>();

        public ConditionFormula this[TKind Kind]
        {
            get
            {
                if (!formulas.TryGetValue(Kind.ToString(), out var formula))
                {
                    formula = new ConditionFormula();
                    formulas[Kind.ToString()] = formula;
                }
                return formula;
            }
        }
    }

    [Serializable]
    public class ObjectFormatConditionFormulas : ConditionFormulas<CrObjectFormatConditionFormulaTypeEnum>
    {
    }

    [Serializable]
    public class SectionAreaConditionFormulas : ConditionFormulas<CrSectionAreaFormatConditionFormulaTypeEnum>
    {
        public ConditionFormula get_Formula(CrSectionAreaFormatConditionFormulaTypeEnum Kind)
        {
            return this[Kind];
        }
    }

    [Serializable]
    public class ObjectFormat
    {
        public CrAlignmentEnum HorizontalAlignment { get; set; }
        public ObjectFormatConditionFormulas ConditionFormulas { get; } = new ObjectFormatConditionFormulas();
        // the rest of the format, as the Engine view reads and sets it
        internal bool EnableSuppress;
        internal bool EnableKeepTogether;
        internal bool EnableCloseAtPageBreak;
        internal bool EnableCanGrow;
        internal string CssClass;
    }

    [Serializable]
    public class ReportObject
    {
        public string Name { get; set; }
        public CrReportObjectKindEnum Kind { get; protected set; }
        public string SectionName { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public ObjectFormat Format { get; set; } = new ObjectFormat();
        // the font and colour, as the Engine view reads and sets them
        internal Font Font;
        internal Color Color;

        public object Clone(bool DeepClone)
        {
            return DeepClone ? Copy.Deep(this) : MemberwiseClone();
        }
    }

    [Serializable]
    public class FieldObject : ReportObject
    {
        public FieldObject()
        {
            Kind = CrReportObjectKindEnum.crReportObjectKindField;
        }

        public string DataSourceName { get; set; }
    }

    [Serializable]
    public class SubreportObject : ReportObject
    {
        public SubreportObject()
        {
            Kind = CrReportObjectKindEnum.crReportObjectKindSubreport;
        }

        public string SubreportName { get; set; }
    }

    [Serializable]
    public class TextObject : ReportObject
    {
        public TextObject()
        {
            Kind = CrReportObjectKindEnum.crReportObjectKindText;
        }

        public Paragraphs Paragraphs { get; } = new Paragraphs();
        public TextObjectFormat TextObjectFormat { get; set; } = new TextObjectFormat();
    }

    [Serializable]
    public class TextObjectClass : TextObject
    {
    }

    [Serializable]
    public class TextObjectFormat
    {
    }

    [Serializable]
    public class Paragraphs : List<Paragraph>
    {
        public void RemoveAll()
        {
            Clear();
        }
    }

    [Serializable]
    public class Paragraph
    {
        public List<ParagraphElement> ParagraphElements { get; } = new List<ParagraphElement>();
    }

    [Serializable]
    public class ParagraphClass : Paragraph
    {
    }

    [Serializable]
    public abstract class ParagraphElement
    {
        public CrParagraphElementKindEnum Kind { get; protected set; }
    }

    [Serializable]
    public class ParagraphTextElement : ParagraphElement
    {
        public ParagraphTextElement()
        {
            Kind = CrParagraphElementKindEnum.crParagraphElementKindText;
        }

        public string Text { get; set; }
    }

    [Serializable]
    public class ParagraphTextElementClass : ParagraphTextElement
    {
    }

    [Serializable]
    public class ParagraphFieldElement : ParagraphElement
    {
        public ParagraphFieldElement()
        {
            Kind = CrParagraphElementKindEnum.crParagraphElementKindField;
        }

        public string DataSource { get; set; }
    }

    [Serializable]
    public class ParagraphFieldElementClass : ParagraphFieldElement
    {
    }

    public class SectionFormat
    {
        public SectionAreaConditionFormulas ConditionFormulas { get; } = new SectionAreaConditionFormulas();
        // the rest of the format, as the Engine view reads and sets it
        internal bool EnableSuppress;
        internal Color BackgroundColor;
    }

    public class Section
    {
        internal AreaSectionKind Kind;
        internal readonly List<ReportObject> ReportObjects = new List<ReportObject>();

        public string Name { get; set; }
        public SectionFormat Format { get; } = new SectionFormat();
    }

    public class Area
    {
        internal Area(IEnumerable<Section> Sections)
        {
            this.Sections = Sections.ToList();
        }

        public List<Section> Sections { get; }
    }

    public class ReportDefinition
    {
        internal readonly List<Section> Sections = new List<Section>();

        public Area ReportHeaderArea
        {
            get { return new Area(Sections.Where(section => section.Kind == AreaSectionKind.ReportHeader)); }
        }

        public Section FindSectionByName(string Name)
        {
            return Sections.FirstOrDefault(section => section.Name == Name);
        }

        internal ReportObject FindObject(string Name)
        {
            return Sections.SelectMany(section => section.ReportObjects).FirstOrDefault(item => item.Name == Name);
        }
    }
}
