// Stand-in for SVGLibEditor, written for this project: the window of the vector editor.

using System;
using System.Diagnostics;
using System.Windows;

namespace SVGLibEditor
{
    /// <summary>
    /// Edits the data of one graphic. Save hands the edited data out and keeps the window open;
    /// OK and Abbrechen (or closing the window) hand it out with the button and close it.
    /// </summary>
    public class DlgXamlVecEditor : Window
    {
        /// <summary>
        /// The graphic: its plant, its id, its data and, for a display format, the format's id.
        /// </summary>
        public class DataVecEditor
        {
            public DataVecEditor(string strAnlagenName, int iID, string strData, string strIdGrafikFormat)
            {
                AnlagenName = strAnlagenName;
                ID = iID;
                Data = strData;
                IdGrafikFormat = strIdGrafikFormat ?? "";
            }

            public string AnlagenName { get; private set; }
            public int ID { get; private set; }
            public string Data { get; private set; }
            public string IdGrafikFormat { get; private set; }
        }

        /// <summary>
        /// The editor's helpers and paths. The stand-in edits the data as text and needs none of
        /// them; IFVecEditorManager is handed back with every result as its proxy.
        /// </summary>
        public class IniVecEditor
        {
            public object IFRequestdatenpunkte { get; set; }
            public object IFRequestLangSupport { get; set; }
            public object IFRequestVecDescription { get; set; }
            public object IFVecEditorLog { get; set; }
            public object IFVecEditorManager { get; set; }
            public string JavaScriptPath { get; set; }
            public string ProzessViewBibLibPath { get; set; }
            public string UserProzessviewBibPfad { get; set; }
        }

        public delegate void DlgXamlVecEditorBtnHandler(object sender, UserControlEditor.ButtonEventArgs args, DataVecEditor result, object oProxy);
        public delegate void DlgXamlVecEditorSaveDocumentHandler(object sender, DataVecEditor result, object oProxy);
        public delegate void DlgXamlVecEditorImageLoadedHandler(object sender, double dbLoadingTime);
        public delegate void DlgXamlVecEditorChangeDocumentHandler(object sender, int iChanges);

        public event DlgXamlVecEditorBtnHandler btnClicked;
        public event DlgXamlVecEditorSaveDocumentHandler btnSaveClicked;
        public event DlgXamlVecEditorImageLoadedHandler docLoaded;
        public event DlgXamlVecEditorChangeDocumentHandler docChanged;

        private readonly DataVecEditor m_data;
        private readonly IniVecEditor m_ini;
        private readonly UserControlEditor m_editor;
        private int m_iChanges = 0;
        private bool m_bResultGiven = false;

        public DlgXamlVecEditor(DataVecEditor data, IniVecEditor ini)
        {
            Stopwatch sw = Stopwatch.StartNew();
            m_data = data;
            m_ini = ini;
            Title = data.AnlagenName + " - " + data.ID + (data.IdGrafikFormat.Length > 0 ? " (" + data.IdGrafikFormat + ")" : "");
            Width = 800;
            Height = 600;

            m_editor = new UserControlEditor(data.Data);
            m_editor.TextChanged += delegate
            {
                m_iChanges++;
                if (docChanged != null)
                    docChanged(this, m_iChanges);
            };
            m_editor.SaveClicked += delegate { Save(); };
            m_editor.ButtonClicked += delegate (object sender, UserControlEditor.ButtonEventArgs e) { Finish(e.Tag); };
            Content = m_editor;

            Loaded += delegate
            {
                if (docLoaded != null)
                    docLoaded(this, sw.Elapsed.TotalMilliseconds);
            };
            Closing += delegate
            {
                if (!m_bResultGiven)
                    GiveResult(UserControlEditor.ButtonEventArgs.SRC.btnCancelClick);
            };
        }

        public uint GrafikID
        {
            get { return (uint)m_data.ID; }
        }

        /// <summary>
        /// Number of changes not yet saved.
        /// </summary>
        public int DocumentChanged
        {
            get { return m_iChanges; }
        }

        /// <summary>
        /// Ends the editor from outside, with (OK) or without saving.
        /// </summary>
        public void Terminate(bool bSave)
        {
            Finish(bSave ? UserControlEditor.ButtonEventArgs.SRC.btnOkClick : UserControlEditor.ButtonEventArgs.SRC.btnCancelClick);
        }

        private DataVecEditor Result
        {
            get { return new DataVecEditor(m_data.AnlagenName, m_data.ID, m_editor.Text, m_data.IdGrafikFormat); }
        }

        private void Save()
        {
            if (btnSaveClicked != null)
                btnSaveClicked(this, Result, m_ini.IFVecEditorManager);
            m_iChanges = 0;
            if (docChanged != null)
                docChanged(this, m_iChanges);
        }

        private void Finish(UserControlEditor.ButtonEventArgs.SRC src)
        {
            GiveResult(src);
            Close();
        }

        private void GiveResult(UserControlEditor.ButtonEventArgs.SRC src)
        {
            m_bResultGiven = true;
            if (btnClicked != null)
                btnClicked(this, new UserControlEditor.ButtonEventArgs(src), Result, m_ini.IFVecEditorManager);
        }
    }
}
