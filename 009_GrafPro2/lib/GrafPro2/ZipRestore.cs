using System;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace GrafPro2
{
  /// <summary>
  /// Restores a plant archive (ZIP, or the text form .arc, see <see cref="ZipUtils"/>) as written
  /// by Anlage.DoZIP: the plant file &lt;name&gt;.xml and the plant's sub-folders, stored under
  /// their full paths. The plant file is the shallowest *.xml of the archive; it and everything
  /// below its folder are written into the target folder, paths kept. The archive is chosen among
  /// the archives of the plants (<see cref="FormOpenAnlage"/> modes 1 and 2) or searched anywhere.
  /// </summary>
  public class ZipRestore
  {
    private string m_strProjektName = "";
    private string m_strProjektPfad = "";

    /// <summary>The name of the plant in the archive (known once an archive is chosen or extracted).</summary>
    public string ProjektName
    {
      get { return m_strProjektName; }
    }

    /// <summary>The folder the plant was extracted into.</summary>
    public string ProjektPfad
    {
      get { return m_strProjektPfad; }
    }

    private static string ArchivUnterordner
    {
      get { return IXRIRIO.GrafPro.Registry.Daten.PathDef.GetXmlProp("Arch", "ProjectArchieve", "Path"); }
    }

    /// <summary>
    /// Lets the user choose a plant that has archives and then one of them (or search an archive
    /// anywhere); the archive file, "" when cancelled or when it holds no plant.
    /// </summary>
    public string SelectProject()
    {
      FormOpenAnlage dlg = new FormOpenAnlage(DriveUtil.AnlagenPfad());
      dlg.Mode = 1;
      if (dlg.ShowDialog() != DialogResult.OK)
        return "";
      string strArchiv = dlg.ArchivFile;
      if (strArchiv.Length == 0)
        strArchiv = SelectArchive(dlg.ProjektName);
      if (strArchiv.Length == 0 || !Pruefen(strArchiv))
        return "";
      return strArchiv;
    }

    /// <summary>Lets the user choose an archive of the plant; the archive file, "" when cancelled.</summary>
    public string SelectArchive(string strAnlage)
    {
      FormOpenAnlage dlg = new FormOpenAnlage(DriveUtil.ProjektSubDir(strAnlage, ArchivUnterordner));
      dlg.Mode = 2;
      if (dlg.ShowDialog() != DialogResult.OK)
        return "";
      return dlg.FullFileName;
    }

    /// <summary>
    /// The plant may be restored into the plants' folder: true when no plant of its name is
    /// there or the user agrees to overwrite it.
    /// </summary>
    public bool CheckDestination()
    {
      if (m_strProjektName.Length == 0)
        return false;
      string strDatei = Path.Combine(DriveUtil.ProjektDirectoryVorlage(m_strProjektName), m_strProjektName + ".xml");
      if (!File.Exists(strDatei))
        return true;
      return MessageBoxSa.Show(LangUtils.Translate("ZipRestore.Ueberschreiben", m_strProjektName), LangUtils.Translate("GrafPro.ZipRestore"),
                               MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
    }

    /// <summary>Restores the plant into its folder in the plants' folder.</summary>
    public bool Extract(string strArchiv)
    {
      if (m_strProjektName.Length == 0 && !Pruefen(strArchiv))
        return false;
      return Extract(strArchiv, DriveUtil.ProjektDirectoryVorlage(m_strProjektName));
    }

    /// <summary>Restores the plant into the folder given; false (with a message) when that fails.</summary>
    public bool Extract(string strArchiv, string strZiel)
    {
      try
      {
        string strZip = ZipUtils.RestoreZipArchiveFromStringArchive(strArchiv, null);
        if (strZip.Length == 0)
          return KeinArchiv();
        using (ZipFile zf = new ZipFile(strZip))
        {
          string strPrefix;
          ZipEntry xml = FindeAnlage(zf, out strPrefix);
          if (xml == null)
            return KeinArchiv();
          Directory.CreateDirectory(strZiel);
          foreach (ZipEntry ze in zf)
          {
            if (!ze.IsFile || !ze.Name.StartsWith(strPrefix))
              continue;
            string strRel = ze.Name.Substring(strPrefix.Length);
            if (Array.IndexOf(strRel.Split('/'), "..") >= 0)
              continue;
            string strDatei = Path.Combine(strZiel, strRel.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(strDatei));
            using (Stream s = zf.GetInputStream(ze))
            using (FileStream fs = File.Create(strDatei))
              s.CopyTo(fs);
          }
        }
        m_strProjektPfad = strZiel;
        return true;
      }
      catch (Exception ex)
      {
        MessageBoxSa.Show(LangUtils.TranslateMsgBoxText("MSG_Projektarchiv_defekt", ex.Message), LangUtils.Translate("GrafPro.ZipRestore"));
        return false;
      }
    }

    /// <summary>Reads the plant's name from the archive; false (with a message) when it holds none.</summary>
    private bool Pruefen(string strArchiv)
    {
      try
      {
        string strZip = ZipUtils.RestoreZipArchiveFromStringArchive(strArchiv, null);
        if (strZip.Length == 0)
          return KeinArchiv();
        using (ZipFile zf = new ZipFile(strZip))
        {
          string strPrefix;
          return FindeAnlage(zf, out strPrefix) != null || KeinArchiv();
        }
      }
      catch (Exception ex)
      {
        MessageBoxSa.Show(LangUtils.TranslateMsgBoxText("MSG_Projektarchiv_defekt", ex.Message), LangUtils.Translate("GrafPro.ZipRestore"));
        return false;
      }
    }

    /// <summary>The plant file of the archive (the shallowest *.xml); its folder in the archive ends strPrefix.</summary>
    private ZipEntry FindeAnlage(ZipFile zf, out string strPrefix)
    {
      ZipEntry xml = null;
      int iTiefe = int.MaxValue;
      foreach (ZipEntry ze in zf)
      {
        if (!ze.IsFile || !ze.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
          continue;
        int i = ze.Name.Split('/').Length;
        if (i < iTiefe)
        {
          xml = ze;
          iTiefe = i;
        }
      }
      strPrefix = "";
      if (xml == null)
        return null;
      int iPos = xml.Name.LastIndexOf('/');
      strPrefix = xml.Name.Substring(0, iPos + 1);
      m_strProjektName = Path.GetFileNameWithoutExtension(xml.Name.Substring(iPos + 1));
      return xml;
    }

    private static bool KeinArchiv()
    {
      MessageBoxSa.Show(LangUtils.Translate("MSG_Kein_Projektarchiv"), LangUtils.Translate("GrafPro.ZipRestore"));
      return false;
    }
  }
}
