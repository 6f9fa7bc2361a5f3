/*
 * Wraps a Chilkat Ftp2 client for FTP with explicit TLS behind the FTPS_Interface and
 * FTP_Interface contracts. Callers set host, user and password, call login, and then work relative
 * to the remote current directory. Most operations record failures in Errors instead of throwing.
 * They rethrow only when m_bDoThrow is set, and nothing shown sets it. Directory listings are
 * cached per path string. The chosen binary or ASCII mode is stored and applied again before file
 * transfers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Authentication;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.Trace;
using IXRIRIO.GrafPro.Ftp;
using Chilkat;

namespace GProHwUtils.UploadViaFtp
{
    internal class FtpSecureV3 : FTPS_Interface, FTP_Interface
    {
        public enum OperateType { None, Passive }
        public enum OperateMode { None, Expizit, Implizit }

        /// <summary>
        /// Sets the transfer type on the live client and returns true when the client accepts it. A
        /// refusal is recorded in Errors and returns false. With no client it does nothing and
        /// returns false.
        /// </summary>
        protected bool DoBinaryMode(bool bMode)
        {
            bool bReturn = false;
            if (m_ftpClient != null)
            {
                try
                {
                    bool bSet = true;

                    if (bMode)
                        bSet = this.m_ftpClient.SetTypeBinary();
                    else
                        bSet = this.m_ftpClient.SetTypeAscii();
                    if (!bSet)
                        throw new Exception("FTP-Secure V3 - setBinaryMode: " + m_ftpClient.LastErrorText);

                    bReturn = true;
                }
                catch (Exception ex)
                {
                    m_listErrors.Add(ex.Message);
                    if (m_bDoThrow)
                        throw ex;
                }
            }
            return bReturn;
        }

        protected string m_LastError = "";
        protected Chilkat.Ftp2 m_ftpClient = null;
        /// <summary>
        /// Milliseconds. Copied into IdleTimeoutMs at construction and again in login, so changing
        /// Timeout takes effect at the next login.
        /// </summary>
        protected int m_iTimeout = 5000;
        protected String m_strIPAdress = "";
        protected String m_strUser = "";
        protected String m_strPassword = "";
        protected bool m_bMode = false;
        protected bool m_bDebugMode = false;
        protected string m_defaultPath = "";
        protected List<string> m_listErrors = new List<string>();
        /// <summary>
        /// When true, recorded errors are also rethrown to the caller.
        /// </summary>
        protected bool m_bDoThrow = false;

        /// <summary>
        /// Keyed by the path exactly as passed to getFileList, so "/a" and "/a/" are cached
        /// separately. Entries are removed only by getFileList with bClearCache.
        /// </summary>
        protected Dictionary<string, List<FtpListItem>> m_tabCacheFileList = new Dictionary<string, List<FtpListItem>>();

        /// <summary>
        /// Splits a raw reply into its three-character code and the trimmed remainder. For example,
        /// "250 OK" gives Code "250" and InfoMessages "OK".
        /// </summary>
        public class FtpReply
        {
            protected string m_strReply;
            private string m_respCode;
            private string m_respMessage;
            private string m_infoMessages;
            public FtpReply(string strReply)
            {
                m_strReply = strReply;
                if (string.IsNullOrEmpty(m_strReply) == false)
                {
                    // Remove leading/trailing whitespace
                    m_strReply = m_strReply.Trim();
                    // Isolate the response code
                    Code = m_strReply.Substring(0, 3).Trim();
                    // Remove the response code
                    string strMessages = "";
                    if (m_strReply.Length >= 4)
                        strMessages = m_strReply.Substring(3).Trim();
                    InfoMessages = strMessages;
                }
            }

            public string ErrorText
            {
                get
                {
                    return "";
                }
            }

            /// <summary>
            /// Casts the code's first digit to FtpResponseType; for example, "550" gives
            /// PermanentNegativeCompletion. An empty or non-numeric code gives None.
            /// </summary>
            public FtpResponseType Type
            {
                get
                {
                    int iOut;
                    if ((Code == null) || (Code.Length <= 0))
                        return FtpResponseType.None;
                    if (Int32.TryParse((Code[0]).ToString(), out iOut))
                    {
                        return (FtpResponseType)iOut;
                    }
                    else
                        return FtpResponseType.None;
                }
            }

            public string Code { get => m_respCode; set => m_respCode = value; }
            public string Message { get => m_respMessage; set => m_respMessage = value; }
            public string InfoMessages { get => m_infoMessages; set => m_infoMessages = value; }

            /// <summary>
            /// True only when the first digit is 1, 2 or 3, which are the preliminary, completion
            /// and intermediate positive classes.
            /// </summary>
            public bool Success
            {
                get
                {
                    if ((Code != null) && (Code.Length > 0))
                    {
                        int i;
                        if (Int32.TryParse((Code[0]).ToString(), out i))
                        {
                            if ((i >= 1) && (i <= 3))
                                return true;
                        }
                    }
                    return false;
                }
            }

            /// <summary>
            /// Empty on success. Otherwise each line of InfoMessages, with any leading "NNN-"
            /// removed, is followed by "; ", and Message is appended. For example, reply "550
            /// Denied" gives "Denied; ".
            /// </summary>
            public string ErrorMessage
            {
                get
                {
                    string strOut = "";
                    if (Success)
                        return strOut;
                    else
                    {
                        if ((InfoMessages != null) && (InfoMessages.Length > 0))
                        {
                            string[] tokens = InfoMessages.Split(new char[] { '\n' });
                            foreach (string tok in tokens)
                            {
                                string strReplay = System.Text.RegularExpressions.Regex.Replace(tok, "^[0-9]{3}-", "");
                                strOut += strReplay.Trim() + "; ";
                            }
                        }
                        strOut += Message;
                        return strOut;
                    }
                }
            }
        }

        /// <summary>
        /// The numbers match the first digit of an FTP reply code, which Type casts directly.
        /// </summary>
        public enum FtpResponseType
        {
            None = 0,
            PositivePreliminary = 1,
            PositiveCompletion = 2,
            PositiveIntermediate = 3,
            TransientNegativeCompletion = 4,
            PermanentNegativeCompletion = 5
        };

        public class FtpListItem
        {
            public string Name { get; set; }
            public int Size { get; set; }
            public DateTime ModTime { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Configures explicit TLS: AuthTls upgrades a plain connection rather than using implicit
        /// SSL. The data channel is set to private, listings are read as UTF-8, and the default
        /// protocol is used.
        /// </summary>
        public FtpSecureV3()
        {
            GProTraceFtp.Debug.Send("FtpSecureV3 initialize\r\n");
            Chilkat.Global glob = new Chilkat.Global();
            bool success = glob.UnlockBundle("YOUR_CHILKAT_UNLOCK_CODE");            
            // The trace reports a purchased unlock when UnlockStatus is 2 and a trial unlock
            // otherwise; construction goes on either way.
            if (glob.UnlockStatus == 2)
                GProTraceFtp.Debug.Send("FtpSecureV3 initialize (Chilkat: purchased unlock code)\r\n");
            else
                GProTraceFtp.Debug.Send("FtpSecureV3 initialize (Chilkat: !! TRIAL unlock code !!)\r\n");

            m_ftpClient = new Chilkat.Ftp2();
            m_ftpClient.AuthTls = true;
            m_ftpClient.Ssl = false;
            m_ftpClient.DataProtection = "private";
            m_ftpClient.DirListingCharset = "UTF-8";
            m_ftpClient.SslProtocol = "default";
            m_ftpClient.IdleTimeoutMs = m_iTimeout;
            m_listErrors.Clear();
        }

        /// <summary>
        /// Same base setup as the default constructor, plus passive mode and a fixed protocol.
        /// </summary>
        public FtpSecureV3(OperateType opType, OperateMode opMode, SslProtocols protocols, bool bEncryption)
        {
            Chilkat.Global glob = new Chilkat.Global();
            bool success = glob.UnlockBundle("YOUR_CHILKAT_UNLOCK_CODE");
            if (glob.UnlockStatus == 2)
                GProTraceFtp.Debug.Send("FtpSecureV3 initialize (Chilkat: purchased unlock code)\r\n");
            else
                GProTraceFtp.Debug.Send("FtpSecureV3 initialize (Chilkat: !! TRIAL unlock code !!)\r\n");

            m_ftpClient = new Chilkat.Ftp2();
            m_ftpClient.AuthTls = true;
            m_ftpClient.Ssl = false;
            m_ftpClient.DataProtection = "private";
            m_ftpClient.DirListingCharset = "UTF-8";
            m_ftpClient.IdleTimeoutMs = m_iTimeout;

            switch (opType)
            {
            case OperateType.Passive:
                this.m_ftpClient.Passive = true;
                break;
            default:
                this.m_ftpClient.Passive = false;
                break;
            }

            switch (opMode)
            {
            default:
                break;
            }

            // Only a single Tls12, Tls11 or Tls value maps to a named protocol. None and combined
            // flags such as Tls12|Tls11 fall to "default".
            switch (protocols)
            {
                case SslProtocols.Tls12:
                    m_ftpClient.SslProtocol = "TLS 1.2";
                    break;
                case SslProtocols.Tls11:
                    m_ftpClient.SslProtocol = "TLS 1.1";
                    break;
                case SslProtocols.Tls:
                    m_ftpClient.SslProtocol = "TLS 1.0";
                    break;
                default:
                    m_ftpClient.SslProtocol = "default";
                    break;
            }

            m_listErrors.Clear();
        }

        public int Timeout
        {
            set { m_iTimeout = value; }
            get { return m_iTimeout; }
        }

        public void setRemoteHost(string strIpAdress)
        {
            m_strIPAdress = strIpAdress;
        }

        public string getRemoteHost
        {
            get { return m_strIPAdress; }
        }

        public void setRemoteUser(string strUser)
        {
            m_strUser = strUser;
        }

        public string getRemoteUser
        {
            get { return m_strUser; }
        }

        public void setRemotePass(string strPassword)
        {
            m_strPassword = strPassword;
        }

        public string getRemotePass
        {
            get { return m_strPassword; }
        }

        /// <summary>
        /// The mode is applied now and again before each download and each file upload; the stream
        /// upload does not apply it.
        /// </summary>
        public void setBinaryMode(bool bMode)
        {
            m_bMode = bMode;
            this.DoBinaryMode(m_bMode);
        }

        public void setDebug(bool bDebugMode)
        {
            m_bDebugMode = bDebugMode;
        }

        public bool Connected
        {
            get { 
                if(m_ftpClient != null)
                    return m_ftpClient.IsConnected; 
                else
                    return false;
            }
        }

        public bool OperationResult
        {
            get 
            {
                return true;
            }
        }

        public string Replay
        {
            get 
            { 
                return "";
            }
        }

        public string DefaultPath
        {
            get { return m_defaultPath; }
            set { m_defaultPath = value; }
        }

        public List<string> Errors
        {
            get { return m_listErrors; }
        }

        /// <summary>
        /// Disconnects before disposing, so an open session is closed first.
        /// </summary>
        public void Dispose()
        {
            if(m_ftpClient != null)
            {
                if (m_ftpClient.IsConnected)
                    m_ftpClient.Disconnect();
                m_ftpClient.Dispose();
            }
        }

        /// <summary>
        /// Copies the stored settings into the client and connects. A failure is only recorded in
        /// Errors and m_LastError, never thrown, so callers must check Connected or Errors. Errors
        /// is cleared first, so it holds only this session's failures.
        /// </summary>
        public void login()
        {
            m_listErrors.Clear();

            try
            {
                m_LastError = "";

                this.m_ftpClient.Hostname = this.m_strIPAdress;
                this.m_ftpClient.Username = this.m_strUser;
                this.m_ftpClient.Password = this.m_strPassword;
                this.m_ftpClient.IdleTimeoutMs = m_iTimeout;

                bool success = this.m_ftpClient.Connect();
                if (!success)
                    throw new Exception("FTP-Secure V3 - login: " + m_ftpClient.LastErrorText);
            }
            catch (Exception ex)
            {
                m_LastError = ex.Message;
                m_listErrors.Add(m_LastError);
            }
        }

        public void logoff()
        {
            if (this.m_ftpClient.IsConnected)
                this.m_ftpClient.Disconnect();
        }

        public void close()
        {
            this.logoff();
        }

        /// <summary>
        /// Returns false on failure; the reason is recorded in Errors.
        /// </summary>
        public bool chdir(string strPath)
        {
            bool bReturn = false;
            try
            {
                bool success = m_ftpClient.ChangeRemoteDir(strPath);
                if (!success)                    
                    throw new Exception("FTP-Secure V3 - chdir: " + m_ftpClient.LastErrorText);
                bReturn = true;
            }
            catch (Exception ex)
            {
                m_listErrors.Add(ex.Message);
                if (m_bDoThrow)
                    throw ex;
            }
            return bReturn;
        }

        /// <summary>
        /// Sends a raw SITE command; for example, chmod("755", "a.txt") sends "SITE CHMOD 755
        /// a.txt". When not connected it returns false without recording an error.
        /// </summary>
        public bool chmod(string strAccess, string strFilename)
        {
            try
            {
                if ((this.m_ftpClient != null) && (m_ftpClient.IsConnected == true))
                {
                    FtpReply reply = new FtpReply(this.m_ftpClient.SendCommand("SITE CHMOD " + strAccess + " " + strFilename));
                    if (!reply.Success)
                        throw new Exception("FTP-Secure V3 - chmod: " + reply.ErrorText);
                    return true;
                }
            }
            catch (Exception ex)
            {
                m_listErrors.Add(ex.Message);
                if (m_bDoThrow)
                    throw ex;
            }
            return false;
        }

        /// <summary>
        /// Fills the cache for strPath by changing into it, reading the XML listing of "*.*",
        /// parsing it, and returning to the starting directory. Then it filters the cached names by
        /// strMask; a null mask returns every name. iRepeat counts from 10 down to 0, so there are
        /// up to 11 attempts. After the last failure the error is recorded and the path stays
        /// uncached, so the result is empty and the next call tries again.
        /// </summary>
        public string[] getFileList(string strMask, string strPath, bool bClearCache = false)
        {
            int iRepeat = 10;
            if (bClearCache)
                m_tabCacheFileList.Clear();

            if (!m_tabCacheFileList.ContainsKey(strPath))
            {
                string strActDir = null;
                while (iRepeat >= 0)
                {
                    try
                    {
                        // Captured only once, so every retry returns to the same original
                        // directory.
                        if (strActDir == null)
                            strActDir = m_ftpClient.GetCurrentRemoteDir();

                        if (chdir(strPath))
                        {
                            string xmlDirListing = "";
                            xmlDirListing = m_ftpClient.GetXmlDirListing("*.*");
                            if (!string.IsNullOrEmpty(xmlDirListing))
                            {
                                List<FtpListItem> fileIteams = DoParseXmlDirListing(xmlDirListing);

                                if (chdir(strActDir))
                                {
                                    if (!m_tabCacheFileList.ContainsKey(strPath))
                                    {
                                        m_tabCacheFileList.Add(strPath, new List<FtpListItem>(fileIteams));
                                        break;
                                    }
                                }
                                else
                                    throw new Exception("FTP-Secure V3 - getFileList: " + m_ftpClient.LastErrorText);
                            }
                            else
                                throw new Exception("FTP-Secure V3 - getFileList: " + m_ftpClient.LastErrorText);
                        }
                        else
                            throw new Exception("FTP-Secure V3 - getFileList: " + m_ftpClient.LastErrorText);
                    }
                    catch (Exception ex)
                    {
                        // Each failure returns to the original directory first, so a half-finished
                        // attempt never leaves the session in strPath.
                        if (strActDir != null)
                            m_ftpClient.ChangeRemoteDir(strActDir);
                        if (iRepeat <= 0)
                        {
                            m_listErrors.Add(ex.Message);
                            if (m_bDoThrow)
                                throw ex;
                            break;
                        }
                        else
                        {
                            // Waits about 200 ms in two steps and processes UI messages between
                            // them, so the window stays responsive during retries.
                            for (int i = 1; i <= 2; i++)
                            {
                                Thread.Sleep(100);
                                Application.DoEvents();
                            }
                        }
                    }

                    iRepeat--;
                }
            }

            List<string> strOut = new List<string>();
            List<FtpListItem> filelist = m_tabCacheFileList.ContainsKey(strPath) ? m_tabCacheFileList[strPath] : new List<FtpListItem>();
            for (int i = 0; i < filelist.Count; i++)
            {
                if (strMask != null)
                {
                    if (Helper.PatternMatcher.StrictMatchPattern(strMask, filelist[i].Name))
                        strOut.Add(filelist[i].Name);
                }
                else
                    strOut.Add(filelist[i].Name);
            }
            return strOut.ToArray();
        }

        /// <summary>
        /// Uses the name as the listing mask, so a pattern counts as found if any file matches. The
        /// answer comes from the cache and can be stale until the cache is cleared.
        /// </summary>
        public bool existFile(string strName, string strPath)
        {
            try
            {
                string[] arrFileNames = getFileList(strName, strPath);
                if ((arrFileNames != null) && (arrFileNames.Length >= 1))
                    return true;
            }
            catch (Exception ex)
            {
                m_listErrors.Add(ex.Message);
                if (m_bDoThrow)
                    throw ex;
            }
            return false;
        }

        public void download(string strName, string strFileNamePC)
        {
            try
            {
                this.DoBinaryMode(this.m_bMode);

                bool success = m_ftpClient.GetFile(strName, strFileNamePC);
                if (!success)
                    throw new Exception("FTP-Secure V3 - download1: " + m_ftpClient.LastErrorText);
            }
            catch (Exception ex)
            {
                m_listErrors.Add(ex.Message);
                if (m_bDoThrow)
                    throw ex;
            }
        }

        /// <summary>
        /// Strips a leading "./" before requesting the file. A null stream is created and handed
        /// back through ref. The bytes are written at the stream's current position.
        /// </summary>
        public void download(string strName, ref System.IO.MemoryStream msOut, bool resume)
        {
            try
            {
                if (strName.StartsWith("./"))
                    strName = strName.Substring(2);

                if (msOut == null)
                    msOut = new System.IO.MemoryStream();
                
                this.DoBinaryMode(this.m_bMode);
                
                BinData bdData = new BinData();
                bool success = m_ftpClient.GetFileBd(strName, bdData);
                if (!success)
                    throw new Exception("FTP-Secure V3 - download2: " + m_ftpClient.LastErrorText);

                byte[] nBuffer = bdData.GetBinary();
                msOut.Write(nBuffer, 0, nBuffer.Length);
            }
            catch (Exception ex)
            {
                m_listErrors.Add(ex.Message);
                if (m_bDoThrow)
                    throw ex;
            }
        }

        /// <summary>
        /// The remote target is the current directory plus "/" plus the local file name. For
        /// example, current "/data" and local "C:\tmp\a.bin" give "/data/a.bin".
        /// </summary>
        public void upload(string strFileNamePC)
        {
            try
            {
                string strActDir = m_ftpClient.GetCurrentRemoteDir();
                if (strActDir != null)
                {
                    string p = System.IO.Path.GetFileName(strFileNamePC);
                    p = strActDir + "/" + p;

                    this.DoBinaryMode(this.m_bMode);

                    bool success = m_ftpClient.PutFile(strFileNamePC, p);
                    if (!success)
                        throw new Exception("FTP-Secure V3 - upload1 <"+ strFileNamePC + ">: " + m_ftpClient.LastErrorText);
                }
                else
                    throw new Exception("FTP-Secure V3 - upload1 <" + strFileNamePC + ">: " + m_ftpClient.LastErrorText);
            }
            catch (Exception ex)
            {
                m_listErrors.Add(ex.Message);
                if (m_bDoThrow)
                    throw ex;
            }
        }

        /// <summary>
        /// Returns true even when the upload fails; failures show only in Errors.
        /// </summary>
        public bool upload_file(string strFileNamePC)
        {
            upload(strFileNamePC);
            return true;
        }

        /// <summary>
        /// The slash is added only when the directory lacks one, so "/" and "a.bin" give "/a.bin".
        /// ToArray sends the whole stream whatever its position.
        /// </summary>
        public bool upload(string strName, System.IO.MemoryStream msFile)
        {
            try
            {
                if (msFile == null)
                    throw new Exception("FTP-Secure - upload2 <"+ strName + ">: invalid Stream");

                string strActDir = m_ftpClient.GetCurrentRemoteDir();
                if (strActDir != null)
                {
                    string p = System.IO.Path.GetFileName(strName);
                    p = strActDir + (strActDir.EndsWith("/") ? "" : "/") + p;

                    BinData bdData = new BinData();
                    bdData.LoadBinary(msFile.ToArray());

                    bool success = m_ftpClient.PutFileBd(bdData, p);
                    if (!success)
                        throw new Exception("FTP-Secure V3 - upload2 <" + strName + ">: " + m_ftpClient.LastErrorText);

                    return true;
                }
                else
                    throw new Exception("FTP-Secure V3 - upload2 <" + strName + ">: " + m_ftpClient.LastErrorText);
            }
            catch (Exception ex)
            {
                m_listErrors.Add(ex.Message);
                if (m_bDoThrow)
                    throw ex;
            }
            return false;
        }

        /// <summary>
        /// Only the file-name part of strName is used, looked up in the remote current directory.
        /// The time is requested as local time, and dtFile stays unchanged on failure.
        /// </summary>
        public bool fileDate(ref DateTime dtFile, string strName)
        {
            try
            {
                string strActDir = m_ftpClient.GetCurrentRemoteDir();
                if (strActDir != null)
                {
                    string p = System.IO.Path.GetFileName(strName);
                    p = strActDir + (strActDir.EndsWith("/") ? "" : "/") + p;
                    Chilkat.CkDateTime lastModTime = m_ftpClient.GetLastModDtByName(p);
                    if (lastModTime == null)
                         throw new Exception("FTP-Secure V3 - fileDate <" + strName + ">: " + m_ftpClient.LastErrorText);

                    dtFile = lastModTime.GetAsDateTime(true);
                    return true;
                }
                else
                    throw new Exception("FTP-Secure V3 - fileDate <" + strName + ">: " + m_ftpClient.LastErrorText);
            }
            catch (Exception ex)
            {
                m_listErrors.Add(ex.Message);
                if (m_bDoThrow)
                    throw ex;
            }
            return false;
        }
        
        /// <summary>
        /// Both names are reduced to file names in the current directory, so this renames in place
        /// and cannot move a file between directories.
        /// </summary>
        public void renameRemoteFile(string strOldName, string strNewName)
        {
            try
            {
                string strActDir = m_ftpClient.GetCurrentRemoteDir();
                if (strActDir != null)
                {
                    string pOld = System.IO.Path.GetFileName(strOldName);
                    pOld = strActDir + (strActDir.EndsWith("/") ? "" : "/") + pOld;

                    string pNew = System.IO.Path.GetFileName(strNewName);
                    pNew = strActDir + (strActDir.EndsWith("/") ? "" : "/") + pNew;

                    bool success = m_ftpClient.RenameRemoteFile(pOld, pNew);
                    if (!success)
                        throw new Exception("FTP-Secure V3 - renameRemoteFile <" + strOldName + " -> " + strNewName +">: " + m_ftpClient.LastErrorText);
                }
                else
                    throw new Exception("FTP-Secure V3 - renameRemoteFile <" + strOldName + " -> " + strNewName + ">: " + m_ftpClient.LastErrorText);
            }
            catch (Exception ex)
            {
                m_listErrors.Add(ex.Message);
                if (m_bDoThrow)
                    throw ex;
            }
        }
        
        /// <summary>
        /// As with rename, only the file name is used, resolved against the remote current
        /// directory.
        /// </summary>
        public void deleteRemoteFile(string strName)
        {
            try
            {
                string strActDir = m_ftpClient.GetCurrentRemoteDir();
                if (strActDir != null)
                {
                    string p = System.IO.Path.GetFileName(strName);
                    p = strActDir + (strActDir.EndsWith("/") ? "" : "/") + p;

                    bool success = m_ftpClient.DeleteRemoteFile(p);
                    if (!success)
                        throw new Exception("FTP-Secure V3 - deleteRemoteFile <" + strName + ">: " + m_ftpClient.LastErrorText);
                }
                else
                    throw new Exception("FTP-Secure V3 - deleteRemoteFile <" + strName + ">: " + m_ftpClient.LastErrorText);
            }
            catch (Exception ex)
            {
                m_listErrors.Add(ex.Message);
                if (m_bDoThrow)
                    throw ex;
            }
        }

        /// <summary>
        /// Skips child elements tagged "dir". Every other child becomes an item with its name,
        /// size, and a modification time built from the y, m, d, hh, mm and ss attributes of
        /// lastModTime.
        /// </summary>
        protected List<FtpListItem> DoParseXmlDirListing(string xmlResult)
        {
            List<FtpListItem> listOut = new List<FtpListItem>();

            Chilkat.Xml xml = new Chilkat.Xml();
            xml.LoadXml(xmlResult);

            int numChildren = xml.NumChildren;
            for (int i = 0; i < numChildren; i++)
            {
                Chilkat.Xml subXmlObj = xml.GetChild(i);
                if (subXmlObj.TagEquals("dir"))
                {
                }
                else
                {
                    FtpListItem item = new FtpListItem();
                    item.Name = subXmlObj.GetChildContent("name");
                    item.Size = subXmlObj.GetChildIntValue("size");
                    Chilkat.Xml lastModTimeObj = subXmlObj.FindChild("lastModTime");
                    if (subXmlObj.LastMethodSuccess == true)
                    {
                        item.ModTime = new DateTime(lastModTimeObj.GetAttrValueInt("y"), 
                                               lastModTimeObj.GetAttrValueInt("m"), 
                                               lastModTimeObj.GetAttrValueInt("d"), 
                                               lastModTimeObj.GetAttrValueInt("hh"),
                                               lastModTimeObj.GetAttrValueInt("mm"), 
                                               lastModTimeObj.GetAttrValueInt("ss"));
                    }
                    listOut.Add(item);
                }
            }

            return listOut;
        }
    }
}
