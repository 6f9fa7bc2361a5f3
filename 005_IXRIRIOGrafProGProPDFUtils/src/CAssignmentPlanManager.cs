/*
 * Builds one PDF from a list of plans. For each plan it creates a print graph view on the parent
 * control's thread and fills it with that plan's data. It then captures the view's page images and
 * wraps them with a logo header and a dated footer into one part of a multi-plan document. That
 * document is rendered to a path built from the setup XML and the node name. The loop reaches the
 * view only through delegates run with Control.Invoke, and hands plant name, plan ID and images
 * over in fields, so for each plan the order create, fill, print, dispose must hold.
 */
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.GProPDFAssignmentPlan;
using IXRIRIO.GrafPro.GProPDFAsignmentPlanITextRenderer;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using PlugInFormFbView;
using IXRIRIO.GrafPro.GProPDFPrintUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace IXRIRIO.GrafPro.GProPDFUtils
{
    public class CAssignmentPlanManager : CPDFBaseManager
    {
        #region Attributes -------------------------------------------------

        /// <summary>
        /// Parameterless signature so each view step can be passed to Control.Invoke and run on the
        /// parent control's thread.
        /// </summary>
        public delegate void someDelegate();

        /// <summary>
        /// Replaced by a new view for each plan in makePlan and touched only inside the invoked
        /// delegates.
        /// </summary>
        protected PrintGraphView m_GoView;
        private String m_strNodeName = null;
        private List<CSaGProItemFbProzessModell> m_PlanList = null;
        /// <summary>
        /// Only ever 0 in this class; initializeGoView names every view after the plan at this
        /// index of m_PlanList.
        /// </summary>
        protected int m_nIndex = 0;
        /// <summary>
        /// Set by makePlan just before fillPlanDelegate runs, and read by fillPlan on the parent
        /// control's thread.
        /// </summary>
        protected String m_strAnlagenName = null;
        protected int m_nCurrentPlanID = 0;
        /// <summary>
        /// Replaced by printImages for every plan; makePlan checks its count and hands the current
        /// list to that plan's page document.
        /// </summary>
        private List<TPageInfo> m_ImageList = null;
        protected someDelegate createGoViewDelegate;
        protected someDelegate disposeGoViewDelegate;
        protected someDelegate fillPlanDelegate;
        protected someDelegate printImagesDelegate;
        protected someDelegate startRenderDocumentDelegate;

        #endregion

        #region Properties -------------------------------------------------
        
        /// <summary>
        /// Ermöglicht das Auslesen und Setzen des Knotennamens des Verschaltungsplans.
        /// </summary>
        public String nodeName
        {
            get { return m_strNodeName; }
            set { m_strNodeName = value; }
        }

        /// <summary>
        /// Ermöglicht das Auslesen und Festlegen der anzuzeigenden Verschaltungsplaene durch eine Liste von PlanObjects. 
        /// </summary>
        public List<CSaGProItemFbProzessModell> planList
        {
            get { return m_PlanList; }
            set { m_PlanList = value; }
       }

        #endregion

        #region C'tor ------------------------------------------------------

        
        /// <summary>
        /// Initialisiert einen CPDFAssignmentplanManager mit seinem Elternobjekt a_ParentControl. 
        /// </summary>  
        /// <param name="a_ParentControl">Das Elternobjekt.</param>
        public CAssignmentPlanManager(Control a_ParentControl) : base(a_ParentControl)
        {
            // Both constructors bind the same handlers; a new constructor has to do the same, or
            // the Invoke calls in makePlan get null delegates.
            m_PlanList = new List<CSaGProItemFbProzessModell>();
            createGoViewDelegate = new someDelegate(initializeGoView);
            printImagesDelegate = new someDelegate(printImages);
            disposeGoViewDelegate = new someDelegate(disposeGoView);
            fillPlanDelegate = new someDelegate(fillPlan);
            startRenderDocumentDelegate = new someDelegate(startRenderDocumentDelegateFunction);
        }

        /// <summary>
        /// Initialisiert einen CPDFAssignmentplanManager mit seinem Elternobjekt a_ParentControl
        /// und den Dateipfad a_strPath, unter welchen die Datei gespeichert werden soll. 
        /// </summary>  
        /// <param name="a_ParentControl">Das Elternobjekt.</param>
        /// <param name="a_strPath">Der Dateipfad.</param>
        public CAssignmentPlanManager(Control a_ParentControl, String a_strPath)
            :base (a_ParentControl, a_strPath)
        {
            m_PlanList = new List<CSaGProItemFbProzessModell>();
            createGoViewDelegate = new someDelegate(initializeGoView);
            printImagesDelegate = new someDelegate(printImages);
            disposeGoViewDelegate = new someDelegate(disposeGoView);
            fillPlanDelegate = new someDelegate(fillPlan);
            startRenderDocumentDelegate = new someDelegate(startRenderDocumentDelegateFunction);
        }

        #endregion C'tor

        #region Methods ----------------------------------------------------

        /// <summary>
        /// Ermittelt den Verschaltungsplan-Dateinamen mit Pfad für den Plan a_strNodeName und setzt ihn entsprechend zusammen.
        /// </summary>
        /// <param name="a_strNodeName">Der Knotenname des Verschaltungsplans.</param>
        ///<returns>Gibt den Pfad zur Verschaltungsplan-PDF-Datei des Plans a_strNodeName als String zurück.</returns>
        protected virtual String getPlanPath(String a_strNodeName)
        {
            // The "Präfix" item's "Wert" from the "Setup" section is translated and appended to
            // the name, for example plant "A", node "P1", prefix "X" gives "A_P1_X", while a node
            // equal to the plant name gives "A_X".
            SaPropertyList l_PlanSetup = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.assignmentPlan, "Setup");
            String l_strPath = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.assignmentPlan);
            // The separator is added here because makeValidPath receives folder and name
            // separately; ".pdf" is appended only after it returns.
            l_strPath = l_strPath + "\\";
            String l_strName = null;
            //Dokumentenname = Plannamen bilden
            if (a_strNodeName == Globals.AnlageName)
            {
                l_strName = Globals.AnlageName + "_" + LangUtils.Translate(l_PlanSetup.Find("Präfix").GetItemString("Wert"));
            }
            else
            {
                l_strName = Globals.AnlageName + "_" + a_strNodeName + "_" +
                    LangUtils.Translate(l_PlanSetup.Find("Präfix").GetItemString("Wert"));
            }
            l_strPath = CCommonManagerFunctions.makeValidPath(l_strPath, l_strName,0) + ".pdf";
            return l_strPath;
        }


        /// <summary>
        /// Initialisiert das GraphView-Objekt.
        /// </summary>
        protected void initializeGoView()
        {            
            //
            // PlanView
            //
            this.m_GoView = new PrintGraphView();
            
            this.m_GoView.BackColor = System.Drawing.Color.White;
            this.m_GoView.Dock = DockStyle.Fill;
            this.m_GoView.Location = new System.Drawing.Point(0, 0);
            // Name, text and document name all come from the same plan entry, so the list must
            // hold at least m_nIndex + 1 plans.
            this.m_GoView.Name = this.m_PlanList[this.m_nIndex].Name;
            this.m_GoView.TabIndex = 0;
            this.m_GoView.Text = this.m_PlanList[this.m_nIndex].Name;
            this.m_GoView.Document.Name = this.m_PlanList[this.m_nIndex].Name;
        }


        /// <summary>
        /// Befüllt den Verschaltungsplan m_GoView mit Daten.
        /// </summary>
        protected void fillPlan()
        {
            // Depends on makePlan having stored the plant name and plan ID before invoking this
            // delegate.
            m_GoView.CreatePlanToPrint(m_strAnlagenName, m_nCurrentPlanID);
        }


        /// <summary>
        /// Funktion für Threading. Gibt den GraphView m_GoView frei.
        /// </summary>
        protected void disposeGoView()
        {
            this.m_GoView.Dispose();
        }

        /// <summary>
        /// Fügt die im planList enthaltene Verschaltungspläne zu einer PDF-Datei zusammen.
        /// </summary>
        /// <param name="a_PlanList">Liste der Verschaltungspläne.</param>
        /// <param name="a_strFilePath">Der Pfad des zu speichernden Verschaltungsplans.</param>
        /// <returns>Gibt ein CPDFMultiAssigmentPlanDocument-Objekt zurück.</returns>
        protected virtual CPDFMultiAssigmentPlanDocument makePlan(List<CSaGProItemFbProzessModell> a_PlanList, String a_strFilePath)
        {
            // The plant name is read once, so every plan in this document is loaded and labelled
            // for the same plant.
            String l_strAnlagenName = Globals.AnlageName;
            CPDFMultiAssigmentPlanDocument l_Plan = new CPDFMultiAssigmentPlanDocument(new CPDFAssignmentPlanITextRenderer());
            SaPropertyList l_xmlSetup = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.assignmentPlan, "Kopfzeile");
            SaPropertyList l_xmlPageFooter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.assignmentPlan, "Fusszeile");

            CPDFBaseFont l_Font = new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Normal, 8);
            // Running page counter carried across plans: the view starts at this value and is read
            // back after printing, so if printing leaves the counter at 4, the next plan's view
            // starts at 4.
            int nPageNumber = 1;

            for (int i = 0; i < a_PlanList.Count; i++)
            {
                // Checked once per plan; returning null discards the plans already built, and
                // printPlan then clears m_strPath instead of rendering.
                if (m_bCancel)
                {
                    return null;
                }
                int l_iPlanID = a_PlanList[i].ID;
                // Invoke blocks until the view exists on the parent control's thread, so the
                // fields below are set only after it is created.
                m_ParentControl.Invoke(createGoViewDelegate);//wait
                this.m_strAnlagenName = l_strAnlagenName;
                this.m_nCurrentPlanID = l_iPlanID;
                m_ParentControl.Invoke(fillPlanDelegate);//wait


                String l_strLogoPath = "";
                try
                {
                    // A lookup failure is logged and shown, and the loop goes on with an empty
                    // logo name, so the header gets only the image folder plus a backslash.
                    l_strLogoPath = l_xmlSetup.Find("Logo").GetItemString("Pfad"); //Wenn Logo definiert
                }
                catch (Exception eex)
                {
                    String msgerror = "Fehler beim Auswerten der XML-Datei. Der Header-Property \"Logo\" konnte nicht gefunden werden.";
                    SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, msgerror);
                    MessageBox.Show(msgerror + "\r\n" + eex.Message, LangUtils.Translate("GrafPro.FullTitle"));
                }
                l_strLogoPath = DriveUtil.IMGPfad() + "\\" + l_strLogoPath;
                CPDFBaseDocumentHeader l_Header = new CPDFBaseDocumentHeader(l_strLogoPath);

                ((BasisGraphView)m_GoView).pageNumber = nPageNumber;
                m_ParentControl.Invoke(printImagesDelegate);//wait
                nPageNumber = ((BasisGraphView)m_GoView).pageNumber;


                // A plan without images is skipped before the footer, the dispose call and the
                // page document, so it adds no pages.
                if (m_ImageList.Count == 0)
                {
                    continue;
                }

                CPDFBaseDocumentFooter l_PageFooter = null;
                // If building the footer fails, the error is logged and shown, and the plan is
                // still added with a null or partly filled footer.
                try
                {
                    String l_strTemp = Path.GetFileName(a_strFilePath);
                    l_PageFooter = new CPDFBaseDocumentFooter("", l_Font, THorizontalAlignment.Left, TVertikalAlignment.Top);
                    l_PageFooter.title = CCommonManagerFunctions.makeTextElement(l_xmlPageFooter.Find("Fusszeilentitel"));
                    Anlage l_Projekt = Daten.GetProjekt(l_strAnlagenName);
                    // The footer title combines the PDF file name, five spaces and the plan's full
                    // path from the project's configuration.
                    l_PageFooter.title.text = l_strTemp + "     " + l_Projekt.FbCfg.FullPathFromPlanID(a_PlanList[i].ID);
                    l_PageFooter.page = CCommonManagerFunctions.makeTextElement(l_xmlPageFooter.Find("Seite"));
                    // Day and month have no zero padding, so a single-digit day or month stays one
                    // digit, followed by the footer text from the XML.
                    l_PageFooter.page.text = DateTime.Now.Day + "." + DateTime.Now.Month + "."
                        + DateTime.Now.Year + "   " + l_PageFooter.page.text;
                }
                catch (Exception eex)
                {
                    String msgerror = "Fehler beim Auswerten der XML-Datei. Der Seitenfuss konnte nicht initialisiert werden.";
                    SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, msgerror);
                    MessageBox.Show(msgerror + "\r\n" + eex.Message, LangUtils.Translate("GrafPro.FullTitle"));
                }

                // The view is disposed only after its images, page number and footer values have
                // been taken from it.
                m_ParentControl.Invoke(disposeGoViewDelegate);//wait
                l_Plan.planList.Add(
                    new CPDFAssignmentPlanDocument(m_ImageList, l_Header, l_PageFooter, l_Plan.renderer)
                );
            }
            return l_Plan;
        }


        /// <summary>
        /// Druckmethode des Verschaltungsplan-Managers. Erstellt die PDF-Datei eines Verschaltungsplans.
        /// </summary>
        /// <param name="a_strNodeName">Der Name des Verschaltungsplan-Node.</param>
        /// <param name="a_PlanList">Liste der Verschaltungspläne.</param>
        protected virtual void printPlan(String a_strNodeName, List<CSaGProItemFbProzessModell> a_PlanList)
        {
            // An empty name or list returns at once and leaves m_strPath as it was.
            if (a_strNodeName == null || a_strNodeName == "" ||
                a_PlanList == null || a_PlanList.Count == 0)
            {
                return;
            }

            String l_strFilePath = getPlanPath(a_strNodeName);
            // Stored before the plans are built, and cleared again if makePlan is cancelled.
            m_strPath = l_strFilePath;

            //Pläne in Verschaltungsplan einfügen            
            CPDFMultiAssigmentPlanDocument l_PlanDocument = this.makePlan(a_PlanList, l_strFilePath);
            if (l_PlanDocument == null)
            {
                m_strPath = null;
            }
            else
            {
                // Every plan was skipped for lack of images, so no file is written and a
                // translated exception is raised instead.
                if (l_PlanDocument.planList.Count == 0)
                {
                    throw new Exception(LangUtils.Translate("$PDFVerschaltungsplanKeineSeitenException"));
                }
                l_PlanDocument.RenderDocument(l_strFilePath);
            }
        }
        
        /// <summary>
        /// Renderfunktion für das CPDFAssignmentPlanDocument von m_GoView.
        /// </summary>
        protected virtual void printImages()
        {
            // Runs on the parent control's thread through printImagesDelegate, so the view is used
            // only on that thread.
            m_ImageList = m_GoView.printImages();
        }
 
        /// <summary>
        /// Bound to startRenderDocumentDelegate and does the same as startRenderDocument.
        /// </summary>
        protected virtual void startRenderDocumentDelegateFunction()
        {
            printPlan(this.m_strNodeName, this.m_PlanList);
        }

        /// <summary>
        /// Entry point from the base manager; nodeName and planList must be set first, and all view
        /// work inside is marshalled through Invoke.
        /// </summary>
        internal override void startRenderDocument()
        {
            printPlan(this.m_strNodeName, this.m_PlanList);
        }
        #endregion Methods

    }
}
