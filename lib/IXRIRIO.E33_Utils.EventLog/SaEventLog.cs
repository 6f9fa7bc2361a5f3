using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace IXRIRIO.E33_Utils.EventLog
{
  /// <summary>
  /// Told of every entry written to the program's event log.
  /// </summary>
  public interface IEventLogNotiy
  {
    /// <summary>An error entry was written (the main window counts them and beeps).</summary>
    void IncrementTraceEventError();
  }

  /// <summary>
  /// The program's event log: entries go to a text file in the user's application data folder.
  /// </summary>
  public class SaEventLog
  {
    private static SaEventLog m_Do = new SaEventLog();
    private static IEventLogNotiy m_Notiy;
    private string m_strSource = "GrafPro";
    private string m_strFile;

    public static SaEventLog Do { get { return m_Do; } }

    /// <summary>
    /// Names the log; bInstall only creates the log folder (the program's "-install" run).
    /// </summary>
    public static void Init(bool bInstall, string strSource, string strCompany)
    {
      m_Do.m_strSource = strSource;
      string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), strCompany), strSource);
      m_Do.m_strFile = Path.Combine(dir, "EventLog.txt");
      if (bInstall)
        Directory.CreateDirectory(dir);
    }

    public static void SetEventLogNotiy(IEventLogNotiy notiy)
    {
      m_Notiy = notiy;
    }

    public string LogFile { get { return m_strFile; } }

    public void WriteLog(MethodBase method, EventLogEntryType typ, string strMsg)
    {
      string strLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + typ + "\t"
        + (method != null ? method.DeclaringType + "." + method.Name : m_strSource) + "\t" + strMsg;
      System.Diagnostics.Trace.WriteLine(strLine);
      try
      {
        if (m_strFile != null)
        {
          Directory.CreateDirectory(Path.GetDirectoryName(m_strFile));
          File.AppendAllText(m_strFile, strLine + Environment.NewLine);
        }
      }
      catch (IOException) { }
      catch (UnauthorizedAccessException) { }
      IEventLogNotiy notiy = m_Notiy;
      if (typ == EventLogEntryType.Error && notiy != null)
        notiy.IncrementTraceEventError();
    }

    public void WriteToErrLog(MethodBase method, System.Exception e)
    {
      WriteLog(method, EventLogEntryType.Error, e == null ? "" : e.ToString());
    }
  }
}
