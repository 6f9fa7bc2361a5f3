using System;

namespace GProProgrammInfo
{
  [AttributeUsage(AttributeTargets.All)]
  public class AssemblyRevisionInfoBlock : System.Attribute
  {
    /// <summary>
    /// Holds the text exactly as passed to the attribute; it is exposed only through InfoBlock.
    /// </summary>
    string m_strInfoBlock;

    public AssemblyRevisionInfoBlock(string strInfoBlock)
    {
      m_strInfoBlock = strInfoBlock;
    }

    public virtual string InfoBlock
    {
      get
      {
        return m_strInfoBlock;
      }
    }
  }

  /// <summary>
  /// Enthält alle offeziellen Versionsnummern und deren Festlegung im Code.
  /// </summary>
  public class VersionDef
  {
    #region Informationen der Assembly-AssemblyInfo.cs

    /// <summary>
    /// Titel der Anwendung
    /// </summary>
    public const string Title = "IXRIRIO Grafische Projektierung TROVIS 6690";
    /// <summary>
    /// Firmenname
    /// </summary>
    public const string Company = "IXRIRIO AG";
    /// <summary>
    /// Produktname
    /// </summary>
    public const string Product = "IXRIRIO Grafische Projektierung TROVIS 6690";
    /// <summary>
    /// Warenzeichenhinweise
    /// </summary>
    public const string Trademark = "";

    /// <summary>
    /// Kennung für die Releaseversionsnummer
    /// </summary>
    public const string ReleaseVersionHead = "Release:";
    /// <summary>
    /// Releaseversionsnummer
    /// </summary>
    public const string ReleaseVersion = "3.91.03 [Rev. 449]";
    /// <summary>
    /// Copyrighttext
    /// </summary>
    public const string Copyright = "Copyright © IXRIRIO AG 2023";

    #endregion

    #region ##### Letzte konsolidierte Reversionen der Anwendung #####

    /// <summary>
    /// SVN-Version-Infos
    /// </summary>
    public class SubVersionInfo
    {
      /// <summary>
      /// SVN-Versionsstring
      /// </summary>
      public string RevVersionString = "-//-";
      /// <summary>
      /// Änderungsstring
      /// </summary>
      public string RevModifikations = "-//-";
      /// <summary>
      /// Check-In-Datum.Zeit
      /// </summary>
      public string RevDateString = "-//-";
      /// <summary>
      /// Revisionsbereich
      /// </summary>
      public string RevRange = "-//-";
      /// <summary>
      /// Quellpfad
      /// </summary>
      public string RevURL = "-//-";
    }

    /// <summary>
    /// Globale Rev-Definition für Hauptapp-Projekt
    /// </summary>
    public static SubVersionInfo CurrentSubVersionInfo = new SubVersionInfo();

    #endregion


    #region ##### Versionierung gemäß Git #####


