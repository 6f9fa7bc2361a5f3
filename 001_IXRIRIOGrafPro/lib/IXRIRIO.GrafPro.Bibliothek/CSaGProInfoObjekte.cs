using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// An info object of a plan (table TabInfoObjekte): a comment ("Comment;x;y"), an image or a
  /// formatted text, named "InfoObjekt&lt;n&gt;"; an image lies as &lt;name&gt;.* in the plant's
  /// image folder.
  /// </summary>
  [Serializable]
  public class CSaGPItemInfoObjekt : CSaGPItemTab
  {
    internal CSaGPItemInfoObjekt(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public int ID { get { return GetInt("idObj"); } }

    public string Name
    {
      get { return Get("nameObj"); }
      set { Set("nameObj", value); }
    }

    public int IdPM { get { return GetInt("idPM"); } }

    public string BauPlan
    {
      get { return Get("obauPlan"); }
      set { Set("obauPlan", value); }
    }

    /// <summary>The text of the object.</summary>
    public string Comment
    {
      get { return Get("Text"); }
      set { Set("Text", value); }
    }

    public bool IsComment { get { return BauPlan.StartsWith("Comment"); } }
  }

  /// <summary>
  /// The info objects of the plant.
  /// </summary>
  [Serializable]
  public partial class CSaGProInfoObjekte : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = DATABASE.INFO_OBJEKTE.FLD_LISTE;

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    public OnGetNextFreeID doGetNextFreeID;

    private string m_strImagePfad;

    public CSaGProInfoObjekte(string strImagePfad, TurboDataSetGP ds)
      : base(ds)
    {
      m_strImagePfad = strImagePfad ?? "";
    }

    public override string TabName { get { return "TabInfoObjekte"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    public CSaGPItemInfoObjekt this[int iId]
    {
      get
      {
        Dictionary<string, string> werte = ReadRow((uint)iId);
        return werte == null ? null : new CSaGPItemInfoObjekt(this, werte);
      }
    }

    public List<CSaGPItemInfoObjekt> GetAll()
    {
      List<CSaGPItemInfoObjekt> list = new List<CSaGPItemInfoObjekt>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new CSaGPItemInfoObjekt(this, werte));
      return list;
    }

    public CSaGPItemInfoObjekt[] GetAllInfoObjekteInPlan(int iIdPlan)
    {
      return GetAll().FindAll(i => i.IdPM == iIdPlan).ToArray();
    }

    public List<CSaGPItemInfoObjekt> GetListAllComment()
    {
      return GetAll().FindAll(i => i.IsComment);
    }

    private CSaGPItemInfoObjekt NewItem(int iIdPlan, Dictionary<string, string> werte)
    {
      uint uiId = doGetNextFreeID(IDKenner.INFO_OBJEKTE);
      werte["idObj"] = GpConvert.ToHex(uiId);
      werte["idPM"] = GpConvert.ToHex(iIdPlan);
      werte["nameObj"] = "InfoObjekt" + DbUtils.IdMgr.IdToString(uiId, "d");
      WriteRow(werte);
      return this[(int)uiId];
    }

    /// <summary>
    /// A copy of the info object in the plan (new ID and name); its image files are copied from
    /// the folder given into the plant's image folder.
    /// </summary>
    public CSaGPItemInfoObjekt CreateNewItemInPlan(int iIdPlan, CSaGPItemInfoObjekt src, string strImagePfadSrc)
    {
      if (src == null) throw new ArgumentNullException("src");
      CSaGPItemInfoObjekt item = NewItem(iIdPlan, src.Werte);
      if (!string.IsNullOrEmpty(strImagePfadSrc) && Directory.Exists(strImagePfadSrc))
      {
        foreach (string strFile in Directory.GetFiles(strImagePfadSrc, src.Name + ".*"))
        {
          DriveUtil.CreateDirectoryGP(m_strImagePfad);
          File.Copy(strFile, Path.Combine(m_strImagePfad, item.Name + Path.GetExtension(strFile)), true);
        }
      }
      return item;
    }

    public CSaGPItemInfoObjekt CreateNewItemInPlan(uint uiIdPlan, CSaGPItemInfoObjekt src, string strImagePfadSrc)
    {
      return CreateNewItemInPlan((int)uiIdPlan, src, strImagePfadSrc);
    }

    /// <summary>
    /// A new comment with the message at the position in the plan.
    /// </summary>
    public CSaGPItemInfoObjekt CreateNewWarningCommentItem(uint uiIdPlan, float x, float y, string strMessage)
    {
      Dictionary<string, string> werte = new Dictionary<string, string>();
      werte["obauPlan"] = "Comment;" + x.ToString(CultureInfo.InvariantCulture) + ";" + y.ToString(CultureInfo.InvariantCulture);
      werte["Text"] = strMessage ?? "";
      return NewItem((int)uiIdPlan, werte);
    }

    /// <summary>Deletes the info objects of the plans (keys of the table).</summary>
    public void DeleteAllInPlanTable(Hashtable tabPlan)
    {
      foreach (CSaGPItemInfoObjekt item in GetAll())
        if (InPlanTable(tabPlan, (uint)item.IdPM))
          DeleteRow((uint)item.ID);
    }

    public int SyncBauPlanDataInPlan(int iIdPlan, Hashtable tabGoObjectInPlan)
    {
      return SyncBauPlan("idPM", "obauPlan", iIdPlan, tabGoObjectInPlan);
    }
  }
}
