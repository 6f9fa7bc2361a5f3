using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;

namespace IXRIRIO.GrafPro.Datentypen
{
  /// <summary>
  /// How many of the counted signals of each kind (AS analog, BS binary, MS multi-state, REF_T
  /// references to time programs) are exported, monitored (limit or alarm value), archived in the
  /// controller, archived for the control room (GLT), BACnet objects, Modbus data points.
  /// </summary>
  public class ResultExtendingSigCount
  {
    public int AS_export, AS_ueberwachung, AS_archCPU, AS_archGLT, AS_bacnet, AS_modbus;
    public int BS_export, BS_ueberwachung, BS_archCPU, BS_archGLT, BS_bacnet, BS_modbus;
    public int MS_export, MS_archCPU, MS_bacnet, MS_modbus;
    public int REF_T_export, REF_T_ueberwachung, REF_T_archCPU, REF_T_archGLT;
  }

  /// <summary>
  /// How many of the counted parameters of each kind (AP/BP/MP analog, binary, multi-state; ALP,
  /// BLP, MLP the list parameters) are exported, archived for the control room, BACnet objects,
  /// Modbus data points.
  /// </summary>
  public class ResultExtendingParaCount
  {
    public int AP_export, AP_archGLT, AP_bacnet, AP_modbus;
    public int BP_export, BP_archGLT, BP_bacnet, BP_modbus;
    public int MP_export, MP_bacnet, MP_modbus;
    public int ALP_export, ALP_modbus;
    public int BLP_export, BLP_modbus;
    public int MLP_export, MLP_modbus;
  }

  /// <summary>The flags of a data point the statistics count (from its BACnet properties).</summary>
  internal class DpFlags
  {
    public bool Export, Ueberwachung, ArchCPU, ArchGLT, BACnet, Modbus;

    public DpFlags(CSaGPItemDP dp, Dictionary<uint, object> tabModbusDp)
    {
      SaProperty p = new SaProperty(dp.Eigenschaften.Trim().Length > 0 ? dp.Eigenschaften : "Eigenschaften");
      Export = p.GetItemString("Export") == "1";
      Ueberwachung = p.GetItemString("Limit_Enable") == "1" || p.GetItemString("Alarm_Value_Enable") == "1";
      ArchCPU = p.GetItemString("Arch") == "1";
      ArchGLT = p.GetItemString("ArchGLT") == "1";
      BACnet = dp.IdBACnet != 0;
      Modbus = tabModbusDp.ContainsKey(dp.Id) || p.GetItemString("ModbusSlave") == "1";
    }

    /// <summary>
    /// The data points linked to Modbus registers: those of the Modbus references (admin objects)
    /// in the plans whose ID is a key of tabModbusLinks (the registers' link IDs).
    /// </summary>
    public static Dictionary<uint, object> ModbusDp(CSaGProAdminObjekte admin, Hashtable tabPlan, Hashtable tabModbusLinks)
    {
      Dictionary<uint, object> tab = new Dictionary<uint, object>();
      if (admin == null || tabModbusLinks == null) return tab;
      foreach (DictionaryEntry de in admin.GetAllModbusObjectsInPlanTable(tabPlan))
      {
        CSaGProAdminObjekte.ItemModbusObjects m = (CSaGProAdminObjekte.ItemModbusObjects)de.Value;
        if (tabModbusLinks.ContainsKey(m.IdAdmin) && m.GProDpID != 0)
          tab[m.GProDpID] = null;
      }
      return tab;
    }
  }

  public partial class CSaGProDatenpunkte
  {
    /// <summary>
    /// Signal ID -> signal of the signals set in the plans of the table (null = all), counted by
    /// kind: analog, binary, multi-state, references to time programs.
    /// </summary>
    public Hashtable CountAllSigInPlanListe(out int iAnalog, out int iBinaer, out int iMultiState, out int iRefT, Hashtable tabPlan)
    {
      iAnalog = iBinaer = iMultiState = iRefT = 0;
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemDatenpunkt dp in GetListAllSig())
      {
        if (!InPlanTable(tabPlan, dp.IdPM)) continue;
        switch (dp.Object_Type)
        {
          case BACnet_Object_Type.ANALOG_VALUE: iAnalog++; break;
          case BACnet_Object_Type.BINARY_VALUE: iBinaer++; break;
          case BACnet_Object_Type.MULTISTATE_VALUE: iMultiState++; break;
          case BACnet_Object_Type.IXRIRIO_REF_BINARY_T: iRefT++; break;
          default: continue;
        }
        tab[dp.Id] = dp;
      }
      return tab;
    }