    /// <summary>
    /// Versionswerte gemäß GIT-Info
    /// Die entsprechenden Variablen (inkl. der Präfixe!) werden über eine Build-Event-Datei aus der GIT-Info
    /// generiert und in den entsprechenden Code-Versionsdateien abgelegt. Die auchführenden Events entsprechen genau
    /// den für den Bereich der SVN-Versionsübernahme verwendeten Build-Event-Anweisungen
    /// </summary>
    public class GitInfo : SubVersionInfo
    {
      /// <summary>
      /// GIT-info-Textpassage
      /// </summary>
      public string Message = "-//-";
      /// <summary>
      /// Ggf. mit GIT-Info hinzugefügte Builddefinition 
      /// </summary>
      public string AppBuildInfoFromGit
      {
        get
        {
          if (!string.IsNullOrWhiteSpace(Message))
          {
            // Takes the text between the last " V" before the last " ###" and that marker,
            // trimmed; "Build V3.91.03 Rev. 449 ###" gives "3.91.03 Rev. 449". Without " ###" or "
            // V" the result is an empty string.
            int iPosEnd = Message.LastIndexOf(" ###");
            if (iPosEnd >= 0)
            {
              // The search runs backwards from the " ###" position, so a " V" after the marker is
              // never used.
              int iPosStart = Message.LastIndexOf(" V", iPosEnd);
              if (iPosStart >= 0)
                return Message.Substring(iPosStart + 2, iPosEnd - iPosStart - 2).Trim();
            }
          }
          return "";
        }
      }
      /// <summary>
      /// Ggf. mit in build-Message derklarierte git-Versionsinfo
      /// </summary>
      public string VersionFromGit
      {
        get
        {
          string sGitBuildInfos = AppBuildInfoFromGit;
          if (!string.IsNullOrWhiteSpace(sGitBuildInfos))
          {
            // " REV" is matched case-insensitively via ToUpper; the version is everything before
            // it, e.g. "3.91.03" from "3.91.03 Rev. 449".
            int iPosRev2 = sGitBuildInfos.ToUpper().IndexOf(" REV");
            if (iPosRev2 >= 0)
            {
              return sGitBuildInfos.Substring(0, iPosRev2);
            }
          }
          return "";
        }
      }
      /// <summary>
      /// Ggf. mit in build-Message derklarierte git-RevisionsInfo
      /// </summary>
      public string RevisionFromGit
      {
        get
        {
          string sGitBuildInfos = AppBuildInfoFromGit;
          if (!string.IsNullOrWhiteSpace(sGitBuildInfos))
          {
            int iPosRev2 = sGitBuildInfos.ToUpper().IndexOf(" REV");
            if (iPosRev2 >= 0)
            {
              // Skips only the leading space, so the result keeps the keyword, e.g. "Rev. 449".
              return sGitBuildInfos.Substring(iPosRev2 + 1);
            }
          }
          return "";
        }
      }
      /// <summary>
      /// Ggf. mit Git-Info hinzugefügte Build und Revisionsdefinition 
      /// </summary>
      public string BuildInfoFromGit
      {
        get
        {
          string sVersion = VersionFromGit;
          string sRevision = RevisionFromGit;

          // Both parts must be present; the result then has the same shape as ReleaseVersion, e.g.
          // "3.91.03 [Rev. 449]".
          if (!string.IsNullOrWhiteSpace(sVersion) && !string.IsNullOrWhiteSpace(sRevision))
          {
            return sVersion + " [" + sRevision + "]";

          }
          return "";
        }
      }
      /// <summary>
      /// Ggf. mit GIT-Info hinzugefügte Autorendefinition 
      /// </summary>
      public string Author = "-//-";
    }

    #endregion





    #region ##### Festlegung der verschiedenen Versons- und Release-Nummerierungen #####

    #region ==> Einstellungen im Code <#================================================================

    /// <summary>
    /// Kennung für die Nummer der aktuell verwendeten statischen Symboltabellen-Version 
    /// </summary>
    public const string SymTabHeadStatic = "STSRev:";
    /// <summary>
    /// Aktuell verwendete statische Symboltabellen-Version 
    /// </summary>
    public const string SymTabVersionStatic = "8";

    /// <summary>
    /// Kennung für die Nummer der aktuell verwendeten Symboltabellen-Version für dynamische Symboltabellendaten
    /// </summary>
    public const string SymTabHeadDynamic = "STDRev:";
    /// <summary>
    /// Aktuell verwendete Symboltabellen-Version für dynamische Symboltabellendaten
    /// </summary>
    public const string SymTabVersionDynamic = "1";

    /// <summary>
    /// Kennung für die unterstützte Firmware-Version im Mess- und Steuergerät
    /// </summary>
    public const string FirmwareHead = "FWRev:";
    /// <summary>
    /// Separierter Sting für zwei unterstützte Firmware-Versionen [bds und star] im Mess- und Steuergerät
    /// </summary>
    public const string FirmwareVersion = "6610 3.70 (>=944) / 6611-2 3.90 (>=1628604000)";

