/*
 * Hosts one plugin group's workspace: a tabbed-groups document area sits as the inner control of a
 * docking manager, and a docked "shared view" tab control holds list pages. Plugins of the group
 * are found on Load and reach the panel through ISaPluginHost and IMainForm. Forms are created by
 * SaGlobal.CreateFrmFromPlugin or passed in, registered in FrmManager under their access string,
 * and wrapped in tab pages. Saving writes each page's restore attributes and loading recreates the
 * forms from them, which is how layouts survive Save/RestoreLastConfigState and the
 * HideMdi/ShowMdi swap. ShowPanel fills the shared view from forms cached in the main form,
 * HidePanel empties it, and the shared-view methods find nothing until Load has added that
 * content.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

using System.Reflection;
using System.Text;
using System.Drawing;

using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;

using Northwoods.Go;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro;


using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Properties;


using SaPluginInterface;

using static GrafPro2.Types;

using TabPage = Crownwood.DotNetMagic.Controls.TabPage;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;


namespace GrafPro2
{
 /// <summary>
 /// Many members forward to the main form or to FrmManager, so a plugin sees this panel as its host
 /// and also as its main form.
 /// </summary>
 public class PanelCfgFrm : System.Windows.Forms.UserControl, ISaPluginHost, IMainForm, ISaPanelCtrl
	{
		/// <summary>
		/// Owning main form: status text, menus, tool buttons, the TabSharedForm cache and the last
		/// selected shared page come from here.
		/// </summary>
		AppMainForm		m_refMainForm	= null;
		/// <summary>
		/// Group name used to find this group's plugins and to key its SaItemGroupState in the
		/// properties.
		/// </summary>
		string			m_strPlugInGroup= "";

		/// <summary>
		/// Docking manager whose inner control is _tabbedMdi; the shared view and plugin contents
		/// dock around it.
		/// </summary>
		SaDockingManager	_manager	= null;
		TabbedGroups		_tabbedMdi	= null;


		System.Windows.Forms.Form	m_frmSharedView		= null;

		/// <summary>
		/// Set by ShowPanel and cleared by HidePanel; BACnetActivFlagChanged does nothing while it
		/// is false.
		/// </summary>
		bool	m_ShowPanel	= false;
		/// <summary>
		/// Pending plugin visibility; ShowPanel applies it and sets it to null only when the state
		/// is Show or Hide and the content exists.
		/// </summary>
		PanelPluginState	m_PPS	= null;

		/// <summary>
		/// Layout saved by HideMdi and reloaded by ShowMdi.
		/// </summary>
		byte[]	m_aSavePM	= null;
		/// <summary>
		/// Layout saved by ShowMdi and reloaded by HideMdi.
		/// </summary>
		byte[]	m_aSaveVISU	= null;


		// Private
		private System.ComponentModel.IContainer components = null;


		/// <summary>
		/// Builds the document area and docking manager but keeps the control hidden; plugins and
		/// the shared view are added later, in PanelCfgFrm_Load.
		/// </summary>
		public PanelCfgFrm(string strPlugInGroup, AppMainForm refMainForm)
		{
			this.m_refMainForm		= refMainForm;
			this.m_strPlugInGroup	= strPlugInGroup;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// No docking and origin position, so the hosting form decides where the panel goes.
			this.Dock		= DockStyle.None;
			this.Location	= new System.Drawing.Point(0, 0);

			this._tabbedMdi = new Crownwood.DotNetMagic.Controls.TabbedGroups();
			//
			// tabbedMdi
			//
			this._tabbedMdi = new SaTabbedGroups(false);
			this._tabbedMdi.AllowDrop = true;
			// Keeping one leaf lets MdiAddFormToPage fall back to RootSequence[0] when no page or
			// leaf is active.
			this._tabbedMdi.AtLeastOneLeaf = true;
			this._tabbedMdi.BackColor = System.Drawing.Color.White;
			this._tabbedMdi.Location = new System.Drawing.Point(0, 80);
			this._tabbedMdi.Name = "_tabbedMdi";
			this._tabbedMdi.ProminentLeaf = null;
			this._tabbedMdi.ResizeBarColor = System.Drawing.SystemColors.Control;
			// Page controls are not stored by the library; PageSaving writes attributes and
			// PageLoading rebuilds the forms from them.
			this._tabbedMdi.SaveControls = false;
			this._tabbedMdi.Size = new System.Drawing.Size(471, 421);
			this._tabbedMdi.TabIndex = 3;
			this._tabbedMdi.Dock = System.Windows.Forms.DockStyle.Fill;

			this._tabbedMdi.RebalanceMenuText = "Halle";
			this._tabbedMdi.ContextMenuStrip = null;
			this._tabbedMdi.ContextMenu = null;
			// Page changes update the select-all menu, the tool buttons and the view's selection.
			this._tabbedMdi.PageChanged += new Crownwood.DotNetMagic.Controls.TabbedGroups.PageChangeHandler(_tabbedMdi_PageChanged);
			this._tabbedMdi.PageCloseRequest += new Crownwood.DotNetMagic.Controls.TabbedGroups.PageCloseRequestHandler(_tabbedMdi_PageCloseRequest);

			// These two handlers define the per-page format used by SaveConfigToArray and
			// LoadConfigFromArray on this control.
			this._tabbedMdi.PageSaving += new Crownwood.DotNetMagic.Controls.TabbedGroups.PageSavingHandler(_tabbedMdi_PageSaving);
			this._tabbedMdi.PageLoading += new Crownwood.DotNetMagic.Controls.TabbedGroups.PageLoadingHandler(_tabbedMdi_PageLoading);

			this._tabbedMdi.Enter+=new EventHandler(_tabbedMdi_Enter);

			this.Controls.Add(this._tabbedMdi);





			//
			// DockingManager
			//
			this._manager = new SaDockingManager(this, VisualStyle.IDE, new Size(32, 32));
			this._manager.AllowFloating = false;
			// Making the tabbed groups the inner control keeps the documents in the centre, with
			// docked contents arranged around them.
			this._manager.InnerControl = this._tabbedMdi;
			// The handler cancels every docking context menu.
			this._manager.ContextMenu += new Crownwood.DotNetMagic.Docking.DockingManager.ContextMenuHandler(OnContextMenu);
			this._manager.SaveCustomConfig += new Crownwood.DotNetMagic.Docking.DockingManager.SaveCustomConfigHandler(OnSaveManagerConfig);
			this._manager.LoadCustomConfig += new Crownwood.DotNetMagic.Docking.DockingManager.LoadCustomConfigHandler(OnLoadManagerConfig);

			// Stays hidden until ShowPanel.
			this.Visible = false;
		}

		#region UpdateLanguage
		/// <summary>
		/// Subscribed in Load and removed in ClosingPanel. It retitles the shared view content and
		/// every page whose Tag implements I_TALString, using that tag's id as the language key.
		/// </summary>
		void UpdateLanguage()
		{
			Content cC=this._manager.Contents.FindUniqueName("TabCtrl_SharedView");
			if(cC!=null)
			{
				cC.FullTitle=cC.Title=LangUtils.Manager["GrafPro.SharedView"];
				TabControl tCo=cC.Control as TabControl;
				if(tCo!=null)
				{
					foreach(TabPage tp  in tCo.TabPages)
					{
						I_TALString tal=tp.Tag as I_TALString;
						if(tal!=null)
							tp.Title=LangUtils.Manager[tal.IdTalStr()];
					}
				}
			}
		}
		#endregion

		#region Tabbed Mdi
		/// <summary>
		/// Walks the leaves in order and returns the first leaf holding an ISaFrmView with this
		/// Anlage name and ID, or null; MdiShowFormInPage uses it to find the destination leaf.
		/// </summary>
		TabGroupLeaf GetTGL(string strAnlage, int iId)
		{
			TabGroupLeaf leaf = this.TabbedMdi.FirstLeaf();

			while(leaf != null)
			{
				for(int i=0;i<leaf.Count;i++)
				{
					TabPage page = leaf.TabPages[i];

					if( page != null && 
						page.Control != null && 
						page.Control is ISaFrmView)
					{
						ISaFrmView frm = (ISaFrmView)page.Control;

						if(frm.AnlageName == strAnlage && frm.ID == iId)
							return leaf;
					}
				}

				leaf = this.TabbedMdi.NextLeaf(leaf);
			}

			return null;
		}

		/// <summary>
		/// Same scan as GetTGL. On a match it activates the leaf, selects the page and returns
		/// true, so callers can skip creating a second form for the same Anlage and ID.
		/// </summary>
		bool CanSelectMdiForm(string strAnlage, int iId)
		{
			TabGroupLeaf leaf = this.TabbedMdi.FirstLeaf();

			while(leaf != null)
			{
				for(int i=0;i<leaf.Count;i++)
				{
					TabPage page = leaf.TabPages[i];

					if( page != null && 
						page.Control != null && 
						page.Control is ISaFrmView)
					{
						ISaFrmView frm = (ISaFrmView)page.Control;

						if(frm.AnlageName == strAnlage && frm.ID == iId)
						{
							// Aktuelle Page <leaf> selektieren
							this.TabbedMdi.ActiveLeaf = leaf;
							page.Selected = true;
							return true;
						}
					}
				}

				leaf = this.TabbedMdi.NextLeaf(leaf);
			}

			return false;
		}
		#endregion

		#region TabbedMdi Sreicherung


		/// <summary>
		/// Raised once per saved page while a layout loads. The page gets a form that FrmManager
		/// already holds under the saved access string, or a new one from the plugin; otherwise it
		/// is cancelled.
		/// </summary>
		private void _tabbedMdi_PageLoading(Crownwood.DotNetMagic.Controls.TabbedGroups tg, Crownwood.DotNetMagic.Controls.TGPageLoadingEventArgs e)
		{
			if(e!=null && e.TabPage!=null)
			{
				try
				{
					//Gespeicherte Daten sind da
					if (e.XmlIn.HasAttributes)
					{
						// Key written by PageSaving; FrmManager holds open forms under it, which
						// is why views survive a HideMdi/ShowMdi swap.
						string fat = e.XmlIn.GetAttribute("FrmAccessString");
					
						Form frm = FrmManager.FindFrm(fat);

						if ( frm != null )
						{
							// A one-image list, so ImageIndex 0 is the form's icon.
							ImageList	has = new ImageList();			
							has.ColorDepth = ColorDepth.Depth24Bit;
							has.Images.Add(((ISaFrmView)frm).Image);

							e.TabPage.ImageList = has;
							e.TabPage.ImageIndex = 0;

							e.TabPage.Control   = (Control)frm;
						}
						else
						{
							//Moegliche Gueltige Typen XPLZMH  , erster Buchstabe von 
							string strktyp = ((fat.Length >= 3) ? 
								fat.Substring(0,3) : "" ); //@ 1006 siehe FrmManager.cs public string FrmAccessString

							string strAnlage = e.XmlIn.GetAttribute("Anlage");

							string strId = e.XmlIn.GetAttribute("Id");

							string strDocXPosition = e.XmlIn.GetAttribute("DocXPosition");
							// Only absent attributes get these defaults; an attribute saved as ""
							// comes back as "", not null.
							if(  strDocXPosition == null )	
								strDocXPosition = "0";

							string strDocYPosition = e.XmlIn.GetAttribute("DocYPosition");  
							if(  strDocYPosition == null )	
								strDocYPosition = "0";

							string strDocScale = e.XmlIn.GetAttribute("DocScale");
							if(  strDocScale == null )	
								strDocScale = "1";

							// Type "PGK" is never recreated and falls through to the cancel below.
							if(strktyp!="PGK")
							{
								frm = SaGlobal.CreateFrmFromPlugin(strktyp, strAnlage, strId, strDocXPosition , strDocYPosition , strDocScale);
								ISaFrmView pi = frm as ISaFrmView; 
								if ( frm != null && pi != null)
								{	
									// Registering under the new form's own access string lets
									// later loads and FindFrm calls reuse this instance.
									FrmManager.AddFrm(pi.FrmAccessString(),frm);

									ImageList	has = new ImageList();			
									has.ColorDepth = ColorDepth.Depth24Bit;
									has.Images.Add(((ISaFrmView)frm).Image);

									e.TabPage.ImageList = has;
									e.TabPage.ImageIndex = 0;

									e.TabPage.Control   = (Control)frm;
									return;
								}
							}

							// Cancelling drops the page from the restored layout.
							e.Cancel = true;
						}
					}
				}
				catch( Exception exception_ )
				{
					// Errors are logged and not rethrown, so one bad page does not stop the rest
					// of the layout from loading.
					GPException ex = GPException.CastException( exception_ );
					SaEventLog.Do.WriteToErrLog( MethodBase.GetCurrentMethod() , ex );
				}
			}
		}

		/// <summary>
		/// Writes the same six attributes for every page, so PageLoading always sees one set. Pages
		/// without an ISaFrmView get empty values.
		/// </summary>
		private void _tabbedMdi_PageSaving(Crownwood.DotNetMagic.Controls.TabbedGroups tg, Crownwood.DotNetMagic.Controls.TGPageSavingEventArgs e)
		{
			if(e!=null && e.TabPage!=null)
			{
				ISaFrmView tmpfrm=e.TabPage.Control as ISaFrmView;
				if(tmpfrm!=null)
				{
					//@1006
					//Speicherung ohne Grafik, also Control lösen
					e.TabPage.Control = null;
					e.XmlOut.WriteAttributeString("FrmAccessString",tmpfrm.FrmAccessString());
					e.XmlOut.WriteAttributeString("Anlage",tmpfrm.AnlageName);
					e.XmlOut.WriteAttributeString("Id",tmpfrm.ID.ToString());


					// FrmRestoreInfo fills the scroll position and scale by ref; when it returns
					// false the three values are written empty.
					System.Drawing.PointF	docPos	= new PointF();
					float					fScale	= 1;
					if (tmpfrm.FrmRestoreInfo(ref docPos, ref fScale))
					{
						e.XmlOut.WriteAttributeString("DocXPosition",docPos.X.ToString());
						e.XmlOut.WriteAttributeString("DocYPosition",docPos.Y.ToString());
						e.XmlOut.WriteAttributeString("DocScale",fScale.ToString());
					}
					else
					{
						e.XmlOut.WriteAttributeString("DocXPosition","");
						e.XmlOut.WriteAttributeString("DocYPosition","");
						e.XmlOut.WriteAttributeString("DocScale","");
					}
				}
				else
				{
					e.XmlOut.WriteAttributeString("FrmAccessString","");
					e.XmlOut.WriteAttributeString("Anlage","");
					e.XmlOut.WriteAttributeString("Id","");
					e.XmlOut.WriteAttributeString("DocXPosition","");
					e.XmlOut.WriteAttributeString("DocYPosition","");
					e.XmlOut.WriteAttributeString("DocScale","");

				}
			}
		}



		/// <summary>
		/// Returns the first shared-view page whose TALtag id equals strIdent, or null; pages with
		/// other tags are skipped. BACnetActivFlagChanged uses it so the BACnet page is never added
		/// twice.
		/// </summary>
		private TabPage FindPage(string strIdent, TabControl tabCtrl) //1112
		{
			foreach(TabPage page in tabCtrl.TabPages)
			{
				if(page.Tag != null && page.Tag is TALtag)
				{
					if( ((TALtag)page.Tag).IdTalStr() == strIdent )
						return page;
				}
			}
			
			return null;
		}
		#endregion


		#region LastState Panel
		/// <summary>
		/// Id of the selected shared-view page, or "" when the content, tab control or selection is
		/// missing.
		/// </summary>
		public string GetCurrentSelectedSharedForm()
		{
			Content	cC	= this._manager.Contents.FindUniqueName("TabCtrl_SharedView");
			if(cC !=null)
			{
				TabControl	tabCtrl	= cC.Control as TabControl;

				if(tabCtrl != null)
				{
					TabPage tabPage = tabCtrl.SelectedTab;
					if(tabPage != null)
						return ((TALtag)tabPage.Tag).IdTalStr();
				}
			}

			return "";
		}


		/// <summary>
		/// Undoes Load: drops the language handler and closes the plugins of this group that use
		/// this host.
		/// </summary>
		public void ClosingPanel()
		{
			LangUtils.Manager.doUpdateLanguage-=new CLanguageResourceManagerEx.OnUpdateLanguage(UpdateLanguage);
			SaGlobal.Plugins.ClosePlugins(this.m_strPlugInGroup, this);
		}

		/// <summary>
		/// Null arrays are skipped. The tabbed layout loads first and raises PageLoading for each
		/// page, then the docking layout loads, and Compact tidies the group tree left by cancelled
		/// pages.
		/// </summary>
		public void RestoreLastConfigState(SaGProPropertiesALL prop)
		{
			SaItemGroupState  sigs = prop.PropEx.GroupState(this.m_strPlugInGroup);
			if(sigs != null)
			{
				try
				{
					if(sigs.TabbedMdi != null)
						this._tabbedMdi.LoadConfigFromArray(sigs.TabbedMdi);

					if(sigs.LayoutDockingManager != null)
						this._manager.LoadConfigFromArray(sigs.LayoutDockingManager);
					this._tabbedMdi.Compact();
				}
				finally
				{
				}
			}
		}

		/// <summary>
		/// Creates the group's state entry on first save. Each array is saved on its own, and on an
		/// exception the previous array is put back, so a failed save keeps the last good layout.
		/// </summary>
		public void SaveLastConfigState(SaGProPropertiesALL prop)
		{
			SaItemGroupState	sigs = prop.PropEx.GroupState(this.m_strPlugInGroup);

			if(sigs == null)
			{
				sigs = new SaItemGroupState(this.m_strPlugInGroup);
				prop.PropEx.AddGroupState(sigs);
			}

			// TabbedMdi
			byte[] oldTabbedMdi = sigs.TabbedMdi;
			try
			{
				// Saving raises PageSaving for every page, which detaches each page's control.
				sigs.TabbedMdi = this._tabbedMdi.SaveConfigToArray(System.Text.Encoding.Unicode);

			}
			catch(System.Exception)
			{
				sigs.TabbedMdi = oldTabbedMdi;
			}

			// DockingManager
			byte[] oldLayoutDockingManager = sigs.LayoutDockingManager;
			try
			{
				sigs.LayoutDockingManager = this._manager.SaveConfigToArray(System.Text.Encoding.Unicode);
			}
			catch(System.Exception)
			{
				sigs.LayoutDockingManager = oldLayoutDockingManager;
			}
		}
		#endregion

		#region ShowPanel funktionen
		/// <summary>
		/// Rebuilds the shared view pages and then shows the panel. A blank strLastForm falls back
		/// to the main form's last selection, and the page whose id matches is selected.
		/// </summary>
		public void ShowPanel( string strLastForm)
		{
			Content cC=this._manager.Contents.FindUniqueName("TabCtrl_SharedView");
			if(cC!=null)
			{
				if(strLastForm.Trim().Length==0)
					strLastForm=m_refMainForm.LastSelectedSharedForm;

				TabControl tCo=cC.Control as TabControl;
				if(tCo!=null)
				{
					#region Datenpunktliste
					TabPage tP;
					ISharedFormViewPage iPage;
					// The data point list page appears only if this plugin is loaded and its main
					// interface is a Control.
					AvailablePlugin ap=SaGlobal.Plugins.AvailablePlugins.FindUniqueName("PlugInSharedView:6F57BB6E-14EA-4109-A14D-06BA8163B7E4");
					if (ap != null && ap.Instance.MainInterface != null && ap.Instance.MainInterface is Control) 
					{
						tP=new SaTabPage(LangUtils.Manager["GrafPro.Datenpunktliste"],(Control)ap.Instance.MainInterface,IXRIRIO.E33_Utils.ImageLib.GetInstanceImage("16_document_notebook.png"));
						tP.Tag=new TALtag("GrafPro.Datenpunktliste");
						tCo.TabPages.Add(tP);
						if(strLastForm=="GrafPro.Datenpunktliste")
							tP.Selected=true;
					}
					#endregion

					#region Zeitprogrammliste

					// Forms are cached in the main form's TabSharedForm, so each ShowPanel after
					// HidePanel reuses the same instance instead of creating a new one.
					iPage=m_refMainForm.TabSharedForm["GrafPro.Zeitprogrammliste"] as ISharedFormViewPage;
					if(iPage==null)
					{
						iPage=new FrmScheduleList(this);
						m_refMainForm.TabSharedForm.Add("GrafPro.Zeitprogrammliste",iPage);
					}

					if(iPage!=null)
					{
						tP=new SaTabPage(iPage.Title,(Control)iPage.Form,iPage.Image);
						tP.Tag=new TALtag("GrafPro.Zeitprogrammliste");
						tCo.TabPages.Add(tP);
						if(strLastForm=="GrafPro.Zeitprogrammliste")
							tP.Selected=true;
					}
					#endregion

					#region Kalenderliste

					iPage=m_refMainForm.TabSharedForm["GrafPro.Kalenderliste"] as ISharedFormViewPage;
					if(iPage==null)
					{
						iPage=new FrmCalendarList(this);
						m_refMainForm.TabSharedForm.Add("GrafPro.Kalenderliste",iPage);
					}

					if(iPage!=null)
					{
						tP=new SaTabPage(iPage.Title,(Control)iPage.Form,iPage.Image);
						tP.Tag=new TALtag("GrafPro.Kalenderliste");
						tCo.TabPages.Add(tP);
						if(strLastForm=="GrafPro.Kalenderliste")
							tP.Selected=true;
					}
					#endregion

					#region BACnetObjektliste
					// The BACnet list is shown only for BACnet projects; BACnetActivFlagChanged
					// adds or removes it later while the panel is visible.
					if(Globals.BACnetProject)
					{
						iPage=m_refMainForm.TabSharedForm["GrafPro.BACnetObjektliste"] as ISharedFormViewPage;
						if(iPage==null)
						{
							iPage=new FrmBACnetObjectList(this);
							((FrmBACnetObjectList)iPage).Show();
							m_refMainForm.TabSharedForm.Add("GrafPro.BACnetObjektliste",iPage);
						}

						if(iPage!=null)
						{
							tP=new SaTabPage(iPage.Title,(Control)iPage.Form,iPage.Image);

							tP.Tag=new TALtag("GrafPro.BACnetObjektliste");
							tCo.TabPages.Add(tP);
							if(strLastForm=="GrafPro.BACnetObjektliste")
								tP.Selected=true;
						}
					}
					#endregion
					tCo.Update();
				}
			}
			this.Show();
			this.m_ShowPanel	= true;
			// IFMainForm returns this panel, so the content is looked up in _manager. A pending
			// state whose content is missing stays stored for a later ShowPanel.
			if(m_PPS!=null && m_PPS.NextState != PanelPluginState.NextPluginState.None)
			{
				Content	cC2=this.IFMainForm.DockingManager.Contents.FindUniqueName(m_PPS.PluginUniqueName);
				if(cC2!=null)
				{
					if(m_PPS.NextState==PanelPluginState.NextPluginState.Show)
					{
						this.IFMainForm.DockingManager.ShowContent(cC2);
						m_PPS=null;
					}
					else if(m_PPS.NextState==PanelPluginState.NextPluginState.Hide)
					{
						this.IFMainForm.DockingManager.HideContent(cC2);
						m_PPS=null;
					}
				
				}
			}
			
		}

		/// <summary>
		/// Removes every shared-view page, always at index 0 until none remain. The forms stay in
		/// TabSharedForm for the next ShowPanel.
		/// </summary>
		public void HidePanel()
		{
			Content	c = this._manager.Contents.FindUniqueName("TabCtrl_SharedView");
			if(c != null)
			{
				TabControl	tabCtrl = c.Control as TabControl;
				if(tabCtrl != null)
				{
					while(tabCtrl.TabPages.Count > 0)
						tabCtrl.TabPages.RemoveAt(0);
				}
			}
			this.Hide();
			this.m_ShowPanel	= false;
		}


		/// <summary>
		/// Shows or hides the shared view content itself; its pages are left as they are.
		/// </summary>
		public void ShowSharedView(bool bVisible)
		{
			Content c = this._manager.Contents.FindUniqueName("TabCtrl_SharedView");
			if(c != null)
			{
				if(bVisible)
					this._manager.ShowContent(c);
				else
					this._manager.HideContent(c);
			}
		}
		/// <summary>
		/// While the panel is shown, adds the BACnet list page when the project uses BACnet and the
		/// page is missing, and removes it otherwise. The form comes from the TabSharedForm cache
		/// or is created, shown and cached, and the page gets a language title but no image.
		/// </summary>
		public void BACnetActivFlagChanged()
		{
			if(m_ShowPanel)
			{
				Content c = this._manager.Contents.FindUniqueName("TabCtrl_SharedView");
				if(c!=null)
				{
					TabControl tabCtrl=c.Control as TabControl;
					if(tabCtrl!=null)
					{
						if(Globals.BACnetProject)
						{
							TabPage tPage=FindPage("GrafPro.BACnetObjektliste",tabCtrl);

							if(tPage==null)
							{
								Form frm=m_refMainForm.TabSharedForm["GrafPro.BACnetObjektliste"] as Form;

								if(frm==null)
								{
									frm=new FrmBACnetObjectList(this);
									frm.Show();
									m_refMainForm.TabSharedForm.Add("GrafPro.BACnetObjektliste",frm);
								}

								if(frm!=null)
								{
									tPage=new SaTabPage(LangUtils.Manager["GrafPro.BACnetObjektliste"],(Control)frm);

									tPage.Tag=new TALtag("GrafPro.BACnetObjektliste");
									tabCtrl.TabPages.Add(tPage);
									if(m_refMainForm.LastSelectedSharedForm=="GrafPro.BACnetObjektliste")
										tPage.Selected=true;
								}
							}
						}
						else
						{
							TabPage tPage=FindPage("GrafPro.BACnetObjektliste",tabCtrl);
							if(tPage!=null)
								tabCtrl.TabPages.Remove(tPage);
						}
						tabCtrl.Update();
					}
				}
			}
		}
		/// <summary>
		/// Copies Title into each page whose control implements ISharedFormViewPage; other pages
		/// keep their title.
		/// </summary>
		public void UpdatePagesSharedView()
		{
			Content c = this._manager.Contents.FindUniqueName("TabCtrl_SharedView");
			if(c != null)
			{
				TabControl tabCtrl=c.Control as TabControl;
				if(tabCtrl!=null)
				{
					foreach(TabPage page in tabCtrl.TabPages)
					{
						if(page!=null && page.Control!=null)
						{
							if(page.Control is ISharedFormViewPage)
							{
								page.Title=((ISharedFormViewPage)page.Control).Title;
							}
						}
					}
				}
			}
		}
		#endregion

		#region Mdi Ansicht ein/aus
		/// <summary>
		/// Swaps layouts: the current one is kept in m_aSavePM and the one from m_aSaveVISU is
		/// loaded. Saving detaches the page controls and loading finds the forms again through
		/// FrmManager. If m_aSaveVISU is null the area stays empty after Clear.
		/// </summary>
		public void HideMdi()
		{
			TabbedGroups mdi = this._manager.InnerControl as TabbedGroups;
			if(mdi != null)
			{
				mdi.SuspendLayout();
				this.m_aSavePM = mdi.SaveConfigToArray();
				mdi.RootSequence.Clear();
				if(this.m_aSaveVISU != null)
					mdi.LoadConfigFromArray(this.m_aSaveVISU);
				mdi.ResumeLayout(true);
			}
		}

		/// <summary>
		/// Mirror of HideMdi: the current layout goes to m_aSaveVISU and m_aSavePM is reloaded.
		/// Calling ShowMdi then HideMdi returns to the first layout.
		/// </summary>
		public void ShowMdi()
		{
			TabbedGroups mdi = this._manager.InnerControl as TabbedGroups;
			if(mdi != null)
			{
				mdi.SuspendLayout();
				this.m_aSaveVISU = mdi.SaveConfigToArray();
				mdi.RootSequence.Clear();
				if(this.m_aSavePM != null)
					mdi.LoadConfigFromArray(this.m_aSavePM);
				mdi.ResumeLayout(true);
			}
		}
		#endregion

		#region PanelCfgFrm Content
		/// <summary>
		/// Runs once on Load. Plugins found in the plugin path add their contents to _manager, each
		/// tagged content is docked in its tag's DefaultState, and then the shared view content is
		/// created.
		/// </summary>
		private void PanelCfgFrm_Load(object sender, System.EventArgs e)
		{
			LangUtils.Manager.doUpdateLanguage +=new CLanguageResourceManagerEx.OnUpdateLanguage(UpdateLanguage);
			//Plugins suchen
			string strFilePath = DriveUtil.PluginPfad();
			SaGlobal.Plugins.FindPluginsFromGroup(this.m_strPlugInGroup, this, strFilePath);
			//Plugins suchen

			//Default Content Status wird von Plugin gesetze
			foreach(Crownwood.DotNetMagic.Docking.Content c in this._manager.Contents)
			{
				if(c.Tag != null && c.Tag is IXRIRIO.GrafPro.ConfigState.DotNetMagicContentTag)
					this._manager.AddContentWithState(c,((IXRIRIO.GrafPro.ConfigState.DotNetMagicContentTag)c.Tag).DefaultState);
			}
			//Default Content Status wird von Plugin gesetze

			//shared View mit Tab-Control beschicken

			TabControl sharedView = new TabControl();
			// Entering the shared view turns off the select-all menu; see tabCtrlSharedView_Enter.
			sharedView.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(tabCtrl_SelectionChanged);
			sharedView.Enter+=new EventHandler(tabCtrlSharedView_Enter);
			sharedView.Visible=true;
			sharedView.PositionTop = true;
			Crownwood.DotNetMagic.Docking.Content c2 = this._manager.Contents.Add(sharedView, LangUtils.Manager["GrafPro.SharedView"], IXRIRIO.E33_Utils.ImageLib.GetInstanceImage("24_table.png"));
			IXRIRIO.GrafPro.ConfigState.DotNetMagicContentTag tag = new IXRIRIO.GrafPro.ConfigState.DotNetMagicContentTag();
			tag.DefaultState = Crownwood.DotNetMagic.Docking.State.DockBottom;
			tag.ConfigState  = IXRIRIO.GrafPro.ConfigState.SaGProConfigState.ChangeAll;

			c2.Tag = tag;
			// Every shared-view method looks the content up by this unique name.
			c2.UniqueName = "TabCtrl_SharedView";
			// No close button, so the content is only hidden through ShowSharedView or the docking
			// layout.
			c2.CloseButton= false;

			c2.Control.BackColor = System.Drawing.SystemColors.Control;
			c2.Control.ForeColor = System.Drawing.SystemColors.ControlText;

			// The shared view is added after the loop, so it is docked only once, at the bottom by
			// default.
			this._manager.AddContentWithState(c2, ((IXRIRIO.GrafPro.ConfigState.DotNetMagicContentTag)c2.Tag).DefaultState);
		}

		#endregion


		#region TabbedMdi Event-Behandlung
		/// <summary>
		/// When the page to close shows the active form, tool buttons are reset before the form is
		/// closed.
		/// </summary>
		private void _tabbedMdi_PageCloseRequest(Crownwood.DotNetMagic.Controls.TabbedGroups tg, Crownwood.DotNetMagic.Controls.TGCloseRequestEventArgs e)
		{
			if(e.TabPage != null)
			{
				Form frm = e.TabPage.Control as Form;
				if(frm != null)
				{
					//Sonst wird Falsche Schaltflaeche gueltig
					if(GetCurrentPageForm()==frm)
						m_refMainForm.UpdateToolButton(null);

					frm.Close();
				}
			}
		}

		/// <summary>
		/// Every docking manager context menu is suppressed.
		/// </summary>
		private void OnContextMenu(ContextMenuStrip cms, System.ComponentModel.CancelEventArgs cea)
		{
			// cancel the menu
			cea.Cancel = true;
		}
		private void OnSaveManagerConfig(XmlTextWriter xmlOut)
		{
		}

		private void OnLoadManagerConfig(XmlTextReader xmlIn)
		{
		}
		#endregion

		#region shared event
		private void tabCtrl_SelectionChanged(TabControl sender, TabPage oldPage, TabPage newPage)
		{
		}

		/// <summary>
		/// For form pages, enables select-all only when the access string starts with "P", so
		/// "PFB..." enables it and any other first letter disables it. It then focuses the form,
		/// updates the tool buttons for that string and tells the view it was selected.
		/// </summary>
		private void _tabbedMdi_PageChanged(TabbedGroups tg, TabPage tp)
		{
			if(tp!=null && tp.Control!=null)
			{
				ISaFrmView frm=tp.Control as ISaFrmView;
				if(frm!=null)
				{
					string sender=frm.FrmAccessString();

					Hashtable htMenuToDo=new Hashtable();
					htMenuToDo.Add("GrafPro.MenuAllesSelektieren",null);
					m_refMainForm.FindTopMenus(htMenuToDo);

					ToolStripMenuItem mSelectAll=htMenuToDo["GrafPro.MenuAllesSelektieren"] as ToolStripMenuItem;
					if(mSelectAll!=null)
						mSelectAll.Enabled=sender.StartsWith("P");

					((Form)frm).Focus();
					m_refMainForm.UpdateToolButton(sender);
					frm.FrmSelected();
				}

			}
		}

		/// <summary>
		/// Entering the document area reapplies the select-all rule through the main form's
		/// UpdateTopMenue and refocuses the active form.
		/// </summary>
		private void _tabbedMdi_Enter(object sender, EventArgs e)
		{
			SaTabbedGroups stg=sender as SaTabbedGroups;
			if(stg!=null && stg.ActiveTabPage!=null)
			{
				ISaFrmView frm=stg.ActiveTabPage.Control as ISaFrmView;
				if(frm!=null)
				{
					string strAG=frm.FrmAccessString();
					Hashtable htMenuToDo=new Hashtable();
					htMenuToDo.Add("GrafPro.MenuAllesSelektieren",strAG.StartsWith("P"));
					m_refMainForm.UpdateTopMenue(htMenuToDo);

					((Form)frm).Focus();
				}
			}
		}

		private void tabCtrlSharedView_Enter(object sender, EventArgs e) //1112
		{
			Hashtable	hash = new Hashtable();
			hash.Add("GrafPro.MenuAllesSelektieren",false);
			this.UpdateTopMenue(hash);
		}
		#endregion

		#region Properties
		public TabbedGroups TabbedMdi
		{
			get { return _tabbedMdi; }
		}

		public string PlugInGroup
		{
			get { return m_strPlugInGroup; }
		}
		#endregion

		#region ISaPluginHost Members

		/// <summary>
		/// Returns this panel, so plugins reach its DockingManager, menus and page methods through
		/// IMainForm.
		/// </summary>
		public IMainForm IFMainForm
		{
			get { 
				IMainForm iMainForm			= this;
				Func.CHECK( iMainForm == null, 10001u );				
				return iMainForm; 
			}
		}

		public void Feedback(string Feedback, ISaPlugin Plugin)
		{
		}

		public bool IsPanelShowed
		{
			get { return m_ShowPanel; }
		}

		/// <summary>
		/// Stored here and applied on the next ShowPanel.
		/// </summary>
		public void SetNextPluginState(PanelPluginState pps)
		{
			m_PPS	= pps;
		}
		#endregion

		#region ISaMainForm Members
		public void	SetStatusMessage(string strMsg)
		{
			m_refMainForm.WriteStatusMessage(strMsg);
		}


		public void SetStatusZoom(double dbScale)
		{
			string strScale;
			strScale = Math.Round(dbScale * 100, 3).ToString();
		}


		/// <summary>
		/// Lookups and removals go straight to the FrmManager registry that PageLoading,
		/// MdiAddFormToPage and MdiShowFormInPage fill.
		/// </summary>
		public Form FindFrm(string strTyp, string strAnlage, int iId)
		{
			return FrmManager.FindFrm(strTyp,strAnlage,iId);
		}

		public Form FindVisuFrm(string strTyp, string strAnlage, string strIdent, string strGUID, string strDatenblattGuid)
		{
			return FrmManager.FindVisuFrm(strTyp,strAnlage, strIdent, strGUID, strDatenblattGuid);
		}


		public ArrayList EnumFrm(string strTyp)
		{
			return FrmManager.EnumFrm(strTyp);
		}

		public ArrayList EnumFrm()
		{
			return FrmManager.EnumFrm();
		}

		public void RemoveFrm(string strAccess)
		{
			FrmManager.RemoveFrm(strAccess);
		}

		public int LinkLabelVisibleDist
		{
			get{return m_refMainForm.LinkLabelVisibleDist;}
		}

		public int LinkAutomaticDist
		{
			get{return m_refMainForm.LinkAutomaticDist;}
		}

		public ISaGProProperties Properties	{	get{return m_refMainForm.Properties;}	}

		/// <summary>
		/// Control of the active page as a Form; null when no page is active or the control is not
		/// a Form.
		/// </summary>
		public Form GetCurrentPageForm()
		{
			TabPage	page	= TabbedMdi.ActiveTabPage;
			if(page != null)
				return page.Control as Form;
			
			return null;
		}

		/// <summary>
		/// The view of the active page, but only when its control implements IGraphForm; otherwise
		/// null.
		/// </summary>
		public GoView GetCurrentPageView()
		{
			TabPage	page	= TabbedMdi.ActiveTabPage;
			if(page != null && page.Control is IGraphForm)
				return ((IGraphForm)page.Control).View;

			return null;
		}

		/// <summary>
		/// Both outputs start as "". The first character of the active form's access string becomes
		/// strKenner, so an access string starting with "P" gives "P". Without an Anlage name, the
		/// first readable project with a non-empty name is used.
		/// </summary>
		public void GetCurrentAnlageName(ref string strKenner,ref string strAnlageName)
		{
			strAnlageName="";
			strKenner="";

			ISaFrmView pl=GetCurrentPageForm() as ISaFrmView;
			if(pl!=null)
			{
				strAnlageName=pl.AnlageName;
				string strAG=pl.FrmAccessString();
				if(strAG!=null && strAG.Length>0) //Buchstabe
					strKenner=strAG.Substring(0,1);
			}

			//Anlagename beim ersten Start belegen
			if(strAnlageName=="")
			{
				System.Collections.ArrayList al=IXRIRIO.GrafPro.Daten.EnumProjekte(IXRIRIO.GrafPro.Daten.State.Read);
				foreach(Anlage t_Anlage in al)
				{
					if(t_Anlage!=null && t_Anlage.Name!="")
					{
						strAnlageName=t_Anlage.Name;
						break;
					}
				}
			}


		}

		/// <summary>
		/// Compares each tab form's Doc with doc by reference and returns the first match or null.
		/// </summary>
		public Form FindFormView(GoDocument doc)
		{
			Form[] allChildForms = this.MdiFormChildren();
			foreach (Form form in allChildForms)
			{
				IGraphForm childForm = form as IGraphForm;
				if (childForm != null && childForm.Doc == doc)
					return form;
			}
			
			return null;
		}
		/// <summary>
		/// Gathers every Form hosted in any leaf. The 10000 limit is checked only after a whole
		/// leaf: passing it shows an error and returns an empty array.
		/// </summary>
		public Form[] MdiFormChildren()
		{
			const double dblLoopCounter=10000;
			bool bBreak=false;
			System.Collections.ArrayList tmpArray = new System.Collections.ArrayList();

			//Das ist die eigentliche Parte, in der durch jedes Tab und seine Seiten gelaufen wird, um die Namen zu holen.
			//Form auswählen
			for(TabGroupLeaf leaf=this.TabbedMdi.FirstLeaf();  leaf != null;  leaf=this.TabbedMdi.NextLeaf(leaf))
			{
				foreach(TabPage page in leaf.TabPages) 
				{
					if(page != null)
					{
						Form frm=page.Control as Form;
						if(frm!=null)
						{
							tmpArray.Add(frm);
						}
					}
				}
				if(tmpArray.Count>dblLoopCounter)
				{
					bBreak=true;
					break;
				}
			}

			if(!bBreak)
			{
				Form[] frmArray=(Form[])tmpArray.ToArray(typeof(Form));
				return frmArray;
			}
			else
			{
				IXRIRIO.E33_Utils.MessageBoxSa.ShowError("Überlauf MdiFormChildren");
				return new Form[0];
			}
		}

		/// <summary>
		/// The target leaf is, in order, the leaf of the active page, the active leaf, then
		/// RootSequence[0]. Only ISaFrmView forms are registered and added.
		/// </summary>
		public void MdiAddFormToPage(Form frm, bool bDelActive)
		{
			TabGroupLeaf leaf = null;

			TabPage page = this.TabbedMdi.ActiveTabPage;
			if(page != null)
				leaf = this.TabbedMdi.LeafForPage(page);

			if(leaf == null)
				leaf = this.TabbedMdi.ActiveLeaf;

			//Es existiert immer mindestens ein Leaf,				
			if(leaf == null) 
				leaf = this.TabbedMdi.RootSequence[0] as TabGroupLeaf;
				
			if(leaf != null)
			{
				ISaFrmView pl = frm as ISaFrmView;
				if(pl != null)
				{
					TabbedMdi.SuspendLayout();
					FrmManager.AddFrm(pl.FrmAccessString(),frm);

					ImageList	has = new ImageList();			
					has.ColorDepth = ColorDepth.Depth24Bit;
					// Without an image the page gets a null image list instead of an empty one.
					if(pl.Image!=null)					
						has.Images.Add(pl.Image);
					
					TabPage p   = new SaTabPage("", frm,has.Images.Count>0? has : null, 0);
				    
					p.Selected = true;
					leaf.TabPages.Add(p);

					// The page replaced is the one active before the add; MdiDeletePage removes it
					// and closes its form.
					if(bDelActive)
					{
						if(page!=null)
						{
							MdiDeletePage(page.Control as Form);
						}
					}
					this.TabbedMdi.RootSequence.Reposition();
					this.TabbedMdi.ActiveLeaf = leaf;
					TabbedMdi.ResumeLayout(true);
				}
			}
		}

		/// <summary>
		/// Finds the first page showing frm by reference. Only ISaFrmView forms are removed, closed
		/// and followed by Compact; others are left in place.
		/// </summary>
		public void MdiDeletePage(Form frm)
		{
			TabGroupLeaf leaf = this.TabbedMdi.FirstLeaf();

			while(leaf != null)
			{
				for(int i=0;i<leaf.Count;i++)
				{
					TabPage page = leaf.TabPages[i];

					if(page != null && page.Control == frm)
					{
						ISaFrmView pl = frm as ISaFrmView;
						if(pl != null)
						{
							leaf.TabPages.Remove(page);
							frm.Close();
							this.TabbedMdi.Compact();
							return;
						}
					}
				}
				leaf = this.TabbedMdi.NextLeaf(leaf);
			}
		}

		/// <summary>
		/// Activates the leaf and selects the first page showing frm; does nothing if no page shows
		/// it.
		/// </summary>
		public void MdiSelectForm(Form frm)
		{
			TabGroupLeaf leaf = this.TabbedMdi.FirstLeaf();

			while(leaf != null)
			{
				for(int i=0;i<leaf.Count;i++)
				{
					TabPage page = leaf.TabPages[i];

					if(page != null && page.Control == frm)
					{
						this.TabbedMdi.ActiveLeaf = leaf;
						page.Selected = true;
						return;
					}
				}

				leaf = this.TabbedMdi.NextLeaf(leaf);
			}
		}

		/// <summary>
		/// Copies the form's Text into the title of the page showing it.
		/// </summary>
		public void MdiTitlePage(Form frm)
		{
			TabGroupLeaf leaf = this.TabbedMdi.FirstLeaf();

			while(leaf != null)
			{
				for(int i=0;i<leaf.Count;i++)
				{
					TabPage page = leaf.TabPages[i];
					if(page != null && page.Control == frm)
					{
						page.Title = frm.Text;
						return;
					}
				}
				leaf = this.TabbedMdi.NextLeaf(leaf);
			}
		}

		/// <summary>
		/// If a view for the Anlage and Id to insert is already open it is selected. Otherwise a
		/// new view is opened next to the destination view.
		/// </summary>
		public void MdiShowFormInPage(string strTyp, string strAnlageIns, int iIdIns, string strAnlageDest, int iIdDest)
		{
			if(this.CanSelectMdiForm(strAnlageIns, iIdIns) == false)
			{
				TabGroupLeaf leaf = null;
				// With at most one root entry, a vertical split with a new sequence and leaf is
				// made, and the new page goes there instead of into the destination leaf.
				if(this.TabbedMdi.RootSequence.Count <= 1)
				{
					this.TabbedMdi.RootDirection = LayoutDirection.Vertical;
					TabGroupSequence newseq = this.TabbedMdi.RootSequence.AddNewSequence();
					leaf = newseq.AddNewLeaf();
				}

				TabGroupLeaf destleaf = GetTGL(strAnlageDest, iIdDest);
				// Nothing is added without a destination leaf, even if a new leaf was just
				// created.
				if(destleaf != null)
				{
					ItemDocInfo info = null;
					string strAccess="";
					// Only these types have stored DocInfo; for PFB, Anlage "A1" and id 7 the key
					// is "FB:A1:7". Other types use position 0,0 and scale 1.
					if(strTyp=="PFB")
						strAccess="FB:"+strAnlageIns+":"+iIdIns;
					else if(strTyp=="PHW")
						strAccess="HW:"+strAnlageIns+":"+iIdIns;
					if(strAccess!="")
						info = this.FindDocInfo(strAccess) as ItemDocInfo;

					float fDocXPos	= (info != null) ? info.fDocXPos : 0;
					float fDocYPos	= (info != null) ? info.fDocYPos : 0;
					float fDocScale	= (info != null) ? info.fDocScale : 1;
					Form frm = SaGlobal.CreateFrmFromPlugin(strTyp, strAnlageIns, 
						iIdIns.ToString(), fDocXPos.ToString() , fDocYPos.ToString(), fDocScale.ToString()); 
					ISaFrmView pl = frm as ISaFrmView; 
					if(frm != null && pl != null)
					{
						FrmManager.AddFrm(pl.FrmAccessString(),frm);

						ImageList	has = new ImageList();			
						has.ColorDepth = ColorDepth.Depth24Bit;
						has.Images.Add(((ISaFrmView)frm).Image);

						TabPage p = new SaTabPage("", frm, has, 0);
						
						p.Title = frm.Text;
						p.Selected = true;

						if(leaf != null)
							leaf.TabPages.Add(p);
						else
							destleaf.TabPages.Add(p);
					}
				}
			}
		}

		/// <summary>
		/// Every FrmManager form that implements ISaFrmData and belongs to strNameAnlage reloads
		/// its data.
		/// </summary>
		public void RestoreDataInAllVisibleViews(string strNameAnlage)
		{
			ArrayList tmpArray = this.EnumFrm();
			if(tmpArray.Count > 0)
			{
				foreach(Form frm in tmpArray)
				{
					ISaFrmData pl = frm as ISaFrmData; 
					if(pl != null && pl.AnlageName == strNameAnlage)
						pl.RestoreDataInView();
				}
			}
		}

		public object FindDocInfo(string strAccess)
		{
			return FrmManager.FindDocInfo(strAccess);
		}


		public void AddDocInfo(string strAccess, object oObj)
		{
			// Objects that are not ItemDocInfo are passed on as null.
			ItemDocInfo tmpInfo=oObj as ItemDocInfo;
			FrmManager.AddDocInfo(strAccess, tmpInfo);
		}

		public void RemoveDocInfo(string strAccess)
		{
			FrmManager.RemoveDocInfo(strAccess);
		}

		public void RemoveAnlageDocInfo(string strAccess)
		{
			FrmManager.RemoveAnlageDocInfo(strAccess);
		}
		#endregion

		#region ISaMdiContainer

		/// <summary>
		/// The docking manager that holds the shared view and the plugin contents.
		/// </summary>
		public Crownwood.DotNetMagic.Docking.SaDockingManager DockingManager
		{
			get{return _manager;}
		}

		public MenuStrip MainMenu
		{
			get {return m_refMainForm.MainMenu;}
		}

		/// <summary>
		/// Forwards menu updates to the main form; keys name menu items and values give their
		/// enabled state.
		/// </summary>
		public void UpdateTopMenue(Hashtable tabToDo) //Früher UpdateTopMenu
		{
			m_refMainForm.UpdateTopMenue(tabToDo);
		}

		public Image GProImage(string strName)
		{
			return IXRIRIO.E33_Utils.ImageLib.GetInstanceImage(strName);
		}

		public Cursor GProCursor(string strName)
		{
			return IXRIRIO.E33_Utils.ImageLib.GProCursor(strName);
		}

		public VisualStyle GProStyle
		{
			get{return m_refMainForm.GProStyle;}
		}

		public Control GetRefFrom(string strClassName)
		{
			return m_refMainForm.GetRefFrom(strClassName);
		}
		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the panel's basic look and hooks PanelCfgFrm_Load, where plugins and the shared
		/// view are set up.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PanelCfgFrm
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.DoubleBuffered = true;
			this.Name = "PanelCfgFrm";
			this.Size = new System.Drawing.Size(638, 473);
			this.Load += new System.EventHandler(this.PanelCfgFrm_Load);
			this.ResumeLayout(false);
		}
		#endregion


		#region Hilfsklasse

		//@ 906  eigene TabbedGroups-Klasse um das Kontextmenue der Seiten zu verhindern
		public class SaTabbedGroups: Crownwood.DotNetMagic.Controls.TabbedGroups
		{
			//@ 906  eigene TabbedGroups-Klasse um das Kontextmenue der Seiten zu verhindern
			bool m_bContextMenuOn=true;
			/// <summary>
			/// False clears each page context menu, as the constructor of PanelCfgFrm passes.
			/// </summary>
			public SaTabbedGroups(bool bContextMenuOn)
			{
				m_bContextMenuOn=bContextMenuOn;
			}

			//@ 906  eigene TabbedGroups-Klasse um das Kontextmenue der Seiten zu verhindern
			public override void OnPageContextMenu(Crownwood.DotNetMagic.Controls.TGContextMenuEventArgs e)
			{
				// Clearing the items before the base call leaves nothing to show in the menu.
				if(!m_bContextMenuOn)//#4 906
					e.ContextMenuStrip.Items.Clear();
				base.OnPageContextMenu(e);
			}
		}

		/// <summary>
		/// Adds no behaviour; every tab page made in this class uses it and only passes its
		/// arguments to the base constructors.
		/// </summary>
		public class SaTabPage: Crownwood.DotNetMagic.Controls.TabPage
		{
			//@ 907
			public SaTabPage(string title, System.Windows.Forms.Control control, System.Drawing.Image image) : base(title,control,image)
			{
			}
			//@ 907
			public SaTabPage(string title, System.Windows.Forms.Control control) : base(title,control)
			{
			}
			//@ 907
			public SaTabPage(string title, System.Windows.Forms.Control control, System.Windows.Forms.ImageList imageList, int imageIndex): base(title,control,imageList,imageIndex)
			{
			}
		}
		#endregion
	}
}
