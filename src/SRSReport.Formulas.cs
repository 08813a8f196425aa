using System;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.Shared;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.ReportAppServer.ReportDefModel;
using ReportObject = CrystalDecisions.ReportAppServer.ReportDefModel.ReportObject;

namespace ZalvoTor
{
    public static partial class SRSReport
    {
        #region Formula Renaming routines
        private static void SetupConditionalFormulas(ReportObject _rasReportObject)
        {
            try
            {
                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crSuppress].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crSuppress].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crSuppress].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crSuppress].Text);

                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crSuppressIfDuplicated].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crSuppressIfDuplicated].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crSuppressIfDuplicated].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crSuppressIfDuplicated].Text);

                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanGrowTooHigh].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanGrowTooHigh].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanGrowTooHigh].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanGrowTooHigh].Text);

                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooNarrow].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooNarrow].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooNarrow].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooNarrow].Text);

                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooShort].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooShort].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooShort].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooShort].Text);

                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderBackgroundColor].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderBackgroundColor].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderBackgroundColor].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderBackgroundColor].Text);

                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderBottomColor].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderBottomColor].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderBottomColor].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderBottomColor].Text);

                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderLeftColor].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderLeftColor].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderLeftColor].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderLeftColor].Text);

                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderRightColor].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderRightColor].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderRightColor].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderRightColor].Text);

                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderTopColor].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderTopColor].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderTopColor].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crBorderTopColor].Text);

                if (!String.IsNullOrEmpty(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crFontColor].Text) && ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crFontColor].Text.Contains("SystemInformation"))
                    ((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crFontColor].Text = UpdateSystemInfoText(((ISCRObjectFormatConditionFormulas)((ISCRObjectFormat)((ISCRReportObject)_rasReportObject).Format).ConditionFormulas)[CrObjectFormatConditionFormulaTypeEnum.crFontColor].Text);
            }
            catch
            {
                throw;
            }
        }

        private static string UpdateSystemInfoText(string CurrentFormulaText)
        {
            string SearchString;
            int StartIndex;
            int EndIndex;

            try
            {
                SearchString = string.Empty;
                StartIndex = 0;
                EndIndex = 0;

                while (CurrentFormulaText.Contains("{" + XmlRootNode + "/SystemInformation."))
                {
                    SearchString = "{" + XmlRootNode + "/SystemInformation.";
                    StartIndex = CurrentFormulaText.IndexOf(SearchString) + SearchString.Length;
                    EndIndex = CurrentFormulaText.IndexOf("}", StartIndex) - StartIndex;
                    SystemInformation.TryGetValue(CurrentFormulaText.Substring(StartIndex, EndIndex), out SearchString);
                    CurrentFormulaText = CurrentFormulaText.Replace("{" + XmlRootNode + "/SystemInformation." + CurrentFormulaText.Substring(StartIndex, EndIndex) + "}", "\"" + SearchString + "\"");
                } //While CurrentFormulaText.Contains("{" + XmlRootNode + "/SystemInformation.")

                return CurrentFormulaText;
            }
            catch
            {
                throw;
            }

        } // UpdateSystemInfoText

        private static void SetupFormulaFields()
        {
            FormulaField _rasNewFormulaField = null;

            try
            {
                foreach (FormulaField _rasFormulaField in ((ISCRFields)((ISCRDataDefinition)((ISCRDataDefController)_clientReportDoc.DataDefController).DataDefinition).FormulaFields))
                {
                    _rasNewFormulaField = (FormulaField)((ISCRFormulaField)_rasFormulaField).Clone(true);

                    if (((ISCRFormulaField)_rasFormulaField).Text != null && ((ISCRFormulaField)_rasFormulaField).Text.Contains("SystemInformation"))
                    {
                        ((ISCRFormulaField)_rasNewFormulaField).Text = ReplaceXpathQueries(((ISCRFormulaField)_rasNewFormulaField).Text);

                        ((ISCRFormulaFieldController)((ISCRDataDefController)_clientReportDoc.DataDefController).FormulaFieldController).Modify(_rasFormulaField, _rasNewFormulaField);
                    } //if (((ISCRFormulaField)_rasFormulaField).Text != null && ((ISCRFormulaField)_rasFormulaField).Text.Contains("SystemInformation"))
                } //foreach (FormulaField _rasFormulaField in ((ISCRFields)((ISCRDataDefinition)((ISCRDataDefController)_clientReportDoc.DataDefController).DataDefinition).FormulaFields)
            }
            catch
            {
                throw;
            }

        } //SetupFormulaFields
        #endregion Formula Renaming routines
    } //public static partial class SRSReport
} //namespace ZalvoTor
