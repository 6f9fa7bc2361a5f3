using System;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro.Bibliothek;

namespace IXRIRIO.GrafPro.DbUtils
{
  /// <summary>
  /// The ID manager of a plant. An object ID holds its kind (<see cref="IDKenner"/>) in the top 8
  /// bits and a running number in the low 24 bits. The table "IDManager" of the plant keeps per
  /// kind its name, its number (Kenner) and the last running number given (LfdNr), so IDs stay
  /// unique over saving, loading and undo.
  /// </summary>
  [Serializable]
  public class IdMgr : ISaIdMgr
  {
    public const string TAB_NAME = "IDManager";
    public static readonly string[] FLD_LISTE = { "Name", "Kenner", "LfdNr" };

    /// <summary>
    /// The range of BACnet instance numbers the plant hands out by itself (default).
    /// </summary>
    public const int BACNET_DYN_MIN = 0x00000001;
    public const int BACNET_DYN_MAX = 0x003FFFFE;

    private TurboDataSetGP m_ds = null;

    public IdMgr()
    {
    }

    /// <summary>
    /// Works on the ID table of the data set (made when the plant has none).
    /// </summary>
    public void Init(TurboDataSetGP ds)
    {
      m_ds = ds;
      if (m_ds != null)
        SaDbUtils.AddTableAndColumns(m_ds, TAB_NAME, FLD_LISTE);
    }

    private TurboDataTableGP Table { get { return m_ds == null ? null : m_ds.getTable(TAB_NAME); } }

    private int FindRow(TurboDataTableGP tab, IDKenner kenner)
    {
      string strKenner = ((int)kenner).ToString();
      int row = tab.findRowIndex("Kenner", strKenner);
      if (row < 0)
      {
        // rows that name the kind but carry another number
        row = tab.findRowIndex("Name", kenner.ToString());
        if (row >= 0) tab.setItem("Kenner", row, strKenner);
      }
      return row;
    }

    /// <summary>
    /// A new ID of the kind: the next running number after the last one given.
    /// </summary>
    public uint GetId(IDKenner kenner)
    {
      TurboDataTableGP tab = Table;
      Func.CHECK(tab == null, 0x00004E20, "IdMgr: no plant");
      int row = FindRow(tab, kenner);
      if (row < 0)
      {
        row = tab.addRow(FLD_LISTE);
        tab.setItem("Name", row, kenner.ToString());
        tab.setItem("Kenner", row, ((int)kenner).ToString());
        tab.setItem("LfdNr", row, "0");
      }
      uint uiNr = tab.getItemUInt("LfdNr", row) + 1;
      Func.CHECK(uiNr > 0x00FFFFFF, 0x00004E21, "IdMgr: no ID left", kenner.ToString());
      tab.setItem("LfdNr", row, uiNr.ToString());
      return MakeId(kenner, uiNr);
    }

    /// <summary>
    /// The ID of the kind with a given number (e.g. a unit by its BACnet number).
    /// </summary>
    public uint GetId(IDKenner kenner, int iNr)
    {
      return MakeId(kenner, (uint)iNr & 0x00FFFFFF);
    }

    public static uint MakeId(IDKenner kenner, uint uiNr)
    {
      return ((uint)kenner << 24) | (uiNr & 0x00FFFFFF);
    }

    /// <summary>
    /// The range of BACnet instance numbers the plant hands out (rows "BACNET_DYN_MIN/MAX" of the
    /// ID table, column LfdNr; the defaults when bDefault and a row is missing).
    /// </summary>
    public void GetBACnetDynamicIdRange(ref int iMin, ref int iMax, bool bDefault)
    {
      TurboDataTableGP tab = Table;
      int rowMin = tab == null ? -1 : tab.findRowIndex("Name", "BACNET_DYN_MIN");
      int rowMax = tab == null ? -1 : tab.findRowIndex("Name", "BACNET_DYN_MAX");
      if (rowMin >= 0) iMin = tab.getItemInt("LfdNr", rowMin);
      else if (bDefault) iMin = BACNET_DYN_MIN;
      if (rowMax >= 0) iMax = tab.getItemInt("LfdNr", rowMax);
      else if (bDefault) iMax = BACNET_DYN_MAX;
    }

    #region Kenner
    public static IDKenner GetKennerFromID(uint uiId)
    {
      return (IDKenner)(uiId >> 24);
    }

