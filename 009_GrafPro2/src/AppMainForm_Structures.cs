/*
 * Holds helper types nested in the main form: two callback delegates, a sequential Unicode struct
 * laid out like the Windows OSVERSIONINFOEX record for platform calls, an item for a recovery file
 * that can promote a "$.xml" file to a normal ".xml" file, and data classes that collect parts
 * with an unsupported version number per CPU. The types share no state. ItemRestoreProcessed works
 * only on its own FileName field, and MismatchVersion.IsErrorDef reports whether any mismatch was
 * collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace GrafPro2
{
    public partial class AppMainForm : System.Windows.Forms.Form,
                                        IXRIRIO.E33_Utils.EventLog.IEventLogNotiy,
                                        IXRIRIO.E33_Utils.GrafPro.IMessengerNotify,
                                        SaPluginInterface.IProjektDaten,
                                        SaPluginInterface.ISaPluginHost,
                                        SaPluginInterface.IAppForm,
                                        IXRIRIO.E33_Utils.GrafPro.Interface.IAppForm_Base,
                                        SaPluginInterface.IAppFormFunc,
                                        SaPluginInterface.ISplashWindow,
                                        IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox.IFrmGpErrorText
    {
        /// <summary>
        /// Deleagte muss im MainThread aufgerufen werden (siehe OnShowSplashDelegate); damit kann das Splash vom SubThread initialisiert werden 
        /// </summary>
        /// <param name="strText"></param>
        public delegate void ShowSplashHandler(string strText);
        public delegate void WriteStatusMessageHandler(string strMsg);

        /// <summary>
        /// Sequential layout keeps the fields in declaration order. CharSet.Unicode makes
        /// CSDVersion marshal as UTF-16. Field order and sizes must stay as they are so the struct
        /// matches the native record, whose OSVersionInfoSize member the Windows API expects to
        /// hold the size of the structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct OSVERSIONINFOEX
        {
            internal int OSVersionInfoSize;
            internal int MajorVersion;
            internal int MinorVersion;
            internal int BuildNumber;
            internal int PlatformId;
            /// <summary>
            /// ByValTStr with SizeConst 128 embeds a fixed buffer of 128 characters inside the
            /// struct, which is 256 bytes with the Unicode charset.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            internal string CSDVersion;
            internal UInt16 ServicePackMajor;
            internal UInt16 ServicePackMinor;
            internal Int16 SuiteMask;
            internal byte ProductType;
            internal byte Reserved;
        }


        #region class ItemRestoreLastSession


        /// <summary>
        /// ItemDef für die Grid's, die alle Wiederherstellungsdateien auf der Festplatte anzeigen
        /// </summary>
        private class ItemRestoreLastSession
        {
            public DateTime Date;
            /// <summary>
            /// Takes the path in FileName, removes the trailing 5 characters "$.xml" and appends
            /// ".xml", then moves the file to that name and deletes a sibling "$.tmp" file if one
            /// exists. For example, "C:\data\plant$.xml" becomes "C:\data\plant.xml" and
            /// "C:\data\plant$.tmp" is removed. Returns true only when the name matched and these
            /// steps ran without an exception.
            /// </summary>
            public bool ItemRestoreProcessed()
            {                
                try
                {
                    if (FileName.EndsWith("$.xml") && FileName.EndsWith("$.tmp") == false)
                    {
                        string strFileName = FileName.Substring(0, FileName.Length - 5);

                        strFileName += ".xml";

                        File.Move(FileName, strFileName);

                        // The tmp name is rebuilt from FileName, which still holds the old "$.xml"
                        // path after the move.
                        strFileName = FileName.Substring(0, FileName.Length - 5);

                        strFileName += "$.tmp";

                        if (File.Exists(strFileName))
                            File.Delete(strFileName);

                        return true;
                    }
                }
                catch (Exception)
                {                    
                }
                // False both for names that do not end in "$.xml" and for any exception, for
                // example when the target ".xml" already exists or a file is locked. If Move
                // succeeded and Delete then threw, the file is already renamed even though false
                // is returned.
                return false;
            }
            
            /// <summary>
            /// Works on the given path, not on FileName, and returns its file name with the
            /// extension but without the folder. The FileInfo constructor throws on an empty or
            /// invalid path, and that exception is not caught here.
            /// </summary>
            public string ExtractAnlageName(string str)
            {
                var fileInfo = new FileInfo(str);

                if (fileInfo != null)
                {
                    return fileInfo.Name;
                }

                return "";
            }
            /// <summary>
            /// complete filename incl. path and extension
            /// </summary>
            public string FileName = "";
        }

        #endregion class ItemRestoreLastSession

        public partial class BuildProjectDependencies
        {
            /// <summary>
            /// Alle Vergleichstypen vom Typ "Versionsnummerequality" auf bestehender Version/Rev sind in dieser Datenstruktur zusammengefasst
            /// Falls die Datenstruktur > leer ist, muss ein "Build" der Offline-Bedienung ausgeführt werden
            /// </summary>
            public partial class MismatchVersion
            {
                /// <summary>
                /// Erforderliche Versionsnummer für Inputs und Outputs (Nummer muss ein DWORD nicht übersteigen)
                /// </summary>
                public List<ItemPartsWithVersionNumber> NotSupportedPartsCpu { get; set; }

                /// <summary>
                /// True when either list holds at least one entry. A null list counts as empty, so
                /// a fresh instance with no lists assigned reports no error.
                /// </summary>
                public bool IsErrorDef
                {
                    get
                    {
                        return
                            ((this.NotSupportedFBsAtCpu != null) && (this.NotSupportedFBsAtCpu.Count > 0)) ||
                            ((this.NotSupportedPartsCpu != null) && (this.NotSupportedPartsCpu.Count > 0));
                    }
                }
            }
            /// <summary>
            /// Versionsnummern für
            /// FBs, Inputs und Outputs 
            /// </summary>
            public class ItemCPUsRevNumber
            {
                public double FBs { get; set; }
                public double Inputs { get; set; }
                public double Outsputs { get; set; }
            }
            public class ItemPartsWithVersionNumber
            {
                public uint CpuID { get; set; }
                public uint FbID { get; set; }
                public uint PlanID { get; set; }
                public string Identification { get; set; }
                public double VersionNumber { get; set; }

                /// <summary>
                /// Copy constructor: with a source, all five properties are copied; with null, the
                /// ids and VersionNumber stay 0 and Identification stays null.
                /// </summary>
                public ItemPartsWithVersionNumber(ItemPartsWithVersionNumber value = null)
                {
                    if (value != null)
                    {
                        this.CpuID = value.CpuID;
                        this.FbID = value.FbID;
                        this.Identification = value.Identification;
                        this.PlanID = value.PlanID;
                        this.VersionNumber = value.VersionNumber;
                    }
                }
            }
        }

    }
}
