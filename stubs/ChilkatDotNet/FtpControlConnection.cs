// Stand-in for Chilkat .NET, written for this project: a short FTP control connection for single commands.

using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

namespace Chilkat
{
    /// <summary>
    /// Logs in on a control connection of its own (with AUTH TLS when the session uses TLS) for
    /// commands that FtpWebRequest does not send, and logs out on Dispose.
    /// </summary>
    internal class FtpControlConnection : IDisposable
    {
        private readonly TcpClient m_client = new TcpClient();
        private Stream m_stream;

        public FtpControlConnection(Ftp2 ftp)
        {
            string host = ftp.Hostname ?? "";
            int port = 21;
            int colon = host.LastIndexOf(':');
            if (colon > 0 && host.IndexOf(':') == colon)
            {
                port = int.Parse(host.Substring(colon + 1));
                host = host.Substring(0, colon);
            }
            m_client.ReceiveTimeout = m_client.SendTimeout = ftp.TimeoutMs;
            m_client.Connect(host, port);
            m_stream = m_client.GetStream();

            Expect(ReadReply(), "2");
            if (ftp.UseTls)
            {
                Expect(Command("AUTH TLS"), "2");
                // The controllers' certificates are their own and are taken as they are.
                SslStream ssl = new SslStream(m_stream, false, delegate { return true; });
                if (ftp.PinnedProtocol.HasValue)
                    ssl.AuthenticateAsClient(host, null, ftp.PinnedProtocol.Value, false);
                else
                    ssl.AuthenticateAsClient(host);
                m_stream = ssl;
            }
            string reply = Command("USER " + (ftp.Username ?? ""));
            if (reply.StartsWith("3"))
                reply = Command("PASS " + (ftp.Password ?? ""));
            Expect(reply, "2");
        }

        /// <summary>
        /// Sends a command and returns the whole reply, lines joined by "\n".
        /// </summary>
        public string Command(string cmd)
        {
            byte[] data = Encoding.UTF8.GetBytes(cmd + "\r\n");
            m_stream.Write(data, 0, data.Length);
            m_stream.Flush();
            return ReadReply();
        }

        public void Dispose()
        {
            try
            {
                Command("QUIT");
            }
            catch (Exception)
            {
                // The server may already have closed the connection.
            }
            m_stream.Dispose();
            m_client.Close();
        }

        private static void Expect(string reply, string firstDigit)
        {
            if (!reply.StartsWith(firstDigit))
                throw new IOException(reply);
        }

        /// <summary>
        /// Reads a reply up to its last line "NNN text"; lines "NNN-text" continue it.
        /// </summary>
        private string ReadReply()
        {
            StringBuilder reply = new StringBuilder();
            string first = ReadLine();
            reply.Append(first);
            if (first.Length >= 4 && first[3] == '-')
            {
                string code = first.Substring(0, 3);
                string line;
                do
                {
                    line = ReadLine();
                    reply.Append('\n').Append(line);
                } while (!(line.Length >= 4 && line.StartsWith(code) && line[3] == ' '));
            }
            return reply.ToString();
        }

        /// <summary>
        /// Reads byte by byte, so nothing past the line is taken from the stream before TLS starts.
        /// </summary>
        private string ReadLine()
        {
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = m_stream.ReadByte()) != -1 && b != '\n')
            {
                if (b != '\r')
                    line.WriteByte((byte)b);
            }
            if (b == -1 && line.Length == 0)
                throw new IOException("The FTP server closed the connection.");
            return Encoding.UTF8.GetString(line.ToArray());
        }
    }
}