    /// <summary>The flags of the counted signals (see ResultExtendingSigCount).</summary>
    public ResultExtendingSigCount CountMoreFromSig(Hashtable tabSig, Hashtable tabPlan, Hashtable tabModbusLinks)
    {
      ResultExtendingSigCount r = new ResultExtendingSigCount();
      CSaGProAdminObjekte admin = new CSaGProAdminObjekte(null, m_ds);
      Dictionary<uint, object> tabModbusDp = DpFlags.ModbusDp(admin, tabPlan, tabModbusLinks);
      foreach (DictionaryEntry de in tabSig)
      {
        CSaGPItemDatenpunkt dp = (CSaGPItemDatenpunkt)de.Value;
        DpFlags f = new DpFlags(dp, tabModbusDp);
        switch (dp.Object_Type)
        {
          case BACnet_Object_Type.ANALOG_VALUE:
            r.AS_export += f.Export ? 1 : 0; r.AS_ueberwachung += f.Ueberwachung ? 1 : 0; r.AS_archCPU += f.ArchCPU ? 1 : 0;
            r.AS_archGLT += f.ArchGLT ? 1 : 0; r.AS_bacnet += f.BACnet ? 1 : 0; r.AS_modbus += f.Modbus ? 1 : 0;
            break;
          case BACnet_Object_Type.BINARY_VALUE:
            r.BS_export += f.Export ? 1 : 0; r.BS_ueberwachung += f.Ueberwachung ? 1 : 0; r.BS_archCPU += f.ArchCPU ? 1 : 0;
            r.BS_archGLT += f.ArchGLT ? 1 : 0; r.BS_bacnet += f.BACnet ? 1 : 0; r.BS_modbus += f.Modbus ? 1 : 0;
            break;
          case BACnet_Object_Type.MULTISTATE_VALUE:
            r.MS_export += f.Export ? 1 : 0; r.MS_archCPU += f.ArchCPU ? 1 : 0; r.MS_bacnet += f.BACnet ? 1 : 0; r.MS_modbus += f.Modbus ? 1 : 0;
            break;
          case BACnet_Object_Type.IXRIRIO_REF_BINARY_T:
            r.REF_T_export += f.Export ? 1 : 0; r.REF_T_ueberwachung += f.Ueberwachung ? 1 : 0;
            r.REF_T_archCPU += f.ArchCPU ? 1 : 0; r.REF_T_archGLT += f.ArchGLT ? 1 : 0;
            break;
        }
      }
      return r;
    }
  }

  public partial class CSaGProParameter
  {
    /// <summary>
    /// Parameter ID -> parameter of the parameters used in the plans of the table (null = all;
    /// the plan of a parameter is that of its first connection), counted by kind: analog, binary,
    /// multi-state, analog, binary and multi-state lists; bOnlyConnected leaves out the
    /// parameters without connection.
    /// </summary>
    public Hashtable CountAllParaInPlanListe(out int iAnalog, out int iBinaer, out int iMultiState,
                                             out int iAnalogListe, out int iBinaerListe, out int iMultiStateListe,
                                             Hashtable tabPlan, bool bOnlyConnected)
    {
      iAnalog = iBinaer = iMultiState = iAnalogListe = iBinaerListe = iMultiStateListe = 0;
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemParameter para in GetListAllPara())
      {
        uint uiPlan = GetIdPM(para.ID);
        if (bOnlyConnected && uiPlan == 0) continue;
        if (tabPlan != null && !InPlanTable(tabPlan, uiPlan)) continue;
        switch (para.Object_Type)
        {
          case BACnet_Object_Type.ANALOG_VALUE: iAnalog++; break;
          case BACnet_Object_Type.BINARY_VALUE: iBinaer++; break;
          case BACnet_Object_Type.MULTISTATE_VALUE: iMultiState++; break;
          case BACnet_Object_Type.ANALOG_LIST: iAnalogListe++; break;
          case BACnet_Object_Type.BINARY_LIST: iBinaerListe++; break;
          case BACnet_Object_Type.MULTISTATE_LIST: iMultiStateListe++; break;
          default: continue;
        }
        tab[para.ID] = para;
      }
      return tab;
    }

    /// <summary>The flags of the counted parameters (see ResultExtendingParaCount).</summary>
    public ResultExtendingParaCount CountMoreFromPara(Hashtable tabPara, Hashtable tabPlan, Hashtable tabModbusLinks)
    {
      ResultExtendingParaCount r = new ResultExtendingParaCount();
      CSaGProAdminObjekte admin = new CSaGProAdminObjekte(null, m_ds);
      Dictionary<uint, object> tabModbusDp = DpFlags.ModbusDp(admin, tabPlan, tabModbusLinks);
      foreach (DictionaryEntry de in tabPara)
      {
        CSaGPItemParameter para = (CSaGPItemParameter)de.Value;
        DpFlags f = new DpFlags(para, tabModbusDp);
        int e = f.Export ? 1 : 0, g = f.ArchGLT ? 1 : 0, b = f.BACnet ? 1 : 0, m = f.Modbus ? 1 : 0;
        switch (para.Object_Type)
        {
          case BACnet_Object_Type.ANALOG_VALUE: r.AP_export += e; r.AP_archGLT += g; r.AP_bacnet += b; r.AP_modbus += m; break;
          case BACnet_Object_Type.BINARY_VALUE: r.BP_export += e; r.BP_archGLT += g; r.BP_bacnet += b; r.BP_modbus += m; break;
          case BACnet_Object_Type.MULTISTATE_VALUE: r.MP_export += e; r.MP_bacnet += b; r.MP_modbus += m; break;
          case BACnet_Object_Type.ANALOG_LIST: r.ALP_export += e; r.ALP_modbus += m; break;
          case BACnet_Object_Type.BINARY_LIST: r.BLP_export += e; r.BLP_modbus += m; break;
          case BACnet_Object_Type.MULTISTATE_LIST: r.MLP_export += e; r.MLP_modbus += m; break;
        }
      }
      return r;
    }
  }
}