    public IDKenner KennerFromID(uint uiId)
    {
      return GetKennerFromID(uiId);
    }

    /// <summary>
    /// The kind of that name (e.g. "AI_DP"); INVALID when the name is unknown.
    /// </summary>
    public static IDKenner GetKennerFromString(string strKenner)
    {
      IDKenner k;
      if (!string.IsNullOrEmpty(strKenner) && Enum.TryParse(strKenner.Trim(), false, out k))
        return k;
      return IDKenner.INVALID;
    }

    public IDKenner KennerFromString(string strKenner)
    {
      return GetKennerFromString(strKenner);
    }

    /// <summary>
    /// The running number of the ID, formatted ("d" gives "12").
    /// </summary>
    public static string IdToString(uint uiId, string strFormat)
    {
      return (uiId & 0x00FFFFFF).ToString(strFormat);
    }

    /// <summary>
    /// The group of the ID's kind: "BAC" (BACnet object), "DP" (signal), "PARA" (parameter),
    /// "FB", "ADM", "INFO", "ZP" (schedule), "KAL" (calendar), "KL" (characteristic), "HW", "VISU" or "".
    /// </summary>
    public static string GetKennerGroupFromID(uint uiId)
    {
      IDKenner k = GetKennerFromID(uiId);
      int n = (int)k;
      // the BACnet data-point kinds lie at 186 + BACnet object type (AI_DP, ..., BACnetChannelDp)
      string strName = k.ToString();
      if (n >= (int)IDKenner.AI_DP && n <= (int)IDKenner.BACnetChannelDp && (strName.EndsWith("_DP") || strName.EndsWith("Dp")))
        return "BAC";
      switch (k)
      {
        case IDKenner.PinEA:
        case IDKenner.PinAA:
        case IDKenner.Datenpunkt:
        case IDKenner.DatenpunktMultiState:
        case IDKenner.DatenpunktMem:
        case IDKenner.ImageInfo:
        case IDKenner.ImageInfoCyc:
        case IDKenner.BitFieldInfo:
        case IDKenner.RefBinaryT:
          return "DP";
        case IDKenner.ParameterAnalog:
        case IDKenner.ParameterBinaer:
        case IDKenner.ParameterAnaList:
        case IDKenner.ParameterBinList:
        case IDKenner.ParameterDigital:
        case IDKenner.ParameterDigiList:
        case IDKenner.ParameterMultiState:
        case IDKenner.ParameterMultiStateList:
        case IDKenner.HistorieAnalog:
        case IDKenner.HistorieBinaer:
        case IDKenner.Page:
          return "PARA";
        case IDKenner.FUNKTIONSBAUSTEIN: return "FB";
        case IDKenner.Admin_Objekt: return "ADM";
        case IDKenner.INFO_OBJEKTE: return "INFO";
        case IDKenner.Schedule: return "ZP";
        case IDKenner.Calendar: return "KAL";
        case IDKenner.Kennlinie: return "KL";
        case IDKenner.DEVICE:
        case IDKenner.EA:
        case IDKenner.MODTYP:
          return "HW";
        case IDKenner.VISU_OBJEKT_GRAFIK: return "VISU";
      }
      return "";
    }

    /// <summary>True when the ID is one of a BACnet object of the plant (group "BAC").</summary>
    public static bool IsBACnetID(uint uiId)
    {
      return GetKennerGroupFromID(uiId) == "BAC";
    }

    public string KennerGroupFromID(uint uiId)
    {
      return GetKennerGroupFromID(uiId);
    }

    /// <summary>
    /// BACnet data points of the plant (group "BAC") are static BACnet entries, IDs in the BACnet
    /// dynamic range (no kind) dynamic ones; all others are the program's own.
    /// </summary>
    public TypSymTabID GetSymTabTyp(uint uiId)
    {
      if (uiId >= BACNET_DYN_MIN && uiId <= BACNET_DYN_MAX) return TypSymTabID.BACnet_MBS_Dynamic;
      return GetKennerGroupFromID(uiId) == "BAC" ? TypSymTabID.BACnet_MBS_Static : TypSymTabID.GrafPro;
    }

    /// <summary>
    /// The image file (IMG folder) shown for an object of the ID's kind, e.g. "16_Datenpunkt.bmp".
    /// </summary>
    public static string GetImageStringFromID(uint uiId)
    {
      return "16_" + GetKennerFromID(uiId).ToString() + ".bmp";
    }
    #endregion
  }
}
