/*
 * Provides a modal filter dialog that decides which parameters and signals of the current project
 * go into a list, and in what order. The constructor builds the controls, adapts the layout to
 * high DPI, translates the texts, fills the automation-station combo box and sets which option
 * boxes are enabled. Each showing refreshes the texts and the combo box again. Callers read the
 * chosen settings through getParameterList and getSignalList. Both take items from
 * Daten.CurrentProjekt, narrow them by station, by a wildcard name pattern and by property flags,
 * then sort them by object type and name. filterActive and getSelectionInfoForPath turn the same
 * settings into a yes/no answer and a file-name tag.
 */
namespace IXRIRIO.GrafPro.GProPDFUtils
{
    using IXRIRIO.GrafPro.BACnet;
    using IXRIRIO.GrafPro.DataBase;
    using IXRIRIO.GrafPro.Datentypen;
    using IXRIRIO.GrafPro.HwUtils;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// The dialog's control states are the filter and it keeps no other state, so every list call
    /// reads the controls at the moment it is made.
    /// </summary>
    public class CListManagerFilterForm : Form
    {
        private Button m_ctrlCancelButton;
        private Button m_ctrlOKButton;
        private Label m_ctrlLabelName;
        /// <summary>
        /// Gates getSignalList: when unchecked, that method returns an empty list even when it is
        /// asked not to filter.
        /// </summary>
        private CheckBox m_ctrlCheckBoxSingal;
        /// <summary>
        /// Gates getParameterList in the same way, including its unfiltered mode.
        /// </summary>
        private CheckBox m_ctrlCheckBoxParameter;
        /// <summary>
        /// Wildcard name pattern; '*' is the default and, with both list boxes checked, the only
        /// value filterActive treats as no name filter.
        /// </summary>
        private TextBox m_ctrlTextBoxName;
        private CheckBox m_ctrlCheckBoxMonitoring;
        private CheckBox m_ctrlCheckBoxExport;
        private CheckBox m_ctrlCheckBoxArchiving;
        private CheckBox m_ctrlCheckBoxTraffic;
        private Label m_ctrlLabelSignals;
        private Label m_ctrlLabelParameter;
        private Label m_ctrlLabelMonitoring;
        private Label m_ctrlLabelExport;
        private Label m_ctrlLabelArchive;
        private Label m_ctrlLabelTraffic;
        private CheckBox m_ctrlCheckBoxBacnet;
        private Label m_ctrlLabelBacnet;
        private Label m_ctrlLabelProperties;
        private Label m_ctrlLabelSignalsAndOrParameter;
        /// <summary>
        /// When unchecked, items that pass the name test are kept without looking at the export,
        /// archiving, BACnet, Modbus or monitoring flags.
        /// </summary>
        private CheckBox m_ctrlCheckBoxProperties;
        /// <summary>
        /// When checked, names are compared as typed; otherwise both the name and the pattern are
        /// upper-cased first.
        /// </summary>
        private CheckBox m_ctrlCheckBoxCheckUpperLower;
        private Label m_ctrlLabelCheckUpperLower;
        private Label m_ctrlLabelFromAutomationStation;
        /// <summary>
        /// Index 0 is the unrestricted entry; index n maps to HwInfo.CpuListe[n - 1].
        /// </summary>
        private ComboBox m_ctrlComboBoxSelectAS;
        private Label m_ctrlLabelModbus;
        private CheckBox m_ctrlCheckBoxModbus;
        /// <summary>
        /// Designer container; InitializeComponent never assigns it, so Dispose finds it null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CListManagerFilterForm()
        {
            // Must run first, because every later step touches controls it creates.
            this.InitializeComponent();
            this.InitializeComponentDPI();
            this.initializeLanguage();
            this.initializeComboBox();
            // Brings the option boxes' Enabled state in line with the designer's checked defaults
            // before the first display.
            this.enableOrDisableCheckBox();
            // The traffic row stays hidden, although resetToDefaults still sets its box to
            // checked.
            this.m_ctrlLabelTraffic.Visible = false;
            this.m_ctrlCheckBoxTraffic.Visible = false;
        }

        private void InitializeComponentDPI()
        {
            int dpiX, dpiY;
            if (E33_Utils.SystemSettings.GetSystemDPIScaling(out dpiX, out dpiY))
            {
                // Scaling above 96 DPI on either axis moves the combo box, name box and buttons to
                // fixed positions and sizes. If the DPI query fails or reports 96 or less, the
                // designer layout stays.
                if (dpiX > 96 || dpiY > 96)
                {
                    m_ctrlComboBoxSelectAS.Location = new System.Drawing.Point(226, 87);
                    this.m_ctrlComboBoxSelectAS.Size = new System.Drawing.Size(135, 21);
                    m_ctrlTextBoxName.Location = new System.Drawing.Point(226, 130);
                    m_ctrlTextBoxName.Size = new System.Drawing.Size(135, 20);
                    m_ctrlOKButton.Location = new System.Drawing.Point(150, 352);
                    m_ctrlOKButton.Size = new System.Drawing.Size(100, 23);
                    m_ctrlCancelButton.Location = new System.Drawing.Point(260, 352);
                    m_ctrlCancelButton.Size = new System.Drawing.Size(100, 23);
                }
            }
        }

        /// <summary>
        /// Lets the language resource manager set the form's texts; the cast throws
        /// InvalidCastException if the manager is of another type.
        /// </summary>
        protected virtual void initializeLanguage()
        {
            ((ResourceManager.CLanguageResourceManager) E33_Utils.GrafPro.LangUtils.Manager).initForm(this);
        }

        /// <summary>
        /// Rebuilds the station list from scratch and selects entry 0, so any earlier station
        /// choice is lost each time this runs.
        /// </summary>
        protected virtual void initializeComboBox()
        {
            this.m_ctrlComboBoxSelectAS.Items.Clear();
            // Entry 0 stands for no station restriction; the list methods subtract one from the
            // selected index to reach the matching CPU.
            this.m_ctrlComboBoxSelectAS.Items.Add(E33_Utils.GrafPro.LangUtils.Translate("$PDFZeitprogrammBeliebig"));
            foreach (CpuInfo info in HwInfo.CpuListe)
            {
                string str = "";
                // Pads single-digit stations: station 7 named X gives 'AS07 X', while station 12
                // gives 'AS12 X'.
                if (info.Station < 10)
                {
                    str = "0";
                }
                this.m_ctrlComboBoxSelectAS.Items.Add("AS" + str + info.Station + " " + info.AS_Name);
            }
            this.m_ctrlComboBoxSelectAS.SelectedIndex = 0;
        }

