using System.IO;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.Import65xx
{
  /// <summary>
  /// The import of a 65xx (GrafKon) project (File menu, shown when Registry.Daten.Import65xxFlag is
  /// set): Select picks the project, StartImport reads it into a GrafKonImportData (blocks to create
  /// with the data points and parameters at their ports, IO blocks to link, plans to assign to
  /// stations) and puts the hardware of the project into Globals.HwList65xx. The caller lists
  /// ImportErrors and the hardware's ErrorLog in the check window and in the plant's LIST folder.
  /// <para>Nothing in the program describes the files of a 65xx project, so ReadProject cannot read
  /// them: it enters that as the import's problem and reads nothing.</para>
  /// </summary>
  public class Import65xx_Ctrl
  {
    private GrafKonImportData m_Data = new GrafKonImportData();
    private string m_strPfad = "";

    public GrafKonImportErrors ImportErrors
    {
      get { return m_Data.ImportErrors; }
    }

    /// <summary>
    /// Lets the user choose the folder of the project (starting in the folder of the last one,
    /// Registry.Daten.Import65xxAnlagenpfad); the folder's name is the name offered for the new
    /// plant. "" when the user cancels.
    /// </summary>
    public string Select()
    {
      using (FolderBrowserDialog dlg = new FolderBrowserDialog())
      {
        dlg.Description = LangUtils.Translate("Import65xx.ProjektWaehlen");
        if (Directory.Exists(Registry.Daten.Import65xxAnlagenpfad))
          dlg.SelectedPath = Registry.Daten.Import65xxAnlagenpfad;
        if (dlg.ShowDialog() != DialogResult.OK || dlg.SelectedPath.Trim().Length == 0)
          return "";
        m_strPfad = dlg.SelectedPath.TrimEnd('\\', '/');
      }
      Registry.Daten.Import65xxAnlagenpfad = Path.GetDirectoryName(m_strPfad) ?? m_strPfad;
      return Path.GetFileName(m_strPfad);
    }

    /// <summary>
    /// Reads the project chosen; problems go to ImportErrors.
    /// </summary>
    public void StartImport()
    {
      m_Data = new GrafKonImportData();
      Globals.HwList65xx = new c65HwList();
      ReadProject(m_strPfad);
    }

    /// <summary>
    /// Would fill m_Data from the project's files; their format is not known, so it enters that as
    /// the problem of the import.
    /// </summary>
    private void ReadProject(string strPfad)
    {
      ItemGrafKonImportError error = new ItemGrafKonImportError();
      error.Text = LangUtils.Translate("Import65xx.FormatUnbekannt", strPfad);
      m_Data.ImportErrors.Add(error);
    }
  }
}
