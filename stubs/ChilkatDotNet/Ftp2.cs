// Stand-in for Chilkat .NET, written for this project: an FTP/FTPS client that hands the work on to System.Net.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Chilkat
{
    /// <summary>
    /// An FTP client session. Transfers, listings, renames and deletions go through FtpWebRequest
    /// (with EnableSsl for FTPS, AUTH TLS and protected data channels); single commands
    /// (SendCommand, MDTM) through a short control connection of their own. The session keeps the
    /// current remote folder; relative paths are taken from it. Methods report failure by their
    /// result and LastErrorText.
    /// </summary>
    public class Ftp2 : IDisposable
    {
        private readonly string m_connectionGroup = "Ftp2-" + Guid.NewGuid().ToString("N");
        private bool m_bConnected = false;
        private bool m_bBinary = true;
        private string m_currentDir = "/";

        // Hosts reached through FTPS; their certificates are taken as they are (see below).
        private static readonly HashSet<string> s_ftpsHosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        static Ftp2()
        {
            // The controllers' FTPS certificates are their own, so they are taken as they are, as
            // the original client does by default; other connections are checked as before. The
            // runtime names the request or, under Mono, the host as the sender.
            RemoteCertificateValidationCallback previous = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) =>
                errors == SslPolicyErrors.None || sender is FtpWebRequest || IsFtpsHost(sender as string) ||
                (previous != null && previous(sender, cert, chain, errors));
        }

        private static bool IsFtpsHost(string host)
        {
            lock (s_ftpsHosts)
                return host != null && s_ftpsHosts.Contains(host);
        }

        public Ftp2()
        {
            Passive = true;
            SslProtocol = "default";
            DirListingCharset = "ANSI";
            LastErrorText = "";
        }

        /// <summary>
        /// The server, as "host" or "host:port" (port 21 when none is given).
        /// </summary>
        public string Hostname { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// AUTH TLS on the plain port: the session and its data channels are encrypted. Ssl
        /// (implicit TLS) is taken the same way.
        /// </summary>
        public bool AuthTls { get; set; }
        public bool Ssl { get; set; }

        /// <summary>
        /// "private": data channels are encrypted too, which FtpWebRequest always does with TLS.
        /// </summary>
        public string DataProtection { get; set; }

        /// <summary>
        /// "TLS 1.2", "TLS 1.1", "TLS 1.0" pin the version; "default" leaves it to negotiation.
        /// </summary>
        public string SslProtocol { get; set; }

        /// <summary>
        /// Character set of directory listings, e.g. "UTF-8"; "ANSI" is the system's.
        /// </summary>
        public string DirListingCharset { get; set; }

        public int IdleTimeoutMs { get; set; }
        public bool Passive { get; set; }
        public string LastErrorText { get; private set; }

        public bool IsConnected
        {
            get { return m_bConnected; }
        }

        /// <summary>
        /// Logs in and takes the login folder as the current folder.
        /// </summary>
        public bool Connect()
        {
            m_bConnected = false;
            return Run(delegate
            {
                using (FtpWebResponse resp = GetResponse(CreateRequest("/", WebRequestMethods.Ftp.PrintWorkingDirectory)))
                    m_currentDir = ParsePwd(resp.StatusDescription) ?? "/";
                m_bConnected = true;
            });
        }

        public bool Disconnect()
        {
            m_bConnected = false;
            try
            {
                ServicePointManager.FindServicePoint(BuildUri("/")).CloseConnectionGroup(m_connectionGroup);
            }
            catch (Exception)
            {
                // Nothing left to close.
            }
            return true;
        }

        public void Dispose()
        {
            if (m_bConnected)
                Disconnect();
        }

        public bool SetTypeBinary()
        {
            m_bBinary = true;
            return true;
        }

        public bool SetTypeAscii()
        {
            m_bBinary = false;
            return true;
        }

        /// <summary>
        /// The current remote folder; null when not connected.
        /// </summary>
        public string GetCurrentRemoteDir()
        {
            if (!CheckConnected())
                return null;
            return m_currentDir;
        }

        /// <summary>
        /// Changes the current folder after checking that it exists.
        /// </summary>
        public bool ChangeRemoteDir(string dirPath)
        {
            if (!CheckConnected())
                return false;
            string dir = Resolve(dirPath);
            return Run(delegate
            {
                using (FtpWebResponse resp = GetResponse(CreateRequest(dir.TrimEnd('/') + "/", WebRequestMethods.Ftp.ListDirectory)))
                using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    reader.ReadToEnd();
                m_currentDir = dir;
            });
        }

        /// <summary>
        /// The entries of the current folder as XML: &lt;dirListing&gt; with a &lt;file&gt; or
        /// &lt;dir&gt; per entry, each with &lt;name&gt;, &lt;size&gt; and &lt;lastModTime y m d hh mm ss&gt;.
        /// "*" and "*.*" take all entries, other patterns match the names with * and ?. Null on failure.
        /// </summary>
        public string GetXmlDirListing(string pattern)
        {
            if (!CheckConnected())
                return null;
            List<string> lines = new List<string>();
            bool bOk = Run(delegate
            {
                FtpWebRequest req = CreateRequest(m_currentDir.TrimEnd('/') + "/", WebRequestMethods.Ftp.ListDirectoryDetails);
                using (FtpWebResponse resp = GetResponse(req))
                using (StreamReader reader = new StreamReader(resp.GetResponseStream(), ListingEncoding))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        lines.Add(line);
                }
            });
            if (!bOk)
                return null;

            Regex mask = pattern == "*" || pattern == "*.*" || string.IsNullOrEmpty(pattern) ? null :
                new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            StringBuilder sb = new StringBuilder();
            using (XmlWriter xw = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xw.WriteStartElement("dirListing");
                foreach (string line in lines)
                {
                    ListEntry entry = ParseListLine(line);
                    if (entry == null || entry.Name == "." || entry.Name == ".." || (mask != null && !mask.IsMatch(entry.Name)))
                        continue;
                    xw.WriteStartElement(entry.IsDir ? "dir" : "file");
                    xw.WriteElementString("name", entry.Name);
                    xw.WriteElementString("size", entry.Size.ToString(CultureInfo.InvariantCulture));
                    xw.WriteStartElement("lastModTime");
                    xw.WriteAttributeString("y", entry.ModTime.Year.ToString(CultureInfo.InvariantCulture));
                    xw.WriteAttributeString("m", entry.ModTime.Month.ToString(CultureInfo.InvariantCulture));
                    xw.WriteAttributeString("d", entry.ModTime.Day.ToString(CultureInfo.InvariantCulture));
                    xw.WriteAttributeString("hh", entry.ModTime.Hour.ToString(CultureInfo.InvariantCulture));
                    xw.WriteAttributeString("mm", entry.ModTime.Minute.ToString(CultureInfo.InvariantCulture));
                    xw.WriteAttributeString("ss", entry.ModTime.Second.ToString(CultureInfo.InvariantCulture));
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
            }
            return sb.ToString();
        }

        public bool GetFile(string remoteFilePath, string localFilePath)
        {
            BinData data = new BinData();
            if (!GetFileBd(remoteFilePath, data))
                return false;
            return Run(delegate { File.WriteAllBytes(localFilePath, data.GetBinary()); });
        }

        public bool GetFileBd(string remoteFilePath, BinData binData)
        {
            if (!CheckConnected())
                return false;
            string path = Resolve(remoteFilePath);
            return Run(delegate
            {
                using (FtpWebResponse resp = GetResponse(CreateRequest(path, WebRequestMethods.Ftp.DownloadFile)))
                using (Stream stream = resp.GetResponseStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    binData.LoadBinary(ms.ToArray());
                }
            });
        }

        public bool PutFile(string localFilePath, string remoteFilePath)
        {
            BinData data = new BinData();
            if (!Run(delegate { data.LoadBinary(File.ReadAllBytes(localFilePath)); }))
                return false;
            return PutFileBd(data, remoteFilePath);
        }

        public bool PutFileBd(BinData binData, string remoteFilePath)
        {
            if (!CheckConnected())
                return false;
            string path = Resolve(remoteFilePath);
            return Run(delegate
            {
                byte[] data = binData.GetBinary();
                FtpWebRequest req = CreateRequest(path, WebRequestMethods.Ftp.UploadFile);
                req.ContentLength = data.Length;
                using (Stream stream = req.GetRequestStream())
                    stream.Write(data, 0, data.Length);
                using (GetResponse(req))
                {
                }
            });
        }

        public bool RenameRemoteFile(string existingFilename, string newFilename)
        {
            if (!CheckConnected())
                return false;
            string oldPath = Resolve(existingFilename);
            string newPath = Resolve(newFilename);
            return Run(delegate
            {
                FtpWebRequest req = CreateRequest(oldPath, WebRequestMethods.Ftp.Rename);
                req.RenameTo = newPath;
                using (GetResponse(req))
                {
                }
            });
        }

        public bool DeleteRemoteFile(string filename)
        {
            if (!CheckConnected())
                return false;
            string path = Resolve(filename);
            return Run(delegate
            {
                using (GetResponse(CreateRequest(path, WebRequestMethods.Ftp.DeleteFile)))
                {
                }
            });
        }

        /// <summary>
        /// The modification time of a remote file (MDTM, UTC); null on failure.
        /// </summary>
        public CkDateTime GetLastModDtByName(string filename)
        {
            if (!CheckConnected())
                return null;
            string reply = SendCommand("MDTM " + Resolve(filename));
            if (reply == null)
                return null;
            Match m = Regex.Match(reply, @"^213\s+(\d{14})");
            if (!m.Success)
            {
                LastErrorText = reply;
                return null;
            }
            return new CkDateTime(DateTime.ParseExact(m.Groups[1].Value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sends one command in the current folder and returns the server's reply, e.g.
        /// "200 SITE CHMOD command ok."; null when the server cannot be reached or refuses the login.
        /// </summary>
        public string SendCommand(string cmd)
        {
            if (!CheckConnected())
                return null;
            try
            {
                using (FtpControlConnection conn = new FtpControlConnection(this))
                {
                    conn.Command("CWD " + m_currentDir);
                    string reply = conn.Command(cmd);
                    LastErrorText = "";
                    return reply;
                }
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return null;
            }
        }

        internal bool UseTls
        {
            get { return AuthTls || Ssl; }
        }

        internal int TimeoutMs
        {
            get { return IdleTimeoutMs > 0 ? IdleTimeoutMs : 30000; }
        }

        internal SslProtocols? PinnedProtocol
        {
            get
            {
                switch (SslProtocol)
                {
                    case "TLS 1.2": return SslProtocols.Tls12;
                    case "TLS 1.1": return SslProtocols.Tls11;
                    case "TLS 1.0": return SslProtocols.Tls;
                    default: return null;
                }
            }
        }

        private Encoding ListingEncoding
        {
            get { return string.Equals(DirListingCharset, "UTF-8", StringComparison.OrdinalIgnoreCase) ? new UTF8Encoding(false) : Encoding.Default; }
        }

        private bool CheckConnected()
        {
            if (!m_bConnected)
                LastErrorText = "Not connected to an FTP server.";
            return m_bConnected;
        }

        private bool Run(Action action)
        {
            try
            {
                action();
                LastErrorText = "";
                return true;
            }
            catch (WebException ex)
            {
                FtpWebResponse resp = ex.Response as FtpWebResponse;
                LastErrorText = (resp != null ? resp.StatusDescription : ex.Message).Trim();
                return false;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The absolute form of a remote path; a relative path is taken from the current folder.
        /// </summary>
        private string Resolve(string path)
        {
            string full = path.StartsWith("/") ? path : m_currentDir.TrimEnd('/') + "/" + path;
            List<string> parts = new List<string>();
            foreach (string part in full.Split('/'))
            {
                if (part.Length == 0 || part == ".")
                    continue;
                if (part == "..")
                {
                    if (parts.Count > 0)
                        parts.RemoveAt(parts.Count - 1);
                }
                else
                    parts.Add(part);
            }
            return "/" + string.Join("/", parts);
        }

        private Uri BuildUri(string absolutePath)
        {
            StringBuilder sb = new StringBuilder("ftp://" + Hostname + "/%2F");
            string[] parts = absolutePath.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 1)
                    sb.Append('/');
                if (parts[i].Length > 0)
                    sb.Append(Uri.EscapeDataString(parts[i]));
            }
            return new Uri(sb.ToString());
        }

        private FtpWebRequest CreateRequest(string absolutePath, string method)
        {
            Uri uri = BuildUri(absolutePath);
            if (UseTls)
            {
                lock (s_ftpsHosts)
                    s_ftpsHosts.Add(uri.Host);
            }
            FtpWebRequest req = (FtpWebRequest)WebRequest.Create(uri);
            req.Method = method;
            req.Credentials = new NetworkCredential(Username ?? "", Password ?? "");
            req.EnableSsl = UseTls;
            req.UsePassive = Passive;
            req.UseBinary = m_bBinary;
            req.KeepAlive = true;
            req.ConnectionGroupName = m_connectionGroup;
            req.Timeout = TimeoutMs;
            req.ReadWriteTimeout = TimeoutMs;
            return req;
        }

        private FtpWebResponse GetResponse(FtpWebRequest req)
        {
            if (UseTls && PinnedProtocol.HasValue)
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)PinnedProtocol.Value;
            return (FtpWebResponse)req.GetResponse();
        }

        /// <summary>
        /// The folder of a reply like 257 "/home/user" is the current directory.
        /// </summary>
        private static string ParsePwd(string reply)
        {
            Match m = Regex.Match(reply ?? "", "\"((?:[^\"]|\"\")*)\"");
            return m.Success ? m.Groups[1].Value.Replace("\"\"", "\"") : null;
        }

        private class ListEntry
        {
            public string Name;
            public bool IsDir;
            public long Size;
            public DateTime ModTime;
        }

        private static readonly Regex s_unixLine = new Regex(
            @"^([\-dl])\S*\s+\d+\s+\S+\s+\S+\s+(\d+)\s+(\w{3})\s+(\d{1,2})\s+(?:(\d{1,2}):(\d{2})|(\d{4}))\s(.+)$");

        /// <summary>
        /// Reads one line of a LIST reply in the Unix form; null for other lines.
        /// </summary>
        private static ListEntry ParseListLine(string line)
        {
            Match m = s_unixLine.Match(line);
            if (m.Success)
            {
                ListEntry e = new ListEntry();
                e.IsDir = m.Groups[1].Value == "d";
                e.Size = long.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
                e.Name = m.Groups[8].Value;
                if (m.Groups[1].Value == "l" && e.Name.Contains(" -> "))
                    e.Name = e.Name.Substring(0, e.Name.IndexOf(" -> ", StringComparison.Ordinal));
                int month = DateTime.ParseExact(m.Groups[3].Value, "MMM", CultureInfo.InvariantCulture).Month;
                int day = int.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture);
                if (m.Groups[7].Success)
                    e.ModTime = new DateTime(int.Parse(m.Groups[7].Value, CultureInfo.InvariantCulture), month, day);
                else
                {
                    // Without a year the date lies within the last year.
                    DateTime now = DateTime.Now;
                    e.ModTime = new DateTime(now.Year, month, day, int.Parse(m.Groups[5].Value, CultureInfo.InvariantCulture), int.Parse(m.Groups[6].Value, CultureInfo.InvariantCulture), 0);
                    if (e.ModTime > now.AddDays(1))
                        e.ModTime = e.ModTime.AddYears(-1);
                }
                return e;
            }
            return null;
        }
    }
}
