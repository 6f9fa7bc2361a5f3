using System.Diagnostics;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.E33_Utils.EventLog
{
  /// <summary>
  /// Shows an error (an exception or a text) in the program's error report. The main window
  /// (<see cref="Globals.AppForm"/>) shows it; without a main window it goes to the event log only.
  /// </summary>
  public class SaErrorMessageBox
  {
    /// <summary>
    /// The window that shows the error report.
    /// </summary>
    public interface IFrmGpErrorText
    {
      System.Windows.Forms.DialogResult ShowGpErrorText(object obj);
    }

    public static System.Windows.Forms.DialogResult DisplayError(object obj)
    {
      SaEventLog.Do.WriteLog(null, EventLogEntryType.Error, obj == null ? "" : obj.ToString());
      IFrmGpErrorText frm = Globals.AppForm as IFrmGpErrorText;
      if (frm != null)
        return frm.ShowGpErrorText(obj);
      return System.Windows.Forms.DialogResult.None;
    }
  }
}
