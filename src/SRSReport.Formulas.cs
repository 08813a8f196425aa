/*
 * Rewrites report formula text so that tokens referring to a SystemInformation node under the XML
 * root are replaced by literal quoted strings taken from the SystemInformation lookup.
 * SetupConditionalFormulas works on one report object's conditional formatting formulas and passes
 * each matching text through UpdateSystemInfoText. SetupFormulaFields walks every formula field in
 * _clientReportDoc's data definition and hands matching ones to ReplaceXpathQueries, then commits
 * each change through the formula field controller. Both entry points filter on the bare word
 * "SystemInformation" first, so formulas without it are left untouched.
 */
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
        /// <summary>
        /// Checks ten conditional formulas on the object's Format (suppress,
        /// suppress-if-duplicated, three can-grow/can-shrink limits, four border colours plus
        /// background, and font colour) and writes back a rewritten text only where the current
        /// text is non-empty and mentions "SystemInformation". Formula types not listed here are
        /// never examined.
        /// </summary>
        private static void SetupConditionalFormulas(ReportObject _rasReportObject)
        {
            try
            {
                // The IsNullOrEmpty test runs before Contains, so an empty or null formula is
                // skipped rather than calling Contains on null; every block below follows the same
                // pattern for its own formula type.
                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crSuppress].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crSuppress].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crSuppress].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crSuppress].Text);

                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crSuppressIfDuplicated].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crSuppressIfDuplicated].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crSuppressIfDuplicated].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crSuppressIfDuplicated].Text);

                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanGrowTooHigh].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanGrowTooHigh].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanGrowTooHigh].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanGrowTooHigh].Text);

                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooNarrow].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooNarrow].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooNarrow].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooNarrow].Text);

                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooShort].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooShort].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooShort].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crCanShrinkTooShort].Text);

                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderBackgroundColor].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderBackgroundColor].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderBackgroundColor].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderBackgroundColor].Text);

                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderBottomColor].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderBottomColor].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderBottomColor].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderBottomColor].Text);

                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderLeftColor].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderLeftColor].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderLeftColor].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderLeftColor].Text);

                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderRightColor].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderRightColor].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderRightColor].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderRightColor].Text);

                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderTopColor].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderTopColor].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderTopColor].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crBorderTopColor].Text);

                if (!String.IsNullOrEmpty(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crFontColor].Text) && _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crFontColor].Text.Contains("SystemInformation"))
                    _rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crFontColor].Text = UpdateSystemInfoText(_rasReportObject.Format.ConditionFormulas[CrObjectFormatConditionFormulaTypeEnum.crFontColor].Text);
            }
            catch
            {
                // Rethrows unchanged, so the caller sees the original exception and stack trace
                // from the report engine or from UpdateSystemInfoText.
                throw;
            }
        }

        /// <summary>
        /// Replaces each "{XmlRootNode/SystemInformation.key}" token with the quoted value stored
        /// under key in SystemInformation, and returns the rewritten text. Text that contains
        /// "SystemInformation" but not this exact prefix comes back unchanged.
        /// </summary>
        private static string UpdateSystemInfoText(string CurrentFormulaText)
        {
            // Reused: it first holds the search prefix, then receives the looked-up value from
            // TryGetValue.
            string SearchString;
            int StartIndex;
            int EndIndex;

            try
            {
                SearchString = string.Empty;
                StartIndex = 0;
                EndIndex = 0;

                // Each pass resolves the first remaining token; the Replace below removes every
                // copy of that token, so repeated references cost one pass.
                while (CurrentFormulaText.Contains("{" + XmlRootNode + "/SystemInformation."))
                {
                    SearchString = "{" + XmlRootNode + "/SystemInformation.";
                    // StartIndex points just past the prefix. Example with XmlRootNode "Root" and
                    // text "{Root/SystemInformation.User} & x": the prefix is 24 characters long
                    // and found at 0, so StartIndex is 24.
                    StartIndex = CurrentFormulaText.IndexOf(SearchString) + SearchString.Length;
                    // Despite its name, EndIndex holds the length of the key: in the example the
                    // "}" sits at 28, so EndIndex is 28 - 24 = 4 and the key is "User". A token
                    // without a closing brace gives a negative length, and the Substring call then
                    // throws.
                    EndIndex = CurrentFormulaText.IndexOf("}", StartIndex) - StartIndex;
                    // If the key is missing, TryGetValue sets SearchString to null, and the
                    // concatenation below then inserts an empty quoted string "\"\"".
                    SystemInformation.TryGetValue(CurrentFormulaText.Substring(StartIndex, EndIndex), out SearchString);
                    // The key is taken again from the unchanged text before replacing, so in the
                    // example the whole token becomes "\"abc\"" when SystemInformation maps "User"
                    // to "abc", giving "\"abc\" & x".
                    CurrentFormulaText = CurrentFormulaText.Replace("{" + XmlRootNode + "/SystemInformation." + CurrentFormulaText.Substring(StartIndex, EndIndex) + "}", "\"" + SearchString + "\"");
                } //While CurrentFormulaText.Contains("{" + XmlRootNode + "/SystemInformation.")

                return CurrentFormulaText;
            }
            catch
            {
                throw;
            }

        } // UpdateSystemInfoText

        /// <summary>
        /// Visits each formula field of the client document's data definition and, where the text
        /// mentions "SystemInformation", replaces the field with a copy whose text has gone through
        /// ReplaceXpathQueries. Fields with null text or without the word are cloned but never
        /// modified.
        /// </summary>
        private static void SetupFormulaFields()
        {
            FormulaField _rasNewFormulaField = null;

            try
            {
                foreach (FormulaField _rasFormulaField in _clientReportDoc.DataDefController.DataDefinition.FormulaFields)
                {
                    // Clone(true) is called for every field, and the copy is the one that gets
                    // edited, because Modify needs both the original and the new version.
                    _rasNewFormulaField = (FormulaField)_rasFormulaField.Clone(true);

                    // Tests the original's text; the clone starts with the same text.
                    if (_rasFormulaField.Text != null && _rasFormulaField.Text.Contains("SystemInformation"))
                    {
                        _rasNewFormulaField.Text = ReplaceXpathQueries(_rasNewFormulaField.Text);

                        // Commits the change through the FormulaFieldController, which swaps the
                        // old definition for the edited copy in the document.
                        _clientReportDoc.DataDefController.FormulaFieldController.Modify(_rasFormulaField, _rasNewFormulaField);
                    } //if (_rasFormulaField.Text != null && _rasFormulaField.Text.Contains("SystemInformation"))
                } //foreach (FormulaField _rasFormulaField in _clientReportDoc.DataDefController.DataDefinition.FormulaFields
            }
            catch
            {
                // Rethrows unchanged, so a failure on any field stops the loop, and fields already
                // modified keep their new text.
                throw;
            }

        } //SetupFormulaFields
        #endregion Formula Renaming routines
    } //public static partial class SRSReport
} //namespace ZalvoTor
