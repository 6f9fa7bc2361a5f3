using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Socket;

namespace GrafPro.Tests
{
  /// <summary>
  /// The controller for the tests: the stand-in stubs/ControllerStandIn (built with the tests and
  /// copied next to them) started with mono on a free port of 127.0.0.1, the program's settings
  /// pointed at that port and the program's connection manager (one per test run) told so.
  /// </summary>
  internal sealed class Steuerung : IDisposable
  {
    /// <summary>The controller's I/O modules as its status names them: the controller (0) at I/O
    /// address 1 and the I/O module of HwPlant (logical address 1) at I/O address 2.</summary>
    public const string MODULE = "[0x82000000]\nnr=0\nio_addr=1\ntype=ZG 100\n[0x82000001]\nnr=1\nio_addr=2\ntype=EA 8\n";

    private Process m_proc;
    private string m_strModules;
    public int Port;

    public static CpuConnectionManager Manager { get { return CpuConnectionManager.ModulConnectionManager; } }

    /// <summary>The program's connection manager, as the main window makes it (once).</summary>
    public static void Init()
    {
      Plants.Init();
      if (Manager != null) return;
      Globals.ModulConnectionManager = new CpuConnectionManager(Registry.Daten.MaxCpuInProject, (SaPluginInterface.IProjektDaten)Globals.AppForm);
      Manager.StatusRequestTimeInMS = 300;
      Registry.Daten.CmdM_SendCmdTimeout = 2000;
    }

    /// <summary>strFtpRoot: the FTP server's root (firmware updates are "installed" there).</summary>
    public Steuerung(string strFtpRoot = null)
    {
      Init();
      Port = FreePort();
      m_strModules = Path.GetTempFileName();
      File.WriteAllText(m_strModules, MODULE);
      string strExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ControllerStandIn.exe");
      m_proc = Process.Start(new ProcessStartInfo("mono", "\"" + strExe + "\" --port " + Port + " --modules \"" + m_strModules + "\"" + (strFtpRoot != null ? " --ftp-root \"" + strFtpRoot + "\"" : ""))
        { UseShellExecute = false, RedirectStandardOutput = true });
      m_proc.OutputDataReceived += (s, e) => { };
      m_proc.BeginOutputReadLine();
      for (int i = 0; ; i++)
      {
        try
        {
          using (new TcpClient("127.0.0.1", Port))
            break;
        }
        catch (SocketException)
        {
          if (i > 200) throw new InvalidOperationException("the controller stand-in does not answer on port " + Port);
          Thread.Sleep(50);
        }
      }
      UsePort(Port);
    }

    /// <summary>The program's settings take this port; the connections are opened anew.</summary>
    public static void UsePort(int iPort)
    {
      Registry.Daten.TcpSocketPort = iPort;
      Manager.UpdateSocketCfg((SaPluginInterface.IProjektDaten)Globals.AppForm);
    }

    /// <summary>The stations of the plant's controllers with their IP addresses, as the main window
    /// hands them to the connection manager (new connections).</summary>
    public static void Stationen()
    {
      Hashtable tab = new Hashtable();
      foreach (IXRIRIO.GrafPro.HwUtils.CpuInfo cpu in IXRIRIO.GrafPro.HwUtils.HwInfo.CpuListe)
        tab.Add(cpu.Station, cpu.IpAdr);
      Manager.UpdateConfigSocketsWithTabCPU(new Hashtable());
      Manager.UpdateConfigSocketsWithTabCPU(tab);
    }

    public static int FreePort()
    {
      TcpListener l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int iPort = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return iPort;
    }

    /// <summary>Waits up to 15 s for the condition.</summary>
    public static bool Warten(Func<bool> bedingung)
    {
      for (int i = 0; i < 300; i++)
      {
        if (bedingung()) return true;
        Thread.Sleep(50);
      }
      return bedingung();
    }

    public void Dispose()
    {
      Manager.Online = false;
      try
      {
        if (!m_proc.HasExited) m_proc.Kill();
        m_proc.WaitForExit(5000);
      }
      catch (InvalidOperationException)
      {
      }
      File.Delete(m_strModules);
    }
  }
}
