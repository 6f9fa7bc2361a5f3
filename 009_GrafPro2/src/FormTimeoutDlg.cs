/*
 * Shows a list of timeout and buffer-size settings in a one-column grid and lets the user edit
 * each as an unsigned number. The constructor stores the caller's SaProperty array, builds the
 * designer controls and widens the buttons on high-DPI systems. The Load handler sets the caption
 * and fills the grid from that array. When a cell edit ends, the value is clamped to the entry's
 * optional "Minwert"/"Maxwert" items and written straight into the array entry, and OK becomes
 * enabled. Cancel only sets the dialog result; it does not restore entries already changed by
 * edits.
 */
namespace GrafPro2
{
   public partial class FormTimeoutDlg : System.Windows.Forms.Form
   {
      #region Components

      /// <summary>
      /// Rebuilds the grid from scratch on every call: defaults, clear, one caption column, then
      /// one row per entry. The indices used run up to 19, so m_listPrTout must hold at least 20
      /// entries or indexing throws before the dialog appears.
      /// </summary>
      private void CreateMyGrid()
      {
         IXRIRIO.MSGrid.CGridCell c;

         this.SuspendLayout();

         // Tabelle grundeinstellen
         IXRIRIO.E33_Utils.GrafPro.MsGridUtils.SetDefault(this.cmsGrid);
         IXRIRIO.E33_Utils.GrafPro.MsGridUtils.Clear(this.cmsGrid);
         IXRIRIO.E33_Utils.GrafPro.MsGridUtils.Alternate(this.cmsGrid, false);

         this.cmsGrid.columnHeaders.Clear();

         this.cmsGrid.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.TimeoutDlg_Einstellung");

         // Spalten Köpfe erzeugen
         IXRIRIO.MSGrid.CGridColumnHeader colCaptions = new IXRIRIO.MSGrid.CGridColumnHeader();
         colCaptions.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.TextKonfWert");
         colCaptions.width = 180;
         this.cmsGrid.columnHeaders.Add(colCaptions);

         // Reihen löschen
         this.cmsGrid.rows.Clear();
       

		 // The "ZS_UINT" entry of the global character-set list supplies the allowed symbols for
		 // every row. Globals.Zeichensaetze must really be a SaZeichensatzListe, or the cast
		 // throws.
		 IXRIRIO.E33_Utils.SaZeichensatz zs = ((IXRIRIO.E33_Utils.SaZeichensatzListe)
			 IXRIRIO.E33_Utils.GrafPro.Globals.Zeichensaetze)["ZS_UINT"];

         string strSymbolAscii = zs.Text;
         // Each row's input is limited to six characters.
         int iMaxStellen = 6;     
            
         // Zeile für Wert in sec hinzufügen
         c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
                                null, "0", m_listPrTout[(int)0].Wert, strSymbolAscii, iMaxStellen, false);
         c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$CmdM_SendCmdTimeout");

         c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
                                null, "1", m_listPrTout[(int)1].Wert, strSymbolAscii, iMaxStellen, false);
         c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$DpM_SendCmdTimeout");

