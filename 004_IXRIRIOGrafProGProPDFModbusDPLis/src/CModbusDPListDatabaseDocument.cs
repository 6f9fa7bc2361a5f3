using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFModbusDPList.Interfaces;

namespace IXRIRIO.GrafPro.GProPDFModbusDPList
{
    /// <summary>
    /// Holds the station documents of one export and hands its renderer on to every station.
    /// </summary>
    public class CModbusDPListDatabaseDocument
    {
        #region public properties

        /// <summary>
        /// Gets the stations for the export.
        /// </summary>
        public virtual List<CModbusDPListStationDocument> stationList
        {
            get
            {
                return m_StationList;
            }
        }

        /// <summary>
        /// Gets and sets the renderer for the export.
        /// </summary>
        public virtual IModbusDPListRenderer renderer
        {
            get
            {
                return m_Renderer;
            }
            set
            {
                m_Renderer = value;

                // Setting the renderer also replaces it on every station already added, so all
                // stations render with the same renderer.
                if (m_StationList != null)
                {
                    foreach (CModbusDPListStationDocument document in m_StationList)
                    {
                        document.renderer = m_Renderer;
                    }
                }
            }
        }

        #endregion

        #region protected members

        /// <summary>
        /// Contains the stations for the export.
        /// </summary>
        protected List<CModbusDPListStationDocument> m_StationList = null;

        /// <summary>
        /// Contains the renderer.
        /// </summary>
        protected IModbusDPListRenderer m_Renderer = null;

        #endregion

        #region constructors

        /// <summary>
        /// Default constructor of this class.
        /// </summary>
        /// <param name="a_Renderer">The renderer for the database document.</param>
        public CModbusDPListDatabaseDocument(IModbusDPListRenderer a_Renderer)
        {
            m_Renderer = a_Renderer;
            m_StationList = new List<CModbusDPListStationDocument>();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Adds a station to the export.
        /// </summary>
        /// <param name="a_StationDocument">The CModbusDPListStationDocument.</param>
        public virtual void addStation(CModbusDPListStationDocument a_StationDocument)
        {
            if (a_StationDocument != null)
            {
                // A station added later gets the current renderer, overwriting any renderer it
                // had. Null stations are ignored.
                a_StationDocument.renderer = m_Renderer;
                m_StationList.Add(a_StationDocument);
            }
        }

        /// <summary>
        /// Generates the database document.
        /// </summary>
        /// <param name="a_strFilename">The name of the document.</param>
        public virtual void renderDocument(string a_strFilename)
        {
            // Throws when no renderer was given, because a null renderer is never checked here.
            m_Renderer.renderDocument(a_strFilename, this);
        }

        #endregion
    }
}