    /// <summary>
    /// Kennung für den individuell aktuellen Zustand der Anwendung im Anwendungs-Header
    /// </summary>
    public const string CommentTextHead = "Comment:";
    /// <summary>
    /// Meldung im  Anwendungs-Header
    /// </summary>
    public const string CommentText = "RELEASE (Hotfix) | 13.02.2023";

    /// <summary>
    /// Kennung für den individuellen (Zusatz-)Zustand der Anwendung im Anwendungs-Header
    /// </summary>
    public const string ExtCommentTextHead = "CommentExt:";
    /// <summary>
    /// Meldung im  Anwendungs-Header
    /// </summary>
    public const string ExtCommentText = "";

    /// <summary>
    /// Kennung für den Kenner- und Revisionsdaten-Block in der BIN-Datei der Anwendung
    /// </summary>
    public const string KennerBinBlockHead = "Marker:";
    /// <summary>
    /// Kennung für die Größe des Kenner- und Revisionsdaten-Blockes in der BIN-Bin-Datei der Anwendung
    /// </summary>
    public const string SizeBinBlockHead = "Size:";
    /// <summary>
    /// Der Text des Kenner- und Revisionsdaten-Blockes in der BIN-Bin-Datei der Anwendung
    /// </summary>
    public const string KennerBinBlock = "$ % $ _ G R A F P R O _ R E V I S I O N _ D A T A _ $ % $";
    /// <summary>
    /// Die Größe des Kenner- und Revisionsdaten-Blockes in der BIN-Bin-Datei der Anwendung in Hexa
    /// </summary>
    public const string SizeBinBlock = "0x7000";          // im Hexa-Design (Block endet auf Adresse 0x..F.EFF)

    /// <summary>
    /// Diese Definition listet die o.ä. Kennungen und Texte der individuellen Anwendungs-Version auf
    /// </summary>
    public const string SpecialRevisonInfoBlock = KennerBinBlockHead + KennerBinBlock + 
                                                  "\t" + SizeBinBlockHead + SizeBinBlock +
                                                  "\t" + ReleaseVersionHead + ReleaseVersion +
                                                  "\t" + SymTabHeadStatic + SymTabVersionStatic +
                                                  "\t" + SymTabHeadDynamic + SymTabVersionDynamic +
                                                  "\t" + FirmwareHead + FirmwareVersion +
                                                  "\t" + CommentTextHead + CommentText +
                                                  "\t" + ExtCommentTextHead + ExtCommentText;

    #endregion ==> Einstellungen im Code <=====================================================






    #region ==> Parser-Funktionen für die Ermitlung der Versionsinformationen <======
    /// <summary>
    /// Strukur für die separierte Originalrelease-Version als Numerikwerte, Beta-Statusmeldung, etc.
    /// </summary>
    public class ParsedVerInfo
    {
      /// <summary>
      /// Numerischer und Zahlenwert der Relase-Version als zusammengesetzter Integerwert
      /// mit 100-facher Überhöhung des Major-Anteiles
      /// </summary>
      public int VersionNum { get { return Major * 100 + Minor; } }
      /// <summary>
      /// Minor is shown with two digits, so Major 3 and Minor 5 give "3.05".
      /// </summary>
      public override string ToString()
      {
        // Invalid results print "---" instead of the -1 or 0 placeholders.
        return Valid ? (Major.ToString() + "." + Minor.ToString("D02")) : "---";
      }

      public bool Valid = false;
      public string Error = "";

      public int Major = -1;
      public int Minor = -1;
      public bool Beta = false;

      /// <summary>
      /// int.MaxValue marks "no optional number found" on a successful parse.
      /// </summary>
      public int OptionalNumber = int.MaxValue;
    }

