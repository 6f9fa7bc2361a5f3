/*
 * Each test starts a PDF list through the shared CPDFManagerThread.manager, giving it a configured
 * manager and a viewer group. It waits for the thread to stop, extracts the shown PDF's text with
 * pdftotext and searches it for the expected strings. The PDF's file name and group come back
 * through Plants.PdfDatei and Plants.PdfGroup, which are reset to null before each start so that a
 * leftover from another test cannot pass. Every test creates its own PdfPlant under a distinct
 * name and closes it in finally. Because the manager is one static instance, the tests rely on
 * running one at a time in the "Anlage" collection.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFUtils;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The PDF lists as the main window's Documentation menu (AppMainForm_Dokumentation.cs) and the BACnet
  /// containers' CSV export (AppMainForm_Toolbar.cs MakePDFfromCSVfile) start them: a manager handed to
  /// CPDFManagerThread with its viewer group; the file the viewer is given is read back with
  /// pdftotext. The plant is PdfPlant's.
  /// </summary>
  [Collection("Anlage")]
  public class PdfListTests
  {
    /// <summary>
    /// One parent control is created once and handed to every manager.
    /// </summary>
    private static readonly Control s_Parent = new Control();

    /// <summary>Runs the manager as the menu does; the text of the PDF shown in the group.</summary>
    private static string Run(CPDFBaseManager oManager, string strGroup)
    {
      Plants.PdfDatei = null;
      CPDFManagerThread.manager.baseManager = oManager;
      CPDFManagerThread.manager.baseManager.pdfGroup = strGroup;
      // startThread returns before the PDF is finished. Warten then polls isRunning.
      CPDFManagerThread.manager.startThread();
      Warten();
      // The failure message includes Plants.Status, so it shows why no PDF appeared.
      Assert.True(Plants.PdfDatei != null, "no PDF shown; status: " + Plants.Status);
      Assert.Equal(strGroup, Plants.PdfGroup);
      return PdfText(Plants.PdfDatei);
    }

    private static void Warten()
    {
      // 600 rounds of 100 ms let the thread run for up to 60 seconds before the test fails.
      for (int i = 0; i < 600 && CPDFManagerThread.manager.isRunning; i++)
        Thread.Sleep(100);
      Assert.False(CPDFManagerThread.manager.isRunning, "the PDF is still being made (a message open?)");
    }

    private static string PdfText(string strFile)
    {
      // the program names files with backslashes (Mono maps them); pdftotext needs the real path
      ProcessStartInfo psi = new ProcessStartInfo("pdftotext", "-layout \"" + strFile.Replace('\\', '/') + "\" -");
      psi.UseShellExecute = false;
      psi.RedirectStandardOutput = true;
      using (Process p = Process.Start(psi))
      {
        // Standard output is read to the end before WaitForExit, so the process cannot stall on a
        // full output pipe.
        string str = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return str;
      }
    }

    private static void Enthaelt(string strText, params string[] items)
    {
      foreach (string item in items)
        Assert.True(strText.Contains(item), "missing '" + item + "' in:\n" + strText);
    }

    [Fact]
    public void ProjectDocumentationOverview()
    {
      HwPlant p = PdfPlant.Neu("PdfDoku");
      try
      {
        string str = Run(new CDokumentationManager(s_Parent), "LISTE");
        Enthaelt(str, "PdfDoku", "Musterfirma", "Stadtwerke Nord", "K-4711", "Plan1", "AS 1");
      }
      finally { p.Close(); }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AssignmentList(bool bBetrieb)
    {
      // Each theory case gets its own plant name, so the two cases do not share a plant file.
      HwPlant p = PdfPlant.Neu(bBetrieb ? "PdfBelegB" : "PdfBelegD");
      try
      {
        CAssignmentListManager m = new CAssignmentListManager(TAssignmentListType.projectListVariablePath, s_Parent);
        m.showSaveAs = false;
        m.printCheckColumns = bBetrieb;
        string str = Run(m, "HW");
        Enthaelt(str, "Aussenfuehler", "Nordseite", "Kesselfreigabe", "Anlagendruck", "Stadtwerke Nord", "127.0.0.1", "GND", "24 V AC");
        // "Visum" appears only when the check columns are printed.
        Assert.Equal(bBetrieb, str.Contains("Visum"));
      }
      finally { p.Close(); }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ModbusDataPointList(bool bBetrieb)
    {
      HwPlant p = PdfPlant.Neu(bBetrieb ? "PdfModbusB" : "PdfModbusD");
      try
      {
        CModbusDPListManager m = new CModbusDPListManager(TModbusDPListType.projectListVariablePath, s_Parent);
        m.showSaveAs = false;
        m.printCheckColumns = bBetrieb;
        string str = Run(m, "HW");
        Enthaelt(str, "Modbus RTU Slave", "19200", "TA", "Aussentemperatur", "40001", "Pumpe", "Sollwert", "40010");
      }
      finally { p.Close(); }
    }

    [Fact]
    public void ParameterList()
    {
      HwPlant p = PdfPlant.Neu("PdfPara");
      try
      {
        CListManager m = new CListManager(s_Parent);
        m.listType = TListType.parameterList;
        m.showFilter = false;
        string str = Run(m, "LISTE");
        Enthaelt(str, "Sollwert", "Heizgrenze", "18.5", "Freigabe", "Sommerbetrieb", "Nachtmodus", "Kesselfolge");
        // The parameter list must leave out the signal Brenner, just as the signal list below must
        // leave out the parameter Heizgrenze.
        Assert.DoesNotContain("Brenner", str);
      }
      finally { p.Close(); }
    }

    [Fact]
    public void SignalList()
    {
      HwPlant p = PdfPlant.Neu("PdfSig");
      try
      {
        CListManager m = new CListManager(s_Parent);
        m.listType = TListType.signalList;
        m.showFilter = false;
        string str = Run(m, "LISTE");
        Enthaelt(str, "TA", "Vorlauf", "Pumpe", "Brenner", "Betriebsart", "Lueftungsstufe");
        Assert.DoesNotContain("Heizgrenze", str);
      }
      finally { p.Close(); }
    }

    /// <summary>The list of both opens the filter; the user takes it as it is (OK).</summary>
    [Fact]
    public void ParameterAndSignalList()
    {
      HwPlant p = PdfPlant.Neu("PdfBeide");
      try
      {
        CListManager m = new CListManager(s_Parent);
        // The enum member is spelled as the library declares it.
        m.listType = TListType.paramterAndSignalList;
        m.showFilter = true;
        // Run is not used here, because the filter form has to be confirmed between starting the
        // thread and waiting for it.
        Plants.PdfDatei = null;
        CPDFManagerThread.manager.baseManager = m;
        CPDFManagerThread.manager.baseManager.pdfGroup = "LISTE";
        CPDFManagerThread.manager.startThread();
        Form filter = null;
        // For up to 60 seconds, the test looks every 100 ms for a visible CListManagerFilterForm
        // among the open forms.
        for (int i = 0; i < 600 && filter == null; i++)
        {
          Thread.Sleep(100);
          foreach (Form f in Application.OpenForms)
            if (f is CListManagerFilterForm && f.Visible) filter = f;
        }
        Assert.NotNull(filter);
        // The button belongs to the filter form's thread, so the click goes through Invoke.
        filter.Invoke(new MethodInvoker(() => ((Button)filter.Controls["m_ctrlOKButton"]).PerformClick()));
        Warten();
        Assert.Equal("LISTE", Plants.PdfGroup);
        string str = PdfText(Plants.PdfDatei);
        Enthaelt(str, "Sollwert", "Nachtmodus", "TA", "Vorlauf", "Lueftungsstufe");
      }
      finally { p.Close(); }
    }

    [Fact]
    public void ParameterAcquisitionList()
    {
      HwPlant p = PdfPlant.Neu("PdfAufnahme");
      try
      {
        string str = Run(new CParameterAquisitionListManager(s_Parent), "LISTE");
        Enthaelt(str, "Wert Station", "Sollwert", "Heizgrenze", "18.5", "Freigabe", "Kesselfolge");
      }
      finally { p.Close(); }
    }

    [Fact]
    public void TimeProgrammeAndCalendarList()
    {
      HwPlant p = PdfPlant.Neu("PdfZeit");
      try
      {
        string str = Run(new CTimeprogrammAndCalendarManager(s_Parent), "LISTE");
        // The expected strings cover both time programmes' intervals and the calendar's single
        // days and ranges.
        Enthaelt(str, "ZP_Heizung", "Heizzeiten", "ZP_Lueftung", "06:00 - 22:00", "08:15 - 12:30", "07:45 - 16:00",
                 "01.01.2025 - 31.12.2025", "24.12.", "01.08.2025 - 15.08.2025",
                 "Feiertage", "Betriebsurlaub", "25.12.", "03.08.2026 - 14.08.2026");
      }
      finally { p.Close(); }
    }

    [Theory]
    [InlineData(TBACnetObjectListSortedBy.device)]
    [InlineData(TBACnetObjectListSortedBy.station)]
    public void BACnetObjectList(TBACnetObjectListSortedBy sortierung)
    {
      // The sort order is part of the plant name, so each theory case has its own plant.
      HwPlant p = PdfPlant.Neu("PdfBACnet" + sortierung);
      try
      {
        CBACnetObjectListManager m = new CBACnetObjectListManager(s_Parent);
        m.sorting = sortierung;
        string str = Run(m, "BACNET");
        Enthaelt(str, "AV_Vorlauf", "Vorlauf Heizkreis", "AV_Heizgrenze", "BV_Freigabe", "TA");
        if (sortierung == TBACnetObjectListSortedBy.device)
          Assert.True(str.IndexOf("AV_Heizgrenze") < str.IndexOf("AV_Vorlauf") && str.IndexOf("AV_Vorlauf") < str.IndexOf("BV_Freigabe"));
      }
      finally { p.Close(); }
    }

    /// <summary>A CSV as the BACnet containers export it, in the plant's BACnetRef folder.</summary>
    private static string Csv(HwPlant p, string strName, params string[] lines)
    {
      // The project path is turned to forward slashes before the folder is created, and the CSV is
      // written there.
      string strDir = Path.Combine(p.Anlage.ProjektPfad.Replace('\\', '/'), "BACnetRef");
      Directory.CreateDirectory(strDir);
      string strFile = Path.Combine(strDir, strName);
      File.WriteAllLines(strFile, lines);
      return strFile;
    }

    [Fact]
    public void BACnetReferenceList()
    {
      HwPlant p = PdfPlant.Neu("PdfRef");
      try
      {
        CBACnetReferenceListManager m = new CBACnetReferenceListManager(s_Parent);
        // The rows are three header lines, three blank lines, a tab-separated column head and then
        // data rows. One row has empty first and second cells and carries only a second target.
        m.csvPath = Csv(p, "Referenzen.csv", "Projekt:PdfRef", "Modul:1", "Device:4711", "", "", "", "Quelle\tObjekt\tZiel",
                        "AV_Vorlauf\tAnalogWert 1\tAS 2 Kessel", "\t\tAS 3 Lueftung", "BV_Freigabe\tBinaerWert 7\tAS 2 Kessel");
        string str = Run(m, "BACNET");
        Enthaelt(str, "PdfRef", "4711", "AV_Vorlauf", "AS 2 Kessel", "AS 3 Lueftung", "BV_Freigabe", "BinaerWert 7");
      }
      finally { p.Close(); }
    }

    [Fact]
    public void BACnetPropertyList()
    {
      HwPlant p = PdfPlant.Neu("PdfProp");
      try
      {
        CBACnetObjectPropertyListManager m = new CBACnetObjectPropertyListManager(s_Parent);
        // Each object's properties form one block of tab-separated rows, and two blank lines
        // separate the blocks.
        m.csvPath = Csv(p, "Eigenschaften.csv", "Projekt:PdfProp", "Modul:1", "Device:4711", "", "", "",
                        "Object_Name\tAV_Vorlauf\tCharacterString\tR", "Present_Value\t21.5\tReal\tW", "", "",
                        "Object_Name\tBV_Freigabe\tCharacterString\tR", "Present_Value\tactive\tEnumerated\tW", "", "");
        string str = Run(m, "BACNET");
        Enthaelt(str, "PdfProp", "4711", "AV_Vorlauf", "21.5", "BV_Freigabe", "active");
      }
      finally { p.Close(); }
    }

    /// <summary>An empty CSV: the reference list manager rejects it, no PDF, the status line says why.</summary>
    [Fact]
    public void EmptyCsvGivesNoReferenceList()
    {
      HwPlant p = PdfPlant.Neu("PdfRefLeer");
      try
      {
        CBACnetReferenceListManager m = new CBACnetReferenceListManager(s_Parent);
        // With no lines given, Csv writes an empty file.
        m.csvPath = Csv(p, "Leer.csv");
        Plants.PdfDatei = null;
        // Status is reset too, so the message checked below is the one from this run.
        Plants.Status = null;
        CPDFManagerThread.manager.baseManager = m;
        CPDFManagerThread.manager.baseManager.pdfGroup = "BACNET";
        CPDFManagerThread.manager.startThread();
        Warten();
        Assert.Null(Plants.PdfDatei);
        // No PDF may exist in the CSV's folder after the rejected run.
        Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(m.csvPath), "*.pdf"));
        Assert.Contains("ungültige Anzahl von Zeilen", Plants.Status);
      }
      finally { p.Close(); }
    }
  }
}
