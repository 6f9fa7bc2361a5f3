/*
 * The tests exercise the program's link to station 1 against a controller that Steuerung serves in
 * the same process. Each test builds a plant, starts Steuerung in a using block and calls
 * Steuerung.Stationen before sending anything. Commands go out through HwKommUtil.SendCommand,
 * which returns a transaction number. Steuerung.Warten then polls CheckReceive with that number
 * until an answer arrives. Online tests set Globals.OnlineBetrieb and Steuerung.Manager.Online
 * before HwAnlagenStatus.Online, and clear them in finally so later tests in the collection start
 * offline. Symbol tables and SarTabs are written to the station, read back and compared byte for
 * byte.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.GrafPro.SymTab.Build;
using IXRIRIO.GrafPro.WmBibliothek;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The program and its controller (going online and the commands the other controller jobs send):
  /// going online and offline, commands to the I/O channels, a parameter written online, the
  /// symbol tables and the SarTab written to the controller and read back, a station that does not
  /// answer. The controller is the stand-in (see Steuerung), the plant the one of
  /// HwPlant (controller station 1 at 127.0.0.1 with its I/O module).
  /// </summary>
  [Collection("Anlage")]
  public class KommTests
  {
    /// <summary>
    /// GetModulStatus returns everything through out parameters. Only the station status of station
    /// 1 is kept; the rest is discarded.
    /// </summary>
    private static HwStationStatus.CAsStatus AsStatus(HwAnlagenStatus status)
    {
      HwStationStatus ms;
      bool bKommSperre;
      HwStationStatus.CAsStatus asStatus;
      HwStationStatus.CModStatus modStatus;
      SaProperty propControl, propAnlage;
      status.GetModulStatus(out ms, out bKommSperre, out asStatus, out modStatus, out propControl, out propAnlage, 1);
      return asStatus;
    }

    /// <summary>Sends the GPI text (or another command) to station 1 and gives the answer ("" without one).</summary>
    private static string Senden(HwKommUtil komm, string strCmd, uint uiTyp = 0)
    {
      ulong tn = komm.SendCommand(strCmd, uiTyp);
      // A zero transaction number fails the test at once, instead of leading to a wait on an
      // answer that cannot come.
      Assert.NotEqual(0ul, tn);
      string strAnswer = "";
      // The answer is the out value of the last CheckReceive call, the one that returned a
      // positive number. It stays "" if the wait ends without one.
      Steuerung.Warten(() => komm.CheckReceive(tn, out strAnswer) > 0);
      return strAnswer;
    }

    [Fact]
    public void StationGoesOnlineWithItsModulesAndOffline()
    {
      HwPlant p = HwPlant.Neu("Komm1");
      using (Steuerung s = new Steuerung())
      {
        // Stations are registered before the status object is created and taken online.
        Steuerung.Stationen();
        HwAnlagenStatus status = new HwAnlagenStatus();
        try
        {
          Globals.OnlineBetrieb = true;
          Steuerung.Manager.Online = true;
          // Both flags are set before Online is called, and the wait then polls until station 1
          // reports AS_ONLINE.
          status.Online();
          Assert.True(Steuerung.Warten(() => AsStatus(status) == HwStationStatus.CAsStatus.AS_ONLINE));

          HwStationStatus ms = status.FindModul(1);
          Assert.Equal(1u, ms.Onl_Station);
          Assert.Equal("RUN", ms.Onl_State);
          Assert.Equal("9.99", ms.m_Version.FirmwareVersion);
          // the status thread refills the list under its lock
          lock (ms.m_OnlineModule) Assert.Equal(2, ms.m_OnlineModule.Count);
          Assert.All(ms.m_ProjektModule, m => Assert.Equal(HwStationStatus.CModStatus.MOD_ONLINE, m.status));
          Assert.Equal(1u, status.FindFirstModulOnline());
          // The connection statistics name the connection with Steuerung's port and "verbunden".
          // After going offline, the test waits for "getrennt" on the same connection.
          Assert.Contains("127.0.0.1:" + s.Port + " verbunden", Steuerung.Manager.CreateStatistik());

          // offline: no more status requests, the connection is closed
          status.Offline();
          Globals.OnlineBetrieb = false;
          Steuerung.Manager.Online = false;
          // RequestStatus is already false right after Offline and the flags are reset. Only the
          // disconnect itself is waited for.
          Assert.False(Steuerung.Manager.RequestStatus);
          Assert.True(Steuerung.Warten(() => Steuerung.Manager.CreateStatistik().Contains("127.0.0.1:" + s.Port + " getrennt")));
        }
        finally
        {
          // The flag is reset and Offline is called again in finally, so a failed assertion still
          // leaves the program offline for the next test.
          Globals.OnlineBetrieb = false;
          status.Offline();
          p.Close();
        }
      }
    }

    [Fact]
    public void ChannelCommandsSetAndReadOutputs()
    {
      HwPlant p = HwPlant.Neu("Komm2");
      using (Steuerung s = new Steuerung())
      {
        try
        {
          Steuerung.Stationen();
          HwKommUtil komm = new HwKommUtil(1);
          XML_EA aa = p.Io.EaListe["7"];
          XML_EA ba = p.Io.EaListe["5"];
          Assert.True(aa.IsAnalog);

          // Analog output 7 is set by hand to 12.5. The answer's section header is the channel's
          // PIO ID in hex, and the section carries v=12.5 and s=1024.
          string strAnswer = Senden(komm, HwKommUtil.cmd_AHand(aa, 12.5f, 1));
          Assert.Contains("[" + GpConvert.ToHex(aa.PIO) + "]", strAnswer);
          Assert.Contains("v=12.5", strAnswer);
          Assert.Contains("s=1024", strAnswer);
          // Binary output 5 is set to 1. Its answer is not checked, but Senden still waits for it.
          Senden(komm, HwKommUtil.cmd_BHand(ba, 1, 3));

          // The status answer for the channel is split into sections on "\n". Besides the
          // channel's own value, it holds sections for its forced and internal values.
          SaPropertyList status = new SaPropertyList(Senden(komm, HwKommUtil.cmd_GetStatus(aa)), "\n");
          Assert.Equal("12.5", status.Find(GpConvert.ToHex(aa.PIO)).GetItemString("v"));
          Assert.NotNull(status.Find(GpConvert.ToHex(aa.zwangshandID)));
          Assert.NotNull(status.Find(GpConvert.ToHex(aa.internID)));
          // A single value is read by sending the ID's section followed by an empty "[]" section,
          // the same form used for the parameter reads below.
          SaProperty zwangshand = new SaPropertyList(Senden(komm, GpConvert.ToSection(ba.zwangshandID) + "\n[]"), "\n").Find(GpConvert.ToHex(ba.zwangshandID));
          Assert.Equal("1", zwangshand.GetItemString("v"));
          Assert.Equal("256", zwangshand.GetItemString("s"));

          // the controller's clock set (as FormUploadCpu sets it), its status tells the time
          uint uiClock = TimeUtils.GetUnixTimeStamp(new System.DateTime(2020, 1, 1, 12, 0, 0));
          // The answer to the type-22 clock command is ignored. Status requests of type 1 are then
          // polled until SYSTEM's t lies within 5 seconds of the value set, which allows for the
          // clock moving on while waiting.
          komm.Ignore(komm.SendCommand("t=" + uiClock, 22));
          Assert.True(Steuerung.Warten(() => System.Math.Abs((long)new SaPropertyList(Senden(komm, "", 1), "\n").Find("SYSTEM").GetItemUInt("t") - uiClock) < 5));
        }
        finally
        {
          p.Close();
        }
      }
    }

    [Fact]
    public void ParameterWrittenOnlineGetsTheStationsTime()
    {
      HwPlant p = HwPlant.Neu("Komm3");
      using (Steuerung s = new Steuerung())
      {
        try
        {
          Steuerung.Stationen();
          CSaGPItemParameter para = p.Anlage.FbCfg.PARA.GetParameter(p.IdSollwert);
          // The new value is set on the parameter object in the program first, and
          // GP_SendParaToStation sends it from there.
          para.Wert = "55.5";
          AccessHandleManagerRWpara rw = new AccessHandleManagerRWpara(Globals.ModulConnectionManager, (SaPluginInterface.IProjektDaten)Globals.AppForm);
          object oResult = null;
          bool bComplete = false;
          uint uiId = 0;
          // The callback stores the completion flag, the parameter ID and the raw answer. The test
          // then waits on the flag and parses the answer.
          Assert.True(rw.GP_SendParaToStation(para, 0, HwPlant.ID_PLAN, Registry.Daten.Para_WriteCmdTimeout, SaPluginInterface.SendParaToStation.NoSaveStation,
            (b, id, err, res) => { uiId = id; oResult = res; bComplete = b; }));
          Assert.True(Steuerung.Warten(() => bComplete));
          Assert.Equal(p.IdSollwert, uiId);
          SaProperty answer = new SaPropertyList((string)oResult, "\n").Find(GpConvert.ToHex(p.IdSollwert));
          // A t above 0 shows that the station stamped the written value with its time.
          Assert.True(GpConvert.ToUInt(answer.GetItemString("t")) > 0);

          // The value is read back through a separate HwKommUtil, so the check does not depend on
          // the connection that wrote it.
          SaProperty read = new SaPropertyList(Senden(new HwKommUtil(1), GpConvert.ToSection(p.IdSollwert) + "\n[]"), "\n").Find(GpConvert.ToHex(p.IdSollwert));
          Assert.Equal("55.5", read.GetItemString("v"));
        }
        finally
        {
          p.Close();
        }
      }
    }

    [Fact]
    public void StaticSymTabAndSyncSectionGoToTheStationAndBack()
    {
      // the template plant: its controller (station 1) at I/O address 1
      string strFile = Plants.Datei("Komm5");
      // The template is copied with overwrite set, so a file left from an earlier run is replaced.
      System.IO.File.Copy(DriveUtil.DbVorlageNameXML(), strFile, true);
      IXRIRIO.GrafPro.DataBase.Anlage anlage = Daten.LoadProjekt(null, strFile, false, true);
      // The controller's I/O address is set in the loaded plant, and UpdateTables refreshes
      // HwInfo's lookups from it.
      anlage.HwCfg.Geraete[HwPlant.ID_ZG].Geraet.io_addr = "1";
      HwInfo.UpdateTables();
      using (Steuerung s = new Steuerung())
      {
        HwAnlagenStatus status = null;
        try
        {
          Steuerung.Stationen();
          AnlagenSymtabs tabs = new AnlagenSymtabs();
          SymTabCPU tab = tabs.GetSymTab(1);
          byte[] sta;
          // The static table is converted to binary. The StringBuilder passed in is fresh and is
          // not inspected afterwards.
          Assert.True(tab.ConvertStaticSymTabToBin(new StringBuilder(), out sta));
          SymTabSta symTabSta = new SymTabSta();
          symTabSta.SetData(1, sta);
          // WriteSymtab returns 1 for the one station written, and the sync section then carries
          // the table's CRC_32.
          Assert.Equal(1, symTabSta.WriteSymtab(1, (int)Registry.Daten.SymTab_Timeout));
          Assert.NotEqual(0, SymTabSync.WriteSyncSection(1, tab.CRC_32, true));

          SymTabSta gelesen = new SymTabSta();
          Assert.Equal(1, gelesen.ReadSymtab(new List<uint> { 1 }));
          // The bytes read back must equal the bytes written, and the decoded property list must
          // name the plant in section 0x01000000.
          Assert.Equal(sta, gelesen.GetData(1));
          Assert.Equal("Komm5", gelesen.GetPropList(1)["0x01000000"].GetItemString("NAME"));
          // read again: the station's new request is the one waited for
          Assert.Equal(1, gelesen.ReadSymtab(new List<uint> { 1 }));
          Assert.Equal(1, tabs.ReadSyncSections());
          // The CRC read from the station's sync section matches the one computed from the local
          // table.
          Assert.Equal(tab.CRC_32, tabs.OnlineCRC(1));

          // online, the station names the plant and the table's CRC
          status = new HwAnlagenStatus();
          Globals.OnlineBetrieb = true;
          Steuerung.Manager.Online = true;
          status.Online();
          // The result of the wait is not asserted. The next line asserts the state itself, so a
          // failure reports the actual status.
          Steuerung.Warten(() => AsStatus(status) == HwStationStatus.CAsStatus.AS_ONLINE);
          Assert.Equal(HwStationStatus.CAsStatus.AS_ONLINE, AsStatus(status));
          Assert.Equal("Komm5", status.FindModul(1).Onl_AnlagenName);
          Assert.Equal(tab.CRC_32, status.FindModul(1).Onl_CRC);
        }
        finally
        {
          Globals.OnlineBetrieb = false;
          if (status != null) status.Offline();
          // There is no HwPlant here, so the plant is removed by name.
          Daten.RemoveProjekt(anlage.Name);
        }
      }
    }

    [Fact]
    public void DynamicSymTabAndSarTabGoToTheStationAndBack()
    {
      HwPlant p = HwPlant.Neu("Komm6");
      using (Steuerung s = new Steuerung())
      {
        try
        {
          Steuerung.Stationen();
          // a value changed on the controller, as its dynamic table holds it
          string strId = GpConvert.ToHex(p.IdSollwert);
          byte[] dyn = null;
          // The dynamic table is built from one text section holding PWA and ZEIT for Sollwert.
          // ConvertToBin fills dyn through ref.
          Assert.True(new SymTabDynamic6610().ConvertToBin(ref dyn, new SaPropertyList("[" + strId + "]\nPWA=30.5\nZEIT=1700000000\n", "\n")));
          SymTabDyn symTabDyn = new SymTabDyn();
          symTabDyn.SetData(1, dyn);
          Assert.Equal(1, symTabDyn.WriteSymtab(1, (int)Registry.Daten.DynSymTab_Timeout));

          SaPropertyList list;
          // Two reading forms are used: one station with an out property list, and a list of
          // stations whose bytes stay in the reader. The second read must succeed again with the
          // same data.
          Assert.Equal(1, new SymTabDyn().ReadDynSymtab(1, out list));
          Assert.Equal("30.5", list[strId].GetItemString("PWA"));
          SymTabDyn gelesen = new SymTabDyn();
          Assert.Equal(1, gelesen.ReadDynSymtab(new List<uint> { 1 }));
          Assert.Equal(1, gelesen.ReadDynSymtab(new List<uint> { 1 }));
          Assert.Equal(dyn, gelesen.GetData(1));
          // The controller now reports the written value as v and the written ZEIT as t.
          SaProperty wert = new SaPropertyList(Senden(new HwKommUtil(1), GpConvert.ToSection(p.IdSollwert) + "\n[]"), "\n").Find(strId);
          Assert.Equal("30.5", wert.GetItemString("v"));
          Assert.Equal("1700000000", wert.GetItemString("t"));

          // SarTab as text, then in binary form
          byte[] txt = Encoding.ASCII.GetBytes("[0x90000001]\nK=1\n");
          SarTab sarTab = new SarTab();
          sarTab.SetDataTXT(1, txt);
          Assert.Equal(1, sarTab.WriteSymtab(1, (int)Registry.Daten.SarTab_Timeout));
          SarTab sarGelesen = new SarTab();
          Assert.Equal(1, sarGelesen.ReadSartab(new List<uint> { 1 }));
          Assert.Equal("TXT", sarGelesen.DataTyp(1));
          Assert.Equal(txt, sarGelesen.GetData(1));

          // The binary payload includes 0 and 255, and it must come back with type "BIN" and
          // unchanged.
          byte[] bin = { 1, 2, 3, 0, 255 };
          sarTab.SetDataBIN(1, bin);
          Assert.Equal(1, sarTab.WriteSymtab(1, (int)Registry.Daten.SarTab_Timeout));
          // A new reader is used, so the text result from before cannot be mixed into the binary
          // one.
          sarGelesen = new SarTab();
          Assert.Equal(1, sarGelesen.ReadSartab(new List<uint> { 1 }));
          Assert.Equal("BIN", sarGelesen.DataTyp(1));
          Assert.Equal(bin, sarGelesen.GetData(1));
        }
        finally
        {
          p.Close();
        }
      }
    }

    [Fact]
    public void StationThatDoesNotAnswerTimesOut()
    {
      HwPlant p = HwPlant.Neu("Komm4");
      // a station that takes the connection and never answers
      TcpListener stumm = new TcpListener(IPAddress.Parse("127.0.0.2"), Steuerung.FreePort());
      stumm.Start();
      List<TcpClient> clients = new List<TcpClient>();
      // Annehmen keeps accepting connections, and every client it accepts is collected for closing
      // in finally.
      stumm.BeginAcceptTcpClient(Annehmen, new object[] { stumm, clients });
      HwAnlagenStatus status = null;
      try
      {
        Steuerung.Init();
        // Steuerung is pointed at the listener's port, and the controller's IP is moved to the
        // listener before the tables are updated.
        Steuerung.UsePort(((IPEndPoint)stumm.LocalEndpoint).Port);
        p.Zg.IpAdr = "127.0.0.2";
        HwInfo.UpdateTables();
        Assert.True(Steuerung.Warten(() => HwInfo.CpuListe[0].IpAdr == "127.0.0.2"));   // (the list is kept 300 ms)
        Steuerung.Stationen();

        HwKommUtil komm = new HwKommUtil(1);
        ulong tn = komm.SendCommand("[0x01000000]\n[]", 0);
        byte[] data = null;
        int iRet = 0;
        // CheckReceiveData is polled until it returns nonzero. The expected value is -1, meaning
        // no answer arrived before the timeout.
        Assert.True(Steuerung.Warten(() => (iRet = komm.CheckReceiveData(tn, out data, 0)) != 0));
        Assert.Equal(-1, iRet);
        // The statistics must record one unanswered request and the 2000 ms timeout.
        Assert.Contains("ohne Antwort=1", Steuerung.Manager.CreateStatistik());
        Assert.Contains("Timeout (2000 ms)", Steuerung.Manager.CreateStatistik());

        status = new HwAnlagenStatus();
        Globals.OnlineBetrieb = true;
        Steuerung.Manager.Online = true;
        status.Online();
        // Going online against the silent station must end with both the station and its module
        // offline.
        Assert.True(Steuerung.Warten(() => status.FindModul(1).m_AsStatus == HwStationStatus.CAsStatus.AS_OFFLINE));
        Assert.Equal(HwStationStatus.CModStatus.MOD_OFFLINE, status.FindModul(1).m_ModStatus);
      }
      finally
      {
        Globals.OnlineBetrieb = false;
        Steuerung.Manager.Online = false;
        if (status != null) status.Offline();
        // The listener is stopped first, then the accepted clients are closed under the same lock
        // that Annehmen adds them under.
        stumm.Stop();
        lock (clients) clients.ForEach(c => c.Close());
        p.Close();
      }
    }

    /// <summary>
    /// The async state carries the listener and the client list in one object array.
    /// </summary>
    private static void Annehmen(System.IAsyncResult ar)
    {
      object[] o = (object[])ar.AsyncState;
      List<TcpClient> clients = (List<TcpClient>)o[1];
      try
      {
        // Each accepted client is stored under the lock, and accepting starts again for the next
        // connection. Once the listener is stopped, EndAcceptTcpClient throws, and the empty catch
        // ends the chain.
        lock (clients) clients.Add(((TcpListener)o[0]).EndAcceptTcpClient(ar));
        ((TcpListener)o[0]).BeginAcceptTcpClient(Annehmen, o);
      }
      catch (System.Exception)
      {
      }
    }
  }
}