    public static ParsedVerInfo ParseReleaseVersionString(string strVer)
    {
      VersionDef.ParsedVerInfo pvi = new VersionDef.ParsedVerInfo();
      try
      {
        string strFullVersion = strVer.Trim();

        // Parsen der Versionsdaten
        if (strFullVersion.Length > 0)
        {
          int iPos1 = strFullVersion.IndexOf('.');
          int iPos2 = strFullVersion.LastIndexOf('(');  // andere optionale Zusatznummer ???
          int iPos3 = strFullVersion.LastIndexOf(')');
          // 'ß' is searched first; 'B' is used only if no 'ß' occurs anywhere.
          int iPos4 = strFullVersion.IndexOf('ß');   // Zeichen ß = FONT 12 !! '(Internal Debug)'
          if (iPos4 < 0)
            iPos4 = strFullVersion.IndexOf('B');     // 'Beta' !!

          // Since iPos1 + 3 >= 4 is the same as iPos1 >= 1, the rule is only that a '.' exists and
          // is not the first character. Anything else falls through to the invalid result with
          // zeros.
          if ((iPos1 + 1 + 2) >= 4 && iPos1 >= 1)     // Minimum 1.00
          {
            int iVerMajor = -1;
            int iVerMinor = -1;
            // Major is all text before the first '.', so it must be a plain integer; a prefix such
            // as "App-V" makes TryParse fail and Valid false.
            string sVerMajor = strFullVersion.Substring(0, iPos1);
            string sVerMinor = "";
            // Minor is always two characters: two after the dot if present, otherwise the one
            // character plus '0', so "2.8" gives minor 80. With nothing after the dot, Substring
            // throws and the catch returns an invalid result.
            if (iPos1 + 2 < strFullVersion.Length)
              sVerMinor = strFullVersion.Substring(iPos1 + 1, 2);  // auch mit "App-V2.80B" OK
            else // ~'.8'
              sVerMinor = strFullVersion.Substring(iPos1 + 1, 1) + '0';  // symmetrisch '.0x' ~'.xx'

            // 0xdf is 'ß'. A beta marker in the second minor position is replaced by '0', so
            // "2.8B" parses as 2.80 and the beta state is kept only in the Beta flag.
            if (sVerMinor[1] == 0xdf || sVerMinor[1] == 'B')  // App-Version B als alphanumerisch: ß
              sVerMinor = sVerMinor[0] + "0";                 // App-Version Major.B(eta) ==> .X0 --- beta intern als flag

            pvi.Valid = (int.TryParse(sVerMajor, out iVerMajor) && int.TryParse(sVerMinor, out iVerMinor));
            // On failure Major and Minor keep -1 although the method still returns here, unlike
            // the fall-through path below, which sets 0.
            if (pvi.Valid)
            {
              pvi.Major = iVerMajor;
              pvi.Minor = iVerMinor;
            }

            // A marker at index 0 is not counted as beta; any later 'ß' or 'B' is, even outside
            // the minor part.
            pvi.Beta = iPos4 > 0 && iPos4 < strFullVersion.Length;

            string strOptionalNumber = "";
            // The optional number lies between the last '(' and the last ')' and needs at least
            // one character between them; "3.70 (944)" gives 944. If it is not an integer,
            // OptionalNumber stays int.MaxValue.
            if (iPos2 > 0 && iPos3 > 0 && iPos3 > (iPos2 + 1))
            {
              strOptionalNumber = strFullVersion.Substring(iPos2 + 1, iPos3 - iPos2 - 1);
              if (int.TryParse(strOptionalNumber, out iVerMajor))
                pvi.OptionalNumber = iVerMajor;
            }

            int iStart = iPos4 >= 0 ? iPos4 + 1 : (iPos1 + 1 + 2);
            int iLen = iPos2 >= 0 ? iPos2 - 1 : strFullVersion.Length - 1;
            return pvi;
          }
        }
      }
      catch (Exception ex)
      {
        pvi.Error = ex.Message;
      }
      // Reached for empty or whitespace input, a missing or leading '.', or any exception (a null
      // strVer ends up here with Error set). All numbers are forced to 0 in that case.
      pvi.Valid = false;
      pvi.Major = 0;
      pvi.Minor = 0;
      pvi.OptionalNumber = 0;
      return pvi;  
    }
    #endregion

    #endregion // Festlegung der verschiedenen Versons- und Release-Nummerierungen =============
  }

}
