using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;
using SA_GProManageDpLib;
using SaPluginInterface;

namespace GrafPro2
{
  /// <summary>
  /// A list page of the shared view (bottom of a panel): the objects of one kind of the plant in
  /// work, read again each time the page is shown; a double click shows the object in its plan.
  /// </summary>
  public abstract class FrmSharedList : Form, ISharedFormViewPage
  {
    private string m_strTitleKey;
    private string m_strImage;
    protected ISaPluginHost m_host;
    private ListView m_listView = new ListView();

    protected FrmSharedList(ISaPluginHost host, string strTitleKey, string strImage)
    {
      m_host = host;
      m_strTitleKey = strTitleKey;
      m_strImage = strImage;
      TopLevel = false;
      FormBorderStyle = FormBorderStyle.None;
      Dock = DockStyle.Fill;
      m_listView.Dock = DockStyle.Fill;
      m_listView.View = View.Details;
      m_listView.FullRowSelect = true;
      m_listView.MultiSelect = false;
      m_listView.Columns.Add(LangUtils.Translate("GrafPro.Name"), 200);
      m_listView.Columns.Add(LangUtils.Translate("GrafPro.Kommentar"), 300);
      m_listView.Columns.Add("ID", 90);
      m_listView.DoubleClick += delegate { NavigateToSelected(); };
      Controls.Add(m_listView);
      VisibleChanged += delegate { if (Visible) FillList(); };
    }

    public string Title { get { return LangUtils.Manager[m_strTitleKey]; } }

    public Image Image { get { return ImageLib.GetInstanceImage(m_strImage); } }

    public Form Form { get { return this; } }

    /// <summary>The objects of the page's kind in the plant.</summary>
    protected abstract ItemDpSelectorList ReadList(Anlage anlage);

    /// <summary>Reads the list again from the plant in work (empty without one).</summary>
    public void FillList()
    {
      m_listView.BeginUpdate();
      m_listView.Items.Clear();
      Anlage anlage = Daten.CurrentProjekt;
      if (anlage != null)
      {
        foreach (ItemDpSelector item in ReadList(anlage))
        {
          ListViewItem lvi = new ListViewItem(new string[] { item.Name, item.Kommentar, GpConvert.ToHex(item.ID) });
          lvi.Tag = item;
          m_listView.Items.Add(lvi);
        }
      }
      m_listView.EndUpdate();
    }

    private void NavigateToSelected()
    {
      if (m_listView.SelectedItems.Count == 0) return;
      IAppFormFunc appForm = Globals.AppForm as IAppFormFunc;
      if (appForm != null)
        appForm.NavigateTo(((ItemDpSelector)m_listView.SelectedItems[0].Tag).ID);
    }
  }

  /// <summary>The time programmes (schedules) of the plant.</summary>
  public class FrmScheduleList : FrmSharedList
  {
    public FrmScheduleList(ISaPluginHost host)
      : base(host, "GrafPro.Zeitprogrammliste", "16_Zeitprogramm.png")
    {
    }

    protected override ItemDpSelectorList ReadList(Anlage anlage)
    {
      return anlage.FbCfg.GetListSelectorAllSchedule();
    }
  }

  /// <summary>The calendars of the plant.</summary>
  public class FrmCalendarList : FrmSharedList
  {
    public FrmCalendarList(ISaPluginHost host)
      : base(host, "GrafPro.Kalenderliste", "16_Kalender.png")
    {
    }

    protected override ItemDpSelectorList ReadList(Anlage anlage)
    {
      return anlage.FbCfg.GetListSelectorAllCalendar();
    }
  }

  /// <summary>The BACnet objects of the plant: its signals and parameters of a BACnet data-point kind.</summary>
  public class FrmBACnetObjectList : FrmSharedList
  {
    public FrmBACnetObjectList(ISaPluginHost host)
      : base(host, "GrafPro.BACnetObjektliste", "16_BACnet.png")
    {
    }

    protected override ItemDpSelectorList ReadList(Anlage anlage)
    {
      ItemDpSelectorList list = new ItemDpSelectorList();
      foreach (ItemDpSelectorList part in new ItemDpSelectorList[] { anlage.FbCfg.GetListSelectorAllSig(null), anlage.FbCfg.GetListSelectorAllPara(null) })
        foreach (ItemDpSelector item in part)
          if ((int)IdMgr.GetKennerFromID(item.ID) >= (int)IDKenner.AI_DP)
            list.Add(item);
      return list;
    }
  }
}