        /// <summary>
        /// Turns a wildcard pattern into a regular expression: '*' becomes '.*', '?' becomes '.?'
        /// (zero or one character), and every other character is escaped. A '^' is added only when
        /// the first character is literal, and a '$' only when the last is, so a leading or
        /// trailing '*' leaves that end open. Examples: 'AB*' gives '^AB.*'; 'A?C' gives '^A.?C$',
        /// which matches both 'AC' and 'ABC'; '*' gives '.*', which matches any text.
        /// </summary>
        protected virtual string convertSearchString(string a_strSearchString)
        {
            char[] chArray = a_strSearchString.ToCharArray();
            string str = "";
            for (int i = 0; i < chArray.Length; i++)
            {
                switch (chArray[i])
                {
                    case '*':
                        str = str + ".*";
                        break;

                    case '?':
                        str = str + ".?";
                        break;

                    default:
                        if (i == 0)
                        {
                            str = str + "^";
                        }
                        // Escaping keeps characters such as '.' or '(' in names literal, so they
                        // match only themselves.
                        str = str + Regex.Escape(chArray[i].ToString());
                        if (i == (chArray.Length - 1))
                        {
                            str = str + "$";
                        }
                        break;
                }
            }
            // An empty pattern yields an empty expression, which matches every name.
            return str;
        }

