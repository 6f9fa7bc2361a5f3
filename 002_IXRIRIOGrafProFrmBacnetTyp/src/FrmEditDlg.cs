/*
 * Hands out edit forms for BACnet-style objects and builds property descriptors for property
 * grids. FrmTyp and FrmExternTyp check which interface the passed object implements, then its type
 * value, and construct the matching form, or return null when nothing matches. Each static
 * Create…Prop helper builds a Utils.SaProperty with a fixed set of SaPropertyItem entries.
 * DoFrmSelectModbus shows a modal selection dialog and reports the chosen ID through an out
 * parameter. Apart from the fixed info strings, no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

using Exc = IXRIRIO.E33_Utils.Exception;
using SP = SaPluginInterface;
using UI = IXRIRIO.E33_Utils.GrafPro;
using SGP = IXRIRIO.GrafPro;
using IBACnet_obj = IXRIRIO.GrafPro.BACnet.IBACnet_Object;
using IADMIN_obj = IXRIRIO.GrafPro.BACnet.IAdmin_Object;
using SBACnet = IXRIRIO.GrafPro.BACnet;
using BACnet_Lib = IXRIRIO.GrafPro.BACnet;


namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
    using Utils = IXRIRIO.E33_Utils;
    /// <summary>
    /// Implements SP.IFfrmTypBacnet; the info properties below only return the fixed strings held
    /// in these fields.
    /// </summary>
    public class FrmEditDlg : SP.IFfrmTypBacnet
    {
        private string m_strName = "Editdialoge für Bacnet Datentypen";
        private string m_strDescription = "Editdialoge für Bacnet Datentypen";
        private string m_strAuthor = "Jan Beispiel (E7)";
        private string m_strVersion = "0.1 Build(1)";

        public FrmEditDlg() { }

        /// <summary>
        /// Numeric property whose name is strBez and whose display text is its translation; the
        /// items fix "Nkstelle" at 2, the range at 0.0 to 100.0, "Pos" at 1 and "Change" at Yes, so
        /// other settings have to be changed on the returned object's Items.
        /// </summary>
        public static Utils.SaProperty CreateAnaProp(string strBez, string strVal)
        {
            Utils.SaProperty saProperty = new Utils.SaProperty(strBez, UI.LangUtils.Translate(strBez), strVal);
            saProperty.Items.Add(new Utils.SaPropertyItem("Typ", "Num"));
            saProperty.Items.Add(new Utils.SaPropertyItem("Nkstelle", "2"));
            saProperty.Items.Add(new Utils.SaPropertyItem("Minwert", "0.0"));
            saProperty.Items.Add(new Utils.SaPropertyItem("Maxwert", "100.0"));
            saProperty.Items.Add(new Utils.SaPropertyItem("Pos", "1"));
            saProperty.Items.Add(new Utils.SaPropertyItem("Change", "Yes"));
            return saProperty;
        }

        /// <summary>
        /// Same items as the three-argument overload, but the display text comes from
        /// LangUtils.Translate(strBez) instead of being passed in.
        /// </summary>
        public static Utils.SaProperty CreateTxtProp(string strBez, string strVal)
        {
            Utils.SaProperty saProperty = new Utils.SaProperty(strBez,UI.LangUtils.Translate(strBez), strVal);
            saProperty.Items.Add(new Utils.SaPropertyItem("Typ", "String"));
            saProperty.Items.Add(new Utils.SaPropertyItem("Change", "Yes"));
            return saProperty;
        }

        public static Utils.SaProperty CreateTxtProp(string strName, string strBez, string strVal)
        {
            Utils.SaProperty saProperty = new Utils.SaProperty(strName, strBez, strVal);
            saProperty.Items.Add(new Utils.SaPropertyItem("Typ", "String"));
            saProperty.Items.Add(new Utils.SaPropertyItem("Change", "Yes"));
            return saProperty;
        }


        /// <summary>
        /// bList picks the "Typ" item: true gives "List", false gives "Combo"; listItem becomes the
        /// Werteliste.
        /// </summary>
        public static Utils.SaProperty CreateCBProp(bool bList, string strName, string strBez, string strVal, List<string> listItem)
        {
            Utils.SaProperty saProperty = new Utils.SaProperty(strName, strBez, strVal);
            saProperty.Items.Add(new Utils.SaPropertyItem("Typ", (bList == true) ? "List" : "Combo"));
            saProperty.Items.Add(new Utils.SaPropertyItem("Change", "Yes"));
            saProperty.Werteliste = listItem;
            return saProperty;
        }

        /// <summary>
        /// List.Sort reorders the caller's list in place with the default string comparer before
        /// delegating; an empty list skips the sort, and a null list throws at Count.
        /// </summary>
        public static Utils.SaProperty CreateSortedCBProp(bool bList, string strName, string strBez, string strVal, List<string> listItem)
        {
            if(listItem.Count > 0)
                listItem.Sort();

            return CreateCBProp(bList, strName, strBez, strVal, listItem);
        }

        /// <summary>
        /// Like the five-argument CreateCBProp, except that the display text is the translation of
        /// strBez.
        /// </summary>
        public static Utils.SaProperty CreateCBProp(bool bList,string strBez, string strVal, List<string> listItem)
        {
            Utils.SaProperty saProperty = new Utils.SaProperty(strBez, UI.LangUtils.Translate(strBez), strVal);
            saProperty.Items.Add(new Utils.SaPropertyItem("Typ", (bList == true) ? "List" : "Combo"));
            saProperty.Items.Add(new Utils.SaPropertyItem("Change", "Yes"));
            saProperty.Werteliste = listItem;
            return saProperty;
        }

        /// <summary>
        /// Same in-place sort as above, then the translating overload.
        /// </summary>
        public static Utils.SaProperty CreateSortedCBProp(bool bList, string strBez, string strVal, List<string> listItem)
        {
            if(listItem.Count > 0)
                listItem.Sort();
            
            return CreateCBProp(bList,strBez,strVal,listItem);
        }
     

        #region IFfrmTypBacnet Members

        public string Version
        {
            get { return m_strVersion; }
        }

        public string Description
        {
            get { return m_strDescription; }
        }

        public string Author
        {
            get { return m_strAuthor; }
        }

        public string Name
        {
            get { return m_strName; }
        }

        public string UniqueName
        {
            get { return ""; }
        }

        /// <summary>
        /// IBACnet_obj objects are dispatched on Object_Type, IADMIN_obj objects on the MyTyp
        /// string; a null obj, any other object kind and any unlisted type value all end in null.
        /// </summary>
        public System.Windows.Forms.Form FrmTyp(object obj, SP.IDlgEditDP IFDlg, SP.IGoObjectInfo IFinfo)
        {
            if (obj != null)
            {
                if (obj is IBACnet_obj)
                {
                    IBACnet_obj parent = obj as IBACnet_obj;
                    BACnet_Lib.BACnet_Object_Type objType = parent.Object_Type;
                    switch (objType)
                    {
                        case SBACnet.BACnet_Object_Type.ANALOG_VALUE:
                            return new FrmAnalogValue(parent, IFDlg, IFinfo);
                        case SBACnet.BACnet_Object_Type.BINARY_VALUE:
                            return new FrmBinaryValue(parent, IFDlg, IFinfo);
                        case SBACnet.BACnet_Object_Type.MULTISTATE_VALUE:
                            return new FrmMultiValue(parent, IFDlg, IFinfo);
                        case SBACnet.BACnet_Object_Type.ANALOG_LIST:
                            return new FrmAnaListe(parent, IFDlg, IFinfo);
                        case SBACnet.BACnet_Object_Type.BINARY_LIST:
                            return new FrmBinListe(parent, IFDlg, IFinfo);
                        case SBACnet.BACnet_Object_Type.MULTISTATE_LIST:
                            return new FrmMultiListe(parent, IFDlg, IFinfo);
                        // Binary outputs reuse the binary-value form.
                        case SBACnet.BACnet_Object_Type.BINARY_OUTPUT:
                            return new FrmBinaryValue(parent, IFDlg, IFinfo);
                    }
                }
                else if (obj is IADMIN_obj)
                {
                    IADMIN_obj parent = obj as IADMIN_obj;
                    string objType = parent.MyTyp;
                    switch (objType)
                    {
                        // Both Modbus register directions share one form.
                        case "RefModbusFromReg":
                        case "RefModbusToReg":
                            return new FrmRefModbusAllgm(parent, IFDlg, IFinfo);
                        // The two external object kinds get no form here.
                        case "QuelleExternObj":
                        case "ZielExternObj":
                            return null;
                        case "RefZeitprogramm":
                            return new FrmRefTimePgmAllgm(parent,IFDlg,IFinfo);
                        default:
                            break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only the six value and list types get FrmExternalRef; every other type, BINARY_OUTPUT
        /// included, and all IADMIN_obj objects yield null.
        /// </summary>
        public System.Windows.Forms.Form FrmExternTyp(object obj, SP.IDlgEditDP IFDlg, SP.IGoObjectInfo IFinfo)
        {
            if (obj != null)
            {
                if (obj is IBACnet_obj)
                {
                    IBACnet_obj parent = obj as IBACnet_obj;
                    BACnet_Lib.BACnet_Object_Type objType = parent.Object_Type;
                    switch (objType)
                    {
                        case SBACnet.BACnet_Object_Type.ANALOG_VALUE:
                        case SBACnet.BACnet_Object_Type.BINARY_VALUE:
                        case SBACnet.BACnet_Object_Type.MULTISTATE_VALUE:
                        case SBACnet.BACnet_Object_Type.ANALOG_LIST:
                        case SBACnet.BACnet_Object_Type.BINARY_LIST:
                        case SBACnet.BACnet_Object_Type.MULTISTATE_LIST:
                            return new FrmExternalRef(parent, IFDlg, IFinfo);
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Form choice is left to SBACnet.EditForm.Select; the modal variant below goes through
        /// EditDlg.SelectModalDialog.
        /// </summary>
        public System.Windows.Forms.Form FrmBacnetTyp(SaInterface.IBACnetGrafPro iFGrafPro)
        {
            return SBACnet.EditForm.Select(iFGrafPro);
        }

        public System.Windows.Forms.Form FrmModalDialogBacnetTyp(SaInterface.IBACnetGrafPro iFGrafPro)
        {
            return SBACnet.EditDlg.SelectModalDialog(iFGrafPro);
        }

        /// <summary>
        /// Returns true with the dialog's ModbusDpktID only when the dialog closes with
        /// DialogResult.Yes; any other result returns false with newID left as a fresh uiUnion.
        /// </summary>
        public bool DoFrmSelectModbus(out Utils.uiUnion newID, uint uiObjectIdentifier, uint uiCPU, string strBACnetName)
        {
            // An out parameter must be assigned before any return or throw.
            newID = new Utils.uiUnion();
            SGP.HwForms.FormSelectModbus wnd = null;
            // Captured before the try so the finally block can pass this method to CHECK_DISPOSE.
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                wnd = new IXRIRIO.GrafPro.HwForms.FormSelectModbus(uiObjectIdentifier, uiCPU, strBACnetName);
                DialogResult dr = wnd.ShowDialog();
                if (dr == DialogResult.Yes)
                {
                    newID = wnd.ModbusDpktID;
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                // Errors from creating or showing the dialog are rethrown as the GPException that
                // CastException returns.
                Exc.GPException gpExc = Exc.GPException.CastException(ex);
                throw gpExc;
            }
            finally
            {
                // wnd is still null if the constructor threw, so disposal is skipped then;
                // otherwise it runs after a result or an exception alike.
                if (wnd != null)
                    Exc.Func.CHECK_DISPOSE(wnd, mb);
            }

            return false;
        }

        #endregion
            
        }
}
