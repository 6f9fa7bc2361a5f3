/*
 * Wraps an FTP interface object, given to the constructor, in pass/fail methods for pinging,
 * connecting, changing directory, listing, checking, deleting, uploading and downloading remote
 * files. Open has to succeed first, because most methods check that the interface exists and is
 * connected and return false otherwise. After each FTP call, the method returns the interface's
 * OperationResult. FtpResult and Errors expose the last reply and the error list when a call
 * fails.
 */
using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.HwUtils.UploadViaFtp
{
    public class  FtpTransfer
    {
        private Ftp.FTP_Interface m_ftp = null; // Class verweis auf die FTP-DLL

        public FtpTransfer(Ftp.FTP_Interface ftp) { m_ftp = ftp; }

        public bool Ping()
        {
            // Only a host that passes the IP address check is tested, with 3000 as the timeout
            // argument; a host name returns false without any network test.
            if (TypeCheck.IsIpAddr(m_ftp.getRemoteHost))
                return Socket.TcpUtils.PingTest(m_ftp.getRemoteHost, 3000);
            else
                return false;
        }

        public bool Open()
        {
            // Debug output is set from the global develop flag before logging in.
            m_ftp.setDebug(Registry.Daten.DevelopFlag);
            m_ftp.login();
            // Success needs both a live connection and a successful last operation, and binary
            // mode is switched on only then so files transfer byte for byte.
            if(m_ftp.Connected && m_ftp.OperationResult)
            {
                m_ftp.setBinaryMode(true);
                return true;
            }
            return false;
        }

        public void Close()
        {
            if(m_ftp.Connected)
                m_ftp.close();
        }

        public bool ChangeDir(string strDir)
        {
            if(m_ftp != null && m_ftp.Connected)
            {
                m_ftp.chdir(strDir);
                return m_ftp.OperationResult;
            }
            return false;
        }

        public bool ChangeToDefaultDir()
        {
            if (m_ftp != null && m_ftp.Connected)
            {
                m_ftp.chdir(m_ftp.DefaultPath);
                return m_ftp.OperationResult;
            }
            return false;
        }

        public bool GetFileList(List<string> files, string strMask)
        {
            // The list is cleared before any check, so the caller gets an empty list on every
            // failure path.
            files.Clear();
            if(m_ftp != null && m_ftp.Connected)
            {
                // The search always uses DefaultPath, not any directory chosen earlier with
                // ChangeDir.
                string[] liste = m_ftp.getFileList(strMask, m_ftp.DefaultPath, false);
                if(m_ftp.OperationResult && liste != null)
                {
                    foreach (string s in liste)
                    {
                        // Carriage returns are stripped and blank entries dropped, so "a.txt\r"
                        // becomes "a.txt" and a lone "\r" is skipped.
                        string t = s.Replace("\r", "");
                        if (t.Trim().Length > 0)
                            files.Add(t);
                    }
                }
                return m_ftp.OperationResult;
            }
            return false;
        }

        public bool ExistFile(string strFileName, string strPath = "")
        {
            if (m_ftp != null && m_ftp.Connected)
            {
                // An empty or whitespace-only path falls back to DefaultPath; for example, "  "
                // searches DefaultPath.
                string strSearchPath = strPath.Trim().Length > 0 ? strPath : m_ftp.DefaultPath;
                return m_ftp.existFile(strFileName, strSearchPath);
            }
            return false;
        }

        public bool Delete(string fullName)
        {
            if (m_ftp != null && m_ftp.Connected)
            {
                m_ftp.deleteRemoteFile(fullName);
                return m_ftp.OperationResult;
            }
            return false;
        }

        public bool CopyTo(CopyFileItem oItemToCopy)
        {
            // The local file has to exist in both branches, even when the content goes through a
            // stream.
            if(System.IO.File.Exists(oItemToCopy.FullFileName))
            {
                if (m_ftp != null && m_ftp.Connected)
                {
                    // The local file is copied into the item's stream, which is then rewound to 0
                    // so the upload reads from the start and is stored as DestFileName. Without a
                    // stream, the file is uploaded under its own full name.
                    if(oItemToCopy.Stream != null) // Save Stream to Target
                    {
                        System.IO.FileStream inSr = System.IO.File.OpenRead(oItemToCopy.FullFileName); // Quelldatei lette Reader öffenen 
                        inSr.CopyTo(oItemToCopy.Stream);
                        inSr.Close();
                        oItemToCopy.Stream.Position = 0;
                        m_ftp.upload(oItemToCopy.DestFileName, oItemToCopy.Stream); //Inhalt als Stream an Farget ! ! !
                    }
                    else
                        m_ftp.upload_file(oItemToCopy.FullFileName);

                    return m_ftp.OperationResult;
                }
            }
            return false;
        }

        public string FtpResult
        {
            get
            {
                if (m_ftp != null)
                    return m_ftp.Replay;
                else
                    return "550";
            }
        }

        public bool DownloadTextFile(out string strText, string remoteName)
        {
            strText = "";
            if (m_ftp != null && m_ftp.Connected)
            {
                try
                {
                    System.IO.MemoryStream stream = null; // Memory wird in der Funktion erzegt, auch schon mit dem inhalt der heruntergelageen Datei !!!!!!!!!!!!
                    m_ftp.download(remoteName, ref stream, false);
                    // GetBuffer can be longer than the data, so only Length bytes are decoded.
                    if (stream != null && stream.GetBuffer() != null)
                    {
                        System.Text.Encoding encoding = System.Text.Encoding.UTF8; //Liest DWAten als UTF8 vom Memory 
                        strText = encoding.GetString(stream.GetBuffer(), 0, (int)stream.Length); //Blockweise der Encoding-Klasse übergeben
                    }
                    return m_ftp.OperationResult;
                }
                catch (Exception) { }
            }
            return false;
        }

        public bool UploadTextFile(string remoteName, string strText)
        {
            if (m_ftp != null && m_ftp.Connected)
            {
                try
                {
                    // The text is encoded as UTF-8, which matches the decoding in
                    // DownloadTextFile.
                    System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(strText));
                    m_ftp.upload(remoteName, stream);

                    return m_ftp.OperationResult;
                }
                catch (Exception) { }
            }
            return false;
        }

        public string IpAddr { get { return m_ftp.getRemoteHost; } }

        public List<string> Errors { get { return m_ftp.Errors; } }
    }

}