        /// <summary>
        /// Returns true when the converted pattern finds a match in the text. Regex.Match searches
        /// the whole text, so only the '^' and '$' anchors from convertSearchString force a match
        /// at either end. A new Regex is built on every call, which means once per item in the list
        /// methods.
        /// </summary>
        protected virtual bool checkText(string a_strText, string a_strFilter)
        {
            string pattern = this.convertSearchString(a_strFilter);
            Regex regex = new Regex(pattern);
            Match match = regex.Match(a_strText);
            if ((match != null) && match.Success)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets only Enabled, never Checked, on the archiving, monitoring, export, BACnet and
        /// Modbus boxes. Signals enable all five; parameters enable export, BACnet and Modbus; a
        /// box is disabled when no checked list kind needs it. The properties test runs last and
        /// overrides both: with properties unchecked, all five are disabled. Example: signals off,
        /// parameters on and properties on leave export, BACnet and Modbus enabled, and archiving
        /// and monitoring disabled.
        /// </summary>
        protected virtual void enableOrDisableCheckBox()
        {
            if (this.m_ctrlCheckBoxSingal.Checked)
            {
                this.m_ctrlCheckBoxArchiving.Enabled = true;
                this.m_ctrlCheckBoxBacnet.Enabled = true;
                this.m_ctrlCheckBoxExport.Enabled = true;
                this.m_ctrlCheckBoxMonitoring.Enabled = true;
                this.m_ctrlCheckBoxModbus.Enabled = true;
            }
            else
            {
                this.m_ctrlCheckBoxArchiving.Enabled = false;
                this.m_ctrlCheckBoxMonitoring.Enabled = false;
            }
            if (this.m_ctrlCheckBoxParameter.Checked)
            {
                this.m_ctrlCheckBoxExport.Enabled = true;
                this.m_ctrlCheckBoxBacnet.Enabled = true;
                this.m_ctrlCheckBoxModbus.Enabled = true;
            }
            else if (!this.m_ctrlCheckBoxSingal.Checked)
            {
                this.m_ctrlCheckBoxExport.Enabled = false;
                this.m_ctrlCheckBoxBacnet.Enabled = false;
                this.m_ctrlCheckBoxModbus.Enabled = false;
            }
            // Must stay last; moved earlier, the lines above could re-enable boxes while
            // properties is unchecked.
            if (!this.m_ctrlCheckBoxProperties.Checked)
            {
                this.m_ctrlCheckBoxArchiving.Enabled = false;
                this.m_ctrlCheckBoxBacnet.Enabled = false;
                this.m_ctrlCheckBoxExport.Enabled = false;
                this.m_ctrlCheckBoxMonitoring.Enabled = false;
                this.m_ctrlCheckBoxModbus.Enabled = false;
            }
        }

        /// <summary>
        /// Comparison for List.Sort. It orders by a type rank (analog value or list first, then
        /// binary, multistate, string value, off delay and trend log) and, within one rank, by Name
        /// via String.CompareTo. Equal IDs give 0 before any type check. Example: a binary item
        /// first and an analog list second returns 1, so the binary item sorts after. A type
        /// outside these throws Exception, except as the second argument when the first item is
        /// analog, where the result is -1.
        /// </summary>
        protected virtual int compareCSaGPItemParameter(CSaGPItemParameter a_First, CSaGPItemParameter a_Second)
        {
            if (a_First.ID == a_Second.ID)
            {
                return 0;
            }
            switch (a_First.Object_Type)
            {
                case BACnet_Object_Type.ANALOG_VALUE:
                case BACnet_Object_Type.ANALOG_LIST:
                    // Any second type outside the analog rank, even one not handled elsewhere,
                    // returns -1 here without throwing.
                    if (a_Second.Object_Type != BACnet_Object_Type.ANALOG_VALUE && a_Second.Object_Type != BACnet_Object_Type.ANALOG_LIST)
                    {
                        return -1;
                    }
                    break;

                case BACnet_Object_Type.BINARY_VALUE:
                case BACnet_Object_Type.BINARY_LIST:
                    switch (a_Second.Object_Type)
                    {
                        case BACnet_Object_Type.ANALOG_VALUE:
                        case BACnet_Object_Type.ANALOG_LIST:
                            return 1;

                        case BACnet_Object_Type.BINARY_VALUE:
                        case BACnet_Object_Type.BINARY_LIST:
                            break;

                        case BACnet_Object_Type.MULTISTATE_VALUE:
                        case BACnet_Object_Type.MULTISTATE_LIST:
                        case BACnet_Object_Type.OBJECT_STRING_VALUE:
                        case BACnet_Object_Type.OBJECT_OFF_DELAY:
                        case BACnet_Object_Type.OBJECT_TREND_LOG:
                            return -1;

                        default:
                            throw new Exception();
                    }
                    break;

                case BACnet_Object_Type.MULTISTATE_VALUE:
                case BACnet_Object_Type.MULTISTATE_LIST:
                    switch (a_Second.Object_Type)
                    {
                        case BACnet_Object_Type.ANALOG_VALUE:
                        case BACnet_Object_Type.ANALOG_LIST:
                        case BACnet_Object_Type.BINARY_VALUE:
                        case BACnet_Object_Type.BINARY_LIST:
                            return 1;

                        case BACnet_Object_Type.MULTISTATE_VALUE:
                        case BACnet_Object_Type.MULTISTATE_LIST:
                            break;

                        case BACnet_Object_Type.OBJECT_STRING_VALUE:
                        case BACnet_Object_Type.OBJECT_OFF_DELAY:
                        case BACnet_Object_Type.OBJECT_TREND_LOG:
                            return -1;

                        default:
                            throw new Exception();
                    }
                    break;

                case BACnet_Object_Type.OBJECT_STRING_VALUE:
                    switch (a_Second.Object_Type)
                    {
                        case BACnet_Object_Type.ANALOG_VALUE:
                        case BACnet_Object_Type.ANALOG_LIST:
                        case BACnet_Object_Type.BINARY_VALUE:
                        case BACnet_Object_Type.BINARY_LIST:
                        case BACnet_Object_Type.MULTISTATE_VALUE:
                        case BACnet_Object_Type.MULTISTATE_LIST:
                            return 1;

                        case BACnet_Object_Type.OBJECT_STRING_VALUE:
                            break;

                        case BACnet_Object_Type.OBJECT_OFF_DELAY:
                        case BACnet_Object_Type.OBJECT_TREND_LOG:
                            return -1;

                        default:
                            throw new Exception();
                    }
                    break;

                case BACnet_Object_Type.OBJECT_OFF_DELAY:
                    switch (a_Second.Object_Type)
                    {
                        case BACnet_Object_Type.ANALOG_VALUE:
                        case BACnet_Object_Type.ANALOG_LIST:
                        case BACnet_Object_Type.BINARY_VALUE:
                        case BACnet_Object_Type.BINARY_LIST:
                        case BACnet_Object_Type.MULTISTATE_VALUE:
                        case BACnet_Object_Type.MULTISTATE_LIST:
                        case BACnet_Object_Type.OBJECT_STRING_VALUE:
                            return 1;

                        case BACnet_Object_Type.OBJECT_OFF_DELAY:
                            break;

                        case BACnet_Object_Type.OBJECT_TREND_LOG:
                            return -1;

                        default:
                            throw new Exception();
                    }
                    break;

                case BACnet_Object_Type.OBJECT_TREND_LOG:
                    switch (a_Second.Object_Type)
                    {
                        case BACnet_Object_Type.ANALOG_VALUE:
                        case BACnet_Object_Type.ANALOG_LIST:
                        case BACnet_Object_Type.BINARY_VALUE:
                        case BACnet_Object_Type.BINARY_LIST:
                        case BACnet_Object_Type.MULTISTATE_VALUE:
                        case BACnet_Object_Type.MULTISTATE_LIST:
                        case BACnet_Object_Type.OBJECT_STRING_VALUE:
                        case BACnet_Object_Type.OBJECT_OFF_DELAY:
                            return 1;

                        case BACnet_Object_Type.OBJECT_TREND_LOG:
                            break;

                        default:
                            throw new Exception();
                    }
                    break;

                default:
                    throw new Exception();
            }
            // Reached only when both items share a rank; two different IDs with the same Name give
            // 0.
            int num = a_First.Name.CompareTo(a_Second.Name);
            return num;
        }

        /// <summary>
        /// Same scheme as compareCSaGPItemParameter, but with single types and a different last
        /// rank: analog, binary, multistate, string value, off delay, then digital value. List and
        /// trend-log types are not handled and throw, other than as the second argument after an
        /// analog first item.
        /// </summary>
        protected virtual int compareCSaGPItemDatenpunkt(CSaGPItemDatenpunkt a_First, CSaGPItemDatenpunkt a_Second)
        {
            if (a_First.ID == a_Second.ID)
            {
                return 0;
            }
            switch (a_First.Object_Type)
            {
                case BACnet_Object_Type.ANALOG_VALUE:
                    if (a_Second.Object_Type != BACnet_Object_Type.ANALOG_VALUE)
                    {
                        return -1;
                    }
                    break;

                case BACnet_Object_Type.BINARY_VALUE:
                    switch (a_Second.Object_Type)
                    {
                        case BACnet_Object_Type.ANALOG_VALUE:
                            return 1;

                        case BACnet_Object_Type.BINARY_VALUE:
                            break;

                        case BACnet_Object_Type.MULTISTATE_VALUE:
                        case BACnet_Object_Type.OBJECT_STRING_VALUE:
                        case BACnet_Object_Type.OBJECT_OFF_DELAY:
                        case BACnet_Object_Type.DIGITAL_VALUE:
                            return -1;

                        default:
                            throw new Exception();
                    }
                    break;

                case BACnet_Object_Type.MULTISTATE_VALUE:
                    switch (a_Second.Object_Type)
                    {
                        case BACnet_Object_Type.ANALOG_VALUE:
                        case BACnet_Object_Type.BINARY_VALUE:
                            return 1;

                        case BACnet_Object_Type.MULTISTATE_VALUE:
                            break;

                        case BACnet_Object_Type.OBJECT_STRING_VALUE:
                        case BACnet_Object_Type.OBJECT_OFF_DELAY:
                        case BACnet_Object_Type.DIGITAL_VALUE:
                            return -1;

                        default:
                            throw new Exception();
                    }
                    break;

                case BACnet_Object_Type.OBJECT_STRING_VALUE:
                    switch (a_Second.Object_Type)
                    {
                        case BACnet_Object_Type.ANALOG_VALUE:
                        case BACnet_Object_Type.BINARY_VALUE:
                        case BACnet_Object_Type.MULTISTATE_VALUE:
                            return 1;

                        case BACnet_Object_Type.OBJECT_STRING_VALUE:
                            break;

                        case BACnet_Object_Type.OBJECT_OFF_DELAY:
                        case BACnet_Object_Type.DIGITAL_VALUE:
                            return -1;

                        default:
                            throw new Exception();
                    }
                    break;

                case BACnet_Object_Type.OBJECT_OFF_DELAY:
                    switch (a_Second.Object_Type)
                    {
                        case BACnet_Object_Type.ANALOG_VALUE:
                        case BACnet_Object_Type.BINARY_VALUE:
                        case BACnet_Object_Type.MULTISTATE_VALUE:
                        case BACnet_Object_Type.OBJECT_STRING_VALUE:
                            return 1;

                        case BACnet_Object_Type.OBJECT_OFF_DELAY:
                            break;

                        case BACnet_Object_Type.DIGITAL_VALUE:
                            return -1;

                        default:
                            throw new Exception();
                    }
                    break;

                case BACnet_Object_Type.DIGITAL_VALUE:
                    switch (a_Second.Object_Type)
                    {
                        case BACnet_Object_Type.ANALOG_VALUE:
                        case BACnet_Object_Type.BINARY_VALUE:
                        case BACnet_Object_Type.MULTISTATE_VALUE:
                        case BACnet_Object_Type.OBJECT_STRING_VALUE:
                        case BACnet_Object_Type.OBJECT_OFF_DELAY:
                            return 1;

                        case BACnet_Object_Type.DIGITAL_VALUE:
                            break;

                        default:
                            throw new Exception();
                    }
                    break;

                default:
                    throw new Exception();
            }
            // Ties within a rank fall back to Name order.
            int num = a_First.Name.CompareTo(a_Second.Name);
            return num;
        }

        /// <summary>
        /// With both list kinds checked, the filter counts as active only if a station is chosen,
        /// the name pattern is not exactly '*', or the properties box is checked; the case box is
        /// not considered. With exactly one kind checked it is always active, because the other
        /// kind is excluded. With neither checked it returns false. Example: both checked, station
        /// entry 0 and pattern '**' return true, because only the literal '*' counts as the
        /// default.
        /// </summary>
        public virtual bool filterActive()
        {
            if (this.m_ctrlCheckBoxSingal.Checked && this.m_ctrlCheckBoxParameter.Checked)
            {
                if (this.m_ctrlComboBoxSelectAS.SelectedIndex != 0)
                {
                    return true;
                }
                if (this.m_ctrlTextBoxName.Text != "*")
                {
                    return true;
                }
                if (this.m_ctrlCheckBoxProperties.Checked)
                {
                    return true;
                }
            }
            else
            {
                if (this.m_ctrlCheckBoxParameter.Checked)
                {
                    return true;
                }
                if (this.m_ctrlCheckBoxSingal.Checked)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Restores the designer defaults for the check boxes and the pattern; the station combo
        /// box and the Modbus box keep their current state. Setting signal, parameter or properties
        /// fires their CheckedChanged handlers when the value changes. The final call recomputes
        /// Enabled once all values are set.
        /// </summary>
        public virtual void resetToDefaults()
        {
            this.m_ctrlCheckBoxProperties.Checked = false;
            this.m_ctrlCheckBoxBacnet.Checked = true;
            this.m_ctrlCheckBoxArchiving.Checked = true;
            this.m_ctrlCheckBoxExport.Checked = true;
            this.m_ctrlCheckBoxMonitoring.Checked = true;
            this.m_ctrlCheckBoxParameter.Checked = true;
            this.m_ctrlCheckBoxSingal.Checked = true;
            this.m_ctrlCheckBoxTraffic.Checked = true;
            this.m_ctrlCheckBoxCheckUpperLower.Checked = false;
            this.m_ctrlTextBoxName.Text = "*";
            this.enableOrDisableCheckBox();
        }

        /// <summary>
        /// Returns the current project's parameters: filtered when a_bCheckFilterFormValues is
        /// true, complete otherwise, and empty in both cases when the parameter box is unchecked.
        /// Filtering runs in order: station first, then the name pattern, then, if properties is
        /// checked, an OR of the export, 'ArchGLT', BACnet and Modbus tests. Monitoring plays no
        /// part for parameters. A non-empty result is sorted by compareCSaGPItemParameter.
        /// </summary>
        public virtual List<CSaGPItemParameter> getParameterList(bool a_bCheckFilterFormValues)
        {
            Anlage currentProjekt = Daten.CurrentProjekt;
            List<CSaGPItemParameter> list = new List<CSaGPItemParameter>();
            // No open project yields an empty list rather than null.
            if (currentProjekt == null)
            {
                return list;
            }
            // One info object serves both the station lookup and the Modbus test below.
            var igpif = currentProjekt.FbCfg.CreateDpInfo();
            List<CSaGPItemParameter> findList =  currentProjekt.FbCfg.PARA.GetListAllPara();
            if (a_bCheckFilterFormValues)
            {
                if (this.m_ctrlComboBoxSelectAS.SelectedIndex != 0)
                {
                    List<CpuInfo> cpuListe = HwInfo.CpuListe;
                    // Relies on the combo box having been filled from HwInfo.CpuListe in its
                    // current order; entry 0 is excluded above, so index n picks CpuListe[n - 1].
                    CpuInfo info = cpuListe[this.m_ctrlComboBoxSelectAS.SelectedIndex - 1];

                    List<CSaGPItemParameter> tmpPara = new List<CSaGPItemParameter>();
                    foreach (CSaGPItemParameter x in findList)
                    {
                        // A parameter is kept only if it is used at the chosen station; a null or
                        // empty station table drops it.
                        Hashtable stations = igpif.UsedAtStation(x.ID);
                        if (stations != null && stations.Count > 0)
                        {
                            if(stations.ContainsKey(info.Station))
                            tmpPara.Add(x);
                        }
                    }
                    findList = tmpPara;
                }
            }
            // A null or empty source list returns the empty list without sorting.
            if ((findList != null) && (findList.Count != 0))
            {
                // Checked even in unfiltered mode, so an unchecked parameter box always gives an
                // empty list.
                if (!this.m_ctrlCheckBoxParameter.Checked)
                {
                    return list;
                }
                foreach (CSaGPItemParameter parameter2 in findList)
                {
                    if (!a_bCheckFilterFormValues)
                    {
                        list.Add(parameter2);
                    }
                    else
                    {
                        E33_Utils.SaProperty property = new E33_Utils.SaProperty(parameter2.Eigenschaften);
                        string toCheck = parameter2.Name;
                        string str3 = this.m_ctrlTextBoxName.Text;
                        // Upper-casing both sides gives a case-insensitive match; with the box
                        // checked, names must match exactly in case.
                        if (!this.m_ctrlCheckBoxCheckUpperLower.Checked)
                        {
                            toCheck = toCheck.ToUpper();
                            str3 = str3.ToUpper();
                        }
                        if (!this.checkText(toCheck, str3))
                        {
                            continue;
                        }
                        // Without properties, a name match alone is enough. With it, the first
                        // flag test below that holds adds the item, so each item is added at most
                        // once; flags count only when their property string is exactly "1".
                        if (!this.m_ctrlCheckBoxProperties.Checked)
                        {
                            list.Add(parameter2);
                        }
                        else if (this.m_ctrlCheckBoxExport.Checked && (property.GetItemString("Export") == "1"))
                        {
                            list.Add(parameter2);
                        }
                        else
                        {
                            if (this.m_ctrlCheckBoxArchiving.Checked && (property.GetItemString("ArchGLT") == "1"))
                            {
                                list.Add(parameter2);
                            }
                            else if (this.m_ctrlCheckBoxBacnet.Checked && (parameter2.IdBACnet != 0))
                            {
                                list.Add(parameter2);
                            }
                            else if (this.m_ctrlCheckBoxModbus.Checked)
                            {
                                // A parameter counts as Modbus if the project info says so or its
                                // 'ModbusSlave' property is "1". Example: ModbusSlave "1" still
                                // adds the item when the export, archiving and BACnet tests all
                                // fail.
                                if (igpif.IsModbus(parameter2.ID) || (property.GetItemString("ModbusSlave") == "1"))
                                {
                                    list.Add(parameter2);
                                }
                            }
                        }
                    }
                }
                // A type the comparer does not handle makes it throw, so the whole call fails.
                list.Sort(new Comparison<CSaGPItemParameter>(this.compareCSaGPItemParameter));
            }
            return list;
        }

        /// <summary>
        /// Sets the result before Close so that ShowDialog returns Cancel.
        /// </summary>
        protected virtual void m_ctrlButtonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// For a modal dialog, assigning DialogResult closes the form, so no Close call is needed;
        /// the Return key handler reuses this method.
        /// </summary>
        protected virtual void m_ctrlButtonOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Construct a list of all DataPoints with respect to form options
        /// </summary>
        /// <param name="a_bCheckFilterFormValues">filter of the list</param>
        /// <returns>list with all filtered 'Datenpunkt'</returns>
        public virtual List<CSaGPItemDatenpunkt> getSignalList(bool a_bCheckFilterFormValues)
        {
            Anlage currentProjekt = Daten.CurrentProjekt;
            List<CSaGPItemDatenpunkt> list = new List<CSaGPItemDatenpunkt>();
            if (currentProjekt == null)
            {
                return list;
            }

            var igpif = currentProjekt.FbCfg.CreateDpInfo();

            List<CSaGPItemDatenpunkt> list2 = currentProjekt.FbCfg.SIG.GetListAllSig();
            if (a_bCheckFilterFormValues)
            {
                if (this.m_ctrlComboBoxSelectAS.SelectedIndex != 0)
                {
                    List<CpuInfo> cpuListe = HwInfo.CpuListe;
                    // Signals are tied to a station through the object ID from GetObjectFromID,
                    // compared with the CPU's uID. Parameters use the station table instead.
                    CpuInfo info = cpuListe[this.m_ctrlComboBoxSelectAS.SelectedIndex - 1];
                    List<CSaGPItemDatenpunkt> list3 = new List<CSaGPItemDatenpunkt>();
                    foreach (CSaGPItemDatenpunkt userPara in list2)
                    {
                        UInt32 objectID = 0;
                        currentProjekt.GetObjectFromID(out objectID, userPara.Id);
                        if (objectID == info.uID)
                        {
                            list3.Add(userPara);
                        }
                    }
                    list2 = list3;
                }
            }
            if ((list2 != null) && (list2.Count != 0))
            {
                // Same signal-box gate as for parameters: unchecked means an empty list even in
                // unfiltered mode.
                if (!this.m_ctrlCheckBoxSingal.Checked)
                {
                    return list;
                }
                foreach (CSaGPItemDatenpunkt item in list2)
                {

                    if (!a_bCheckFilterFormValues)
                    {
                        list.Add(item);
                    }
                    else
                    {
                        E33_Utils.SaProperty property = new E33_Utils.SaProperty(item.Eigenschaften);
                        string toCheck = item.Name;
                        string str3 = this.m_ctrlTextBoxName.Text;
                        if (!this.m_ctrlCheckBoxCheckUpperLower.Checked)
                        {
                            // Same case rule as for parameters: both sides are upper-cased unless
                            // the case box is checked.
                            toCheck = toCheck.ToUpper();
                            str3 = str3.ToUpper();
                        }
                        if (!this.checkText(toCheck, str3))
                        {
                            continue;
                        }
                        // Signal flag tests run in order: monitoring (limit or alarm value
                        // enabled), export, archiving ('Arch' or 'ArchGLT'), a non-zero BACnet ID,
                        // then Modbus. The first test that holds adds the item.
                        if (!this.m_ctrlCheckBoxProperties.Checked)
                        {
                            list.Add(item);
                        }
                        else if (this.m_ctrlCheckBoxMonitoring.Checked && ((property.GetItemString("Limit_Enable") == "1") || (property.GetItemString("Alarm_Value_Enable") == "1")))
                        {
                            list.Add(item);
                        }
                        else if (this.m_ctrlCheckBoxExport.Checked && (property.GetItemString("Export") == "1"))
                        {
                            list.Add(item);
                        }
                        else if (this.m_ctrlCheckBoxArchiving.Checked && ((property.GetItemString("Arch") == "1") || (property.GetItemString("ArchGLT") == "1")))
                        {
                            list.Add(item);
                        }
                        else
                        {
                            if (this.m_ctrlCheckBoxBacnet.Checked && (item.IdBACnet != 0))
                            {
                                list.Add(item);
                            }
                            else if (this.m_ctrlCheckBoxModbus.Checked)
                            {
                                if (igpif.IsModbus(item.Id) || (property.GetItemString("ModbusSlave") == "1"))
                                {
                                    list.Add(item);
                                }
                            }
                        }
                    }
                }
                // Sorting by compareCSaGPItemDatenpunkt throws if a signal has a type that
                // comparer does not handle.
                list.Sort(new Comparison<CSaGPItemDatenpunkt>(this.compareCSaGPItemDatenpunkt));
            }
            return list;
        }

        /// <summary>
        /// Inserts a tag before the last '.' of a_strPath when filterActive is true, and otherwise
        /// returns the path unchanged. The tag lists 'P' for parameters and 'S' for signals, joined
        /// by '_', then '_' and a translated word. Example: 'list.pdf', with both boxes checked and
        /// a pattern other than '*', becomes 'list[P_S_&lt;text&gt;].pdf'. The path must contain a
        /// '.': with none, LastIndexOf returns -1 and String.Insert throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual string getSelectionInfoForPath(string a_strPath)
        {
            string str2 = "[";
            if (!this.filterActive())
            {
                return a_strPath;
            }
            if (this.m_ctrlCheckBoxParameter.Checked)
            {
                str2 = str2 + "P";
            }
            if (this.m_ctrlCheckBoxParameter.Checked && this.m_ctrlCheckBoxSingal.Checked)
            {
                str2 = str2 + "_";
            }
            if (this.m_ctrlCheckBoxSingal.Checked)
            {
                str2 = str2 + "S";
            }
            str2 = str2 + "_" + E33_Utils.GrafPro.LangUtils.Translate("GrafPro.Gefiltert") + "]";
            // Using LastIndexOf means only the final extension follows the tag; for example,
            // 'a.b.pdf' becomes 'a.b[S_<text>].pdf' when only signals are checked.
            int index = a_strPath.LastIndexOf('.');
            return a_strPath.Insert(index, str2);
        }

        /// <summary>
        /// Each CheckedChanged handler recomputes the Enabled states from the current checked
        /// values.
        /// </summary>
        protected virtual void m_ctrlCheckBoxModbus_CheckedChanged(object sender, EventArgs e)
        {
            this.enableOrDisableCheckBox();
        }

        protected virtual void m_ctrlCheckBoxParameter_CheckedChanged(object sender, EventArgs e)
        {
            this.enableOrDisableCheckBox();
        }

        protected virtual void m_ctrlCheckBoxProperties_CheckedChanged(object sender, EventArgs e)
        {
            this.enableOrDisableCheckBox();
        }

        protected virtual void m_ctrlCheckBoxSingal_CheckedChanged(object sender, EventArgs e)
        {
            this.enableOrDisableCheckBox();
        }

        /// <summary>
        /// Disposes the designer container only when called through Dispose(); it is null here, so
        /// only the base form's disposal of its controls runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Return on any control wired to this handler acts like the OK button: DialogResult
        /// becomes OK, which closes a modal dialog. Other keys pass through unchanged.
        /// </summary>
        protected virtual void CListManagerFilterForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.m_ctrlButtonOK_Click(sender, e);
            }
        }

        /// <summary>
        /// Runs on every showing: the texts are reapplied and the station list is rebuilt. This
        /// resets the selection to entry 0 and picks up any change in HwInfo.CpuListe since the
        /// last showing.
        /// </summary>
        protected virtual void CListManagerFilterForm_Shown(object sender, EventArgs e)
        {
            this.initializeLanguage();
            this.initializeComboBox();
        }

        /// <summary>
        /// Creates, places and wires the controls. Defaults: the signal, parameter, monitoring,
        /// export, archiving, traffic, BACnet and Modbus boxes are checked; properties and case are
        /// unchecked; the name is '*'. The traffic box starts disabled. The form is a fixed-size,
        /// top-most dialog, and the OK and Cancel buttons carry their own DialogResult values.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ctrlCancelButton = new System.Windows.Forms.Button();
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.m_ctrlLabelName = new System.Windows.Forms.Label();
            this.m_ctrlCheckBoxSingal = new System.Windows.Forms.CheckBox();
            this.m_ctrlCheckBoxParameter = new System.Windows.Forms.CheckBox();
            this.m_ctrlTextBoxName = new System.Windows.Forms.TextBox();
            this.m_ctrlCheckBoxMonitoring = new System.Windows.Forms.CheckBox();
            this.m_ctrlCheckBoxExport = new System.Windows.Forms.CheckBox();
            this.m_ctrlCheckBoxArchiving = new System.Windows.Forms.CheckBox();
            this.m_ctrlCheckBoxTraffic = new System.Windows.Forms.CheckBox();
            this.m_ctrlLabelSignals = new System.Windows.Forms.Label();
            this.m_ctrlLabelParameter = new System.Windows.Forms.Label();
            this.m_ctrlLabelMonitoring = new System.Windows.Forms.Label();
            this.m_ctrlLabelExport = new System.Windows.Forms.Label();
            this.m_ctrlLabelArchive = new System.Windows.Forms.Label();
            this.m_ctrlLabelTraffic = new System.Windows.Forms.Label();
            this.m_ctrlCheckBoxBacnet = new System.Windows.Forms.CheckBox();
            this.m_ctrlLabelBacnet = new System.Windows.Forms.Label();
            this.m_ctrlLabelProperties = new System.Windows.Forms.Label();
            this.m_ctrlLabelSignalsAndOrParameter = new System.Windows.Forms.Label();
            this.m_ctrlCheckBoxProperties = new System.Windows.Forms.CheckBox();
            this.m_ctrlCheckBoxCheckUpperLower = new System.Windows.Forms.CheckBox();
            this.m_ctrlLabelCheckUpperLower = new System.Windows.Forms.Label();
            this.m_ctrlLabelFromAutomationStation = new System.Windows.Forms.Label();
            this.m_ctrlComboBoxSelectAS = new System.Windows.Forms.ComboBox();
            this.m_ctrlLabelModbus = new System.Windows.Forms.Label();
            this.m_ctrlCheckBoxModbus = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_ctrlCancelButton
            // 
            this.m_ctrlCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_ctrlCancelButton.Location = new System.Drawing.Point(291, 372);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_ctrlCancelButton.TabIndex = 1;
            this.m_ctrlCancelButton.Text = "Abbrechen";
            this.m_ctrlCancelButton.UseVisualStyleBackColor = true;
            this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlButtonCancel_Click);
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ctrlOKButton.Location = new System.Drawing.Point(210, 372);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(75, 23);
            this.m_ctrlOKButton.TabIndex = 0;
            this.m_ctrlOKButton.Text = "OK";
            this.m_ctrlOKButton.UseVisualStyleBackColor = true;
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlButtonOK_Click);
            // 
            // m_ctrlLabelName
            // 
            this.m_ctrlLabelName.AutoSize = true;
            this.m_ctrlLabelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ctrlLabelName.Location = new System.Drawing.Point(12, 133);
            this.m_ctrlLabelName.Name = "m_ctrlLabelName";
            this.m_ctrlLabelName.Size = new System.Drawing.Size(93, 13);
            this.m_ctrlLabelName.TabIndex = 5;
            this.m_ctrlLabelName.Text = "mit dem Namen";
            // 
            // m_ctrlCheckBoxSingal
            // 
            this.m_ctrlCheckBoxSingal.AutoSize = true;
            this.m_ctrlCheckBoxSingal.Checked = true;
            this.m_ctrlCheckBoxSingal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ctrlCheckBoxSingal.Location = new System.Drawing.Point(229, 52);
            this.m_ctrlCheckBoxSingal.Name = "m_ctrlCheckBoxSingal";
            this.m_ctrlCheckBoxSingal.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ctrlCheckBoxSingal.Size = new System.Drawing.Size(15, 14);
            this.m_ctrlCheckBoxSingal.TabIndex = 3;
            this.m_ctrlCheckBoxSingal.UseVisualStyleBackColor = true;
            this.m_ctrlCheckBoxSingal.CheckedChanged += new System.EventHandler(this.m_ctrlCheckBoxSingal_CheckedChanged);
            this.m_ctrlCheckBoxSingal.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CListManagerFilterForm_KeyDown);
            // 
            // m_ctrlCheckBoxParameter
            // 
            this.m_ctrlCheckBoxParameter.AutoSize = true;
            this.m_ctrlCheckBoxParameter.Checked = true;
            this.m_ctrlCheckBoxParameter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ctrlCheckBoxParameter.Location = new System.Drawing.Point(229, 32);
            this.m_ctrlCheckBoxParameter.Name = "m_ctrlCheckBoxParameter";
            this.m_ctrlCheckBoxParameter.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ctrlCheckBoxParameter.Size = new System.Drawing.Size(15, 14);
            this.m_ctrlCheckBoxParameter.TabIndex = 2;
            this.m_ctrlCheckBoxParameter.UseVisualStyleBackColor = true;
            this.m_ctrlCheckBoxParameter.CheckedChanged += new System.EventHandler(this.m_ctrlCheckBoxParameter_CheckedChanged);
            this.m_ctrlCheckBoxParameter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CListManagerFilterForm_KeyDown);
            // 
            // m_ctrlTextBoxName
            // 
            this.m_ctrlTextBoxName.Location = new System.Drawing.Point(229, 130);
            this.m_ctrlTextBoxName.Name = "m_ctrlTextBoxName";
            this.m_ctrlTextBoxName.Size = new System.Drawing.Size(137, 20);
            this.m_ctrlTextBoxName.TabIndex = 4;
            this.m_ctrlTextBoxName.Text = "*";
            this.m_ctrlTextBoxName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CListManagerFilterForm_KeyDown);
            // 
            // m_ctrlCheckBoxMonitoring
            // 
            this.m_ctrlCheckBoxMonitoring.AutoSize = true;
            this.m_ctrlCheckBoxMonitoring.Checked = true;
            this.m_ctrlCheckBoxMonitoring.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ctrlCheckBoxMonitoring.Location = new System.Drawing.Point(229, 283);
            this.m_ctrlCheckBoxMonitoring.Name = "m_ctrlCheckBoxMonitoring";
            this.m_ctrlCheckBoxMonitoring.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ctrlCheckBoxMonitoring.Size = new System.Drawing.Size(15, 14);
            this.m_ctrlCheckBoxMonitoring.TabIndex = 5;
            this.m_ctrlCheckBoxMonitoring.UseVisualStyleBackColor = true;
            this.m_ctrlCheckBoxMonitoring.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CListManagerFilterForm_KeyDown);
            // 
            // m_ctrlCheckBoxExport
            // 
            this.m_ctrlCheckBoxExport.AutoSize = true;
            this.m_ctrlCheckBoxExport.Checked = true;
            this.m_ctrlCheckBoxExport.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ctrlCheckBoxExport.Location = new System.Drawing.Point(229, 263);
            this.m_ctrlCheckBoxExport.Name = "m_ctrlCheckBoxExport";
            this.m_ctrlCheckBoxExport.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ctrlCheckBoxExport.Size = new System.Drawing.Size(15, 14);
            this.m_ctrlCheckBoxExport.TabIndex = 6;
            this.m_ctrlCheckBoxExport.UseVisualStyleBackColor = true;
            this.m_ctrlCheckBoxExport.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CListManagerFilterForm_KeyDown);
            // 
            // m_ctrlCheckBoxArchiving
            // 
            this.m_ctrlCheckBoxArchiving.AutoSize = true;
            this.m_ctrlCheckBoxArchiving.Checked = true;
            this.m_ctrlCheckBoxArchiving.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ctrlCheckBoxArchiving.Location = new System.Drawing.Point(229, 223);
            this.m_ctrlCheckBoxArchiving.Name = "m_ctrlCheckBoxArchiving";
            this.m_ctrlCheckBoxArchiving.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ctrlCheckBoxArchiving.Size = new System.Drawing.Size(15, 14);
            this.m_ctrlCheckBoxArchiving.TabIndex = 7;
            this.m_ctrlCheckBoxArchiving.UseVisualStyleBackColor = true;
            this.m_ctrlCheckBoxArchiving.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CListManagerFilterForm_KeyDown);
            // 
            // m_ctrlCheckBoxTraffic
            // 
            this.m_ctrlCheckBoxTraffic.AutoSize = true;
            this.m_ctrlCheckBoxTraffic.Checked = true;
            this.m_ctrlCheckBoxTraffic.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ctrlCheckBoxTraffic.Enabled = false;
            this.m_ctrlCheckBoxTraffic.Location = new System.Drawing.Point(229, 323);
            this.m_ctrlCheckBoxTraffic.Name = "m_ctrlCheckBoxTraffic";
            this.m_ctrlCheckBoxTraffic.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ctrlCheckBoxTraffic.Size = new System.Drawing.Size(15, 14);
            this.m_ctrlCheckBoxTraffic.TabIndex = 9;
            this.m_ctrlCheckBoxTraffic.UseVisualStyleBackColor = true;
            this.m_ctrlCheckBoxTraffic.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CListManagerFilterForm_KeyDown);
            // 
            // m_ctrlLabelSignals
            // 
            this.m_ctrlLabelSignals.AutoSize = true;
            this.m_ctrlLabelSignals.Location = new System.Drawing.Point(12, 52);
            this.m_ctrlLabelSignals.Name = "m_ctrlLabelSignals";
            this.m_ctrlLabelSignals.Size = new System.Drawing.Size(48, 13);
            this.m_ctrlLabelSignals.TabIndex = 19;
            this.m_ctrlLabelSignals.Text = "Signalen";
            // 
            // m_ctrlLabelParameter
            // 
            this.m_ctrlLabelParameter.AutoSize = true;
            this.m_ctrlLabelParameter.Location = new System.Drawing.Point(12, 32);
            this.m_ctrlLabelParameter.Name = "m_ctrlLabelParameter";
            this.m_ctrlLabelParameter.Size = new System.Drawing.Size(61, 13);
            this.m_ctrlLabelParameter.TabIndex = 20;
            this.m_ctrlLabelParameter.Text = "Parametern";
            // 
            // m_ctrlLabelMonitoring
            // 
            this.m_ctrlLabelMonitoring.AutoSize = true;
            this.m_ctrlLabelMonitoring.Location = new System.Drawing.Point(12, 283);
            this.m_ctrlLabelMonitoring.Name = "m_ctrlLabelMonitoring";
            this.m_ctrlLabelMonitoring.Size = new System.Drawing.Size(97, 13);
            this.m_ctrlLabelMonitoring.TabIndex = 21;
            this.m_ctrlLabelMonitoring.Text = "Flag Überwachung";
            // 
            // m_ctrlLabelExport
            // 
            this.m_ctrlLabelExport.AutoSize = true;
            this.m_ctrlLabelExport.Location = new System.Drawing.Point(12, 263);
            this.m_ctrlLabelExport.Name = "m_ctrlLabelExport";
            this.m_ctrlLabelExport.Size = new System.Drawing.Size(60, 13);
            this.m_ctrlLabelExport.TabIndex = 22;
            this.m_ctrlLabelExport.Text = "Flag Export";
            // 
            // m_ctrlLabelArchive
            // 
            this.m_ctrlLabelArchive.AutoSize = true;
            this.m_ctrlLabelArchive.Location = new System.Drawing.Point(12, 223);
            this.m_ctrlLabelArchive.Name = "m_ctrlLabelArchive";
            this.m_ctrlLabelArchive.Size = new System.Drawing.Size(89, 13);
            this.m_ctrlLabelArchive.TabIndex = 23;
            this.m_ctrlLabelArchive.Text = "Flag Archivierung";
            // 
            // m_ctrlLabelTraffic
            // 
            this.m_ctrlLabelTraffic.AutoSize = true;
            this.m_ctrlLabelTraffic.Enabled = false;
            this.m_ctrlLabelTraffic.Location = new System.Drawing.Point(12, 323);
            this.m_ctrlLabelTraffic.Name = "m_ctrlLabelTraffic";
            this.m_ctrlLabelTraffic.Size = new System.Drawing.Size(66, 13);
            this.m_ctrlLabelTraffic.TabIndex = 25;
            this.m_ctrlLabelTraffic.Text = "Querverkehr";
            // 
            // m_ctrlCheckBoxBacnet
            // 
            this.m_ctrlCheckBoxBacnet.AutoSize = true;
            this.m_ctrlCheckBoxBacnet.Checked = true;
            this.m_ctrlCheckBoxBacnet.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ctrlCheckBoxBacnet.Location = new System.Drawing.Point(229, 243);
            this.m_ctrlCheckBoxBacnet.Name = "m_ctrlCheckBoxBacnet";
            this.m_ctrlCheckBoxBacnet.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ctrlCheckBoxBacnet.Size = new System.Drawing.Size(15, 14);
            this.m_ctrlCheckBoxBacnet.TabIndex = 27;
            this.m_ctrlCheckBoxBacnet.UseVisualStyleBackColor = true;
            // 
            // m_ctrlLabelBacnet
            // 
            this.m_ctrlLabelBacnet.AutoSize = true;
            this.m_ctrlLabelBacnet.Location = new System.Drawing.Point(12, 243);
            this.m_ctrlLabelBacnet.Name = "m_ctrlLabelBacnet";
            this.m_ctrlLabelBacnet.Size = new System.Drawing.Size(66, 13);
            this.m_ctrlLabelBacnet.TabIndex = 28;
            this.m_ctrlLabelBacnet.Text = "Flag BACnet";
            // 
            // m_ctrlLabelProperties
            // 
            this.m_ctrlLabelProperties.AutoSize = true;
            this.m_ctrlLabelProperties.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ctrlLabelProperties.Location = new System.Drawing.Point(36, 198);
            this.m_ctrlLabelProperties.Name = "m_ctrlLabelProperties";
            this.m_ctrlLabelProperties.Size = new System.Drawing.Size(212, 13);
            this.m_ctrlLabelProperties.TabIndex = 29;
            this.m_ctrlLabelProperties.Text = "und den zusätzlichen Eigenschaften";
            // 
            // m_ctrlLabelSignalsAndOrParameter
            // 
            this.m_ctrlLabelSignalsAndOrParameter.AutoSize = true;
            this.m_ctrlLabelSignalsAndOrParameter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ctrlLabelSignalsAndOrParameter.Location = new System.Drawing.Point(12, 9);
            this.m_ctrlLabelSignalsAndOrParameter.Name = "m_ctrlLabelSignalsAndOrParameter";
            this.m_ctrlLabelSignalsAndOrParameter.Size = new System.Drawing.Size(141, 13);
            this.m_ctrlLabelSignalsAndOrParameter.TabIndex = 30;
            this.m_ctrlLabelSignalsAndOrParameter.Text = "Erzeuge eine Liste von:";
            // 
            // m_ctrlCheckBoxProperties
            // 
            this.m_ctrlCheckBoxProperties.AutoSize = true;
            this.m_ctrlCheckBoxProperties.Location = new System.Drawing.Point(15, 198);
            this.m_ctrlCheckBoxProperties.Name = "m_ctrlCheckBoxProperties";
            this.m_ctrlCheckBoxProperties.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ctrlCheckBoxProperties.Size = new System.Drawing.Size(15, 14);
            this.m_ctrlCheckBoxProperties.TabIndex = 31;
            this.m_ctrlCheckBoxProperties.UseVisualStyleBackColor = true;
            this.m_ctrlCheckBoxProperties.CheckedChanged += new System.EventHandler(this.m_ctrlCheckBoxProperties_CheckedChanged);
            // 
            // m_ctrlCheckBoxCheckUpperLower
            // 
            this.m_ctrlCheckBoxCheckUpperLower.AutoSize = true;
            this.m_ctrlCheckBoxCheckUpperLower.Location = new System.Drawing.Point(229, 155);
            this.m_ctrlCheckBoxCheckUpperLower.Name = "m_ctrlCheckBoxCheckUpperLower";
            this.m_ctrlCheckBoxCheckUpperLower.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ctrlCheckBoxCheckUpperLower.Size = new System.Drawing.Size(15, 14);
            this.m_ctrlCheckBoxCheckUpperLower.TabIndex = 32;
            this.m_ctrlCheckBoxCheckUpperLower.UseVisualStyleBackColor = true;
            // 
            // m_ctrlLabelCheckUpperLower
            // 
            this.m_ctrlLabelCheckUpperLower.AutoSize = true;
            this.m_ctrlLabelCheckUpperLower.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ctrlLabelCheckUpperLower.Location = new System.Drawing.Point(12, 155);
            this.m_ctrlLabelCheckUpperLower.Name = "m_ctrlLabelCheckUpperLower";
            this.m_ctrlLabelCheckUpperLower.Size = new System.Drawing.Size(186, 13);
            this.m_ctrlLabelCheckUpperLower.TabIndex = 33;
            this.m_ctrlLabelCheckUpperLower.Text = "auf Groß- und Kleinschreibung achten";
            // 
            // m_ctrlLabelFromAutomationStation
            // 
            this.m_ctrlLabelFromAutomationStation.AutoSize = true;
            this.m_ctrlLabelFromAutomationStation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ctrlLabelFromAutomationStation.Location = new System.Drawing.Point(12, 90);
            this.m_ctrlLabelFromAutomationStation.Name = "m_ctrlLabelFromAutomationStation";
            this.m_ctrlLabelFromAutomationStation.Size = new System.Drawing.Size(149, 13);
            this.m_ctrlLabelFromAutomationStation.TabIndex = 34;
            this.m_ctrlLabelFromAutomationStation.Text = "Aus Austomationsstation:";
            // 
            // m_ctrlComboBoxSelectAS
            // 
            this.m_ctrlComboBoxSelectAS.FormattingEnabled = true;
            this.m_ctrlComboBoxSelectAS.Location = new System.Drawing.Point(229, 87);
            this.m_ctrlComboBoxSelectAS.Name = "m_ctrlComboBoxSelectAS";
            this.m_ctrlComboBoxSelectAS.Size = new System.Drawing.Size(137, 21);
            this.m_ctrlComboBoxSelectAS.TabIndex = 35;
            // 
            // m_ctrlLabelModbus
            // 
            this.m_ctrlLabelModbus.AutoSize = true;
            this.m_ctrlLabelModbus.Location = new System.Drawing.Point(12, 303);
            this.m_ctrlLabelModbus.Name = "m_ctrlLabelModbus";
            this.m_ctrlLabelModbus.Size = new System.Drawing.Size(45, 13);
            this.m_ctrlLabelModbus.TabIndex = 36;
            this.m_ctrlLabelModbus.Text = "Modbus";
            // 
            // m_ctrlCheckBoxModbus
            // 
            this.m_ctrlCheckBoxModbus.AutoSize = true;
            this.m_ctrlCheckBoxModbus.Checked = true;
            this.m_ctrlCheckBoxModbus.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ctrlCheckBoxModbus.Location = new System.Drawing.Point(229, 303);
            this.m_ctrlCheckBoxModbus.Name = "m_ctrlCheckBoxModbus";
            this.m_ctrlCheckBoxModbus.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ctrlCheckBoxModbus.Size = new System.Drawing.Size(15, 14);
            this.m_ctrlCheckBoxModbus.TabIndex = 37;
            this.m_ctrlCheckBoxModbus.UseVisualStyleBackColor = true;
            this.m_ctrlCheckBoxModbus.CheckedChanged += new System.EventHandler(this.m_ctrlCheckBoxModbus_CheckedChanged);
            // 
            // CListManagerFilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 413);
            this.Controls.Add(this.m_ctrlCheckBoxModbus);
            this.Controls.Add(this.m_ctrlLabelModbus);
            this.Controls.Add(this.m_ctrlComboBoxSelectAS);
            this.Controls.Add(this.m_ctrlLabelFromAutomationStation);
            this.Controls.Add(this.m_ctrlLabelCheckUpperLower);
            this.Controls.Add(this.m_ctrlCheckBoxCheckUpperLower);
            this.Controls.Add(this.m_ctrlCheckBoxProperties);
            this.Controls.Add(this.m_ctrlLabelSignalsAndOrParameter);
            this.Controls.Add(this.m_ctrlLabelProperties);
            this.Controls.Add(this.m_ctrlLabelBacnet);
            this.Controls.Add(this.m_ctrlCheckBoxBacnet);
            this.Controls.Add(this.m_ctrlLabelTraffic);
            this.Controls.Add(this.m_ctrlLabelArchive);
            this.Controls.Add(this.m_ctrlLabelExport);
            this.Controls.Add(this.m_ctrlLabelMonitoring);
            this.Controls.Add(this.m_ctrlLabelParameter);
            this.Controls.Add(this.m_ctrlLabelSignals);
            this.Controls.Add(this.m_ctrlCheckBoxTraffic);
            this.Controls.Add(this.m_ctrlCheckBoxArchiving);
            this.Controls.Add(this.m_ctrlCheckBoxExport);
            this.Controls.Add(this.m_ctrlCheckBoxMonitoring);
            this.Controls.Add(this.m_ctrlTextBoxName);
            this.Controls.Add(this.m_ctrlCheckBoxParameter);
            this.Controls.Add(this.m_ctrlCheckBoxSingal);
            this.Controls.Add(this.m_ctrlLabelName);
            this.Controls.Add(this.m_ctrlOKButton);
            this.Controls.Add(this.m_ctrlCancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(386, 438);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(386, 438);
            this.Name = "CListManagerFilterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ausgabe Filtern";
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.CListManagerFilterForm_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CListManagerFilterForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
