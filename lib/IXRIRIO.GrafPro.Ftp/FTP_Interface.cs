using System;
using System.Collections.Generic;
using System.IO;

namespace IXRIRIO.GrafPro.Ftp
{
  /// <summary>
  /// An FTP session with a controller: host, user and password are set, login opens the session,
  /// the calls work in the current remote folder. Failures are kept in Errors (and, for the plain
  /// client, in OperationResult/Replay of the last reply) instead of being thrown.
  /// </summary>
  public interface FTP_Interface
  {
    /// <summary>Timeout of a connection or a reply in ms.</summary>
    int Timeout { get; set; }

    void setRemoteHost(string strIpAdress);
    string getRemoteHost { get; }
    void setRemoteUser(string strUser);
    string getRemoteUser { get; }
    void setRemotePass(string strPassword);
    string getRemotePass { get; }

    /// <summary>Binary (TYPE I) or text (TYPE A) transfers.</summary>
    void setBinaryMode(bool bMode);
    void setDebug(bool bDebugMode);

    bool Connected { get; }
    /// <summary>True when the last command succeeded.</summary>
    bool OperationResult { get; }
    /// <summary>The last reply of the server.</summary>
    string Replay { get; }
    /// <summary>The folder of the controller the files of this access go to.</summary>
    string DefaultPath { get; set; }
    List<string> Errors { get; }

    void login();
    void logoff();
    void close();
    bool chdir(string strPath);
    bool chmod(string strAccess, string strFilename);

    /// <summary>The names of the files in the folder that match the mask (* and ?).</summary>
    string[] getFileList(string strMask, string strPath, bool bClearCache = false);
    bool existFile(string strName, string strPath);

    /// <summary>Copies the remote file to the file of the PC.</summary>
    void download(string strName, string strFileNamePC);
    /// <summary>Appends the remote file to the stream (a new stream when null).</summary>
    void download(string strName, ref MemoryStream msOut, bool resume);

    /// <summary>Copies the file of the PC into the current remote folder.</summary>
    void upload(string strFileNamePC);
    bool upload_file(string strFileNamePC);
    /// <summary>Writes the stream as the remote file (current folder).</summary>
    bool upload(string strName, MemoryStream msFile);

    /// <summary>The time the remote file was last changed (unchanged on failure).</summary>
    bool fileDate(ref DateTime dtFile, string strName);
    void renameRemoteFile(string strOldName, string strNewName);
    void deleteRemoteFile(string strName);
  }

  /// <summary>
  /// An FTP session that is encrypted (FTPS, AUTH TLS).
  /// </summary>
  public interface FTPS_Interface : FTP_Interface
  {
  }
}
