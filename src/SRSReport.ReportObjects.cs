/*
 * Rewrites Crystal Reports objects so that system-information fields are shown as literal values
 * and static text is translated. It works on two views of one report that are matched by object
 * name: the Report Application Server model, reached through _clientReportDoc's controllers, and
 * the engine model in _ReportDocument. SetupFieldObject replaces a SystemInformation field object
 * with a text object that holds the value looked up in the SystemInformation dictionary.
 * SetupTextObject rebuilds a text object's paragraphs. It passes literal text through
 * GetTranslation, turns SystemInformation fields into text and keeps other fields as fields. In
 * both methods the change is made through the RAS controller first, and font and alignment are
 * then set on the engine object with the same name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZalvoTor
{
    public static partial class SRSReport
    {
        #region private static methods
        /// <summary>
        /// Replace a system information field object with a text object holding its value
        /// </summary>
        /// <param name="_rasReportObject">report object</param>
        private static void SetupFieldObject(CrystalDecisions.ReportAppServer.ReportDefModel.ReportObject _rasReportObject)
        {
            // Any exception is rethrown unchanged. The field is removed before the replacement is
            // added, so a failure between those two steps reaches the caller with the field
            // already gone from the report.
            try
            {
                // Get the Report Object Controller to add, or remove report objects.
                CrystalDecisions.ReportAppServer.Controllers.ReportObjectController reportObjectController = _clientReportDoc.ReportDefController.ReportObjectController;

                // Add a new System Information object
                CrystalDecisions.CrystalReports.Engine.FieldObject objField = null;
                // Used only on the SystemInformation path, where it holds the data source name
                // split on dots.
                string[] lstDataSources = null;
                // TryGetValue sets this to null when the key is missing, and the new text element
                // then gets null text.
                string _value;

                // Declare object format things.
                CrystalDecisions.ReportAppServer.ReportDefModel.ParagraphTextElement ParaTextObj = null;
                // Create textobject 
                CrystalDecisions.ReportAppServer.ReportDefModel.TextObject sourceTextObj = new CrystalDecisions.ReportAppServer.ReportDefModel.TextObjectClass();
                CrystalDecisions.ReportAppServer.ReportDefModel.Paragraph Para = null;
                CrystalDecisions.CrystalReports.Engine.TextObject textObj = null;
                Font textObjFont = null;

                // Get the RAS Field Object
                CrystalDecisions.ReportAppServer.ReportDefModel.FieldObject CrRptFieldObj = (CrystalDecisions.ReportAppServer.ReportDefModel.FieldObject)_rasReportObject;

                // Check if its a formula field
                if (CrRptFieldObj.DataSourceName.Contains("{@"))
                { return; }

                // This is a substring match anywhere in the data source name. Formula fields have
                // already returned above, and any other field is left untouched.
                if (CrRptFieldObj.DataSourceName.Contains("SystemInformation"))
                {
                    // Drops the first and last character, which is meant to strip the wrapping
                    // braces. For example, "{SystemInformation.ReportTitle}" becomes
                    // "SystemInformation.ReportTitle", and the split gives ["SystemInformation",
                    // "ReportTitle"].
                    string _dataSourceName = (CrRptFieldObj.DataSourceName).Substring(1, (CrRptFieldObj.DataSourceName).Length - 2);
                    lstDataSources = _dataSourceName.Split('.');
                    // Setup the field object font
                    objField = (CrystalDecisions.CrystalReports.Engine.FieldObject)_ReportDocument.ReportDefinition.ReportObjects[CrRptFieldObj.Name];
                    // The font is taken from the engine view of the field before the RAS field is
                    // removed, and it is reapplied to the replacement at the end.
                    textObjFont = objField.Font;

                    //Remove the Field object
                    reportObjectController.Remove(CrRptFieldObj);

                    // Remove any paragraphs from the source text object.
                    sourceTextObj.Paragraphs.RemoveAll();

                    // Create a new Paragraph element.
                    ParaTextObj = new CrystalDecisions.ReportAppServer.ReportDefModel.ParagraphTextElementClass();
                    // Only the second dotted segment is used as the key, so "A.B.C" looks up "B".
                    // A name with no dot throws IndexOutOfRangeException here, after the field has
                    // already been removed.
                    SystemInformation.TryGetValue(lstDataSources[1], out _value);

                    // set updated text.
                    ParaTextObj.Text = _value;
                    // Create a paragraph, and add the paragraph element to it
                    Para = new CrystalDecisions.ReportAppServer.ReportDefModel.ParagraphClass();
                    Para.ParagraphElements.Add(ParaTextObj);

                    // Add the paragraph to the text object.
                    sourceTextObj.Paragraphs.Add(Para);
                    // Give the new text object an appropriate name.

                    sourceTextObj.Name = CrRptFieldObj.Name;
                    // Populate the new text objects location properties.
                    sourceTextObj.Left = CrRptFieldObj.Left;
                    sourceTextObj.Width = CrRptFieldObj.Width;
                    sourceTextObj.Format = CrRptFieldObj.Format;
                    sourceTextObj.Height = CrRptFieldObj.Height;
                    sourceTextObj.Top = CrRptFieldObj.Top;
                    // Keep the field's alignment: the format is shared with the new text object
                    CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum fieldAlignment = CrRptFieldObj.Format.HorizontalAlignment;
                    // The field's alignment was read just above, before this line sets center on
                    // the text object's format. That lets the switch below apply the original
                    // alignment to the engine object.
                    sourceTextObj.Format.HorizontalAlignment = CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentHorizontalCenter;

                    // Add the new text object.
                    reportObjectController.Add(sourceTextObj, _clientReportDoc.ReportDefinition.FindSectionByName(CrRptFieldObj.SectionName), 0);
                    // **Need to setup the alignment of the text object, after its been added to the client document
                    textObj = (CrystalDecisions.CrystalReports.Engine.TextObject)_ReportDocument.ReportDefinition.ReportObjects[sourceTextObj.Name];
                    // Converts the RAS alignment value to the engine's Alignment enum. Any value
                    // not listed here leaves the engine object's alignment as the Add left it.
                    switch (fieldAlignment)
                    {
                        case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentDecimal:
                            textObj.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.Decimal;
                            break;
                        case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentDefault:
                            textObj.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.DefaultAlign;
                            break;
                        case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentHorizontalCenter:
                            textObj.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.HorizontalCenterAlign;
                            break;
                        case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentJustified:
                            textObj.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.Justified;
                            break;
                        case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentLeft:
                            textObj.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.LeftAlign;
                            break;
                        case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentRight:
                            textObj.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.RightAlign;
                            break;
                    }
                    // Gives the replacement the font that was read from the removed field.
                    textObj.ApplyFont(textObjFont);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Translate the text object
        /// </summary>
        /// <param name="_rasReportObject">report object</param>
        private static void SetupTextObject(CrystalDecisions.ReportAppServer.ReportDefModel.ReportObject _rasReportObject)
        {
            // The same rethrow pattern applies here. An exception after the Modify call leaves the
            // report with the new paragraphs but without the restored formatting.
            try
            {
                // DataSource, _reportText and _fieldPresent are reset after every paragraph
                // element, and _Applyparagraph after every paragraph, so no state carries from one
                // element to the next.
                string DataSource = "";
                string _reportText = "";
                // This is the engine view of the same object, found by name. It supplies the text
                // check, the font and the formatting that is restored at the end.
                CrystalDecisions.CrystalReports.Engine.TextObject textObjExisting = (CrystalDecisions.CrystalReports.Engine.TextObject)_ReportDocument.ReportDefinition.ReportObjects[_rasReportObject.Name];
                string _value = "";
                bool _fieldPresent = false;
                bool _Applyparagraph = false;

                // Case-sensitive substring test: text such as "Page 1 of 3" is left unchanged,
                // while "page" in lower case does not cause a skip.
                if (textObjExisting.Text.Contains("Page"))
                { return; }

                string[] lstDataSources = null;

                // Get the text object font
                Font textObjFont = textObjExisting.Font;

                // The existing RAS object is the source of the paragraphs and the first argument
                // to Modify. Its deep clone, emptied below, receives the rebuilt paragraphs.
                CrystalDecisions.ReportAppServer.ReportDefModel.TextObject rptTextObjectExisting = (CrystalDecisions.ReportAppServer.ReportDefModel.TextObject)_rasReportObject;
                // Clone the text object.
                CrystalDecisions.ReportAppServer.ReportDefModel.TextObject rptTextObjectNew =
                (CrystalDecisions.ReportAppServer.ReportDefModel.TextObject)rptTextObjectExisting.Clone(true);

                // Remove any paragraphs from the source text object.
                rptTextObjectNew.Paragraphs.RemoveAll();
                // Declare object format things.
                CrystalDecisions.ReportAppServer.ReportDefModel.ParagraphTextElement rptTextObjPara = null;
                CrystalDecisions.ReportAppServer.ReportDefModel.ParagraphFieldElement rptTextObjFieldObj = null;
                CrystalDecisions.ReportAppServer.ReportDefModel.Paragraph para = null;
                // A reference to the engine format is taken before the rebuild, and its values are
                // copied back once the report is refreshed.
                CrystalDecisions.CrystalReports.Engine.ObjectFormat oldProperties = textObjExisting.ObjectFormat;

                // Remove all the old paragraph elements and then add the correct ones
                for (int i = 0; i < rptTextObjectExisting.Paragraphs.Count; i++)
                {
                    // Each source element produces at most one new text element and one new field
                    // element, in that order, inside the rebuilt paragraph.
                    for (int j = 0; j < rptTextObjectExisting.Paragraphs[i].ParagraphElements.Count; j++)
                    {
                        // is it a text element
                        if (rptTextObjectExisting.Paragraphs[i].ParagraphElements[j].Kind == CrystalDecisions.ReportAppServer.ReportDefModel.CrParagraphElementKindEnum.crParagraphElementKindText)
                        {
                            rptTextObjPara = (CrystalDecisions.ReportAppServer.ReportDefModel.ParagraphTextElement)rptTextObjectExisting.Paragraphs[i].ParagraphElements[j];
                            if (rptTextObjPara.Text != null)
                            {
                                // A trailing space on an element puts a space after its
                                // translation. For example, "Total " becomes GetTranslation("Total
                                // ", false) + " ". The flag is cleared after each element, so it
                                // affects only that element.
                                if (rptTextObjPara.Text.EndsWith(" "))
                                {
                                    _fieldPresent = true;
                                }
                                // A lone space is copied as it is instead of being translated.
                                if (rptTextObjPara.Text == " ")
                                {
                                    _reportText = _reportText + rptTextObjPara.Text;
                                }
                                else if (_fieldPresent)
                                {
                                    _reportText = _reportText + GetTranslation(rptTextObjPara.Text, false) + " ";
                                }
                                else
                                {
                                    _reportText = _reportText + GetTranslation(rptTextObjPara.Text, false);
                                }
                            }
                        }

                        // is it a field element
                        if (rptTextObjectExisting.Paragraphs[i].ParagraphElements[j].Kind == CrystalDecisions.ReportAppServer.ReportDefModel.CrParagraphElementKindEnum.crParagraphElementKindField)
                        {
                            rptTextObjFieldObj = (CrystalDecisions.ReportAppServer.ReportDefModel.ParagraphFieldElement)rptTextObjectExisting.Paragraphs[i].ParagraphElements[j];
                            if (rptTextObjFieldObj.DataSource != null)
                            {
                                if (rptTextObjFieldObj.DataSource.Contains("SystemInformation"))
                                {
                                    // SystemInformation fields become literal text, keyed by the
                                    // second dotted segment as in SetupFieldObject. A missing key
                                    // concatenates null, which adds nothing, so an element made of
                                    // only that field is then dropped.
                                    string _dataSourceName = (rptTextObjFieldObj.DataSource).Substring(1, (rptTextObjFieldObj.DataSource).Length - 2);
                                    lstDataSources = _dataSourceName.Split('.');
                                    SystemInformation.TryGetValue(lstDataSources[1], out _value);
                                    _reportText = _reportText + _value;
                                }
                                else
                                {
                                    // Any other field stays a field reference, and its data source
                                    // is copied into a new field element.
                                    DataSource = rptTextObjFieldObj.DataSource;
                                }
                            }
                        }

                        // create a new paragraph
                        rptTextObjPara = new CrystalDecisions.ReportAppServer.ReportDefModel.ParagraphTextElementClass();
                        // Both candidate elements are created for every source element, but each
                        // is added only when its value is non-empty.
                        rptTextObjPara.Text = _reportText;

                        rptTextObjFieldObj = new CrystalDecisions.ReportAppServer.ReportDefModel.ParagraphFieldElementClass();
                        rptTextObjFieldObj.DataSource = DataSource;


                        // One paragraph collects all elements of the current source paragraph. It
                        // is set back to null after each paragraph so the next one starts fresh.
                        if (para == null)
                        {
                            para = new CrystalDecisions.ReportAppServer.ReportDefModel.ParagraphClass();
                        }
                        if (_reportText != "")
                        {
                            //add the new element 
                            para.ParagraphElements.Add(rptTextObjPara);
                            _Applyparagraph = true;
                        }

                        if (DataSource != "")
                        {
                            //add the new field element
                            para.ParagraphElements.Add(rptTextObjFieldObj);
                            _Applyparagraph = true;
                        }
                        // Clearing these after each element keeps text and data sources from
                        // piling up across elements.
                        _reportText = string.Empty;
                        DataSource = string.Empty;
                        _fieldPresent = false;
                    }

                    //add the new paragraph
                    rptTextObjectNew.TextObjectFormat = rptTextObjectExisting.TextObjectFormat;
                    // apply the new paragraph to our new data object
                    if (_Applyparagraph)
                    {
                        // A source paragraph that yields no elements is dropped, so the clone can
                        // end up with fewer paragraphs than the original.
                        rptTextObjectNew.Paragraphs.Add(para);
                    }
                    _Applyparagraph = false;
                    para = null;
                }

                // **Need to setup the alignment of the text object as you will get
                // mangled text if the alignment is incorrect, once its been added to the client document
                // Setup formatting so the size restors correctly.
                rptTextObjectNew.Format.HorizontalAlignment = rptTextObjectExisting.Format.HorizontalAlignment;
                // The old object's format is captured before Modify replaces that object in the
                // client document, and the switch below reads it.
                CrystalDecisions.ReportAppServer.ReportDefModel.ObjectFormat existingFormat = rptTextObjectExisting.Format;

                //Modify the report
                _clientReportDoc.ReportDefController.ReportObjectController.Modify(rptTextObjectExisting, rptTextObjectNew);
                _reportText = string.Empty;
                DataSource = string.Empty;
                // Maps the old RAS alignment onto the engine object, using the same value mapping
                // as in SetupFieldObject.
                switch (existingFormat.HorizontalAlignment)
                {
                    case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentDecimal:
                        textObjExisting.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.Decimal;
                        break;
                    case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentDefault:
                        textObjExisting.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.DefaultAlign;
                        break;
                    case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentHorizontalCenter:
                        textObjExisting.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.HorizontalCenterAlign;
                        break;
                    case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentJustified:
                        textObjExisting.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.Justified;
                        break;
                    case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentLeft:
                        textObjExisting.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.LeftAlign;
                        break;
                    case CrystalDecisions.ReportAppServer.ReportDefModel.CrAlignmentEnum.crAlignmentRight:
                        textObjExisting.ObjectFormat.HorizontalAlignment = CrystalDecisions.Shared.Alignment.RightAlign;
                        break;
                }

                //Refresh the text object to show the updated caption
                try
                { _ReportDocument.Refresh(); }
                catch (Exception) { }

                // After the refresh, the engine format is disposed and then the font and six
                // format properties are set again from oldProperties. The alignment set here
                // overwrites the value the switch just applied.
                textObjExisting.ObjectFormat.Dispose();
                textObjExisting.ApplyFont(textObjFont);
                textObjExisting.ObjectFormat.HorizontalAlignment = oldProperties.HorizontalAlignment;
                textObjExisting.ObjectFormat.EnableSuppress = oldProperties.EnableSuppress;
                textObjExisting.ObjectFormat.EnableKeepTogether = oldProperties.EnableKeepTogether;
                textObjExisting.ObjectFormat.EnableCloseAtPageBreak = oldProperties.EnableCloseAtPageBreak;
                textObjExisting.ObjectFormat.EnableCanGrow = oldProperties.EnableCanGrow;
                textObjExisting.ObjectFormat.CssClass = oldProperties.CssClass;
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
