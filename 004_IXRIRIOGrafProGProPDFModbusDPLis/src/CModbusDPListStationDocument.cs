using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFModbusDPList.Interfaces;

namespace IXRIRIO.GrafPro.GProPDFModbusDPList
{
    /// <summary>
    /// Groups the list documents of one station so they share a single renderer and can be written
    /// to one file.
    /// </summary>
    public class CModbusDPListStationDocument
    {
        #region properties
        /// <summary>
        /// Gets the document list.
        /// </summary>
        public virtual List<CModbusDPListDocument> documentList
        {
            get { return m_DocumentList; }
        }

        /// <summary>
        /// Gets or sets the renderer.
        /// </summary>
        public virtual IModbusDPListRenderer renderer
        {
            get { return m_renderer; }
            set 
            {
                m_renderer = value;
                if (m_DocumentList != null)
                {
                    foreach (CModbusDPListDocument document in m_DocumentList)
                    {
                        document.renderer = m_renderer;
                    }
                    
                }
            }
        }
        #endregion

        #region fields
        /// <summary>
        /// The document list
        /// </summary>
        protected List<CModbusDPListDocument> m_DocumentList = null;
        /// <summary>
        /// The renderer
        /// </summary>
        protected IModbusDPListRenderer m_renderer = null;
        #endregion
        // Constructor of CModbusDPListStationDocument
        /// <summary>
        /// Constructor of CModbusDPListStationDocument class
        /// </summary>
        /// <param name="a_Renderer">a_Renderer is of type IModbusDPListRenderer and contains the reference to the GraphicLibraryController</param>
        public CModbusDPListStationDocument(IModbusDPListRenderer a_Renderer)
        {
            m_DocumentList = new List<CModbusDPListDocument>();
            m_renderer = a_Renderer;
        }

        /// <summary>
        /// Adds a document to the document list and assigns the renderer to it.
        /// </summary>
        /// <param name="a_Document">a_Document is of type CModbusDPListDocument and contains the document with MOdbusDPList data</param>
        public virtual void addDocument(CModbusDPListDocument a_Document)
        {
            // The station's renderer overrides any renderer the document brought with it; a null
            // document throws here, before anything is added.
            a_Document.renderer = m_renderer;
            m_DocumentList.Add(a_Document);
        }

        /// <summary>
        /// Renders the modbus dp list document.
        /// </summary>
        /// <param name="a_strFilename">a_strFilename is of type string and describes the output filename</param>
        public virtual void renderDocument(string a_strFilename)
        {
            // Passes the whole station to the renderer, which picks the station overload of
            // renderDocument; a null renderer throws here.
            m_renderer.renderDocument(a_strFilename, this);
        }
    }
}
