// Stand-in for SAP Crystal Reports' CrystalDecisions.Shared (Windows-only, COM-based, not served by NuGet):
// the enums that the report's Engine view answers with.
namespace CrystalDecisions.Shared
{
    public enum AreaSectionKind
    {
        ReportHeader,
        PageHeader,
        GroupHeader,
        Detail,
        GroupFooter,
        PageFooter,
        ReportFooter
    }

    // in the order of CrystalDecisions.ReportAppServer.ReportDefModel.CrReportObjectKindEnum
    public enum ReportObjectKind
    {
        FieldObject,
        TextObject,
        LineObject,
        BoxObject,
        SubreportObject,
        PictureObject,
        ChartObject,
        CrossTabObject,
        BlobFieldObject,
        FieldHeadingObject
    }

    // in the order of CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum
    public enum Alignment
    {
        DefaultAlign,
        LeftAlign,
        HorizontalCenterAlign,
        RightAlign,
        Justified,
        Decimal
    }
}
