using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DbUtils;
using SaInterface;

namespace IXRIRIO.GrafPro.Datentypen
{
  /// <summary>
  /// A BACnet object of the plant (table TabBACnet): its BACnet ID, the GrafPro object it stands
  /// for (IdGPro; 0 for a native BACnet object), the device it lies in, the station last using it,
  /// name, description and properties (Ixririo form).
  /// </summary>
  [Serializable]
  public class CSaGPItemBACnetObject : CSaGPItemTab, IItemBACnetObject
  {
    internal CSaGPItemBACnetObject(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public uint IdBACnet { get { return GetUInt("idBACnet"); } }
    public uint IdGPro { get { return GetUInt("idGPro"); } }

    public uint IdDevice
    {
      get { return GetUInt("idDevice"); }
      set { SetId("idDevice", value); }
    }

    public uint IdLink { get { return GetUInt("idLink"); } }

    public uint LastUsingInStation
    {
      get { return GetUInt("Station"); }
      set { Set("Station", value.ToString()); }
    }

    public InterfaceType Typ { get { return (InterfaceType)GetInt("Typ"); } }

    public string ObjectName
    {
      get { return Get("ObjectName"); }
      set { Set("ObjectName", value); }
    }

    public string ObjectDescription
    {
      get { return Get("ObjectDescription"); }
      set { Set("ObjectDescription", value); }
    }

    public string Eigenschaften
    {
      get { return Get("Eigenschaften"); }
      set { Set("Eigenschaften", value); }
    }

    public bool IsCommandable { get { return GpConvert.ToBool(Get("Commandable")); } }

    /// <summary>The name the BACnet tools know the object by.</summary>
    public string CreateMBSText()
    {
      return ObjectName;
    }

    private Ixririo_BACnetXmlAtt Att()
    {
      return new Ixririo_BACnetXmlAtt(Eigenschaften.Trim().Length > 0 ? Eigenschaften : "<BACNET />");
    }

    public bool GetObjectProperties(out string strValue, string strName)
    {
      strValue = "";
      Ixririo_BACnetXmlAtt att = Att();
      if (!att.IsBACnetPropAvailable(strName)) return false;
      strValue = att.GetBACnetProp(strName);
      return true;
    }

    /// <summary>
    /// The value a property has when the object is made (the property "Init_" + name when set,
    /// else the property itself).
    /// </summary>
    public bool GetBACnetObjectInitProperties(out string strValue, string strNameProperty)
    {
      if (GetObjectProperties(out strValue, "Init_" + strNameProperty)) return true;
      return GetObjectProperties(out strValue, strNameProperty);
    }

    public void SetObjectProperties(string strName, string strValue)
    {
      Ixririo_BACnetXmlAtt att = Att();
      att.SetBACnetProp(strValue, strName);
      Eigenschaften = att.BuildPropertyString();
    }

    public void RemoveObjectProperties(string strName)
    {
      Ixririo_BACnetXmlAtt att = Att();
      if (att.DeleteBACnetProp(strName))
        Eigenschaften = att.BuildPropertyString();
    }

    /// <summary>A copy for an editor (changes stay in the copy).</summary>
    public CSaGPItemBACnetObject CreateWorkingCopy()
    {
      return new CSaGPItemBACnetObject(null, Werte);
    }

    /// <summary>
    /// Takes the values of the edited copy; the number of values that changed.
    /// </summary>
    public uint UpdateWithWorkingCopy(CSaGPItemBACnetObject copy)
    {
      if (copy == null) return 0;
      uint n = 0;
      foreach (KeyValuePair<string, string> kvp in copy.Werte)
      {
        if (kvp.Key == "idBACnet" || Get(kvp.Key) == kvp.Value) continue;
        Set(kvp.Key, kvp.Value);
        n++;
      }
      return n;
    }
  }

  /// <summary>
  /// The BACnet objects of the plant.
  /// </summary>
  [Serializable]
  public partial class CSaGProBACnet : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "idBACnet", "idGPro", "idDevice", "idLink", "Station", "Typ", "ObjectName", "ObjectDescription", "Eigenschaften", "Commandable" };

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    public OnGetNextFreeID doGetNextFreeID;

    /// <summary>
    /// A BACnet object that follows a plan: its BACnet ID and the ID of the controller (DpsID) of
    /// the plan it is used in.
    /// </summary>
    public class ItemTabBACnetObjDependFromPlan
    {
      public uint BACnetID;
      public uint IdGPro;
      public uint DpsID;
    }

    private IAnlageData m_oAnlage;

    public CSaGProBACnet(IAnlageData oAnlage, TurboDataSetGP ds)
      : base(ds)
    {
      m_oAnlage = oAnlage;
    }

