// Stand-in for the BACnet tool library GProBACnet.dll (SaInterface.IBACnetMBSToolLib), written for this project from its
// callers: the BACnet check of the consistency check (001 Anlage.cs), the BACnet sections of a station's symbol table
// (007 SymTabCPU.cs) and the merge of the BACnet values read back from a controller (007 SymTabDyn.cs).

using System.Collections.Generic;
using System.Text;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DbUtils;
using SaInterface;

namespace GProBACnet
{
  /// <summary>
  /// The BACnet tools of the program. An object belongs to a device when its IdDevice is the device's, or the controller
  /// (IdGPro) that the device's own object stands for (the plant assigns its objects to the controllers of their plans).
  /// </summary>
  public class BACnetMBSToolLib : IBACnetMBSToolLib
  {
    /// <summary>The properties a symbol table section gives beside the object's name and description.</summary>
    private static readonly string[] PROPERTIES = { "Present_Value", "Units", "Min_Pres_Value", "Max_Pres_Value", "Limit_Enable", "Low_Limit",
                                                    "High_Limit", "Inactive_Text", "Active_Text", "Alarm_Value_Enable", "Alarm_Value" };
    private const string OBJECT_NAME = "Object_Name";
    private const string OBJECT_DESCRIPTION = "Object_Description";

    /// <summary>
    /// The objects of the device (device 0: all), each with the device ID it is checked under.
    /// </summary>
    private static List<KeyValuePair<uint, IItemBACnetObject>> ObjectsOfDevice(uint uiIdDevice, List<IItemBACnetObject> listBACnetObj)
    {
      Dictionary<uint, uint> tabController = new Dictionary<uint, uint>();
      foreach (IItemBACnetObject obj in listBACnetObj)
        if (obj.IdGPro != 0 && IdMgr.GetKennerFromID(obj.IdGPro) == IDKenner.DEVICE)
          tabController[obj.IdGPro] = obj.IdDevice;

      List<KeyValuePair<uint, IItemBACnetObject>> list = new List<KeyValuePair<uint, IItemBACnetObject>>();
      foreach (IItemBACnetObject obj in listBACnetObj)
      {
        uint uiDevice;
        if (!tabController.TryGetValue(obj.IdDevice, out uiDevice))
          uiDevice = obj.IdDevice;
        if (uiIdDevice == 0 || uiDevice == uiIdDevice)
          list.Add(new KeyValuePair<uint, IItemBACnetObject>(uiDevice, obj));
      }
      return list;
    }

    /// <summary>
    /// Checks what BACnet requires of the objects' names: every object has one, and no name stands twice in one device.
    /// Each finding is "category object [detail]", the category an error.
    /// </summary>
    public void BACnetDataConsistencyCheck(uint uiIdDevice, List<IItemBACnetObject> listBACnetObj, out List<string> listWarningError, out bool bError)
    {
      listWarningError = new List<string>();
      string strError = LangUtils.Translate("BAC_ERROR_ERROR");
      Dictionary<string, IItemBACnetObject> tabNames = new Dictionary<string, IItemBACnetObject>();
      foreach (KeyValuePair<uint, IItemBACnetObject> kvp in ObjectsOfDevice(uiIdDevice, listBACnetObj))
      {
        IItemBACnetObject obj = kvp.Value;
        string strName = (obj.ObjectName ?? "").Trim();
        if (strName.Length == 0)
        {
          listWarningError.Add(strError + obj.CreateMBSText() + " [" + LangUtils.Translate("BAC_CHECK_NoObjectName", GpConvert.ToHex(obj.IdBACnet)) + "]");
          continue;
        }
        string strKey = GpConvert.ToHex(kvp.Key) + "\t" + strName;
        IItemBACnetObject first;
        if (tabNames.TryGetValue(strKey, out first))
          listWarningError.Add(strError + obj.CreateMBSText() + " [" + LangUtils.Translate("BAC_CHECK_ObjectNameTwice",
            GpConvert.ToHex(first.IdBACnet), GpConvert.ToHex(obj.IdBACnet), GpConvert.ToHex(kvp.Key)) + "]");
        else
          tabNames.Add(strKey, obj);
      }
      bError = listWarningError.Count > 0;
    }

