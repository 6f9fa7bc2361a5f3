/*
 * Turns configuration properties into PDF text elements for the information block of a Modbus
 * data-point list. The static makeTextElement reads six string items from one SaProperty and
 * translates text that starts with "$". It maps the font family, font style and both alignments
 * through switches, then parses the font size with the invariant culture and builds a CPDFBaseFont
 * and a CPDFBaseTextElement from the results. Unknown values are logged and the preset enum value
 * is kept; a failed read logs and returns null. PropTextElement pairs a property with a column
 * span.
 */
using System;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using System.Reflection;
using System.Globalization;

namespace IXRIRIO.GrafPro.GProPDFModbusDPList
{
    /// <summary>
    /// Base for concrete information blocks; CModbusDPListDocument assigns a
    /// CModbusDPListInformation6611X to a field of this type. The base constructor never calls
    /// Initialize, so that hook does nothing unless a subclass calls it.
    /// </summary>
    public class CModbusDPListInformationBase
    {
        #region protected methods

        /// <summary>
        /// Initializes the information of the list.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        #endregion

        #region protected members

        /// <summary>
        /// Contains the information property.
        /// </summary>
        protected SaPropertyList m_informationProperty = null;

        #endregion

        #region constructors

        /// <summary>
        /// Default constructor of this class.
        /// </summary>
        /// <param name="informationProperty">The information property.</param>
        public CModbusDPListInformationBase(SaPropertyList informationProperty)
        {
            // Stored without a null check, so subclasses must handle a null list themselves.
            m_informationProperty = informationProperty;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Creates a CPDFBaseTextElement with the given SaProperty.
        /// </summary>
        /// <param name="a_Property">The SaProperty with the data.</param>
        /// <returns>Returns an CPDFBaseTextElement.</returns>
        internal static CPDFBaseTextElement makeTextElement(SaProperty a_Property)
        {
            // These enum values are the fallbacks kept when a switch below hits its default case.
            // For example, "JUSTIFY" leaves Left, and an unknown vertical value leaves Center.
            THorizontalAlignment horizontalAligment = THorizontalAlignment.Left;
            TVertikalAlignment vertikalAligment = TVertikalAlignment.Center;
            float fFontSize = float.NaN;
            TFontFamilie tFontFamilie = TFontFamilie.Arial;
            TFontStyle tFontStyle = TFontStyle.Normal;

            // Default Werte setzen
            string strText = "";
            string strFontFamilie = "NON-SERIF";
            string strFontStyle = "NORMAL";
            string strAlignH = "LEFT";
            string strAlignV = "BOTTOM";
            string strFontSize = "8";

            // Properties lesen
            try
            {
                // Each read either succeeds or throws into the catch, so the string presets above
                // are always overwritten or discarded. A null item also lands there, because
                // ToUpper or Replace throws on it.
                strText = a_Property.GetItemString("Bezeichnung");
                strFontFamilie = a_Property.GetItemString("FontFamilie").ToUpper();
                // Spaces are removed before matching, so "Bold | Underline" becomes
                // "BOLD|UNDERLINE" and matches a combined style case below.
                strFontStyle = a_Property.GetItemString("FontStyle").Replace(" ", "").ToUpper();
                strAlignH = a_Property.GetItemString("HorizontalAlignment").ToUpper();
                strAlignV = a_Property.GetItemString("VertikalAlignment").ToUpper();
                strFontSize = a_Property.GetItemString("FontSize");
            }
            catch (Exception)
            {
                string strErrorMsg = "Fehler in Funktion makeTextElemnt()." + "\r\n" +
                                      "Einer der Werte konnte nicht gelesen werden.";
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), System.Diagnostics.EventLogEntryType.Error, strErrorMsg);
                // Callers get null rather than a partly filled element and must check for it.
                return null;
            }

            // TEXT
            string trText = strText;
            // Only texts with a leading "$" are treated as translation keys; any other text is
            // used exactly as read.
            if (trText.StartsWith("$"))
            {
                trText = LangUtils.Translate(trText);
            }