    public override string TabName { get { return "TabBACnet"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    /// <summary>
    /// The kind of BACnet object a GrafPro object gives: a block's, a data point's, a device's
    /// object, or a native BACnet object (IdGPro 0).
    /// </summary>
    public static InterfaceType BACnetInterfaceTyp(uint uiIdBACnet, uint uiIdGPro)
    {
      if (uiIdGPro == 0) return InterfaceType.Bacnet4_1;
      IDKenner k = IdMgr.GetKennerFromID(uiIdGPro);
      if (k == IDKenner.FUNKTIONSBAUSTEIN) return InterfaceType.AssocWithFB;
      if (k == IDKenner.DEVICE) return InterfaceType.Device;
      string strGroup = IdMgr.GetKennerGroupFromID(uiIdGPro);
      if (strGroup == "DP" || strGroup == "PARA" || strGroup == "ZP" || strGroup == "KAL") return InterfaceType.DataPoint;
      return InterfaceType.Bacnet4_1;
    }

    public CSaGPItemBACnetObject this[uint uiIdBACnet]
    {
      get
      {
        Dictionary<string, string> werte = ReadRow(uiIdBACnet);
        return werte == null ? null : new CSaGPItemBACnetObject(this, werte);
      }
    }

    public CSaGPItemBACnetObject GetBACnetObject(uint uiIdBACnet)
    {
      return this[uiIdBACnet];
    }

    public CSaGPItemBACnetObject GetBACnetObjFromGrafProID(uint uiIdGPro)
    {
      if (uiIdGPro == 0) return null;
      TurboDataTableGP tab = Table;
      int row = tab.findRowIndex("idGPro", GpConvert.ToHex(uiIdGPro));
      return row < 0 ? null : new CSaGPItemBACnetObject(this, ReadRow(tab, row));
    }

    public List<IItemBACnetObject> GetListAllBACnetObjects()
    {
      List<IItemBACnetObject> list = new List<IItemBACnetObject>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new CSaGPItemBACnetObject(this, werte));
      return list;
    }

    /// <summary>
    /// A new native BACnet object of the kind (new BACnet ID), entered into the plant.
    /// </summary>
    public CSaGPItemBACnetObject CreateNewBACnetObj(InterfaceType typ)
    {
      uint uiId = doGetNextFreeID(IDKenner.AV_DP);
      Dictionary<string, string> werte = new Dictionary<string, string>();
      werte["idBACnet"] = GpConvert.ToHex(uiId);
      werte["idGPro"] = GpConvert.ToHex(0);
      werte["Typ"] = ((int)typ).ToString();
      werte["ObjectName"] = "BAC_" + IdMgr.IdToString(uiId, "d");
      WriteRow(werte);
      return this[uiId];
    }

    /// <summary>Writes the object into the plant (a new row when it is not there).</summary>
    public bool SetBACnetObject(CSaGPItemBACnetObject obj, bool bOverwrite)
    {
      if (obj == null) return false;
      if (!bOverwrite && this[obj.IdBACnet] != null) return false;
      WriteRow(obj.Werte);
      return true;
    }

    /// <summary>GrafPro ID -> ItemTabBACnetObjDependFromPlan of the objects that stand for a GrafPro object.</summary>
    public Hashtable CreateTabBACnetObjDependFromPlan()
    {
      Hashtable tab = new Hashtable();
      foreach (Dictionary<string, string> werte in ReadAll())
      {
        uint uiIdGPro = GpConvert.ToUInt(werte["idGPro"]);
        if (uiIdGPro == 0 || tab.ContainsKey(uiIdGPro)) continue;
        tab.Add(uiIdGPro, new ItemTabBACnetObjDependFromPlan { BACnetID = GpConvert.ToUInt(werte["idBACnet"]), IdGPro = uiIdGPro, DpsID = 0 });
      }
      return tab;
    }

    /// <summary>
    /// Moves each object to the controller given in the table; the number moved.
    /// </summary>
    public uint ReAssocBACnet(Hashtable tabBACnetObj)
    {
      uint n = 0;
      foreach (DictionaryEntry de in tabBACnetObj)
      {
        ItemTabBACnetObjDependFromPlan item = de.Value as ItemTabBACnetObjDependFromPlan;
        if (item == null || item.DpsID == 0) continue;
        CSaGPItemBACnetObject obj = this[item.BACnetID];
        if (obj != null && obj.IdDevice != item.DpsID)
        {
          obj.IdDevice = item.DpsID;
          n++;
        }
      }
      return n;
    }

    /// <summary>
    /// Deletes the objects that stand for a GrafPro object and whose BACnet ID is not a key of the
    /// table (no longer used); uiCntRef gets the number of objects still used. The number deleted.
    /// </summary>
    public uint DeleteUnusedBACnetObject(ref uint uiCntRef, Hashtable tabUsed)
    {
      uint n = 0;
      uiCntRef = 0;
      TurboDataTableGP tab = Table;
      for (int row = tab.rowCount - 1; row >= 0; row--)
      {
        uint uiIdBACnet = tab.getItemUInt("idBACnet", row);
        if (tabUsed.ContainsKey(uiIdBACnet))
          uiCntRef++;
        else if (tab.getItemUInt("idGPro", row) != 0)
        {
          tab.deleteRow(row);
          n++;
        }
      }
      return n;
    }
  }
}
