/*
 * Talks FTP to a controller over one TCP control connection: login connects with a timeout, reads
 * the greeting, sends USER and PASS and reapplies the transfer type. Every command goes through
 * Command and ReadReply, which leave the last reply text in m_strReply, and Check turns its code
 * into OperationResult and an entry in Errors. Each file transfer opens a fresh passive data
 * connection. Host, user and password must be set before login, and Errors only empties at the
 * next login.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace IXRIRIO.GrafPro.Ftp
{
  /// <summary>
  /// The plain (unencrypted) FTP access to a controller: one control connection, passive data
  /// connections, binary or text transfers. A failed command leaves OperationResult false, its
  /// reply in Replay and a message in Errors; nothing is thrown.
  /// </summary>
  public class FtpClient : FTP_Interface
  {
    private TcpClient m_ctrl = null;
    private StreamReader m_reader = null;
    private Stream m_stream = null;
    /// <summary>
    /// Set only after USER and PASS succeed; Connected needs it as well as an open socket.
    /// </summary>
    private bool m_bLoggedIn = false;
    private string m_strHost = "";
    private string m_strUser = "";
    private string m_strPassword = "";
    /// <summary>
    /// Remembered even while offline so that login can send the matching TYPE.
    /// </summary>
    private bool m_bBinary = true;
    private bool m_bDebug = false;
    private bool m_bResult = true;
    private string m_strReply = "";
    /// <summary>
    /// Collects every failure since the last login; only login clears it.
    /// </summary>
    private List<string> m_listErrors = new List<string>();

    /// <summary>The port of the FTP server (21 by default).</summary>
    public int Port = 21;

    public FtpClient()
    {
      // Milliseconds, used for the connect wait and for the send and receive timeouts of both
      // connections.
      Timeout = 5000;
      DefaultPath = "";
    }

    public FtpClient(int iPort)
      : this()
    {
      if (iPort > 0) Port = iPort;
    }

    public int Timeout { get; set; }

    public void setRemoteHost(string strIpAdress) { m_strHost = strIpAdress ?? ""; }
    public string getRemoteHost { get { return m_strHost; } }
    public void setRemoteUser(string strUser) { m_strUser = strUser ?? ""; }
    public string getRemoteUser { get { return m_strUser; } }
    public void setRemotePass(string strPassword) { m_strPassword = strPassword ?? ""; }
    public string getRemotePass { get { return m_strPassword; } }

    public void setBinaryMode(bool bMode)
    {
      m_bBinary = bMode;
      if (Connected)
        Check(Command(bMode ? "TYPE I" : "TYPE A"), 2, "TYPE");
    }

    public void setDebug(bool bDebugMode) { m_bDebug = bDebugMode; }

    public bool Connected { get { return m_ctrl != null && m_ctrl.Connected && m_bLoggedIn; } }
    public bool OperationResult { get { return m_bResult; } }
    public string Replay { get { return m_strReply; } }
    public string DefaultPath { get; set; }
    public List<string> Errors { get { return m_listErrors; } }

    #region control connection
    private void Trace(string strText)
    {
      if (m_bDebug)
        IXRIRIO.E33_Utils.Trace.GProTraceFtp.Debug.Send(strText);
    }

    /// <summary>
    /// Reads one reply (all lines of a multi-line reply); returns its code (0 when the
    /// connection broke).
    /// </summary>
    private int ReadReply()
    {
      StringBuilder sb = new StringBuilder();
      string strLine = m_reader.ReadLine();
      if (strLine == null) { m_strReply = ""; return 0; }
      sb.Append(strLine);
      // A fourth character '-' opens a multi-line reply that ends at the line starting with the
      // same code and a space: "230-Welcome", "more", "230 Ready" join into one text with code
      // 230. If the stream ends first, the lines read so far are kept.
      if (strLine.Length > 3 && strLine[3] == '-')
      {
        string strEnd = strLine.Substring(0, 3) + " ";
        while ((strLine = m_reader.ReadLine()) != null)
        {
          sb.Append("\n").Append(strLine);
          if (strLine.StartsWith(strEnd)) break;
        }
      }
      m_strReply = sb.ToString();
      Trace("< " + m_strReply);
      int iCode;
      // A reply whose first three characters are not digits yields 0, which Check always counts as
      // a failure.
      return int.TryParse(m_strReply.Length >= 3 ? m_strReply.Substring(0, 3) : "", out iCode) ? iCode : 0;
    }

    private int Command(string strCommand)
    {
      try
      {
        Trace("> " + (strCommand.StartsWith("PASS ") ? "PASS ***" : strCommand));
        byte[] data = Encoding.UTF8.GetBytes(strCommand + "\r\n");
        m_stream.Write(data, 0, data.Length);
        return ReadReply();
      }
      catch (Exception e)
      {
        // Any write or read error, timeouts included, and a call without an open stream leave the
        // exception message as reply and return 0.
        m_strReply = e.Message;
        return 0;
      }
    }

    /// <summary>
    /// True when the reply code is of the class (1, 2, 3); otherwise the failure is noted.
    /// </summary>
    private bool Check(int iCode, int iClass, string strWhat)
    {
      // The hundreds digit is the class: 226 and 250 give 2, 150 gives 1, 350 gives 3 and 0 gives
      // 0, so Check(0, ...) records the current reply as a failure.
      m_bResult = iCode / 100 == iClass;
      if (!m_bResult)
        m_listErrors.Add("FTP - " + strWhat + ": " + m_strReply);
      return m_bResult;
    }

    private void Disconnect()
    {
      m_bLoggedIn = false;
      if (m_ctrl != null)
        m_ctrl.Close();
      m_ctrl = null;
      m_stream = null;
      m_reader = null;
    }
    #endregion

    #region session
    public void login()
    {
      m_listErrors.Clear();
      Disconnect();
      try
      {
        m_ctrl = new TcpClient();
        // BeginConnect with a bounded wait limits the connect time, which a plain Connect call
        // cannot; on timeout the thrown exception lands in the catch below.
        IAsyncResult ar = m_ctrl.BeginConnect(m_strHost, Port, null, null);
        if (!ar.AsyncWaitHandle.WaitOne(Timeout))
          throw new IOException("no connection to " + m_strHost + ":" + Port);
        m_ctrl.EndConnect(ar);
        m_ctrl.ReceiveTimeout = Timeout;
        m_ctrl.SendTimeout = Timeout;
        m_stream = m_ctrl.GetStream();
        m_reader = new StreamReader(m_stream, Encoding.UTF8);
        if (!Check(ReadReply(), 2, "login")) { Disconnect(); return; }
        int iCode = Command("USER " + m_strUser);
        // 331 asks for a password; a server that logs in on USER alone answers 230 and PASS is
        // skipped.
        if (iCode == 331)
          iCode = Command("PASS " + m_strPassword);
        if (!Check(iCode, 2, "login")) { Disconnect(); return; }
        // Must be set before setBinaryMode, which sends TYPE only while Connected; a failed TYPE
        // leaves the session logged in but OperationResult false.
        m_bLoggedIn = true;
        setBinaryMode(m_bBinary);
      }
      catch (Exception e)
      {
        m_bResult = false;
        m_strReply = e.Message;
        m_listErrors.Add("FTP - login: " + e.Message);
        Disconnect();
      }
    }

    public void logoff()
    {
      if (Connected)
        Command("QUIT");
      Disconnect();
    }

    public void close()
    {
      logoff();
    }
    #endregion

    #region data connection
    /// <summary>
    /// Runs a transfer command over a passive data connection: reads the data (upload == null) or
    /// writes the upload; true when the server confirms the transfer.
    /// </summary>
    private bool Transfer(string strCommand, byte[] upload, Stream download, string strWhat)
    {
      if (!Connected) { m_bResult = false; m_listErrors.Add("FTP - " + strWhat + ": not connected"); return false; }
      if (!Check(Command("PASV"), 2, strWhat)) return false;
      // The PASV reply carries six numbers; the first four are ignored and the data connection
      // goes to the control host. For (h1,h2,h3,h4,195,80) the port is 195 * 256 + 80 = 50000.
      Match m = Regex.Match(m_strReply, @"(\d+),(\d+),(\d+),(\d+),(\d+),(\d+)");
      if (!m.Success) return Check(0, 2, strWhat);
      int iPort = int.Parse(m.Groups[5].Value) * 256 + int.Parse(m.Groups[6].Value);
      try
      {
        using (TcpClient data = new TcpClient())
        {
          data.ReceiveTimeout = Timeout;
          data.SendTimeout = Timeout;
          // The data connection is opened before the command is sent, and the command must answer
          // with class 1 (such as 150) before any data flows.
          data.Connect(m_strHost, iPort);
          if (!Check(Command(strCommand), 1, strWhat)) return false;
          using (NetworkStream ns = data.GetStream())
          {
            // A download reads until the server closes the data connection; an upload ends when
            // the using block closes it, which tells the server the file is complete.
            if (upload != null)
              ns.Write(upload, 0, upload.Length);
            else
              ns.CopyTo(download);
          }
        }
        // The final reply (such as 226) is read only after the data connection is closed, because
        // for an upload the server sends it only then.
        return Check(ReadReply(), 2, strWhat);
      }
      catch (Exception e)
      {
        m_bResult = false;
        m_listErrors.Add("FTP - " + strWhat + ": " + e.Message);
        return false;
      }
    }
    #endregion

    #region folders and files
    public bool chdir(string strPath)
    {
      if (!Connected) { m_bResult = false; return false; }
      return Check(Command("CWD " + strPath), 2, "chdir <" + strPath + ">");
    }

    public bool chmod(string strAccess, string strFilename)
    {
      if (!Connected) { m_bResult = false; return false; }
      return Check(Command("SITE CHMOD " + strAccess + " " + strFilename), 2, "chmod <" + strFilename + ">");
    }

    /// <summary>
    /// The files (no folders) of the folder whose names match the mask (null = all).
    /// </summary>
    public string[] getFileList(string strMask, string strPath, bool bClearCache = false)
    {
      List<string> list = new List<string>();
      MemoryStream ms = new MemoryStream();
      bool bType = m_bBinary;
      if (Transfer("LIST " + strPath, null, ms, "getFileList <" + strPath + ">"))
      {
        foreach (string strLine in Encoding.UTF8.GetString(ms.ToArray()).Split('\n'))
        {
          // Unix-style LIST lines have nine fields with the name last; splitting into at most nine
          // parts keeps spaces inside the name in parts[8].
          string[] parts = strLine.TrimEnd('\r').Split(new char[] { ' ' }, 9, StringSplitOptions.RemoveEmptyEntries);
          // Lines with fewer fields, such as a total line, and folders marked by a leading 'd' are
          // skipped.
          if (parts.Length < 9 || parts[0].StartsWith("d")) continue;
          if (strMask == null || FtpMask.Match(strMask, parts[8]))
            list.Add(parts[8]);
        }
      }
      return list.ToArray();
    }

    public bool existFile(string strName, string strPath)
    {
      // The name is used as a mask, so it matches case-insensitively and any * or ? in it acts as
      // a wildcard.
      return getFileList(strName, strPath).Length > 0;
    }

    public void download(string strName, string strFileNamePC)
    {
      MemoryStream ms = new MemoryStream();
      // The local file is written only after a successful transfer.
      if (Transfer("RETR " + strName, null, ms, "download <" + strName + ">"))
        File.WriteAllBytes(strFileNamePC, ms.ToArray());
    }

    public void download(string strName, ref MemoryStream msOut, bool resume)
    {
      if (msOut == null)
        msOut = new MemoryStream();
      // An existing stream is written from its current position, and a failed transfer may leave
      // partial data in it.
      Transfer("RETR " + strName, null, msOut, "download <" + strName + ">");
    }

    public void upload(string strFileNamePC)
    {
      byte[] data;
      try
      {
        data = File.ReadAllBytes(strFileNamePC);
      }
      catch (Exception e)
      {
        m_bResult = false;
        m_listErrors.Add("FTP - upload <" + strFileNamePC + ">: " + e.Message);
        return;
      }
      // Only the file name is sent, so the file lands in the current remote folder.
      Transfer("STOR " + Path.GetFileName(strFileNamePC), data, null, "upload <" + strFileNamePC + ">");
    }

    public bool upload_file(string strFileNamePC)
    {
      upload(strFileNamePC);
      return m_bResult;
    }

    public bool upload(string strName, MemoryStream msFile)
    {
      if (msFile == null) { m_bResult = false; m_listErrors.Add("FTP - upload <" + strName + ">: invalid Stream"); return false; }
      return Transfer("STOR " + Path.GetFileName(strName), msFile.ToArray(), null, "upload <" + strName + ">");
    }

    /// <summary>
    /// The time of the file (MDTM, UTC).
    /// </summary>
    public bool fileDate(ref DateTime dtFile, string strName)
    {
      if (!Connected) { m_bResult = false; return false; }
      if (!Check(Command("MDTM " + strName), 2, "fileDate <" + strName + ">")) return false;
      DateTime dt;
      // An MDTM reply is "213 " followed by yyyyMMddHHmmss and possibly fractional seconds;
      // skipping four characters and cutting to 14 keeps the whole-second part, and dtFile keeps
      // its old value on every failure.
      string strTime = m_strReply.Length > 4 ? m_strReply.Substring(4).Trim() : "";
      if (strTime.Length > 14) strTime = strTime.Substring(0, 14);
      if (!DateTime.TryParseExact(strTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture,
            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dt))
        return Check(0, 2, "fileDate <" + strName + ">");
      dtFile = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
      return true;
    }

    public void renameRemoteFile(string strOldName, string strNewName)
    {
      if (!Connected) { m_bResult = false; return; }
      // RNTO is sent only after RNFR gets an intermediate 3xx reply such as 350.
      if (Check(Command("RNFR " + strOldName), 3, "renameRemoteFile <" + strOldName + ">"))
        Check(Command("RNTO " + strNewName), 2, "renameRemoteFile <" + strNewName + ">");
    }

    public void deleteRemoteFile(string strName)
    {
      if (!Connected) { m_bResult = false; return; }
      Check(Command("DELE " + strName), 2, "deleteRemoteFile <" + strName + ">");
    }
    #endregion
  }

  /// <summary>
  /// File name masks with * (any characters) and ? (one character), case ignored.
  /// </summary>
  internal static class FtpMask
  {
    public static bool Match(string strMask, string strName)
    {
      // Escaping turns * and ? into \* and \?, which are then turned back into wildcards: "*.txt"
      // becomes ^.*\.txt$, anchored so the whole name has to match.
      string pattern = "^" + Regex.Escape(strMask).Replace("\\*", ".*").Replace("\\?", ".") + "$";
      return Regex.IsMatch(strName, pattern, RegexOptions.IgnoreCase);
    }
  }
}
