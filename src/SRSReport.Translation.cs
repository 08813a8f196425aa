/*
 * Produces the caption text for a report field. GetTranslateText first asks GetUserDefined whether
 * the field name maps to a prompt configured under COMPRF. If there is one, that prompt is
 * returned unchanged. Otherwise the text goes to GetTranslation, which creates CCIObject on first
 * use through LoadCCIObject and passes the text to its Translate call. The static fields
 * _strGetUserDefined, hasUserDefined, CCIObject and ClientServer carry state between these calls.
 * OutputLogMessage is separate: it hands a message to any WriteLogMessage handler.
 */
using System;

namespace ZalvoTor
{
    public static partial class SRSReport
    {
        /// <summary>
        /// To retrieve the correct language transalted field.
        /// </summary>
        /// <param name="transText">Text to be translated</param>
        /// <param name="textName">Text Name to be translated</param>
        /// <returns>A translated string for the text supplied</returns>
        private static string GetTranslateText(string transText, string textName)
        {
            try
            {
                // GetUserDefined sets hasUserDefined as a side effect, so it must run before the
                // test below. When no prompt matches, it returns transText itself, so
                // _strGetUserDefined is never left empty just because the lookup failed.
                _strGetUserDefined = GetUserDefined(transText, textName);
                // A configured prompt replaces the caption outright and is never sent to the
                // translator.
                if ((hasUserDefined) && (_strGetUserDefined != ""))
                {
                    transText = _strGetUserDefined;
                    return transText;
                }
                else
                {
                    // Length is taken from the original text, and the position checks further down
                    // compare against it. A null transText reaches this line when no prompt
                    // matched and throws NullReferenceException here.
                    int Length = transText.Length;
                    // Empty text is returned as is, without creating or calling the translator.
                    if (Length == 0)
                    {
                        return transText;
                    }
                    else
                    {
                        // Only text holding both '\r' and '\n' takes the line-break path. A lone
                        // '\n' or '\r' is passed to the translator untouched.
                        if (transText.Contains("\n") && transText.Contains("\r"))
                        {
                            // Each "\r\n" pair becomes the four-character marker. No characters
                            // before the first pair change, so startValue equals the index of the
                            // first pair in the original text.
                            string retValue = transText.Replace("\r\n", "&r&n");
                            int startValue = retValue.IndexOf("&r&n");

                            // Leading break case. All markers are removed with nothing in their
                            // place, so "\r\nA\r\nB" is translated as "AB". The leading "\r\n" is
                            // then put back.
                            if (startValue == 0)
                            {
                                retValue = retValue.Replace("&r&n", "");
                                retValue = GetTranslation(retValue, false);
                                // A trailing "\r\n" is restored only if the original ended with
                                // one and was longer than two characters. For "\r\nTotal\r\n"
                                // (Length 9) the result is "\r\n" + translated "Total" + "\r\n".
                                // For "\r\n" alone (Length 2), only one break is returned around
                                // the translated empty string.
                                retValue = "\r\n" + retValue + ((Length > 2 && transText.EndsWith("\r\n")) ? "\r\n" : "");
                                return retValue;
                            }
                            else if (startValue == (Length - 2))
                            {
                                retValue = retValue.Replace("&r&n", "");
                                retValue = GetTranslation(retValue, false);
                                retValue = retValue + "\r\n";
                                return retValue;
                            }
                            else
                            {
                                // Breaks in the middle are not kept. Each pair becomes a space and
                                // the text is translated as one line, so "Sales\r\nValue" is sent
                                // as "Sales Value".
                                retValue = retValue.Replace("&r&n", " ");
                                return GetTranslation(retValue, false);
                            }
                        }
                        else
                        {
                            // Text without a "\r\n" pair is translated whole.
                            transText = GetTranslation(transText, false);
                            return transText;
                        }
                    }
                }

            }
            catch
            {
                // The bare rethrow keeps the original stack trace, so errors from the lookup or
                // the translator reach the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Extract the Language for report
        /// In COMPRF R06 and above, SRSReport.GetTranslateText is called instead.
        /// </summary>
        /// <param name="StringToTranslate">String to be translated</param>
        /// <param name="StripAmpersand">True if any '&' in the string must be removed before translating.</param>
        /// <returns>The translated string.</returns>
        private static string GetTranslation(string StringToTranslate, bool StripAmpersand)
        {

            try
            {
                // The translator is built once, on first use, and reused by every later call.
                // ClientServer is therefore read only when that first instance is created.
                if (CCIObject == null)
                {
                    LoadCCIObject();
                }

                if (StripAmpersand == true)
                {
                    // With StripAmpersand set, each '&' is swapped for '~' before translating and
                    // swapped back afterwards, so ampersands are kept rather than removed. Any '~'
                    // in the input, or any '~' returned by Translate, also comes back as '&'.
                    string retValue = CCIObject.Translate(StringToTranslate.Replace("&", "~"));
                    return retValue.Replace("~", "&");
                }
                else
                {
                    // The path every call in this file takes, since GetTranslateText always passes
                    // false.
                    string retValue = CCIObject.Translate(StringToTranslate);
                    return retValue;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// To retrieve the user defined name on Reports.
        /// </summary>
        /// <param name="transText">Text to be translated</param>
        /// <param name="textName">Text Name to be translated</param>
        /// <returns>An user defined string for the supplied</returns>
        private static string GetUserDefined(string transText, string textName)
        {
            try
            {
                // The name is lowercased, so prefixes match regardless of case. A null textName
                // throws here.
                string LC_Parm = textName.ToLower();
                // AP AnalPurch Fields

                string _strUserDefined = string.Empty;

                // Matching is by prefix, so "apfield10" still maps to Field1. A known prefix with
                // an unlisted digit, such as "apfield3", leaves the result empty and falls back to
                // transText. This test stands apart from the else-if chain that follows, but no
                // later prefix starts with "apfield", so a match here is never overwritten.
                if (LC_Parm.StartsWith("apfield"))
                {
                    if (LC_Parm.StartsWith("apfield1"))
                    {
                        _strUserDefined = COMPRF.AP.UserDefinedPrompts.Field1;
                    }
                    else if (LC_Parm.StartsWith("apfield2"))
                    {
                        _strUserDefined = COMPRF.AP.UserDefinedPrompts.Field2;
                    }
                }

                // AR AnalPurch Analysis Fields
                if (LC_Parm.StartsWith("arfield"))
                {
                    if (LC_Parm.StartsWith("arfield1"))
                    {
                        _strUserDefined = COMPRF.AR.UserDefinedPrompts.Field1;
                    }
                    else if (LC_Parm.StartsWith("arfield2"))
                    {
                        _strUserDefined = COMPRF.AR.UserDefinedPrompts.Field2;
                    }
                }

                // ASS AlternateValuations user defined fields
                else if (LC_Parm.StartsWith("assaltvaluation"))
                {
                    if (LC_Parm.StartsWith("assaltvaluation1"))
                    {
                        _strUserDefined = COMPRF.ASS.UserDefinedPrompts.AltValuation1;
                    }
                    else if (LC_Parm.StartsWith("assaltvaluation2"))
                    {
                        _strUserDefined = COMPRF.ASS.UserDefinedPrompts.AltValuation2;
                    }
                    else if (LC_Parm.StartsWith("assaltvaluation3"))
                    {
                        _strUserDefined = COMPRF.ASS.UserDefinedPrompts.AltValuation3;
                    }
                }
                // AP EFT Supplier Analysis User Fields
                else if (LC_Parm.StartsWith("eftsupplierfield"))
                {
                    if (LC_Parm.StartsWith("eftsupplierfield1"))
                    {
                        _strUserDefined = COMPRF.EFT.UserDefinedPrompts.ApSupplierEFT.Field1;
                    }
                    else if (LC_Parm.StartsWith("eftsupplierfield2"))
                    {
                        _strUserDefined = COMPRF.EFT.UserDefinedPrompts.ApSupplierEFT.Field2;
                    }
                }

                // CB EFT Cashbook Analysis User Fields
                else if (LC_Parm.StartsWith("eftcashbookfield"))
                {
                    if (LC_Parm.StartsWith("eftcashbookfield1"))
                    {
                        _strUserDefined = COMPRF.EFT.UserDefinedPrompts.CashBookEFT.Field1;
                    }
                    else if (LC_Parm.StartsWith("eftcashbookfield2"))
                    {
                        _strUserDefined = COMPRF.EFT.UserDefinedPrompts.CashBookEFT.Field2;
                    }
                }

                // ECC Revison User Fields
                else if (LC_Parm.StartsWith("eccreleaseprompt"))
                {
                    _strUserDefined = COMPRF.BOM.ECC.UserDefinedPrompts.ReleasePrompt;
                }
                else if (LC_Parm.StartsWith("eccrevisionprompt"))
                {
                    _strUserDefined = COMPRF.BOM.ECC.UserDefinedPrompts.RevisionPrompt;
                }
                else if (LC_Parm.StartsWith("eccshortreleaseprompt"))
                {
                    _strUserDefined = COMPRF.BOM.ECC.UserDefinedPrompts.ShortReleasePrompt;
                }
                else if (LC_Parm.StartsWith("eccshortrevisionprompt"))
                {
                    _strUserDefined = COMPRF.BOM.ECC.UserDefinedPrompts.ShortRevisionPrompt;
                }

                // Inventory Stock User Defined Fields
                else if (LC_Parm.StartsWith("invstockcodefield"))
                {
                    if (LC_Parm.StartsWith("invstockcodefield1"))
                    {
                        _strUserDefined = COMPRF.INV.UserDefinedPrompts.StockCodes.Field1;
                    }
                    else if (LC_Parm.StartsWith("invstockcodefield2"))
                    {
                        _strUserDefined = COMPRF.INV.UserDefinedPrompts.StockCodes.Field2;
                    }
                    else if (LC_Parm.StartsWith("invstockcodefield3"))
                    {
                        _strUserDefined = COMPRF.INV.UserDefinedPrompts.StockCodes.Field3;
                    }
                    else if (LC_Parm.StartsWith("invstockcodefield4"))
                    {
                        _strUserDefined = COMPRF.INV.UserDefinedPrompts.StockCodes.Field4;
                    }
                    else if (LC_Parm.StartsWith("invstockcodefield5"))
                    {
                        _strUserDefined = COMPRF.INV.UserDefinedPrompts.StockCodes.Field5;
                    }
                }

                // Inventory Warehouse User Defined Fields
                else if (LC_Parm.StartsWith("invwarehousefield"))
                {
                    if (LC_Parm.StartsWith("invwarehousefield1"))
                    {
                        _strUserDefined = COMPRF.INV.UserDefinedPrompts.Warehouses.Field1;
                    }
                    else if (LC_Parm.StartsWith("invwarehousefield2"))
                    {
                        _strUserDefined = COMPRF.INV.UserDefinedPrompts.Warehouses.Field2;
                    }
                    else if (LC_Parm.StartsWith("invwarehousefield3"))
                    {
                        _strUserDefined = COMPRF.INV.UserDefinedPrompts.Warehouses.Field3;
                    }

                }

                // Inventory Alternate Keys User Defined Fields
                else if (LC_Parm.StartsWith("invalternatekeyfield"))
                {
                    if (LC_Parm.StartsWith("invalternatekeyfield1"))
                    {
                        _strUserDefined = COMPRF.INV.UserDefinedPrompts.AlternateKeys.Field1;
                    }
                    else if (LC_Parm.StartsWith("invalternatekeyfield2"))
                    {
                        _strUserDefined = COMPRF.INV.UserDefinedPrompts.AlternateKeys.Field2;
                    }
                }

                // CMS User Defined Fields
                else if (LC_Parm.StartsWith("cmsuserfield"))
                {
                    if (LC_Parm.StartsWith("cmsuserfield1"))
                    {
                        _strUserDefined = COMPRF.CMS.UserDefinedPrompts.Field1;
                    }
                    else if (LC_Parm.StartsWith("cmsuserfield2"))
                    {
                        _strUserDefined = COMPRF.CMS.UserDefinedPrompts.Field2;
                    }
                    else if (LC_Parm.StartsWith("cmsuserfield3"))
                    {
                        _strUserDefined = COMPRF.CMS.UserDefinedPrompts.Field3;
                    }
                    else if (LC_Parm.StartsWith("cmsuserfield4"))
                    {
                        _strUserDefined = COMPRF.CMS.UserDefinedPrompts.Field4;
                    }
                    else if (LC_Parm.StartsWith("cmsuserfield5"))
                    {
                        _strUserDefined = COMPRF.CMS.UserDefinedPrompts.Field5;
                    }
                }

                // Inventory ABCosting User Defined Fields
                else if (LC_Parm.StartsWith("abcostingfield"))
                {
                    if (LC_Parm.StartsWith("abcostingfield1"))
                    {
                        _strUserDefined = COMPRF.BOM.ABCosting.UserDefinedPrompts.abCostingField1;
                    }
                    else if (LC_Parm.StartsWith("abcostingfield2"))
                    {
                        _strUserDefined = COMPRF.BOM.ABCosting.UserDefinedPrompts.abCostingField2;
                    }
                    else if (LC_Parm.StartsWith("abcostingfield3"))
                    {
                        _strUserDefined = COMPRF.BOM.ABCosting.UserDefinedPrompts.abCostingField3;
                    }

                }
                else if (LC_Parm.StartsWith("shortrevrelprompt"))
                {
                    // The short revision and release prompts are joined with '/'. Even when both
                    // are empty the result is "/", which is not empty, so hasUserDefined becomes
                    // true and "/" is used as the caption.
                    _strUserDefined = COMPRF.BOM.ECC.UserDefinedPrompts.ShortRevisionPrompt + '/'
                        + COMPRF.BOM.ECC.UserDefinedPrompts.ShortReleasePrompt;
                }
                else if (LC_Parm.StartsWith("actfield"))
                {
                    if (LC_Parm.StartsWith("actfield1"))
                    {
                        _strUserDefined = COMPRF.CMS.UserDefinedPrompts.ActField1;
                    }
                    else if (LC_Parm.StartsWith("actfield2"))
                    {
                        _strUserDefined = COMPRF.CMS.UserDefinedPrompts.ActField2;
                    }
                    else if (LC_Parm.StartsWith("actfield3"))
                    {
                        _strUserDefined = COMPRF.CMS.UserDefinedPrompts.ActField3;
                    }
                }


                // An unknown name or an unset prompt counts as no user-defined text. The caller's
                // transText is returned in its place, and hasUserDefined is cleared so
                // GetTranslateText goes on to translate it.
                if (string.IsNullOrEmpty(_strUserDefined))
                {
                    hasUserDefined = false;
                    _strUserDefined = transText;
                }
                else
                {
                    // The flag is set only here, for a non-empty prompt. It keeps its value until
                    // the next GetUserDefined call.
                    hasUserDefined = true;
                }

                return _strUserDefined;
            }
            catch
            {
                throw;
            }
        }
        // To access language options
        private static void LoadCCIObject()
        {
            try
            {
                // A new reporting-services instance replaces whatever CCIObject held.
                // GetTranslation calls this only while CCIObject is null.
                CCIObject = new sysproreportingservices.sysproreportingservices();
                if (ClientServer == true)
                {
                    // The static ClientServer flag selects which ClientServer mode the instance is
                    // set to.
                    CCIObject.ClientServer = sysproreportingservices.ClientServer.Client_Server;
                }
                else
                {
                    CCIObject.ClientServer = sysproreportingservices.ClientServer.Not_Client_Server;   // Default
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Raises WriteLogMessage with a null sender and the message wrapped in LogMessageArgs.
        /// </summary>
        private static void OutputLogMessage(string Message)
        {
            try
            {
                // With no handler attached, the message is dropped and nothing is raised.
                if (WriteLogMessage != null)
                {
                    LogMessageArgs args = new LogMessageArgs(Message);
                    WriteLogMessage(null, args);
                }
            }
            catch
            {
                throw;
            }
        }
    }

}
