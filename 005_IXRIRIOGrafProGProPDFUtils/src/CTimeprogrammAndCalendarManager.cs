/*
 * Builds a PDF listing of every schedule and every calendar in the current project, with its
 * layout read from the time-program-and-calendar XML specification. startRenderDocument first
 * settles the output path, either the one already held in the inherited m_strPath or a new one
 * from getListPath. makeDocument then turns each project schedule into a CPDFTimeprogrammTable
 * through makeTimeprogrammTable and each calendar into a CPDFCalendarTable through
 * makeCalendarTable, and wraps both lists with a header and footer in a document object that
 * renders the file. The table builders parse the stored schedule and calendar strings with the
 * shared CBACnetAndGrafProScheduleParser. The small get…String helpers turn dates, date ranges,
 * week-and-day patterns, calendar references and switching times into cell texts, and any
 * exception in a helper aborts the whole document.
 */
namespace IXRIRIO.GrafPro.GProPDFUtils
{
    using BACnetTimeprogrammParser;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using TimeprogrammEditorParserInterfaces;
    using IXRIRIO.E33_Utils;
    using IXRIRIO.E33_Utils.GrafPro;
    using IXRIRIO.GrafPro.GProPDFBaseObjects;
    using IXRIRIO.GrafPro.GProPDFTimeprogrammList;
    using IXRIRIO.GrafPro.GProPDFTimeprogrammListRenderer;

    /// <summary>
    /// Classe für die Verwaltung der PDF-Ausgabe von Zeitprogramm und Kalendern.
    /// </summary>
    public class CTimeprogrammAndCalendarManager : CPDFBaseManager
    {
        /// <summary>
        /// Konstruktor der Klasse, er ruft direkt den Konstruktor der Basisklasse auf.
        /// </summary>
        /// <param name="a_ParentControl">Control-Objekt, das der Eltern-Dialog ist oder static.</param>
        public CTimeprogrammAndCalendarManager(Control a_ParentControl) : base(a_ParentControl)
        {

        } // End CTimeprogrammAndCalendarManager constructor

        /// <summary>
        /// Konstruktor der Klasse, er ruft direkt den Konstruktor der Basisklasse auf.
        /// </summary>
        /// <param name="a_ParentControl">Control-Objekt, das der Eltern-Dialog ist oder static.</param>
        /// <param name="a_strPath">Der vollstaendige Pfadname, unter dem die Datei gespeichert werden soll, wird verwendet, wenn ein externer Aufruf erfolgt..</param>
        public CTimeprogrammAndCalendarManager(Control a_ParentControl, string a_strPath) : base(a_ParentControl, a_strPath)
        {

        } // End CTimeprogrammAndCalendarManager constructor

        /// <summary>
        /// Erzeugt den Pfad, unter dem die Zeitprogramm_und_Kalender-Liste gespeichert werden soll.
        /// </summary>
        /// <returns>Gibt den Pfad, unter dem die Zeitprogramm_und_Kalender-Liste gespeichert werden soll an die aufrufende Methode zurück.</returns>
        protected virtual string getListPath()
        {
            // Hole die Einstellung aus der Konfigurationsdatei.
            SaPropertyList cTimeprogrammAndCalendarList = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "Setup");

            // Hole den Ausgabepfad.
            string strPath = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.timeprogrammAndCalendarList);

            // Ergänze den Pfad um das Trennzeichen.
            strPath += "\\";

            // Bestimme den vollständigen Dateinamen.
            string strDateiName = Globals.AnlageName + "_";
            // The bare file name is the project's AnlageName, an underscore and the translated
            // "Wert" item of the "Präfix" entry from the "Setup" list. The separator was already
            // appended to the directory above, so makeValidPath receives the directory and the
            // name without extension separately, and ".pdf" is added only to its result.
            strDateiName += LangUtils.Translate(cTimeprogrammAndCalendarList.Find("Präfix").GetItemString("Wert"));

            // Prüfe nun, ob die Datei mit diesem Namen schon vorhanden ist.
            // Falls ja, dann ergänze den Dateinamen.
            strPath = CCommonManagerFunctions.makeValidPath(strPath, strDateiName, 0) + ".pdf";

            // The path is stored in the inherited field as well as returned, so m_strPath is
            // already set when this method returns; startRenderDocument then assigns the same
            // value again from the return value.
            m_strPath = strPath;