    /// <summary>
    /// One section [0x........] per object of the device whose BACnet ID lies in the plant's range or is a BACnet data
    /// point, its lines NAME=value; the names go into listAllBACnetNames, a name twice sets bError.
    /// </summary>
    public string CreateBACnetSymTab(uint uiIdDevice, List<IItemBACnetObject> listBACnetObj, uint uiMinBACnetId, uint uiMaxBACnetId,
                                     ref List<string> listAllBACnetNames, ref bool bError)
    {
      if (listAllBACnetNames == null)
        listAllBACnetNames = new List<string>();
      StringBuilder sb = new StringBuilder();
      foreach (KeyValuePair<uint, IItemBACnetObject> kvp in ObjectsOfDevice(uiIdDevice, listBACnetObj))
      {
        IItemBACnetObject obj = kvp.Value;
        if ((obj.IdBACnet < uiMinBACnetId || obj.IdBACnet > uiMaxBACnetId) && !IdMgr.IsBACnetID(obj.IdBACnet))
          continue;
        if (listAllBACnetNames.Contains(obj.ObjectName))
          bError = true;
        listAllBACnetNames.Add(obj.ObjectName);

        sb.Append("[" + GpConvert.ToHex(obj.IdBACnet) + "]\r");
        sb.Append(OBJECT_NAME + "=" + obj.ObjectName + "\r");
        sb.Append(OBJECT_DESCRIPTION + "=" + obj.ObjectDescription + "\r");
        foreach (string strProperty in PROPERTIES)
        {
          string strValue;
          if (obj.GetBACnetObjectInitProperties(out strValue, strProperty))
            sb.Append(strProperty + "=" + strValue + "\r");
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// Takes the sections read back from the controller ("[name]" then "\r"-separated ITEM=value) into the objects of the
    /// device; false when a section is malformed (the others are taken).
    /// </summary>
    public bool MergeBACnetChanges(ref List<string> listObjectsChanged, StrList logList, uint uiIdDevice,
                                   List<IItemBACnetObject> listBACnetObj, List<string> listSections)
    {
      if (listObjectsChanged == null)
        listObjectsChanged = new List<string>();
      Dictionary<uint, IItemBACnetObject> tabObjects = new Dictionary<uint, IItemBACnetObject>();
      foreach (KeyValuePair<uint, IItemBACnetObject> kvp in ObjectsOfDevice(uiIdDevice, listBACnetObj))
        tabObjects[kvp.Value.IdBACnet] = kvp.Value;

      bool bOk = true;
      foreach (string strSection in listSections)
      {
        string[] lines = (strSection ?? "").Split('\r');
        string strName = lines[0].Trim();
        if (!strName.StartsWith("[") || !strName.EndsWith("]"))
        {
          bOk = false;
          continue;
        }
        IItemBACnetObject obj;
        if (!tabObjects.TryGetValue(GpConvert.ToUInt(strName.Substring(1, strName.Length - 2)), out obj))
          continue;
        for (int i = 1; i < lines.Length; i++)
        {
          int iPos = lines[i].IndexOf('=');
          if (iPos <= 0)
          {
            bOk = false;
            continue;
          }
          string strItem = lines[i].Substring(0, iPos).Trim(), strValue = lines[i].Substring(iPos + 1), strOld;
          if (strItem == OBJECT_NAME)
            strOld = obj.ObjectName;
          else if (strItem == OBJECT_DESCRIPTION)
            strOld = obj.ObjectDescription;
          else if (!obj.GetObjectProperties(out strOld, strItem))
            strOld = null;
          if (strOld == strValue)
            continue;

          if (strItem == OBJECT_NAME)
            obj.ObjectName = strValue;
          else if (strItem == OBJECT_DESCRIPTION)
            obj.ObjectDescription = strValue;
          else
            obj.SetObjectProperties(strItem, strValue);
          if (!listObjectsChanged.Contains(obj.CreateMBSText()))
            listObjectsChanged.Add(obj.CreateMBSText());
          if (logList != null)
            logList.Add(strName + " " + obj.CreateMBSText() + ": " + strItem + " " + strOld + " -> " + strValue);
        }
      }
      return bOk;
    }
  }
}