         c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
                                null, "2", m_listPrTout[(int)2].Wert, strSymbolAscii, iMaxStellen, false);
         c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$DpM_WriteCmdTimeout");

         c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
                                null, "3", m_listPrTout[(int)3].Wert, strSymbolAscii, iMaxStellen, false);
         c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$Para_WriteCmdTimeout");

         c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
                                null, "4", m_listPrTout[(int)4].Wert, strSymbolAscii, iMaxStellen, false);
         c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$Zp_ReadCmdTimeout");

		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
								null, "5", m_listPrTout[(int)5].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$SymTab_Timeout");

		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
								null, "6", m_listPrTout[(int)6].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$DynSymTab_Timeout");

		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
								null, "7", m_listPrTout[(int)7].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$SarTab_Timeout");

		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
								null, "8", m_listPrTout[(int)8].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$SyncSymTab_Timeout");

		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
								null, "9", m_listPrTout[(int)9].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$UpLoadSymTab_Timeout");

         c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
                                null, "10", m_listPrTout[(int)10].Wert, strSymbolAscii, iMaxStellen, false);
         c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$ConM_RequestDPCycle");

         c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
												null, "11", m_listPrTout[(int)11].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$TcpSocketSendTimeout");

		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
												null, "12", m_listPrTout[(int)12].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$TcpSocketReceiveTimeout");

		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
												null, "13", m_listPrTout[13].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$TcpSocketReceiveBuffSizeInKB");

         c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
												null, "14", m_listPrTout[(int)14].Wert, strSymbolAscii, iMaxStellen, false);
         c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$TcpSocketSendBuffSizeInKB");

		 // Entry 19 is added before entries 15 to 18, so row position differs from array index;
		 // only the index passed in ties a row to its entry.
		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
												null, "19", m_listPrTout[(int)19].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$FTPtransmissionTimeout");


		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
												null, "15", m_listPrTout[(int)15].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$DAS6610_Par_UPDATEINTERVAL");

		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
												null, "16", m_listPrTout[(int)16].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$DAS6610_Sig_UPDATEINTERVAL");

		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
												null, "17", m_listPrTout[(int)17].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$DAS6610_ConnectionTimeout");

		 c = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(this.cmsGrid,
												null, "18", m_listPrTout[(int)18].Wert, strSymbolAscii, iMaxStellen, false);
		 c.parentRow.text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$DAS6610_ReplyTimeout");

		 // Widths are optimized first, then the first column is forced to 100, overriding the
		 // optimized value. The dummy column in the grid's back color is added last so
		 // extendLastColumn stretches it over the remaining width.
		 this.cmsGrid.optimizeColumnWidths();
         this.cmsGrid.columnHeaders[0].width = 100;
         
         this.cmsGrid.addDummyColumn(this.cmsGrid.BackColor);
         this.cmsGrid.extendLastColumn();

         this.ResumeLayout(false);
      }
      #endregion Vom Komponenten-Designer generierter Code

      #region Construktion, Destruktion

      /// <summary>
      /// The array is stored before anything else, but the grid is only built in the Load handler,
      /// so it must be non-null and complete before the form is shown.
      /// </summary>
      public FormTimeoutDlg(IXRIRIO.E33_Utils.SaProperty[] listPrTout)
      {
         m_listPrTout = listPrTout;

         InitializeComponent();

		 // Runs after InitializeComponent, because it overwrites the designer's button bounds.
		 InitializeComponentDPI();
		 
		 ((IXRIRIO.ResourceManager.CLanguageResourceManager)IXRIRIO.E33_Utils.GrafPro.LangUtils.Manager).initForm(this);
      }

	  /// <summary>
	  /// If the system reports more than 96 DPI on either axis, both buttons grow from 80 to 100
	  /// pixels and move left. Cancel keeps its right edge at 404 (324+80 before, 304+100 after);
	  /// OK's right edge moves from 305 to 300. When the DPI query fails, the designer layout is
	  /// kept.
	  /// </summary>
	  void InitializeComponentDPI()
	  {
		  int xDPI, yDPI;

		  if (IXRIRIO.E33_Utils.SystemSettings.GetSystemDPIScaling(out xDPI, out yDPI))
		  {
			  if ((xDPI > 96) || (yDPI > 96))
			  {
				  m_ctrlOKButton.Location = new System.Drawing.Point(200, 506);
				  m_ctrlOKButton.Size = new System.Drawing.Size(100, 24);

				  m_ctrlCancelButton.Location = new System.Drawing.Point(304, 506);
				  m_ctrlCancelButton.Size = new System.Drawing.Size(100, 24);
			  }
		  }
	  }

	  #endregion

      #region Logik-Code (Ereignisbehandlungsroutinen etc.)

      // Beim Laden des Formulars
      private void FormTimeoutDlg_Load(object sender, System.EventArgs e)
      {
         // The caption is set at load time rather than in the constructor, after initForm has run.
         this.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.FormTimeoutDlgCaption");

         // Tabellen-Objekte erzeugen
         CreateMyGrid();
      }

        
      // Dialog mit OK beenden
      private void m_ctrlOKButton_Click(object sender, System.EventArgs e)
      {
         // DialogResult is set before Close so that ShowDialog returns OK to the caller.
         DialogResult = System.Windows.Forms.DialogResult.OK;
         Close();
      }

      // Dialog abbrechen
      private void m_ctrlCancelButton_Click(object sender, System.EventArgs e)
      {
         // Edits already written into the array entries are not undone here.
         DialogResult = System.Windows.Forms.DialogResult.Cancel;
         Close();
      }

		 // Ereignis tritt auf, wenn die Bearbeitung einer Zelle beendet wird.
      void cmsGrid_endCellEdit(object sender, System.ComponentModel.CancelEventArgs e)
      {
         // Returns without touching anything when a nested editor has already rejected the input.
         if (e.Cancel) return; // vom überlagerten Editor storniert

         IXRIRIO.MSGrid.CGridCell sGridCell;
         uint iIndex = 0;
         string sValueEdit = "";
         int iMaxIndex;
         uint iMinIndex = 0;

         try
         {
            sGridCell = sender as IXRIRIO.MSGrid.CGridCell;
            if (sGridCell != null && sGridCell.tag != null)
            {
               // AsciiTextBox-Zelle
               if (sGridCell.tag is IXRIRIO.GrafPro.Format.SaAsciiTextBoxFormat)
               {
                  // A null array gives a bound of -1. The uint index is compared with this int
                  // bound as long, so with -1 every index fails the check and the edit is
                  // cancelled.
                  iMaxIndex = m_listPrTout == null ? -1 : m_listPrTout.Length - 1;

                  // Any exception from this conversion or from the steps below is caught and
                  // cancels the edit.
                  iIndex = IXRIRIO.E33_Utils.GpConvert.ToUInt( sGridCell.tag.ToString() );
                  if (iIndex >= 0 && iIndex <= iMaxIndex)
                  {
                     string sOldValue = m_listPrTout[(int)iIndex].Wert;
                     sValueEdit = ((IXRIRIO.MSGrid.CGridTextBoxCell)sGridCell).Value;

                     // Unchanged text is accepted without touching the entry or the OK button.
                     if (sOldValue != sValueEdit)
                     {
                        // The typed text is converted to uint, then clamped to the optional
                        // bounds. For example, with Minwert "1" and Maxwert "60", typing "0"
                        // stores "1" and typing "600" stores "60".
                        uint iHexValue = IXRIRIO.E33_Utils.GpConvert.ToUInt(sValueEdit);

                        IXRIRIO.E33_Utils.SaPropertyItem iPrItemMinIndex = m_listPrTout[(int)iIndex].GetItem("Minwert");
                        if (iPrItemMinIndex != null)
                        {
                           iMinIndex = IXRIRIO.E33_Utils.GpConvert.ToUInt(iPrItemMinIndex.Wert);
                           if (iHexValue < iMinIndex) iHexValue = iMinIndex;
                        }

                        // After clamping, the result is written both to the cell and to the array
                        // entry, so the cell shows the clamped value rather than what was typed.
                        IXRIRIO.E33_Utils.SaPropertyItem iPrItemMaxIndex = m_listPrTout[(int)iIndex].GetItem("Maxwert");
                        if (iPrItemMaxIndex != null)
                        {
                           uint iMaxValue = IXRIRIO.E33_Utils.GpConvert.ToUInt(iPrItemMaxIndex.Wert);
                           if (iHexValue > iMaxValue) iHexValue = iMaxValue;
                        }

                        ((IXRIRIO.MSGrid.CGridTextBoxCell)sGridCell).Value = m_listPrTout[(int)iIndex].Wert = iHexValue.ToString();

                        // OK becomes enabled on the first real change and is never disabled again.
                        m_ctrlOKButton.Enabled = true;
                     }

                     // Returning here leaves e.Cancel false, so the edit is accepted.
                     return;
                  } 
               }
            }

            // Reached when the sender is not a cell, has no tag, has a tag that is not an ASCII
            // text-box format, or has an index outside the array; the grid then rejects the edit.
            e.Cancel = true;
         }
         catch (System.Exception)
         {
            e.Cancel = true;
         }
      }

      // Das Eingabe-Control einer Zelle erhält das Format der Zelle (erlaubte Zeichen, Länge).
      private void cmsGrid_editControlCreated(object sender, IXRIRIO.MSGrid.CMSGrid.CControlCreatedEventArgs args)
      {
         // Cells whose tag is not a SaTextBoxFormat keep their edit control as created.
         IXRIRIO.MSGrid.CGridCell c = sender as IXRIRIO.MSGrid.CGridCell;
         if (c != null && c.tag is IXRIRIO.GrafPro.Format.SaTextBoxFormat)
            ((IXRIRIO.GrafPro.Format.SaTextBoxFormat)c.tag).InitTextBox(args.control);
      }
      #endregion Logik-Code (Ereignisbehandlungsroutinen etc.)
   }
}