            return strPath;

        } // End getListPath

        /// <summary>
        /// Bestimmt aus dem Date Datentype einen Datum Text.
        /// </summary>
        /// <param name="a_Date">Das zu übersetzende Datum.</param>
        /// <returns>Gibt einen String mit Datum an die aufrufende Methode zurück.</returns>
        protected virtual string getDateString(IDate a_Date)
        {
            // A null date is rejected with a plain Exception. Nothing in this class catches it, so
            // it passes through makeTimeprogrammTable or makeCalendarTable and makeDocument, and
            // no document is rendered.
            if (null == a_Date)
            {
                throw new Exception("Es wurde kein korrekten Datum ermittelt!");
            }

            // The fields are turned into text first and padded afterwards, because the padding
            // checks look at the numeric values and not at the string lengths.
            string strDatum = a_Date.day.ToString();
            string strMonat = a_Date.month.ToString();
            string strJahr = a_Date.year.ToString();

            // Day, month and year are each padded on their own to at least two digits. For
            // example, day 5, month 3 and year 7 give "05.03.07".
            if (a_Date.day < 10)
            {
                strDatum = "0" + strDatum;
            }
            if (a_Date.month < 10)
            {
                strMonat = "0" + strMonat;
            }
            if (a_Date.year < 10)
            {
                strJahr = "0" + strJahr;
            }
            // This check runs after the padding, so year 0 ends up as an empty text and not as
            // "00". The result then ends with the dot, e.g. day 5, month 3, year 0 gives "05.03.".
            if (a_Date.year == 0)
            {
                strJahr = "";
            }

            // The parts are joined in day, month, year order with dots and no spaces. A year of
            // 100 or more is printed with all its digits.
            string themDatum = strDatum + "." + strMonat + "." + strJahr;

            return themDatum;

        } // End getDateString

        /// <summary>
        /// Bestimmt aus dem DateRange Datentype einen Zeitraum Text.
        /// </summary>
        /// <param name="a_DateRange">Der zu übersetzende Datum Zeitraum.</param>
        /// <returns>Gibt einen String mit Datum an die aufrufende Methode zurück.</returns>
        protected virtual string getDateRangeString(IDateRange a_DateRange)
        {
            // This translated text stands in wherever a bound or a year is left open. It is
            // fetched before the null check, so the translation lookup also runs when the method
            // then throws.
            string strBeliebig = LangUtils.Translate("$PDFZeitprogrammBeliebig");
            if (null == a_DateRange)
            {
                // A missing range, whether an effective period or a calendar or exception range,
                // aborts document building just like a missing date in getDateString.
                throw new Exception("Es wurde keine korrekte EffectivePeriod oder DateRange ermittelt!");
            }

            // Start and end are formatted separately. Day and month are padded to two digits as in
            // getDateString, but the year is not padded here, so year 7 stays "7".
            string strStartDatum = a_DateRange.startDate.day.ToString();
            string strStartMonat = a_DateRange.startDate.month.ToString();
            string strStartJahr = a_DateRange.startDate.year.ToString();

            string strEndDatum = a_DateRange.endDate.day.ToString();
            string strEndMonat = a_DateRange.endDate.month.ToString();
            string strEndJahr = a_DateRange.endDate.year.ToString();

            if (a_DateRange.startDate.day < 10)
            {
                strStartDatum = "0" + strStartDatum;
            }
            if (a_DateRange.startDate.month < 10)
            {
                strStartMonat = "0" + strStartMonat;
            }

            if (a_DateRange.endDate.day < 10)
            {
                strEndDatum = "0" + strEndDatum;
            }
            if (a_DateRange.endDate.month < 10)
            {
                strEndMonat = "0" + strEndMonat;
            }

            // A year of 0 in either bound replaces only the year with the translated text and
            // keeps day and month. For example, start day 1, month 1, year 0 gives "01.01."
            // followed by that text.
            if (a_DateRange.startDate.year == 0)
            {
                strStartJahr = strBeliebig;
            }
            if (a_DateRange.endDate.year == 0)
            {
                strEndJahr = strBeliebig;
            }

            // Both bounds are assembled here with the year rule applied. The whole-bound
            // replacements below may still overwrite them completely.
            string strStart = strStartDatum + "." + strStartMonat + "." + strStartJahr;
            string strEnd = strEndDatum + "." + strEndMonat + "." + strEndJahr;

            // These are the editor's minimum and maximum dates from CEditorUtilFunctions. Matching
            // them is taken as an open bound, and they are compared field by field with DateTime's
            // Day, Month and Year.
            DateTime cMin = IXRIRIO.TimeprogrammEditorUtils.CEditorUtilFunctions.getMimimumDate();
            DateTime cMax = IXRIRIO.TimeprogrammEditorUtils.CEditorUtilFunctions.getMaximumDate();

            // When the start equals the editor minimum date, the whole start part becomes the
            // translated text and not just the year. The same happens when day, month and year are
            // all zero.
            if (a_DateRange.startDate.day == cMin.Day && a_DateRange.startDate.month == cMin.Month && a_DateRange.startDate.year == cMin.Year)
            {
                strStart = strBeliebig;
            } // End if
            if (a_DateRange.startDate.day == 0 && a_DateRange.startDate.month == 0 && a_DateRange.startDate.year == 0)
            {
                strStart = strBeliebig;
            } // End if

            // The end bound works like the start but is compared with the maximum date. A range
            // open on both sides therefore prints the translated text, " - ", and the translated
            // text again.
            if (a_DateRange.endDate.day == cMax.Day && a_DateRange.endDate.month == cMax.Month && a_DateRange.endDate.year == cMax.Year)
            {
                strEnd = strBeliebig;
            } // End if
            if (a_DateRange.endDate.day == 0 && a_DateRange.endDate.month == 0 && a_DateRange.endDate.year == 0)
            {
                strEnd = strBeliebig;
            } // End if

            // Example: start day 1, month 1, year 0 and end day 31, month 12, year 0, neither
            // matching the editor limits, give "01.01.X - 31.12.X", where X is the translated
            // text.
            string themDatumZeitraum = strStart + " - " + strEnd;

            return themDatumZeitraum;

        } // End getDateRangeString

        /// <summary>
        /// Bestimmt aus dem WeekNDay Datentype einen Text.
        /// </summary>
        /// <param name="a_WeekNDay">Der zu übersetzende typischen Tag.</param>
        /// <returns>Gibt einen String mit Datum an die aufrufende Methode zurück.</returns>
        protected virtual string getWeekNDayString(IWeekNDay a_WeekNDay)
        {
            if (null == a_WeekNDay)
            {
                // A null week-and-day entry aborts document building just as null dates and ranges
                // do in the helpers above.
                throw new Exception("Es wurde kein korrekter Week&Day Eintrag ermittelt!");
            }

            // Each part starts as "?" and keeps that text when the input picks no specific value.
            // This is the case for dayOfWeek 0, month 0 or any month outside 1 to 12, and the
            // weeks EveryWeek and LastWeek.
            string strTag = "?";
            string strMonat = "?";
            string strWoche = "?";

            // dayOfWeek 1 to 7 maps to the Monday to Sunday translation keys, and 0 keeps "?". Any
            // other value throws with the value in the message, which aborts the document.
            switch (a_WeekNDay.dayOfWeek)
            {
                case 0:// alle Tage
                break;

                case 1:
                strTag = LangUtils.Translate("$PDFZeitprogrammMontag");
                break;

                case 2:
                strTag = LangUtils.Translate("$PDFZeitprogrammDienstag");
                break;

                case 3:
                strTag = LangUtils.Translate("$PDFZeitprogrammMittwoch");
                break;

                case 4:
                strTag = LangUtils.Translate("$PDFZeitprogrammDonnerstag");
                break;

                case 5:
                strTag = LangUtils.Translate("$PDFZeitprogrammFreitag");
                break;

                case 6:
                strTag = LangUtils.Translate("$PDFZeitprogrammSamstag");
                break;

                case 7:
                strTag = LangUtils.Translate("$PDFZeitprogrammSonntag");
                break;

                default:
                string strException = "Ein Week&Day Tag mit dem Wert" + a_WeekNDay.dayOfWeek + " kann nicht bestimmt werden!";
                throw new Exception(strException);
            } // End switch

            // This switch has no default branch, unlike the weekday switch. A month outside 0 to
            // 12 therefore does not throw and simply keeps "?".
            switch (a_WeekNDay.month)
            {
                case 0:
                break;

                case 1:
                strMonat = LangUtils.Translate("$PDFZeitprogrammJanuar");
                break;

                case 2:
                strMonat = LangUtils.Translate("$PDFZeitprogrammFebruar");
                break;

                case 3:
                strMonat = LangUtils.Translate("$PDFZeitprogrammMaerz");
                break;

                case 4:
                strMonat = LangUtils.Translate("$PDFZeitprogrammApril");
                break;

                case 5:
                strMonat = LangUtils.Translate("$PDFZeitprogrammMai");
                break;

                case 6:
                strMonat = LangUtils.Translate("$PDFZeitprogrammJuni");
                break;

                case 7:
                strMonat = LangUtils.Translate("$PDFZeitprogrammJuli");
                break;

                case 8:
                strMonat = LangUtils.Translate("$PDFZeitprogrammAugust");
                break;

                case 9:
                strMonat = LangUtils.Translate("$PDFZeitprogrammSeptember");
                break;

                case 10:
                strMonat = LangUtils.Translate("$PDFZeitprogrammOktober");
                break;

                case 11:
                strMonat = LangUtils.Translate("$PDFZeitprogrammNovember");
                break;

                case 12:
                strMonat = LangUtils.Translate("$PDFZeitprogrammDezember");
                break;
            } // End switch

            // FirstWeek to FifthWeek map to the keys for the day-of-month ranges 1–7, 8–14, 15–21,
            // 22–28 and 29–31, and SixthWeek maps to the "Last" key. EveryWeek and LastWeek leave
            // "?".
            switch (a_WeekNDay.week)
            {
                case IXRIRIO.TimeprogrammEditorUtils.TWeekOfMonth.EveryWeek:
                break;

                case IXRIRIO.TimeprogrammEditorUtils.TWeekOfMonth.LastWeek:
                break;

                case IXRIRIO.TimeprogrammEditorUtils.TWeekOfMonth.FirstWeek:
                strWoche = LangUtils.Translate("$PDFZeitprogrammTextWeek_1_TO_7");
                break;

                case IXRIRIO.TimeprogrammEditorUtils.TWeekOfMonth.SecondWeek:
                strWoche = LangUtils.Translate("$PDFZeitprogrammTextWeek_8_TO_14");
                break;

                case IXRIRIO.TimeprogrammEditorUtils.TWeekOfMonth.ThirdWeek:
                strWoche = LangUtils.Translate("$PDFZeitprogrammTextWeek_15_TO_21");
                break;

                case IXRIRIO.TimeprogrammEditorUtils.TWeekOfMonth.FourthWeek:
                strWoche = LangUtils.Translate("$PDFZeitprogrammTextWeek_22_TO_28");
                break;

                case IXRIRIO.TimeprogrammEditorUtils.TWeekOfMonth.FifthWeek:
                strWoche = LangUtils.Translate("$PDFZeitprogrammTextWeek_29_TO_31");
                break;

                case IXRIRIO.TimeprogrammEditorUtils.TWeekOfMonth.SixthWeek:
                strWoche = LangUtils.Translate("$PDFZeitprogrammTextWeek_Last");
                break;
            } // End switch

            // The parts are ordered month, week, day. For example, month 0, FirstWeek and
            // dayOfWeek 1 give "? - " followed by the translated week 1–7 text, " - " and the
            // translated Monday text.
            string strTyp = strMonat + " - " + strWoche + " - " + strTag;

            return strTyp;

        } // End getWeekNDayString

        /// <summary>
        /// Bestimmt aus der Kalender-Referenz-ID den Kalender-Namen.
        /// </summary>
        /// <param name="a_CalendarReferenceID">Die zu übersetzende Kalender-Referenz-ID.</param>
        /// <returns>Gibt den Kalendernamen an die aufrufende Methode zurück.</returns>
        protected virtual string getCalendarString(uint a_CalendarReferenceID)
        {
            // The project is read again here without a null check. When this is reached from
            // makeDocument, the project is present, because makeDocument returns early without
            // one.
            IXRIRIO.GrafPro.DataBase.Anlage cProjekt = Daten.CurrentProjekt;
            // The reference id is combined by bitwise OR with the fixed 0x5E000000 to form the key
            // passed to GetCalendar. For example, id 3 gives 0x5E000003. An id that already has
            // bits in the top byte keeps them, because OR only adds bits.
            uint intIndex = 0x5E000000u | a_CalendarReferenceID;
            IXRIRIO.GrafPro.Datentypen.CSaGPItemCalendar cCalendar = cProjekt.FbCfg.Calendar.GetCalendar(intIndex);
            string strName = "";
            // An unknown key gives an empty name rather than an exception, so the exception row
            // shows a blank date cell for that reference.
            if (null != cCalendar)
            {
                strName = cCalendar.Name;
            }

            // Only the calendar's Name is shown, not its ID, so two calendars with the same name
            // cannot be told apart in the list.
            return strName;

        } // End getCalendarString

        /// <summary>
        /// Erzeugt aus den Schaltzeiten einen Text.
        /// </summary>
        /// <param name="a_SwitchingTimes">Die Schaltzeiten, die als Text ausgegeben werden sollen.</param>
        /// <param name="a_strStartEndSplitString">Der String, der die Schaltzeiten trennen soll, wenn es einen Schreibblock Eintrag gibt.</param>
        /// <returns>Gibt den Text mit den Schaltzeiten an die aufrufende Methode zurück.</returns>
        protected virtual string getSwitchingTimesText(List<ISwitchingTime> a_SwitchingTimes, string a_strStartEndSplitString)
        {
            // The caller's list is sorted in place with the element type's default comparison. The
            // parsed schedule data therefore stays reordered after this call, and the text follows
            // that order.
            a_SwitchingTimes.Sort();

            string strText = "";
            foreach (ISwitchingTime cSwitchingTime in a_SwitchingTimes)
            {
                // Hour, minute and second are each padded to two digits, but only hour and minute
                // make it into the text. For example, 7:05:30 becomes "07:05".
                string strHour = cSwitchingTime.hour.ToString();
                string strMinute = cSwitchingTime.minute.ToString();
                string strSecond = cSwitchingTime.second.ToString();
                if (cSwitchingTime.hour < 10)
                {
                    strHour = "0" + strHour;
                }
                if (cSwitchingTime.minute < 10)
                {
                    strMinute = "0" + strMinute;
                }
                if (cSwitchingTime.second < 10)
                {
                    strSecond = "0" + strSecond;
                }

                // Each entry adds its time and then exactly one suffix, so every time in the list
                // appears once, in sorted order.
                strText = strText + strHour + ":" + strMinute;
                // An entry whose value is not TValue.nul is followed by " - " and reads as the
                // start of a span. An entry with value nul is followed by the caller's separator
                // and ends the span. For example, 08:00 (non-nul) and 17:00 (nul) with separator
                // ", " give "08:00 - 17:00, ".
                if (IXRIRIO.TimeprogrammEditorUtils.TValue.nul != cSwitchingTime.value)
                {
                    strText = strText + " - ";
                }
                else
                {
                    strText = strText + a_strStartEndSplitString;
                }
            } // End foreach

            // A non-empty list always yields text ending in " - " or in the separator. An empty
            // list yields "". Callers that show a list inline have to strip the trailing suffix
            // themselves.
            return strText;

        } // End getSwitchingTimesText

        /// <summary>
        /// Macht dass CPDFTimeprogrammTable Datenobjekt aus dem in der Rumpflisten übergebenen Schedule Datenobjekt.
        /// </summary>
        /// <param name="a_Schedule">Das aus dem Rumpfliste Zeitprogramm Datenobjekt.</param>
        /// <returns>Gibt das CPDFTimeprogrammTable Datenobjekt, das das Zeitprogramm darstellt an die aufrufende Methode zurück.</returns>
        protected virtual CPDFTimeprogrammTable makeTimeprogrammTable(IXRIRIO.GrafPro.Datentypen.CSaGPItemSchedule a_Schedule)
        {
            // The project is needed further down to look up data points named by the schedule's
            // object property references.
            IXRIRIO.GrafPro.DataBase.Anlage cProjekt = Daten.CurrentProjekt;

            // The layout comes from five lists of the time-program-and-calendar specification. One
            // holds the four outer column widths, and the other four hold the widths and the text
            // templates for the info, usage, weekly and exception parts.
            SaPropertyList cTableSizes = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "ZeitprogrammTabellenbreiten");
            SaPropertyList cScheduleInfoTableSizes = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "ZeitprogrammTabelleInfo");
            SaPropertyList cScheduleUsingTableSizes = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "ZeitprogrammTabelleVerwendung");
            SaPropertyList cscheduleWeeklyScheduleSizes = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "ZeitprogrammTabelleWochenprogramm");
            SaPropertyList cScheduleExceptionScheduleSizes = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "ZeitprogrammTabelleAusnahmeprogramm");

            // Outer widths come from the "Breite" item of the named entries. The subtable widths
            // come from the "Spalte1" to "SpalteN" items of each list's "Spaltenbreiten" entry.
            string strColumnInfoWidth = cTableSizes.Find("Info").GetItemString("Breite");
            string strColumnUsingWidth = cTableSizes.Find("Verwendung").GetItemString("Breite");
            string strColumnWeeklyScheduleWidth = cTableSizes.Find("Wochenprogramm").GetItemString("Breite");
            string strColumnExceptionScheduleWidth = cTableSizes.Find("Ausnahmeprogramm").GetItemString("Breite");

            string strInfoColumn1Width = cScheduleInfoTableSizes.Find("Spaltenbreiten").GetItemString("Spalte1");
            string strInfoColumn2Width = cScheduleInfoTableSizes.Find("Spaltenbreiten").GetItemString("Spalte2");

            string strUsingColumn1Width = cScheduleUsingTableSizes.Find("Spaltenbreiten").GetItemString("Spalte1");
            string strUsingColumn2Width = cScheduleUsingTableSizes.Find("Spaltenbreiten").GetItemString("Spalte2");

            string strWeeklyScheduleColumn1Width = cscheduleWeeklyScheduleSizes.Find("Spaltenbreiten").GetItemString("Spalte1");
            string strWeeklyScheduleColumn2Width = cscheduleWeeklyScheduleSizes.Find("Spaltenbreiten").GetItemString("Spalte2");
            string strWeeklyScheduleColumn3Width = cscheduleWeeklyScheduleSizes.Find("Spaltenbreiten").GetItemString("Spalte3");
            string strWeeklyScheduleColumn4Width = cscheduleWeeklyScheduleSizes.Find("Spaltenbreiten").GetItemString("Spalte4");
            string strWeeklyScheduleColumn5Width = cscheduleWeeklyScheduleSizes.Find("Spaltenbreiten").GetItemString("Spalte5");
            string strWeeklyScheduleColumn6Width = cscheduleWeeklyScheduleSizes.Find("Spaltenbreiten").GetItemString("Spalte6");
            string strWeeklyScheduleColumn7Width = cscheduleWeeklyScheduleSizes.Find("Spaltenbreiten").GetItemString("Spalte7");

            string strExceptionScheduleColumn1Width = cScheduleExceptionScheduleSizes.Find("Spaltenbreiten").GetItemString("Spalte1");
            string strExceptionScheduleColumn2Width = cScheduleExceptionScheduleSizes.Find("Spaltenbreiten").GetItemString("Spalte2");
            string strExceptionScheduleColumn3Width = cScheduleExceptionScheduleSizes.Find("Spaltenbreiten").GetItemString("Spalte3");

            float fltColumnInfoWidth = 0;
            float fltColumnUsingWidth = 0;
            float fltColumnWeeklyScheduleWidth = 0.0f;
            float fltColumnExceptionScheduleWidth = 0.0f;
            // float.TryParse without culture arguments uses the current culture, so the decimal
            // separator in the XML has to match it. The || stops at the first failure, and then
            // the method throws before any table is created.
            if (!float.TryParse(strColumnInfoWidth, out fltColumnInfoWidth) ||
                !float.TryParse(strColumnUsingWidth, out fltColumnUsingWidth) ||
                !float.TryParse(strColumnWeeklyScheduleWidth, out fltColumnWeeklyScheduleWidth) ||
                !float.TryParse(strColumnExceptionScheduleWidth, out fltColumnExceptionScheduleWidth))
            {
                throw new Exception("Spaltenbreite der Zeitprogrammtabellen konnten nicht ermittelt werden!");
            }

            float fltInfoColumn1Width = 0;
            float fltInfoColumn2Width = 0;
            // Each group of widths is checked as a whole. A bad value in any group stops the
            // schedule table, and with it the whole document.
            if (!float.TryParse(strInfoColumn1Width, out fltInfoColumn1Width) ||
                !float.TryParse(strInfoColumn2Width, out fltInfoColumn2Width))
            {
                throw new Exception("Spaltenbreiten der Zeitprogramm Info Tabelle konnte nicht ermittelt werden!");
            }

            float fltUsingColumn1Width = 0;
            float fltUsingColumn2Width = 0;
            if (!float.TryParse(strUsingColumn1Width, out fltUsingColumn1Width) ||
                !float.TryParse(strUsingColumn2Width, out fltUsingColumn2Width))
            {
                throw new Exception("Spaltenbreiten der Zeitprogramm Info Tabelle konnten nicht ermittelt werden!");
            }

            float fltWeeklyScheduleColumn1Width = 0;
            float fltWeeklyScheduleColumn2Width = 0;
            float fltWeeklyScheduleColumn3Width = 0;
            float fltWeeklyScheduleColumn4Width = 0;
            float fltWeeklyScheduleColumn5Width = 0;
            float fltWeeklyScheduleColumn6Width = 0;
            float fltWeeklyScheduleColumn7Width = 0;
            if (!float.TryParse(strWeeklyScheduleColumn1Width, out fltWeeklyScheduleColumn1Width) ||
                !float.TryParse(strWeeklyScheduleColumn2Width, out fltWeeklyScheduleColumn2Width) ||
                !float.TryParse(strWeeklyScheduleColumn3Width, out fltWeeklyScheduleColumn3Width) ||
                !float.TryParse(strWeeklyScheduleColumn4Width, out fltWeeklyScheduleColumn4Width) ||
                !float.TryParse(strWeeklyScheduleColumn5Width, out fltWeeklyScheduleColumn5Width) ||
                !float.TryParse(strWeeklyScheduleColumn6Width, out fltWeeklyScheduleColumn6Width) ||
                !float.TryParse(strWeeklyScheduleColumn7Width, out fltWeeklyScheduleColumn7Width))
            {
                throw new Exception("Spaltenbreiten der Wochenprogramm Tabelle konnten nicht ermittelt werden!");
            }

            float fltExceptionScheduleColumn1Width = 0;
            float fltExceptionScheduleColumn2Width = 0;
            float fltExceptionScheduleColumn3Width = 0;
            if (!float.TryParse(strExceptionScheduleColumn1Width, out fltExceptionScheduleColumn1Width) ||
                !float.TryParse(strExceptionScheduleColumn2Width, out fltExceptionScheduleColumn2Width) ||
                !float.TryParse(strExceptionScheduleColumn3Width, out fltExceptionScheduleColumn3Width))
            {
                throw new Exception("Spaltenbreiten der Ausnahmeprogramm Tabelle konnten nicht ermittelt werden!");
            }

            // The constructor receives the 8-point Arial template for content texts and then 18
            // widths in a fixed order. They are four outer columns (info, usage, weekly,
            // exception), two info, two usage, seven weekly and three exception columns. The
            // weekly and exception rows built below rely on these counts.
            CPDFTimeprogrammTable cScheduleTable = new CPDFTimeprogrammTable(
                    new CPDFBaseTextElement("", new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Normal, 8.0f), TVertikalAlignment.Center, THorizontalAlignment.Left), // Die Vorlage für die Inhalts-Texte.
                    new CPDFBaseTableColumn("", fltColumnInfoWidth),
                    new CPDFBaseTableColumn("", fltColumnUsingWidth),
                    new CPDFBaseTableColumn("", fltColumnWeeklyScheduleWidth),
                    new CPDFBaseTableColumn("", fltColumnExceptionScheduleWidth),

                    new CPDFBaseTableColumn("", fltInfoColumn1Width),
                    new CPDFBaseTableColumn("", fltInfoColumn2Width),

                    new CPDFBaseTableColumn("", fltUsingColumn1Width),
                    new CPDFBaseTableColumn("", fltUsingColumn2Width),

                    new CPDFBaseTableColumn("", fltWeeklyScheduleColumn1Width),
                    new CPDFBaseTableColumn("", fltWeeklyScheduleColumn2Width),
                    new CPDFBaseTableColumn("", fltWeeklyScheduleColumn3Width),
                    new CPDFBaseTableColumn("", fltWeeklyScheduleColumn4Width),
                    new CPDFBaseTableColumn("", fltWeeklyScheduleColumn5Width),
                    new CPDFBaseTableColumn("", fltWeeklyScheduleColumn6Width),
                    new CPDFBaseTableColumn("", fltWeeklyScheduleColumn7Width),

                    new CPDFBaseTableColumn("", fltExceptionScheduleColumn1Width),
                    new CPDFBaseTableColumn("", fltExceptionScheduleColumn2Width),
                    new CPDFBaseTableColumn("", fltExceptionScheduleColumn3Width)
                );

            // Each element is created from its named entry in the info list, which supplies the
            // label text or an empty value template. The "…Wert" elements get their actual text a
            // few lines below.
            CPDFBaseTextElement cInfobox = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("ZeitprogrammInformationen"));

            CPDFBaseTextElement cName = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("Name"));
            CPDFBaseTextElement cNameWert = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("NameWert"));

            CPDFBaseTextElement cID = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("ID"));
            CPDFBaseTextElement cIDWert = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("IDWert"));

            CPDFBaseTextElement cKommentar = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("Kommentar"));
            CPDFBaseTextElement cKommentarWert = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("KommentarWert"));

            CPDFBaseTextElement cStation = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("Station"));
            CPDFBaseTextElement cStationWert = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("StationWert"));

            CPDFBaseTextElement cBACnet = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("BACnet"));
            CPDFBaseTextElement cBACnetWert = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("BACnetWert"));

            CPDFBaseTextElement cEffectivePeriod = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("EffectivePeriod"));
            CPDFBaseTextElement cEffectivePeriodWert = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("EffectivePeriodWert"));

            cNameWert.text = a_Schedule.Name;
            // The ID is printed in uppercase hexadecimal with no padding. For example, ID 26 gives
            // "0x1A".
            cIDWert.text = "0x" + a_Schedule.ID.ToString("X");
            cKommentarWert.text = a_Schedule.Kommentar;
            cStationWert.text = a_Schedule.Station.ToString();
            // The BACnet cell shows the translated "yes" text only when the schedule has a
            // BACnetObj. Otherwise the default set here stays.
            cBACnetWert.text = LangUtils.Translate("$Nein"); // Default
            if (null != a_Schedule.BACnetObj)
            {
                cBACnetWert.text = LangUtils.Translate("$Ja");
            } // End if

            // Parse die Properties.
            IDateRange cPeriod = CBACnetAndGrafProScheduleParser.parser.parseEffectivePeriod(a_Schedule.EffectivePeriod, TWriteability.neutral);
            // The stored EffectivePeriod string is parsed into a date range. If the parser returns
            // null, getDateRangeString throws and the document is not built.
            cEffectivePeriodWert.text = getDateRangeString(cPeriod);

            // Erzeuge die Infobox.
            List<CPDFBaseTextElement> elementsInfobox = new List<CPDFBaseTextElement>();
            List<CPDFBaseTextElement> elementsName = new List<CPDFBaseTextElement>();
            List<CPDFBaseTextElement> elementsID = new List<CPDFBaseTextElement>();
            List<CPDFBaseTextElement> elementsKommentar = new List<CPDFBaseTextElement>();
            List<CPDFBaseTextElement> elementsStation = new List<CPDFBaseTextElement>();
            List<CPDFBaseTextElement> elementsBACnet = new List<CPDFBaseTextElement>();
            List<CPDFBaseTextElement> elementsEffectivePeriod = new List<CPDFBaseTextElement>();
            elementsInfobox.Add(cInfobox);
            elementsName.Add(cName);
            elementsName.Add(cNameWert);
            elementsID.Add(cID);
            elementsID.Add(cIDWert);
            elementsKommentar.Add(cKommentar);
            elementsKommentar.Add(cKommentarWert);
            elementsStation.Add(cStation);
            elementsStation.Add(cStationWert);
            elementsBACnet.Add(cBACnet);
            elementsBACnet.Add(cBACnetWert);
            elementsEffectivePeriod.Add(cEffectivePeriod);
            elementsEffectivePeriod.Add(cEffectivePeriodWert);
            // The title row and the six label/value rows are added in this order, each with height
            // factor 1.0 and false as the last argument. The title row has a single element, and
            // the other rows have two elements for the two info columns.
            cScheduleTable.addInfoTableRow(elementsInfobox, 1.0f, false);
            cScheduleTable.addInfoTableRow(elementsName, 1.0f, false);
            cScheduleTable.addInfoTableRow(elementsID, 1.0f, false);
            cScheduleTable.addInfoTableRow(elementsKommentar, 1.0f, false);
            cScheduleTable.addInfoTableRow(elementsStation, 1.0f, false);
            cScheduleTable.addInfoTableRow(elementsBACnet, 1.0f, false);
            cScheduleTable.addInfoTableRow(elementsEffectivePeriod, 1.0f, false);

            // Die Auflistung wer dieses Zeitprogramm benutzt.
            CPDFBaseTextElement cUsing = CCommonManagerFunctions.makeTextElement(cScheduleUsingTableSizes.Find("Verwendung"));
            List<CPDFBaseTextElement> elementsUsing = new List<CPDFBaseTextElement>();
            elementsUsing.Add(cUsing);
            // The usage title is a single-element row. The value rows that follow hold two cells
            // each, matching the two usage columns.
            cScheduleTable.addUsingTableRow(elementsUsing, 1, false);

            List<IReference> references = new List<IReference>();
            List<CPDFBaseTextElement> lstHelper = new List<CPDFBaseTextElement>();
            // Exactly ten value cells are created up front from the "Wert" template. Cells that no
            // reference fills keep the template text, so the usage part always has five rows of
            // two cells, however many references exist.
            for (int i = 0; i < 10; i++)
            {
                lstHelper.Add(CCommonManagerFunctions.makeTextElement(cScheduleUsingTableSizes.Find("Wert")));
            } // End for

            // When there is no reference list, references stays the empty list created above, and
            // all ten cells keep their template text.
            if (null != a_Schedule.ListOfObjectPropertyReferences)
            {
                references = CBACnetAndGrafProScheduleParser.parser.parseReference(a_Schedule.ListOfObjectPropertyReferences, TWriteability.neutral); // Konvertiere den BACnet String in ein .NET Liste mit Referenzobject Eintrag Datenobjecten.
            } // End if

            // The loop also stops at lstHelper.Count, so only the first ten references are shown
            // and any further ones are left out of the PDF.
            for (int i = 0; i < references.Count && i < lstHelper.Count; i++)
            {
                IReference reference = references[i];
                // The instance number is cast to uint and ORed with the fixed 0x5A000000 to build
                // the key for FbCfg.DP. For example, instance 5 gives 0x5A000005.
                uint targetID = (uint)reference.targetObjectInstanceNumber;
                targetID = 0x5A000000u | targetID;
                object oDP = cProjekt.FbCfg.DP(targetID);
                if (null != oDP)
                {
                    // A non-null result is cast directly. If DP returns an object of another type,
                    // this throws InvalidCastException and aborts the document. A null result
                    // leaves the cell's template text.
                    IXRIRIO.GrafPro.Datentypen.CSaGPItemDatenpunkt cDatenpunkt = (IXRIRIO.GrafPro.Datentypen.CSaGPItemDatenpunkt)oDP;
                    lstHelper[i].text = cDatenpunkt.Name;
                } // End if
            } // End for

            List<CPDFBaseTextElement> lstUsingRow = new List<CPDFBaseTextElement>();
            for (int i = 0; i < lstHelper.Count; i++)
            {
                CPDFBaseTextElement element = lstHelper[i];
                lstUsingRow.Add(element);
                // Every time two cells have collected, they are emitted as one row. Ten cells give
                // exactly five rows, and because ten is even no partial row is left over after the
                // loop.
                if (0 == (lstUsingRow.Count % 2))
                {
                    // The pair is copied into a new list before lstUsingRow is cleared, so the
                    // list handed to addUsingTableRow keeps its two elements.
                    List<CPDFBaseTextElement> lstUsingRow2 = new List<CPDFBaseTextElement>();
                    foreach (CPDFBaseTextElement using1 in lstUsingRow)
                    {
                        lstUsingRow2.Add(using1);
                    } // End foreach
                    cScheduleTable.addUsingTableRow(lstUsingRow2, 1, false);
                    lstUsingRow.Clear();
                } // End if
            } // End for

            // Erzeuge die Zeit-Programm-Tabelle.
            CPDFBaseTextElement cWochenprogramm = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Wochenprogramm"));
            List<CPDFBaseTextElement> elementsWochenprogrammTitel = new List<CPDFBaseTextElement>();
            elementsWochenprogrammTitel.Add(cWochenprogramm);
            cScheduleTable.addWeeklyScheduleTableRow(elementsWochenprogrammTitel, 1, false);

            CPDFBaseTextElement cMontag = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Montag"));
            CPDFBaseTextElement cDienstag = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Dienstag"));
            CPDFBaseTextElement cMittwoch = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Mittwoch"));
            CPDFBaseTextElement cDonnerstag = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Donnerstag"));
            CPDFBaseTextElement cFreitag = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Freitag"));
            CPDFBaseTextElement cSamstag = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Samstag"));
            CPDFBaseTextElement cSonntag = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Sonntag"));
            List<CPDFBaseTextElement> elementsWochenprogrammWochentage = new List<CPDFBaseTextElement>();
            elementsWochenprogrammWochentage.Add(cMontag);
            elementsWochenprogrammWochentage.Add(cDienstag);
            elementsWochenprogrammWochentage.Add(cMittwoch);
            elementsWochenprogrammWochentage.Add(cDonnerstag);
            elementsWochenprogrammWochentage.Add(cFreitag);
            elementsWochenprogrammWochentage.Add(cSamstag);
            elementsWochenprogrammWochentage.Add(cSonntag);
            cScheduleTable.addWeeklyScheduleTableRow(elementsWochenprogrammWochentage, 1, false);

            // The stored WeeklySchedule string is parsed into one switching-time list per weekday.
            // These lists are sorted in place by getSwitchingTimesText below.
            IDailySchedule weeklySchedule = CBACnetAndGrafProScheduleParser.parser.parseDailySchedule(a_Schedule.WeeklySchedule, TWriteability.neutral);
            // Seven separate elements are made from the same "Werte" template, so each day's cell
            // can carry its own text.
            CPDFBaseTextElement cWerteMon = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Werte"));
            CPDFBaseTextElement cWerteDie = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Werte"));
            CPDFBaseTextElement cWerteMit = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Werte"));
            CPDFBaseTextElement cWerteDon = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Werte"));
            CPDFBaseTextElement cWerteFre = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Werte"));
            CPDFBaseTextElement cWerteSam = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Werte"));
            CPDFBaseTextElement cWerteSon = CCommonManagerFunctions.makeTextElement(cscheduleWeeklyScheduleSizes.Find("Werte"));

            // The weekly cells use a line break as the closing separator, so each "start - end"
            // span gets its own line. For example, the cell reads "06:00 - 08:00\r\n17:00 -
            // 22:00\r\n", and that trailing break is not removed.
            string strWerteMon = getSwitchingTimesText(weeklySchedule.monday, "\r\n");
            string strWerteDie = getSwitchingTimesText(weeklySchedule.tuesday, "\r\n");
            string strWerteMit = getSwitchingTimesText(weeklySchedule.wednesday, "\r\n");
            string strWerteDon = getSwitchingTimesText(weeklySchedule.thursday, "\r\n");
            string strWerteFre = getSwitchingTimesText(weeklySchedule.friday, "\r\n");
            string strWerteSam = getSwitchingTimesText(weeklySchedule.saturday, "\r\n");
            string strWerteSon = getSwitchingTimesText(weeklySchedule.sunday, "\r\n");

            cWerteMon.text = strWerteMon;
            cWerteDie.text = strWerteDie;
            cWerteMit.text = strWerteMit;
            cWerteDon.text = strWerteDon;
            cWerteFre.text = strWerteFre;
            cWerteSam.text = strWerteSam;
            cWerteSon.text = strWerteSon;

            List<CPDFBaseTextElement> elementsWochenprogrammText = new List<CPDFBaseTextElement>();
            elementsWochenprogrammText.Add(cWerteMon);
            elementsWochenprogrammText.Add(cWerteDie);
            elementsWochenprogrammText.Add(cWerteMit);
            elementsWochenprogrammText.Add(cWerteDon);
            elementsWochenprogrammText.Add(cWerteFre);
            elementsWochenprogrammText.Add(cWerteSam);
            elementsWochenprogrammText.Add(cWerteSon);
            cScheduleTable.addWeeklyScheduleTableRow(elementsWochenprogrammText, 1, false);

            // Die Zeiten für das Ausnahmeprogramm.
            CPDFBaseTextElement cAusnahmeprogramm = CCommonManagerFunctions.makeTextElement(cScheduleExceptionScheduleSizes.Find("Ausnahmeprogramm"));
            List<CPDFBaseTextElement> elementsAusnahmeprogrammTitel = new List<CPDFBaseTextElement>();
            elementsAusnahmeprogrammTitel.Add(cAusnahmeprogramm);
            cScheduleTable.addExceptionScheduleTableRow(elementsAusnahmeprogrammTitel, 1, false);

            CPDFBaseTextElement cDatum = CCommonManagerFunctions.makeTextElement(cScheduleExceptionScheduleSizes.Find("Datum"));
            CPDFBaseTextElement cTimes = CCommonManagerFunctions.makeTextElement(cScheduleExceptionScheduleSizes.Find("Schaltzeiten"));
            List<CPDFBaseTextElement> elementsAusnahmeprogrammWerte = new List<CPDFBaseTextElement>();
            elementsAusnahmeprogrammWerte.Add(cDatum);
            elementsAusnahmeprogrammWerte.Add(cTimes);
            cScheduleTable.addExceptionScheduleTableRow(elementsAusnahmeprogrammWerte, 1, false);

            // Each parsed entry carries a propertyType that selects which of its date fields is
            // used, along with its own list of switching times.
            List<IExceptionScheduleProperty> exceptionSchedule = CBACnetAndGrafProScheduleParser.parser.parseExceptionSchedule(a_Schedule.ExceptionSchedule, TWriteability.neutral);
            foreach (IExceptionScheduleProperty cExceptionScheduleProperty in exceptionSchedule)
            {
                // Entries without switching times are skipped. This also ensures that
                // switchingTimes[0] and the Substring call further down work on a non-empty list
                // and text.
                if (0 == cExceptionScheduleProperty.switchingTimes.Count)
                {
                    continue;
                }

                List<CPDFBaseTextElement> lstExceptionScheduleValues = new List<CPDFBaseTextElement>();

                CPDFBaseTextElement cExceptionScheduleValues1 = CCommonManagerFunctions.makeTextElement(cScheduleExceptionScheduleSizes.Find("Werte"));
                CPDFBaseTextElement cExceptionScheduleValues2 = CCommonManagerFunctions.makeTextElement(cScheduleExceptionScheduleSizes.Find("Werte"));
                CPDFBaseTextElement cExceptionScheduleValues3 = CCommonManagerFunctions.makeTextElement(cScheduleExceptionScheduleSizes.Find("Werte"));

                // The first of the three cells holds the literal text "red" or "blue". "blue" is
                // chosen when, after sorting, the earliest switching time's value is TValue.str,
                // and "red" is chosen otherwise.
                cExceptionScheduleValues1.text = "red";
                // Sorting here mutates the parsed list. The second sort inside
                // getSwitchingTimesText then finds it already in order.
                cExceptionScheduleProperty.switchingTimes.Sort();
                if (IXRIRIO.TimeprogrammEditorUtils.TValue.str == cExceptionScheduleProperty.switchingTimes[0].value)
                {
                    cExceptionScheduleValues1.text = "blue";
                }

                // Datum bestimmen.
                string strDatum = "";
                // The date cell depends on the entry's form. A single date, a date range or a
                // week-and-day pattern is formatted, and a calendar reference is resolved to that
                // calendar's name. Any other propertyType throws an Exception without a message,
                // which aborts the document.
                switch (cExceptionScheduleProperty.propertyType)
                {
                    case TSchedulePropertyType.date:
                        strDatum = getDateString(cExceptionScheduleProperty.date);
                        break;

                    case TSchedulePropertyType.dateRange:
                        strDatum = getDateRangeString(cExceptionScheduleProperty.dateRange);
                        break;

                    case TSchedulePropertyType.weekNDay:
                        strDatum = getWeekNDayString(cExceptionScheduleProperty.weekNDay);
                        break;

                    case TSchedulePropertyType.calendarReference:
                        strDatum = getCalendarString(cExceptionScheduleProperty.calendarReferenceID);
                        break;

                    default:
                        throw new Exception();
                } // End switch
                cExceptionScheduleValues2.text = strDatum;

                // Schaltzeiten bestimmen.
                string strWerte = getSwitchingTimesText(cExceptionScheduleProperty.switchingTimes, ", ");
                // The last two characters are cut to drop the trailing separator. For example,
                // "08:00 - 17:00, " becomes "08:00 - 17:00". The text has at least seven
                // characters here, because the entry has at least one switching time.
                strWerte = strWerte.Substring(0, strWerte.Length - 2);

                cExceptionScheduleValues3.text = strWerte;

                lstExceptionScheduleValues.Add(cExceptionScheduleValues1);
                lstExceptionScheduleValues.Add(cExceptionScheduleValues2);
                lstExceptionScheduleValues.Add(cExceptionScheduleValues3);

                // One three-cell row is added per non-empty exception entry, in the order the
                // parser returned the entries.
                cScheduleTable.addExceptionScheduleTableRow(lstExceptionScheduleValues, 1, false);
            } // End foreach

            // Zum Trennen zweier Tabellen, erstelle eine leere Zeile.
            CPDFBaseTextElement cElementTrennzeile = new CPDFBaseTextElement(" ");
            List<CPDFBaseTextElement> elementsTrennzeile = new List<CPDFBaseTextElement>();
            elementsTrennzeile.Add(cElementTrennzeile);

            cScheduleTable.addExceptionScheduleTableRow(elementsTrennzeile, 1, false);

            return cScheduleTable;
        }  // End makeTimeprogrammTable

        /// <summary>
        /// Macht dass CPDFCalendarTable Datenobjekt aus dem in der Rumpflisten übergebenen Calendar Datenobjekt.
        /// </summary>
        /// <param name="a_Calendar">Das aus dem Rumpfliste Kalender Datenobjekt.</param>
        /// <returns>Gibt das CPDFCalendarTable Datenobjekt, das den Kalender darstellt an die aufrufende Methode zurück.</returns>
        protected virtual CPDFCalendarTable makeCalendarTable(IXRIRIO.GrafPro.Datentypen.CSaGPItemCalendar a_Calendar)
        {
            IXRIRIO.GrafPro.DataBase.Anlage cProjekt = Daten.CurrentProjekt;

            // The calendar table uses three lists: the outer widths for the info and dates parts,
            // the info subtable and the dates subtable.
            SaPropertyList cTableSizes = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "KalenderTabellenbreiten");
            SaPropertyList cScheduleInfoTableSizes = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "KalenderTabelleInfo");
            SaPropertyList cScheduleDatesTableSizes = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "KalenderTabelleDaten");

            string strColumnInfoWidth = cTableSizes.Find("Info").GetItemString("Breite");
            string strColumnDatesWidth = cTableSizes.Find("Daten").GetItemString("Breite");

            string strInfoColumn1Width = cScheduleInfoTableSizes.Find("Spaltenbreiten").GetItemString("Spalte1");
            string strInfoColumn2Width = cScheduleInfoTableSizes.Find("Spaltenbreiten").GetItemString("Spalte2");

            string strDatesColumn1Width = cScheduleDatesTableSizes.Find("Spaltenbreiten").GetItemString("Spalte1");
            string strDatesColumn2Width = cScheduleDatesTableSizes.Find("Spaltenbreiten").GetItemString("Spalte2");
            string strDatesColumn3Width = cScheduleDatesTableSizes.Find("Spaltenbreiten").GetItemString("Spalte3");
            string strDatesColumn4Width = cScheduleDatesTableSizes.Find("Spaltenbreiten").GetItemString("Spalte4");

            float fltColumnInfoWidth = 0;
            float fltColumnDatesWidth = 0;
            // The same parsing rule applies as for schedules. Widths are parsed in the current
            // culture, and the first failure throws before any table is built.
            if (!float.TryParse(strColumnInfoWidth, out fltColumnInfoWidth) ||
                !float.TryParse(strColumnDatesWidth, out fltColumnDatesWidth))
            {
                throw new Exception("Spaltenbreite der Zeitprogrammtabellen konnten nicht ermittelt werden!");
            }

            float fltInfoColumn1Width = 0;
            float fltInfoColumn2Width = 0;
            if (!float.TryParse(strInfoColumn1Width, out fltInfoColumn1Width) ||
                !float.TryParse(strInfoColumn2Width, out fltInfoColumn2Width))
            {
                throw new Exception("Spaltenbreiten der Zeitprogramm Info Tabelle konnte nicht ermittelt werden!");
            }

            float fltDatesColumn1Width = 0;
            float fltDatesColumn2Width = 0;
            float fltDatesColumn3Width = 0;
            float fltDatesColumn4Width = 0;
            if (!float.TryParse(strDatesColumn1Width, out fltDatesColumn1Width) ||
                !float.TryParse(strDatesColumn2Width, out fltDatesColumn2Width) ||
                !float.TryParse(strDatesColumn3Width, out fltDatesColumn3Width) ||
                !float.TryParse(strDatesColumn4Width, out fltDatesColumn4Width))
            {
                throw new Exception("Spaltenbreiten der Zeitprogramm Info Tabelle konnten nicht ermittelt werden!");
            }

            // The constructor receives the template and eight widths: two outer (info, dates), two
            // info and four date columns. The four date columns match the four-cell rows built
            // below.
            CPDFCalendarTable cCalendarTable = new CPDFCalendarTable(
                    new CPDFBaseTextElement("", new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Normal, 8.0f), TVertikalAlignment.Center, THorizontalAlignment.Left), // Die Vorlage für die Inhalts-Texte.
                    new CPDFBaseTableColumn("", fltColumnInfoWidth),
                    new CPDFBaseTableColumn("", fltColumnDatesWidth),

                    new CPDFBaseTableColumn("", fltInfoColumn1Width),
                    new CPDFBaseTableColumn("", fltInfoColumn2Width),

                    new CPDFBaseTableColumn("", fltDatesColumn1Width),
                    new CPDFBaseTableColumn("", fltDatesColumn2Width),
                    new CPDFBaseTableColumn("", fltDatesColumn3Width),
                    new CPDFBaseTableColumn("", fltDatesColumn4Width)
                );

            // The calendar info box has only the title and rows for name, ID and comment, with no
            // station, BACnet or period rows as in schedules.
            CPDFBaseTextElement cInfobox = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("KalenderInformation"));

            CPDFBaseTextElement cName = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("Name"));
            CPDFBaseTextElement cNameWert = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("NameWert"));

            CPDFBaseTextElement cID = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("ID"));
            CPDFBaseTextElement cIDWert = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("IDWert"));

            CPDFBaseTextElement cKommentar = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("Kommentar"));
            CPDFBaseTextElement cKommentarWert = CCommonManagerFunctions.makeTextElement(cScheduleInfoTableSizes.Find("KommentarWert"));

            cNameWert.text = a_Calendar.Name;
            // The ID is formatted like the schedule ID, as uppercase hexadecimal with a "0x"
            // prefix and no padding.
            cIDWert.text = "0x" + a_Calendar.ID.ToString("X");
            cKommentarWert.text = a_Calendar.Kommentar;

            // Erzeuge die Infobox.
            List<CPDFBaseTextElement> elementsInfobox = new List<CPDFBaseTextElement>();
            List<CPDFBaseTextElement> elementsName = new List<CPDFBaseTextElement>();
            List<CPDFBaseTextElement> elementsID = new List<CPDFBaseTextElement>();
            List<CPDFBaseTextElement> elementsKommentar = new List<CPDFBaseTextElement>();
            elementsInfobox.Add(cInfobox);
            elementsName.Add(cName);
            elementsName.Add(cNameWert);
            elementsID.Add(cID);
            elementsID.Add(cIDWert);
            elementsKommentar.Add(cKommentar);
            elementsKommentar.Add(cKommentarWert);
            // Four info rows are added in order, each with height factor 1.0: the title first,
            // then the three label/value pairs.
            cCalendarTable.addInfoTableRow(elementsInfobox, 1.0f, false);
            cCalendarTable.addInfoTableRow(elementsName, 1.0f, false);
            cCalendarTable.addInfoTableRow(elementsID, 1.0f, false);
            cCalendarTable.addInfoTableRow(elementsKommentar, 1.0f, false);

            // Die einzelnen Daten
            CPDFBaseTextElement cData = CCommonManagerFunctions.makeTextElement(cScheduleDatesTableSizes.Find("Daten"));
            List<CPDFBaseTextElement> elementsData = new List<CPDFBaseTextElement>();
            elementsData.Add(cData);
            // The dates title is a single-element row placed before the value rows.
            cCalendarTable.addCalendarTableRow(elementsData, 1, false);

            // The stored DateList string is parsed into three separate lists: single dates, date
            // ranges and week-and-day patterns.
            ICalendar cCalendarParsed = CBACnetAndGrafProScheduleParser.parser.parseCalendar(a_Calendar.DateList, TWriteability.neutral);

            List<string> lstData = new List<string>();

            // In the output, all single dates come first, then all ranges, then all week-and-day
            // patterns, whatever their order in the stored string.
            foreach (IDate cData2 in cCalendarParsed.dateList)
            {
                string strDatum = getDateString(cData2);
                lstData.Add(strDatum);
            } // End foreach
            foreach (IDateRange cDatum in cCalendarParsed.dateRangeList)
            {
                string strDatum = getDateRangeString(cDatum);
                lstData.Add(strDatum);
            } // End foreach
            foreach (IWeekNDay cDatum in cCalendarParsed.weekNDayList)
            {
                string strDatum = getWeekNDayString(cDatum);
                lstData.Add(strDatum);
            } // End foreach

            // The texts are packed four to a row. For example, six entries give one row of four
            // cells and a second row of two cells plus two blank cells.
            List<List<CPDFBaseTextElement>> lstTableFilling = new List<List<CPDFBaseTextElement>>();
            List<CPDFBaseTextElement> lstRow = new List<CPDFBaseTextElement>();
            foreach (string strDatum in lstData)
            {
                CPDFBaseTextElement cDatum = CCommonManagerFunctions.makeTextElement(cScheduleDatesTableSizes.Find("Werte"));
                cDatum.text = strDatum;
                lstRow.Add(cDatum);
                if (4 == lstRow.Count)
                {
                    // A full row is copied into lst2 and added, and a new lstRow is started, so
                    // each entry of lstTableFilling is its own list.
                    List<CPDFBaseTextElement> lst2 = new List<CPDFBaseTextElement>();
                    foreach (CPDFBaseTextElement datum in lstRow)
                    {
                        lst2.Add(datum);
                    }
                    lstTableFilling.Add(lst2);
                    lstRow = new List<CPDFBaseTextElement>();
                } // End if
            } // End foreach

            // Padding happens only when a partial row remains. A calendar with no entries gets no
            // value rows at all, only the title row.
            if (0 < lstRow.Count)
            {
                while (4 > lstRow.Count)
                {
                    CPDFBaseTextElement cEmptyDatum = CCommonManagerFunctions.makeTextElement(cScheduleDatesTableSizes.Find("Werte"));
                    // Blank cells get a single space rather than an empty string, the same text as
                    // the separator row in makeTimeprogrammTable.
                    cEmptyDatum.text = " ";
                    lstRow.Add(cEmptyDatum);
                }
                lstTableFilling.Add(lstRow);
            } // End if

            // The rows are added to the table only after all of them are built, in the order they
            // were collected.
            foreach (List<CPDFBaseTextElement> lstZeile in lstTableFilling)
            {
                cCalendarTable.addCalendarTableRow(lstZeile, 1, false);
            } // End foreach

            return cCalendarTable;
        }  // End makeCalendarTable

        /// <summary>
        /// Bestimmt das Document Objekt.
        /// </summary>
        /// <param name="a_strFilePath">Der Pfad, unter dem der PDF Report gespeichert werden soll.</param>
        /// <returns>Ein Document Datenobjekt für den Report.</returns>
        protected virtual CPDFTimeprogrammAndCalendarDocument makeDocument(string a_strFilePath)
        {
            // Without a current project the method returns null. startRenderDocument then skips
            // rendering, so no file is written and no error is shown.
            IXRIRIO.GrafPro.DataBase.Anlage cProjekt = Daten.CurrentProjekt;
            if (null == cProjekt)
            {
                // Es wurde kein gültiges Projekt ausgewählt.
                return null;
            }

            // Bestimme die Objekte die das PDF Document zusammensetzen.
            CPDFBaseFont fontCompleteDocument = new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Normal, 8.0f);

            // Eine paar Einstellungen aus den Verwaltungsdateien holen.
            SaPropertyList cHeaderPropertyList = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "Kopfzeile");
            SaPropertyList cCalendarTableSizes = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "KalenderTabellenbreiten");
            SaPropertyList cScheduleTableSizes = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "ZeitprogrammTabelleInfo");
            SaPropertyList cScheduleTableData = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.timeprogrammAndCalendarList, "ZeitprogrammTabelleDaten");
            // The footer list is read from the general documentation specification, not from the
            // time-program specification. Its "Fusszeilentitel" and "Seite" entries therefore come
            // from that shared document type.
            SaPropertyList cFooterPropertyList = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.documentation, "Fusszeile");
            string strLogoPath = "";

            // Hole den Dateinamen des Logos bzw. bestimme ihn.
            strLogoPath = cHeaderPropertyList.Find("Logo").GetItemString("Pfad");
            // The configured "Pfad" item is joined with a backslash to DriveUtil.IMGPfad(), so the
            // setting holds a name relative to that image directory.
            strLogoPath = DriveUtil.IMGPfad() + "\\" + strLogoPath;

            CPDFBaseDocumentHeader textHeader = new CPDFBaseDocumentHeader(strLogoPath);

            // Die Tabellen für den Report erstellen.

            // Bestimme nun alle Zeitprogramm-Tabellen
            List<CPDFTimeprogrammTable> lstScheduleTables = new List<CPDFTimeprogrammTable>();
            // Schedule tables are built first, in the order GetListAllSchedule returns them. Any
            // exception thrown while building one table leaves makeDocument, and no document is
            // produced.
            List<IXRIRIO.GrafPro.Datentypen.CSaGPItemSchedule> lstSchedule = cProjekt.FbCfg.Schedule.GetListAllSchedule();
            foreach (IXRIRIO.GrafPro.Datentypen.CSaGPItemSchedule element in lstSchedule)
            {
                CPDFTimeprogrammTable scheduleTable = makeTimeprogrammTable(element);
                lstScheduleTables.Add(scheduleTable);
            } // End foreach

            // Bestimme nun alle Kalender-Tabellen
            List<CPDFCalendarTable> lstCalendarTables = new List<CPDFCalendarTable>();
            // Calendar tables are built after all schedules, in the order GetListAllCalendar
            // returns them, and are kept in a separate list for the document.
            List<IXRIRIO.GrafPro.Datentypen.CSaGPItemCalendar> lstCalendar = cProjekt.FbCfg.Calendar.GetListAllCalendar();
            foreach (IXRIRIO.GrafPro.Datentypen.CSaGPItemCalendar element in lstCalendar)
            {
                CPDFCalendarTable calendarTable = makeCalendarTable(element);
                lstCalendarTables.Add(calendarTable);
            } // End foreach


            // Bestimme den Dateinamen.
            a_strFilePath = Path.GetFileName(a_strFilePath);

            // Bestimme die Fußzeile des Berichts.
            CPDFBaseDocumentFooter textFooter;
            // The footer starts from an empty text with the document font, aligned left and to the
            // bottom. Its title and page parts are then replaced with elements from the footer
            // specification.
            textFooter = new CPDFBaseDocumentFooter("", fontCompleteDocument, THorizontalAlignment.Left, TVertikalAlignment.Bottom);
            textFooter.title = CCommonManagerFunctions.makeTextElement(cFooterPropertyList.Find("Fusszeilentitel"));
            // The footer title shows only the file name, because the parameter was reduced with
            // Path.GetFileName above. The string parameter is a local copy, so m_strPath in
            // startRenderDocument still holds the full path.
            textFooter.title.text = a_strFilePath;
            textFooter.page = CCommonManagerFunctions.makeTextElement(cFooterPropertyList.Find("Seite"));
            // The current day, month and year are written without zero padding, joined by dots and
            // followed by six spaces, in front of the page template text from the "Seite" entry.
            textFooter.page.text = DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year + "      " + textFooter.page.text;

            // Erzeuge nun das Dokument-Datenobjekt.
            CPDFTimeprogrammAndCalendarDocument document = new CPDFTimeprogrammAndCalendarDocument(textHeader, textFooter, lstScheduleTables, lstCalendarTables, new CPDFTimeprogramITextRenderer());

            // The document is returned with both table lists and a new
            // CPDFTimeprogramITextRenderer instance, and the caller renders it.
            return document;
        }  // End makeDocument

        /// <summary>
        /// Diese Methode ruft den Renderer auf, um den PDF Report zu erzeugen.
        /// </summary>
        internal override void startRenderDocument()
        {
            // Bestimme den Pfad und Dateinamen der PDF Datei
            // Falls von der aufrufenden Klasse (CPDFBaseManager) schon ein Pfad gesetzt wurde, dann gilt der, ansonsten wird ein anderer berechnet.
            if (null == m_strPath)
            {
                // getListPath also writes m_strPath itself. Once the field is set, later calls on
                // the same instance reuse that path instead of choosing a new free file name.
                m_strPath = getListPath();
            }

            // Das Dokument abrufen.
            CPDFTimeprogrammAndCalendarDocument document = makeDocument(m_strPath);

            // Generiere das PDF-Dokument.
            if (null != document)
            {
                // Rendering uses the full path, not the file name shown in the footer. When
                // makeDocument returned null, nothing is rendered and the method ends silently.
                document.renderDocument(m_strPath);
            }
        } // End startRenderDocument
    } // End class CTimeprogrammAndCalendarManager
} // End namespace
