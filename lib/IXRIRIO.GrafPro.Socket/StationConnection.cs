// The command channel between the program and its controllers (stations), as this client speaks it.
//
// One TCP connection per station, from the program to <IP address of the station in the plant's
// hardware data>:<port of the settings> (RegDaten.TcpSocketPort, GrafProIni.xml <TcpSocket Port=..>,
// default 50200).
// The connection is opened on the first command and kept; a failed command, and the program going
// offline, close it and the next command opens it again. Both sides send frames, all numbers little-endian, texts UTF-8:
//
//   offset size
//   0      4    length of the rest of the frame = 24 + n
//   4      8    transaction number (TN) of the request; the answer repeats it
//   12     4    station number (logical address of the CPU)
//   16     4    ticks, passed through as the caller gives them (0 = none)
//   20     4    command; in the answer the data type, which is the command number again
//   24     4    status (signed): 0 in requests and good answers; otherwise the data of the answer
//               is the station's error text
//   28     n    data
//
// The station answers every request with one frame of the same TN; answers with another TN (late
// answers to requests that timed out) are dropped. Commands (what the callers send):
//   0        GPI text: sections "[0x........]" with items "key=value", ended by "[]". A section
//            with items writes them, one without items reads; the answer holds every named section
//            with its items as the station has them now (t = unix time of the last change).
//            Items of values: v value, t time stamp, s manual/forced state; a calendar c (date
//            list); a schedule p, w, e, r, d. save=1 in a written section: the station keeps the
//            values in its stored data too.
//   1        status request, no data; answer: the status text HwStationStatus.Parse reads (sections
//            SYSTEM t=, CONTROL state= switched=, Modulversion Version=, 0x01000000 NAME= STATION=
//            PROJEKT= CRC_32=, the modules 0x82......, FEHLER).
//   2 / 3    read / write the static symbol table (binary)
//   13 / 14  read / write the dynamic symbol table (binary)
//   27 / 28  read / write the SarTab as text; the read answers with no data when the station
//            holds the SarTab in binary form
//   15 / 16  read / write the SarTab in binary form
//   8 / 23   read / write sync sections (text, e.g. "[0x01000002]" CRC_32= ZEIT=)
//   22       set the clock: "t=<unix time>"
// Writes are answered with no data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// The connection to one station: a thread that sends the queued commands one after the other and
  /// waits for each answer (with the command's timeout and number of attempts).
  /// </summary>
  internal class StationConnection
  {
    const int HEAD = 24;
    const int MAX_FRAME = 64 * 1024 * 1024;
    const int RETRY_PAUSE = 200;

    readonly ModulConnectionManager m_mgr;
    readonly uint m_uiStation;
    readonly Queue<Transaction> m_queue = new Queue<Transaction>();
    readonly Thread m_thread;
    string m_strIpAdr;
    int m_iPort;
    bool m_bStop = false;
    bool m_bReconnect = false;
    bool m_bClose = false;
    volatile TcpClient m_client = null;
    NetworkStream m_stream = null;

    // statistics for the TCP/IP journal
    long m_lConnects, m_lSent, m_lReceived, m_lBytesSent, m_lBytesReceived, m_lRetries, m_lFailed;
    string m_strLastError = "";

    internal StationConnection(ModulConnectionManager mgr, uint uiStation, string strIpAdr)
    {
      m_mgr = mgr;
      m_uiStation = uiStation;
      m_strIpAdr = strIpAdr;
      m_iPort = mgr.Port;
      m_thread = new Thread(Run);
      m_thread.IsBackground = true;
      m_thread.Name = "GrafPro station " + uiStation;
      m_thread.Start();
    }

    internal string IpAdr { get { lock (m_queue) return m_strIpAdr; } }

    /// <summary>
    /// New address or new socket settings: the connection is opened again before the next command.
    /// </summary>
    internal void Reconnect(string strIpAdr)
    {
      lock (m_queue)
      {
        m_strIpAdr = strIpAdr;
        m_bReconnect = true;
      }
    }

    /// <summary>
    /// Closes the connection as soon as no command is on its way (going offline).
    /// </summary>
    internal void Close()
    {
      lock (m_queue)
      {
        m_bClose = true;
        Monitor.Pulse(m_queue);
      }
    }

    internal void Enqueue(Transaction t)
    {
      lock (m_queue)
      {
        if (!m_bStop)
        {
          m_queue.Enqueue(t);
          Monitor.Pulse(m_queue);
          return;
        }
      }
      m_mgr.Complete(t, Failed(t, "Verbindungsmanager beendet"));
    }

    /// <summary>
    /// Ends the thread; commands still queued fail.
    /// </summary>
    internal void Stop()
    {
      lock (m_queue)
      {
        m_bStop = true;
        Monitor.Pulse(m_queue);
      }
    }

    void Run()
    {
      while (true)
      {
        Transaction t = null;
        lock (m_queue)
        {
          while (m_queue.Count == 0 && !m_bStop && !m_bClose) Monitor.Wait(m_queue);
          if (m_bStop) break;
          if (m_bClose) CloseSocket();
          m_bClose = false;
          if (m_queue.Count == 0) continue;
          t = m_queue.Dequeue();
          if (m_bReconnect) CloseSocket();
          m_bReconnect = false;
        }
        Execute(t);
      }
      CloseSocket();
      List<Transaction> rest;
      lock (m_queue)
      {
        rest = new List<Transaction>(m_queue);
        m_queue.Clear();
      }
      foreach (Transaction t in rest) m_mgr.Complete(t, Failed(t, "Verbindungsmanager beendet"));
    }

    void Execute(Transaction t)
    {
      TcpProtData res = null;
      string strError = "";
      for (int i = 0; i < t.Attempts && res == null; i++)
      {
        if (i > 0)
        {
          Interlocked.Increment(ref m_lRetries);
          Thread.Sleep(RETRY_PAUSE);
        }
        try
        {
          Connect();
          WriteFrame(t);
          res = ReadAnswer(t);
          if (res == null) strError = "Timeout (" + t.Timeout + " ms)";
        }
        catch (Exception ex)
        {
          strError = ex.Message;
        }
        if (res == null) CloseSocket();
      }
      if (res == null)
      {
        Interlocked.Increment(ref m_lFailed);
        m_strLastError = strError;
        res = Failed(t, strError);
      }
      m_mgr.Complete(t, res);
    }

    TcpProtData Failed(Transaction t, string strError)
    {
      TcpProtData res = new TcpProtData();
      res.RecTkata.TN = t.TN;
      res.RecTkata.Station = t.Station;
      res.RecTkata.TypData = t.TypData;
      res.StatusData = TcpProtData.StError.KommFehler;
      res.ErrorText = "Station " + t.Station + ": keine Antwort";
      res.LastExceptionText = strError;
      return res;
    }

    void Connect()
    {
      if (m_client != null) return;
      string strIpAdr = IpAdr;
      int iPort = m_iPort = m_mgr.Port;
      IPAddress adr = IPAddress.Parse(strIpAdr);
      int iPing = m_mgr.GetPingTimeout(m_uiStation);
      if (iPing > 0 && !TcpUtils.PingTest(strIpAdr, iPing))
        throw new IOException("Ping " + strIpAdr + " ohne Antwort (" + iPing + " ms)");

      TcpClient client = new TcpClient(AddressFamily.InterNetwork);
      client.NoDelay = true;
      client.SendTimeout = m_mgr.SendTimeout;
      client.ReceiveTimeout = m_mgr.ReceiveTimeout;
      client.SendBufferSize = m_mgr.SendBuffSizeInKB * 1024;
      client.ReceiveBufferSize = m_mgr.ReceiveBuffSizeInKB * 1024;
      bool bConnected = false;
      try
      {
        bConnected = client.ConnectAsync(adr, iPort).Wait(m_mgr.SendTimeout);
      }
      catch (AggregateException ex)
      {
        client.Close();
        throw new IOException(strIpAdr + ":" + iPort + " - " + ex.GetBaseException().Message);
      }
      if (!bConnected)
      {
        client.Close();
        throw new IOException(strIpAdr + ":" + iPort + " - Timeout beim Verbindungsaufbau");
      }
      m_client = client;
      m_stream = client.GetStream();
      Interlocked.Increment(ref m_lConnects);
    }

    void CloseSocket()
    {
      if (m_client == null) return;
      try { m_client.Close(); }
      catch (Exception) { }
      m_client = null;
      m_stream = null;
    }

    void WriteFrame(Transaction t)
    {
      byte[] data = t.Data ?? new byte[0];
      byte[] frame = new byte[4 + HEAD + data.Length];
      Put(frame, 0, (uint)(HEAD + data.Length));
      Put(frame, 4, (uint)t.TN);
      Put(frame, 8, (uint)(t.TN >> 32));
      Put(frame, 12, t.Station);
      Put(frame, 16, t.Ticks);
      Put(frame, 20, t.TypData);
      Put(frame, 24, 0);
      Array.Copy(data, 0, frame, 4 + HEAD, data.Length);
      m_stream.Write(frame, 0, frame.Length);
      Interlocked.Increment(ref m_lSent);
      Interlocked.Add(ref m_lBytesSent, frame.Length);
    }

    /// <summary>
    /// The answer to t, or null when none came within t.Timeout.
    /// </summary>
    TcpProtData ReadAnswer(Transaction t)
    {
      DateTime end = DateTime.Now.AddMilliseconds(t.Timeout);
      while (true)
      {
        int iRest = (int)(end - DateTime.Now).TotalMilliseconds;
        if (iRest <= 0 || !m_client.Client.Poll(iRest * 1000, SelectMode.SelectRead)) return null;

        int n = (int)Get(ReadExact(4), 0);
        if (n < HEAD || n > MAX_FRAME) throw new IOException("Station " + m_uiStation + ": ungültige Rahmenlänge " + n);
        byte[] body = ReadExact(n);
        Interlocked.Increment(ref m_lReceived);
        Interlocked.Add(ref m_lBytesReceived, 4 + n);

        ulong tn = Get(body, 0) | ((ulong)Get(body, 4) << 32);
        if (tn != t.TN) continue;

        TcpProtData res = new TcpProtData();
        res.RecTkata.TN = tn;
        res.RecTkata.Station = Get(body, 8);
        res.RecTkata.Ticks = Get(body, 12);
        res.RecTkata.TypData = Get(body, 16);
        int iStatus = (int)Get(body, 20);
        byte[] data = new byte[n - HEAD];
        Array.Copy(body, HEAD, data, 0, data.Length);
        if (iStatus != 0)
        {
          res.StatusData = TcpProtData.StError.Fehler;
          res.ErrorText = data.Length > 0 ? Encoding.UTF8.GetString(data) : "Fehler " + iStatus;
        }
        else
        {
          res.Data = data;
          res.RecTkata.nData = (uint)data.Length;
        }
        return res;
      }
    }

    byte[] ReadExact(int n)
    {
      byte[] buf = new byte[n];
      int iPos = 0;
      while (iPos < n)
      {
        int iRead = m_stream.Read(buf, iPos, n - iPos);
        if (iRead <= 0) throw new IOException("Station " + m_uiStation + " hat die Verbindung geschlossen");
        iPos += iRead;
      }
      return buf;
    }

    static void Put(byte[] buf, int iPos, uint uiValue)
    {
      buf[iPos] = (byte)uiValue;
      buf[iPos + 1] = (byte)(uiValue >> 8);
      buf[iPos + 2] = (byte)(uiValue >> 16);
      buf[iPos + 3] = (byte)(uiValue >> 24);
    }

    static uint Get(byte[] buf, int iPos)
    {
      return (uint)(buf[iPos] | buf[iPos + 1] << 8 | buf[iPos + 2] << 16 | buf[iPos + 3] << 24);
    }

    internal string Statistik()
    {
      int iQueued;
      lock (m_queue) iQueued = m_queue.Count;
      return string.Format("Station {0:D2} {1}:{2} {3} - Verbindungen={4} gesendet={5} empfangen={6} Bytes={7}/{8} Wiederholungen={9} ohne Antwort={10} wartend={11}{12}",
        m_uiStation, IpAdr, m_iPort, m_client != null ? "verbunden" : "getrennt",
        Interlocked.Read(ref m_lConnects), Interlocked.Read(ref m_lSent), Interlocked.Read(ref m_lReceived),
        Interlocked.Read(ref m_lBytesSent), Interlocked.Read(ref m_lBytesReceived), Interlocked.Read(ref m_lRetries),
        Interlocked.Read(ref m_lFailed), iQueued, m_strLastError.Length > 0 ? " - letzter Fehler: " + m_strLastError : "");
    }
  }
}