            // FONTFAMILY
            switch (strFontFamilie)
            {
                // The value only confirms the preset Arial family, which is why this case sets
                // nothing.
                case "NON-SERIF":
                    break;
                case "SERIF":
                    tFontFamilie = TFontFamilie.Times;
                    break;
                // An unknown family is logged, but the element is still built with Arial;
                // rendering is not stopped.
                default:
                    string strErrorMsg = "Fehler in Funktion makeTextElemnt():" + "\r\n" +
                                         "Der Wert \"" + strFontFamilie + "\" ist für die Eigenschaft \"FontFamilie\" nicht erlaubt.";
                    SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), System.Diagnostics.EventLogEntryType.Error, strErrorMsg);
                    break;
            }

            // FONTSTYLE
            switch (strFontStyle)
            {
                case "NORMAL":
                    break;
                case "BOLD":
                    tFontStyle = TFontStyle.Bold;
                    break;
                case "UNDERLINE":
                    tFontStyle = TFontStyle.Underline;
                    break;
                // Both orders of the combined style map to the same value, so the configuration
                // may list them either way.
                case "UNDERLINE|BOLD":
                case "BOLD|UNDERLINE":
                    tFontStyle = TFontStyle.UnderlineBold;
                    break;
                default:
                    string strErrorMsg = "Fehler in Funktion makeTextElemnt():" + "\r\n" +
                                         "Der Wert \"" + strFontStyle + "\" ist für die Eigenschaft \"FontStyle\" nicht erlaubt.";
                    SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), System.Diagnostics.EventLogEntryType.Error, strErrorMsg);
                    break;
            }

            // HORIZONTALALIGNMENT
            switch (strAlignH)
            {
                case "LEFT":
                    break;
                case "CENTER":
                    horizontalAligment = THorizontalAlignment.Center;
                    break;
                case "RIGHT":
                    horizontalAligment = THorizontalAlignment.Right;
                    break;
                default:
                    string strErrorMsg = "Fehler in Funktion makeTextElemnt():" + "\r\n" +
                                         "Der Wert \"" + strAlignH + "\" ist für die Eigenschaft \"HorizontalAlignment\" nicht erlaubt.";
                    SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), System.Diagnostics.EventLogEntryType.Error, strErrorMsg);
                    break;
            }

            // VERTIKALALIGNMENT
            switch (strAlignV)
            {
                // Every valid vertical value is set explicitly here, unlike the other switches,
                // which rely on their presets.
                case "TOP":
                    vertikalAligment = TVertikalAlignment.Top;
                    break;
                case "CENTER":
                    vertikalAligment = TVertikalAlignment.Center;
                    break;
                case "BOTTOM":
                    vertikalAligment = TVertikalAlignment.Bottom;
                    break;
                default:
                    string strErrorMsg = "Fehler in Funktion makeTextElemnt():" + "\r\n" +
                                         "Der Wert \"" + strAlignV + "\" ist für die Eigenschaft \"VertikalAlignment\" nicht erlaubt.";
                    SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), System.Diagnostics.EventLogEntryType.Error, strErrorMsg);
                    break;
            }

            // FONTSIZE
            fFontSize = float.NaN;
            // Invariant culture makes "8.5" parse the same on every system; "8,5" fails. On
            // failure the font size is set back to NaN.
            if (float.TryParse(strFontSize, NumberStyles.Float, CultureInfo.InvariantCulture, out fFontSize) == false)
            {
                // The explicit reset is kept even though the existing comment covers the parse,
                // because the font is built from this value either way.
                fFontSize = float.NaN;
                string strErrorMsg = "Fehler in Funktion makeTextElemnt():" + "\r\n" +
                                     "Der Wert \"" + strFontSize + "\" ist für die Eigenschaft \"FontSize\" nicht erlaubt. Er konnte nicht in ein Wert des Typs float geparst werden.";
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), System.Diagnostics.EventLogEntryType.Error, strErrorMsg);
            }

            // The font is created even when the size is NaN after a failed parse, so the element
            // can still carry a size with no number.
            CPDFBaseFont font = new CPDFBaseFont(tFontFamilie, tFontStyle, fFontSize);

            // The vertical alignment comes before the horizontal one, the same order used for the
            // row element in CModbusDPListDocument. Swapping them would not compile if the two
            // enum types differ, but the order must match the constructor.
            CPDFBaseTextElement textElement = new CPDFBaseTextElement(trText, font, vertikalAligment, horizontalAligment);

            return textElement;
        }
        #endregion

        #region classes

        /// <summary>
        /// Class for make a property to a text element.
        /// </summary>
        public class PropTextElement
        {
            /// <summary>
            /// The constructor sets Span to 1, so an instance whose Span is never assigned covers
            /// one cell. Prop stays null until it is set.
            /// </summary>
            public PropTextElement()
            {
                Span = 1;
            }

            /// <summary>
            /// Property with info.
            /// </summary>
            public SaProperty Prop { get; set; }

            /// <summary>
            /// Span for info text element.
            /// </summary>
            public int Span { get; set; }
        }
        #endregion
    }
}
