using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro.Bibliothek;
using SaPluginInterface;
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace GrafPro2
{
    #region using

    #endregion using
    #region PanelList
    /// <summary>
    /// Liste der PanelViews
    /// Klasse kapselt Zugriff auf alle abgeleiteten Controls und wird verwendet, um
    /// auf alle gleich zu reagieren
    /// </summary>
    public class PanelList : ArrayList
    {
        public PanelList()
        {
        }

        /// <summary>
        /// Schaltet (zwischen den incl. Funktionen und Views) um
        /// </summary>
        /// <param name="strGroup">PlugInGroup</param>
        /// <param name="bInit">Initialaufruf</param>
        public void Show(string strGroup, bool bInit)
        {
            string strBackPlugin = "";

            if (bInit == false)
            {
                // The name is read before any panel is hidden, so it is the one selected before
                // the switch. On the initial call it stays empty.
                strBackPlugin = GetCurrentSelectedSharedForm();
            }

            // Drawing is suspended for every panel while they are hidden and shown, then resumed
            // once at the end, so the switch is not redrawn step by step.
            SuspendLayout();

            // Every panel is hidden first. Only the panels of strGroup are then shown again. If no
            // panel belongs to strGroup, all panels stay hidden.
            foreach (PanelCfgFrm panel in this)
            {
                if (panel != null)
                {
                    panel.HidePanel();
                }
            }

            foreach (PanelCfgFrm panel in this)
            {
                // Only on the initial call does each panel of the two known groups get its start
                // plugin queued. Panels of other groups get no plugin state.
                if ((bInit == true) && (panel != null))
                {
                    string plugin = "";

                    if (panel.PlugInGroup == "HW-Group")
                    {
                        plugin = "PlugInTreeBibHW:0332C728-D58A-443d-96E4-1CFC9A072BD6";
                    }
                    else if (panel.PlugInGroup == "PM-Group")
                    {
                        plugin = "PlugInTreeBibFB:5AA2EC7B-F5EC-458d-993A-9676AB311155";
                    }

                    // An empty string means the group has no start plugin, so no state is set.
                    if (plugin.Length > 0)
                    {
                        panel.SetNextPluginState(new SaPluginInterface.PanelPluginState(PanelPluginState.NextPluginState.NextPluginCall, plugin));
                    }
                }

                if ((panel != null) && (panel.PlugInGroup == strGroup))
                {
                    // Each panel of the group receives the previously selected shared form, so it
                    // can select that form again.
                    panel.ShowPanel(strBackPlugin);
                }
            }

            ResumeLayout(true);
        }

        /// <summary>
        /// HideAll - Alle Funktionen und Views werden verborgen
        /// </summary>
        public void HideAll()
        {
            foreach (PanelCfgFrm panel in this)
            {
                if (panel != null)
                {
                    panel.HidePanel();
                }
            }
        }

        /// <summary>
        /// ShowAll - Alle Funktionen und Views werden angezeigt
        /// </summary>
        public void ShowAll()
        {
            foreach (PanelCfgFrm panel in this)
            {
                if (panel != null)
                {
                    panel.ShowPanel("");
                }
            }
        }

        /// <summary>
        /// Aussetzen des Zeichnens für schnelles Umschalten
        /// </summary>
        public void SuspendLayout()
        {
            // Both the panel and its tabbed MDI area are suspended. ResumeLayout resumes them as a
            // pair.
            foreach (PanelCfgFrm panel in this)
            {
                if (panel != null)
                {
                    panel.SuspendLayout();
                    panel.TabbedMdi.SuspendLayout();
                }
            }
        }

        /// <summary>
        /// Zeichnen wieder starten
        /// </summary>
        public void ResumeLayout(bool bVal)
        {
            foreach (PanelCfgFrm panel in this)
            {
                if (panel != null)
                {
                    panel.ResumeLayout(bVal);
                    panel.TabbedMdi.ResumeLayout(bVal);
                    // Update forces an immediate repaint after layout is resumed, rather than
                    // waiting for the next paint message.
                    panel.Update();
                }
            }
        }

        /// <summary>
        /// Geändertes BACnet-Active-Flag verteilen
        /// </summary>
        public void BACnetActivFlagChanged()
        {
            foreach (PanelCfgFrm panel in this)
            {
                if (panel != null)
                {
                    panel.BACnetActivFlagChanged();
                }
            }
        }

        /// <summary>
        /// Aktualisiert alle SharedViews-Pages  
        /// </summary>
        public void UpdatePagesSharedView()
        {
            foreach (PanelCfgFrm panel in this)
            {
                if (panel != null)
                {
                    panel.UpdatePagesSharedView();
                }
            }
        }

        /// <summary>
        /// Get current selected shared form from panels
        /// </summary>
        public string GetCurrentSelectedSharedForm()
        {
            string strRet = "";

            // Get name of current selected shared form from panels
            foreach (PanelCfgFrm panel in this)
            {
                if (panel != null)
                {
                    string strMySelectedSharedForm = panel.GetCurrentSelectedSharedForm();
                    // When several panels report a selection, the last non-empty one in list order
                    // wins. An empty result means no panel has a selection.
                    if ((strMySelectedSharedForm != "") && (strRet != strMySelectedSharedForm))
                    {
                        strRet = strMySelectedSharedForm;
                    }
                }
            }

            return strRet;
        }


        /// <summary>
        /// Versteckt alle PM-MDI-Fenster, falls es eins gibt
        /// </summary>
        public void HideMdi()
        {
            foreach (PanelCfgFrm panel in this)
            {
                // Only panels of the "PM-Group" own the MDI windows. Other panels are left
                // untouched.
                if ((panel != null) && (panel.PlugInGroup == "PM-Group"))
                {
                    panel.HideMdi();
                }
            }
        }

        /// <summary>
        /// Zeigt alle PM-MDI-Fenster, falls es eins gibt
        /// </summary>
        public void ShowMdi()
        {
            foreach (PanelCfgFrm panel in this)
            {
                if ((panel != null) && (panel.PlugInGroup == "PM-Group"))
                {
                    panel.ShowMdi();
                }
            }
        }

    }
    #endregion PanelList


    #region SaGlobal, Global Static class
    /// <summary>
    /// Globals of GrafPro.
    /// Statische Objekte, die damit IMMER zur Verfügung stehen.
    /// </summary>
    public class SaGlobal
    {

        public static SaPlugInServices Plugins = new SaPlugInServices();

        /// <summary>
        /// Calls the CreateForm() method (interface function of ISaPlugin)
        /// of the available plugins until one of them returns a form
        /// </summary>
        /// <param name="strIdent">Name des Assembly (fqn, full qualified name)</param>
        /// <param name="strAnlage">Anlagenname</param>
        /// <param name="strID">Exemplar-ID</param>
        /// <param name="strXPos">Fenster-Position X</param>
        /// <param name="strYPos">Fenster-Position Y</param>
        /// <param name="strScale">Fenster-Skalierung/-Zoom</param>
        /// <returns>Form of new instantiated assembly</returns>
        public static Form CreateFrmFromPlugin(string strIdent, string strAnlage, string strID, string strXPos, string strYPos, string strScale)
        {
            // Plugins are asked in collection order, and the first non-null form is returned. An
            // exception logs the error and ends the whole search with null, so the remaining
            // plugins are not asked.
            foreach (Types.AvailablePlugin myAvailablePlugin in SaGlobal.Plugins.AvailablePlugins)
            {
                if (myAvailablePlugin != null && myAvailablePlugin.Instance != null)
                {
                    Form retForm = null;

                    try
                    {
                        retForm = myAvailablePlugin.Instance.CreateForm(strIdent, strAnlage, strID, strXPos, strYPos, strScale);
                        if (retForm != null)
                            return retForm;
                    }
                    catch (Exception ex)
                    {
                        GPException gPException = GPException.CastException(ex);
                        SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gPException);
                        return null;
                    }
                }
            }
            // Null also results when the collection is empty or no plugin recognises strIdent.
            return null;
        }

    }
    #endregion SaGlobal, Global Static class

    #region   Classes SaPlugIns and SaPlugInServices
    /// <summary>
    /// Provides Main IDE plugin manager services
    /// </summary>
    public class SaPlugInServices
    {
        // instance variables
        private Types.AvailablePlugins colAvailablePlugins = new Types.AvailablePlugins();


        /// <summary>
        /// Public Constructor
        /// </summary>
        public SaPlugInServices()
        {
        }

        /// <summary>
        /// Gets/sets the available plugins cotllection
        /// </summary>
        public Types.AvailablePlugins AvailablePlugins
        {
            get
            {
                return this.colAvailablePlugins;
            }
            set
            {
                this.colAvailablePlugins = value;
            }
        }

        /// <summary>
        /// Finds plugins in Path
        /// </summary>
        public void FindPluginsFromGroup(string strPlugInGroup, ISaPluginHost myHost, string Path)
        {
            string[] FileList;

            // Only files directly in Path are searched, not subfolders.
            FileList = Directory.GetFiles(Path);
            foreach (string FileName in FileList)
            {
                System.IO.FileInfo myFileInfo = new FileInfo(FileName);

                //Extension includes .
                if (myFileInfo.Extension.Equals(".dll"))
                {
                    this.AddPluginFromGroup(strPlugInGroup, myHost, FileName);
                }
            }
        }

        /// <summary>
        /// Schließt alle PlugIns der angegebenen Gruppe (bei leerer Gruppe alle PlugIns)
        /// </summary>
        public void ClosePlugins(string strPlugInGroup, ISaPluginHost myHost)
        {
            // The collection is copied to an array first, because entries are removed while the
            // loop runs. Removing them during a foreach over the collection itself would
            // invalidate its enumerator.
            Types.AvailablePlugin[] availplug = new Types.AvailablePlugin[this.colAvailablePlugins.Count];

            int i = 0;
            foreach (Types.AvailablePlugin availableplug in this.colAvailablePlugins)
            {
                availplug[i++] = availableplug;
            }

            i = 0;
            while (i < availplug.Length)
            {
                Types.AvailablePlugin availableplug = availplug[i];
                if (availableplug != null)
                {
                    // The plugin group is read again from the plugin's assembly file, because an
                    // AvailablePlugin only keeps its path.
                    Assembly assembly = Assembly.LoadFrom(availableplug.AssemblyPath);
                    AssemblyPlugInGroupAttribute myAssemblyPlugInGroupAttribute = null;
                    try
                    {
                        myAssemblyPlugInGroupAttribute = AssemblyPlugInGroupAttribute.GetPlugInGroupAttribute(assembly);
                    }
                    catch (Exception)
                    {
                        // An assembly whose group attribute cannot be read is treated as having no
                        // group, and its plugins are kept.
                        myAssemblyPlugInGroupAttribute = null;
                    }

                    // An empty group name closes every plugin that has a group attribute.
                    // Otherwise only exact matches are closed.
                    if ((myAssemblyPlugInGroupAttribute != null) && ((strPlugInGroup == "") || (strPlugInGroup == myAssemblyPlugInGroupAttribute.PlugInGroup)))
                    {
                        // The instance is disposed and dropped before its entry leaves the
                        // collection.
                        availableplug.Instance.Dispose();
                        availableplug.Instance = null;

                        colAvailablePlugins.Remove(availableplug);
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Determines the plugin from file with FileName
        /// Checks if there's an implementation of ISaPlugin inside
        /// </summary>
        /// <param name="FileName">full qualified path to assembly, must have extension  .dll</param>
        private void AddPluginFromGroup(string strPlugInGroup, ISaPluginHost myHost, string FileName)
        {
            Assembly newAssembly = null;

            // Check, ob eine Assembly vorliegt, dann erst versuchen, sie zu laden.
            try
            {
                // Files that are not .NET assemblies are skipped before LoadFrom is tried. Any
                // load failure also just skips the file, without logging.
                if (!SFU.isDotNetAssembly(FileName))
                    return;

                newAssembly = Assembly.LoadFrom(FileName);
            }
            catch (Exception)
            {
                // if it doesnt work, get out of here
                return;
            }

            // Hier wird die Gruppe der PlugIn überprüft, die eingefügt werden soll, falls es eine zulässige/benötigte Gruppe ist
            AssemblyPlugInGroupAttribute myAssemblyPlugInGroupAttribute = null;
            try
            {
                // The group is checked before any type is instantiated, so plugins of other groups
                // are never created.
                myAssemblyPlugInGroupAttribute = AssemblyPlugInGroupAttribute.GetPlugInGroupAttribute(newAssembly);
            }
            catch (Exception)
            {
                myAssemblyPlugInGroupAttribute = null;
            }

            // As in ClosePlugins, an empty group name accepts any assembly that carries a group
            // attribute. Assemblies without one are never added.
            if ((myAssemblyPlugInGroupAttribute != null) && ((strPlugInGroup == "") || (strPlugInGroup == myAssemblyPlugInGroupAttribute.PlugInGroup)))
            {
                // Exceptions from GetTypes, CreateInstance or Initialize are not caught here and
                // reach the caller.
                foreach (Type exportedType in newAssembly.GetTypes())
                {
                    if (exportedType.IsPublic)
                    {
                        if (!exportedType.IsAbstract)
                        {
                            // The interface is looked up by name with case ignored. One assembly
                            // may contribute several entries, one per public, non-abstract type
                            // that implements ISaPlugin.
                            Type myTypeInterface = exportedType.GetInterface("SaPluginInterface.ISaPlugin", true);
                            if (myTypeInterface != null)
                            {
                                Types.AvailablePlugin newAvailablePlugin = new Types.AvailablePlugin();
                                newAvailablePlugin.AssemblyPath = FileName;
                                newAvailablePlugin.Instance = (ISaPlugin)Activator.CreateInstance(newAssembly.GetType(exportedType.ToString()));
                                // Host is assigned before Initialize, so the plugin can use its
                                // host during initialisation.
                                newAvailablePlugin.Instance.Host = myHost;
                                newAvailablePlugin.Instance.Initialize();
                                // Only a plugin whose Initialize returned normally is added to the
                                // collection.
                                this.colAvailablePlugins.Add(newAvailablePlugin);
                                newAvailablePlugin = null;
                            }
                            myTypeInterface = null;
                        }
                    }
                }
            }

            newAssembly = null;
        }

    }
    #endregion   Classes SaPlugIns and SaPlugInServices
}
