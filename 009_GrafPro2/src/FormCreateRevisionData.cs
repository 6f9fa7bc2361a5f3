/*
 * Builds the revision data for the running program. It produces a fixed-size byte block that
 * starts with a marker text and an eight-digit hex length and is padded with spaces. It also lists
 * properties for each assembly loaded in the application domain and each DLL in the startup
 * directory. GetAllReferences gathers these entries into a hashtable keyed by file name, and
 * ListRevisionData turns each entry into an SaProperty whose keys are the RI_ constants. The data
 * methods are static and need no form instance; the constructor only builds the controls.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using IXRIRIO.E33_Utils;
namespace GrafPro2
{
    public partial class FormCreateRevisionData : Form
      {
      /// <summary>
      /// Marker that CreateDefaultRevisionData writes as the first bytes of the block; its 29 ASCII
      /// characters encode to 29 UTF-8 bytes.
      /// </summary>
      public const string HeaderRevisionDatenBlock     = "$%$_GRAFPRO_REVISION_DATA_$%$";
      public const string TrennerRevisionDatenBlock           = "\r\n";
      public const string RDB_RevisionHeaderCreator           = "$STL_CREATOR_GRAFPRO_REVISION_";
      public const string RDB_RevisionHeaderComment           = "$STL_COMMENT_GRAFPRO_REVISION_";
      public const string RDB_RevisionHeaderFiles             = "$STL_FILES_GRAFPRO_REVISION_";

      public const string RDB_RevisionHeader                  = "_GRAFPRO_HEADER_INFO_";
      public const string RDB_ReleaseRevision                 = "ReleaseRevision";
      public const string RDB_Comment                         = "Comment";
      public const string RDB_SubversionRevision              = "SubversionRevision";
      public const string RDB_FirmwareRevision                = "FirmwareRevision";
      public const string RDB_SymTabRevision                  = "SymTabRevision";

      /// <summary>
      /// Key names under which ListRevisionData stores each entry's values; IsDotNet holds "1" for
      /// assemblies and "0" for plain files.
      /// </summary>
      public const string RI_FileLastWrite                    = "FileLastWrite";
      public const string RI_Version                          = "Version";
      public const string RUNTIME_Version                     = "RuntimeVersion";
      public const string RI_Company                          = "Company";
      public const string RI_Product                          = "Product";
      public const string RI_IsDotNet                         = "IsDotNet";
      public const string RI_InformationalVersion             = "InformationalVersion";




      public FormCreateRevisionData()
        {
        InitializeComponent();
        }

      private void FormCreateRevisionData_Load(object sender, EventArgs e)
        {

        }
        
  


      private void btn_Create_Click(object sender, EventArgs e)
        {
        }

      #region static Daten
      /// <summary>
      /// Fills a block of uiBlockSize bytes with the marker, then the block length as eight
      /// uppercase hex digits, then spaces up to the end; iLenHeader returns the number of bytes
      /// before the padding. For uiBlockSize 256 the block begins with the marker and "00000100",
      /// iLenHeader is 29 + 8 = 37, and bytes 37 to 255 are spaces. uiBlockSize must be at least
      /// 37, or writing the header runs past the array and throws.
      /// </summary>
      public static byte[] CreateDefaultRevisionData(out int iLenHeader, uint uiBlockSize)
        {
        byte[] b                                = new byte[uiBlockSize];      
        System.Text.Encoding s                  = System.Text.Encoding.UTF8;
        byte[] bHeader                          = s.GetBytes(HeaderRevisionDatenBlock);
        // The length is taken from the allocated array, so it always equals uiBlockSize and always
        // has exactly eight hex digits.
        byte[] bLen                             = s.GetBytes(b.Length.ToString("X8"));
        byte[] bBlank                           = s.GetBytes(" ");

        if (bBlank.Length != 1)
          {
          iLenHeader                            = 0;
          return null;
          }
        else
          {
          iLenHeader                            = bHeader.Length + bLen.Length;
          int i                                 = 0;
          for (int ii = 0; ii < bHeader.Length;ii++)
            {
            b[i++]                              = bHeader[ii];
            }
          for (int ii = 0; ii < bLen.Length; ii++)
            {
            b[i++]                              = bLen[ii];
            }
          // Padding starts at i, which after both copy loops equals iLenHeader.
          for (int ii = i; ii < b.Length; ii++) b[ii]         = bBlank[0];
          return b;
          }

        }
      /// <summary>
      /// Fills tabDLL first with the assemblies already loaded and then with every *.dll in
      /// strStartupPath. Each value is either an Assembly or, for DLLs that are not .NET or fail to
      /// load, a FileInfo. Returns false when an exception escapes, for example from
      /// Directory.GetFiles on a missing path; tabDLL then keeps whatever was added before.
      /// </summary>
      public static bool GetAllReferences(out Hashtable tabDLL, string strStartupPath)
        {
        tabDLL                                = new Hashtable();
        try
          {
          Assembly[] tabAssembly              = AppDomain.CurrentDomain.GetAssemblies();
          foreach (Assembly item in tabAssembly)
            {
            // Skips the runtime's in-memory host for dynamic methods, which has no file behind it.
            if (item.ManifestModule.Assembly.FullName.ToUpper().Contains("Anonymously Hosted DynamicMethods".ToUpper()))
              {
              continue;
              }//END IF
            // The first entry per name wins, so an already loaded assembly shadows a DLL with the
            // same file name found later on disk.
            if (!tabDLL.Contains(item.ManifestModule.Name)) tabDLL.Add(item.ManifestModule.Name, item);
            }// END ForEach
    
          string[] tabDLLFiles                  = Directory.GetFiles(strStartupPath, "*.dll");
          foreach (string strFile in tabDLLFiles)
            {
            Assembly  a                         = null;
            try
              {
              // LoadFile loads the DLL into the current application domain as a side effect. A
              // failed check or load leaves a null, and the file is then recorded as a FileInfo
              // instead.
              if (IXRIRIO.E33_Utils.SFU.isDotNetAssembly(strFile)) a                 = Assembly.LoadFile(strFile);
              }
            catch
              {
              a                                 = null;
              }

            if (a != null)
              {
              if (!tabDLL.Contains(a.ManifestModule.Name)) tabDLL.Add(a.ManifestModule.Name, a);
              }
            else
              {
              FileInfo fi                         = new FileInfo(strFile);
              if (fi != null)
                {
                if (!tabDLL.Contains(fi.Name)) tabDLL.Add(fi.Name, fi);
                }// ENDE if (fi != null)
              }// ENDE else
            }
          return true;
          }
        catch
          {

          }
        return false;
        }
      /// <summary>
      /// Turns each hashtable entry into an SaProperty. The order follows Hashtable enumeration and
      /// is not sorted. If collecting fails, an error box is shown and an empty list is returned.
      /// </summary>
      public static SaPropertyList ListRevisionData(string strStartupPath)
        {
        SaPropertyList sList                   = new SaPropertyList();
        Hashtable tabDLL;

        if (GetAllReferences(out tabDLL, strStartupPath))
          {
          IDictionaryEnumerator en            = tabDLL.GetEnumerator();

          while (en.MoveNext())
            {
            if (en.Value != null)
              {
              if (en.Value is Assembly)
                {
                Assembly assembly               = (Assembly)en.Value;
                SaProperty item                 = null;
                try
                  {
                  AssemblyName tmpName          = assembly.GetName();
                  try
                    {
                    // Assembly.Location is empty for assemblies loaded from memory, so FileInfo
                    // throws. The item then falls back to the assembly name and gets no
                    // FileLastWrite value.
                    FileInfo tmpFI              = new FileInfo(assembly.Location);
                    item                        = new SaProperty(tmpFI.Name);
                    item.SetItemString(RI_FileLastWrite,tmpFI.LastWriteTime.ToString());
                    }
                  catch(Exception)
                    {
                    item                        = new SaProperty(tmpName.Name);
                    }
          

                  item.SetItemString(RI_Version, tmpName.Version.ToString());
                  // ImageRuntimeVersion names the runtime the assembly was built against, not the
                  // one currently running.
                  item.SetItemString(RUNTIME_Version, (assembly.ImageRuntimeVersion != null ? assembly.ImageRuntimeVersion : "undef"));
                  item.SetItemString(RI_IsDotNet, "1");

                  // Company, Product and InformationalVersion are set only when the attribute
                  // exists, so these keys may be absent; a failed read stores "-undef-".
                  if (Attribute.IsDefined(assembly, typeof(AssemblyCompanyAttribute)))
                    {
                    try
                      {
                      AssemblyCompanyAttribute company  = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly,typeof(AssemblyCompanyAttribute));
                      item.SetItemString(RI_Company, company.Company);
                      }
                    catch (Exception)
                      {
                      item.SetItemString(RI_Company, "-undef-");
                      }
                    }
                  if (Attribute.IsDefined(assembly, typeof(AssemblyProductAttribute)))
                    {
                    try
                      {
                      AssemblyProductAttribute product  = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly,typeof(AssemblyProductAttribute));
                      item.SetItemString(RI_Product, product.Product);
                      }
                    catch (Exception)
                      {
                      item.SetItemString(RI_Product, "-undef-");
                      }
                    }
                  
                  if (Attribute.IsDefined(assembly, typeof(AssemblyInformationalVersionAttribute)))
                    {
                    try
                      {
                      AssemblyInformationalVersionAttribute infoVersion   = (AssemblyInformationalVersionAttribute)Attribute.GetCustomAttribute(assembly,typeof(AssemblyInformationalVersionAttribute));
                      item.SetItemString(RI_InformationalVersion, infoVersion.InformationalVersion);
                      }
                    catch (Exception)
                      {
                      item.SetItemString(RI_InformationalVersion, "-undef-");
                      }
                    }

                  }
                catch (Exception err)
                  {
                  // Any other failure shows a message and drops this assembly from the list
                  // instead of aborting the whole listing.
                  string str                        = ("ERROR: " + assembly.FullName + " => " + err.Message);
                  IXRIRIO.E33_Utils.MessageBoxSa.ShowException(str);
                  item                              = null;
                  }
                if (item != null) sList.Add(item);
                }//End if (en.Value is Assembly)
              else if (en.Value is FileInfo)
                {
                // DLL entries that are not .NET, or that could not be loaded, only get file data
                // and native version resources.
                FileInfo fi                         = (FileInfo)en.Value;
                SaProperty item                     = new SaProperty(fi.Name);
                item.SetItemString(RI_FileLastWrite,fi.LastWriteTime.ToString());
                item.SetItemString(RI_IsDotNet, "0");
                try
                  {
                  FileVersionInfo someInfo          = System.Diagnostics.FileVersionInfo.GetVersionInfo(fi.FullName);
                  if (someInfo!=null)
                    {
                    string strVersion               = (someInfo.ProductVersion != null ? someInfo.ProductVersion : "undef");
                    strVersion                      = strVersion.Replace(" ", "");
                    strVersion                      = strVersion.Replace(",",".");
                    item.SetItemString(RI_Version, strVersion);
                    item.SetItemString(RI_Company, (someInfo.CompanyName != null ? someInfo.CompanyName : "undef"));
                    item.SetItemString(RI_Product, (someInfo.ProductName != null ? someInfo.ProductName : "undef"));
                    item.SetItemString(RI_Product, (someInfo.ProductName != null ? someInfo.ProductName : "undef"));
                    }
                  }
                catch (Exception)
                  {
                  }
                // The item is added even when reading the version info failed; it then holds only
                // FileLastWrite and IsDotNet.
                sList.Add(item);
                }//End if (en.Value is FileInfo)
              }//End if (en.Value != null)
            }//End while (en.MoveNext())
          }//End if (GetAllReferences(out tabDLL, strStartupPath))
        else
          {
          IXRIRIO.E33_Utils.MessageBoxSa.ShowError("Fehler beim Erstellen der Revisionsdaten");
          }

        return sList;
        }


      #endregion

      


      }//End class FormCreateRevisionData
}//End namespace
