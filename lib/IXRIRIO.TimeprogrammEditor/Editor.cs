using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IXRIRIO.TimeprogrammEditor
{
  /// <summary>
  /// The texts of the time-program editors in the program's language, from a language file of the
  /// form of the program's (table "Strings": Key, then one column per language); a key without text
  /// shows itself.
  /// </summary>
  public static class Language
  {
    private static readonly Dictionary<string, string> s_tabText = new Dictionary<string, string>();

    public static void SetLanguage(string strLanguage, string strLangFile)
    {
      s_tabText.Clear();
      if (!File.Exists(strLangFile)) return;
      DataSet ds = new DataSet();
      ds.ReadXml(strLangFile);
      DataTable tab = ds.Tables["Strings"];
      if (tab == null || !tab.Columns.Contains("Key") || !tab.Columns.Contains(strLanguage)) return;
      foreach (DataRow row in tab.Rows)
        s_tabText[row["Key"].ToString()] = row[strLanguage].ToString();
    }

    public static string Translate(string strKey)
    {
      string str;
      return s_tabText.TryGetValue(strKey, out str) && str.Length > 0 ? str : strKey;
    }
  }

  /// <summary>An editor of the texts of a time program or calendar: one labelled text box per text.</summary>
  public class CTimeEditorFormBase : Form
  {
    private readonly List<TextBox> m_listBoxes = new List<TextBox>();

    protected CTimeEditorFormBase(params string[] arrLabels)
    {
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      ClientSize = new Size(520, 40 + arrLabels.Length * 28);
      for (int i = 0; i < arrLabels.Length; i++)
      {
        Controls.Add(new Label { Text = Language.Translate(arrLabels[i]), Bounds = new Rectangle(10, 12 + i * 28, 140, 20) });
        TextBox box = new TextBox { Bounds = new Rectangle(155, 10 + i * 28, 355, 20) };
        m_listBoxes.Add(box);
        Controls.Add(box);
      }
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(355, ClientSize.Height - 28, 75, 23) };
      Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(435, ClientSize.Height - 28, 75, 23) };
      Controls.Add(ok);
      Controls.Add(cancel);
      AcceptButton = ok;
      CancelButton = cancel;
    }

    /// <summary>The text of the n-th box.</summary>
    public string this[int n]
    {
      get { return m_listBoxes[n].Text; }
      set { m_listBoxes[n].Text = value ?? ""; }
    }
  }

  /// <summary>The editor of a time program: period of validity, weekly program, exceptions, default value.</summary>
  public class CTimeprogrammEditorForm : CTimeEditorFormBase
  {
    public CTimeprogrammEditorForm()
      : base("EffectivePeriod", "WeeklySchedule", "ExceptionSchedule", "ScheduleDefault")
    {
    }
  }

  /// <summary>The editor of a calendar: its date list.</summary>
  public class CCalendarEditorForm : CTimeEditorFormBase
  {
    public CCalendarEditorForm()
      : base("DateList")
    {
    }
  }

  /// <summary>The dialogs that edit the BACnet time programs and calendars of a plant.</summary>
  public static class Dlg
  {
    /// <summary>Edits the date list of a calendar; true when changed and confirmed.</summary>
    public static bool BACnetEditCAL(uint uiID, string strName, string strDescription, ref string strDateList)
    {
      using (CCalendarEditorForm frm = new CCalendarEditorForm())
      {
        frm.Text = strName + " [0x" + uiID.ToString("X8") + "] " + strDescription;
        frm[0] = strDateList;
        if (frm.ShowDialog() != DialogResult.OK) return false;
        if (new TimePgmComparer().IsDateListOK(frm[0], true).Length > 0) return false;
        bool bChanged = frm[0] != strDateList;
        strDateList = frm[0];
        return bChanged;
      }
    }

    /// <summary>
    /// Edits period, weekly program, exceptions and default of a time program (the calendars it may
    /// name: ID -> name, tabCalendarName); true when changed and confirmed.
    /// </summary>
    public static bool BACnetEditZPGM(uint uiID, string strName, string strDescription, ref string strEffectivePeriod, ref string strWeeklySchedule,
                                      ref string strExceptionSchedule, ref string strScheduleDefault, Hashtable tabCalendarName, Hashtable tabCalendarDateList)
    {
      using (CTimeprogrammEditorForm frm = new CTimeprogrammEditorForm())
      {
        frm.Text = strName + " [0x" + uiID.ToString("X8") + "] " + strDescription;
        frm[0] = strEffectivePeriod;
        frm[1] = strWeeklySchedule;
        frm[2] = strExceptionSchedule;
        frm[3] = strScheduleDefault;
        if (frm.ShowDialog() != DialogResult.OK) return false;
        TimePgmComparer check = new TimePgmComparer();
        if (check.IsEffectivePeriodOK(frm[0], true).Length > 0 || check.IsWeeklyScheduleOK(frm[1], true).Length > 0
            || check.IsExceptionScheduleOK(tabCalendarName, frm[2], true).Length > 0)
          return false;
        bool bChanged = frm[0] != strEffectivePeriod || frm[1] != strWeeklySchedule || frm[2] != strExceptionSchedule || frm[3] != strScheduleDefault;
        strEffectivePeriod = frm[0];
        strWeeklySchedule = frm[1];
        strExceptionSchedule = frm[2];
        strScheduleDefault = frm[3];
        return bChanged;
      }
    }
  }
}
