namespace IXRIRIO.GrafPro.GProPDFModbusDPList.Interfaces
{
    /// <summary>
    /// One renderer serves single list documents, whole stations and database documents, each
    /// through its own overload.
    /// </summary>
    public interface IModbusDPListRenderer
    {
        /// <summary>
        /// Renders the document.
        /// </summary>
        /// <param name="a_strFilename"></param>
        /// <param name="a_ModbusDPListDocument"></param>
        void renderDocument(string a_strFilename, CModbusDPListDocument a_ModbusDPListDocument);

        /// <summary>
        /// Renders the document.
        /// </summary>
        /// <param name="a_strFilename"></param>
        /// <param name="a_ModbusDPListStationDocument"></param>
        void renderDocument(string a_strFilename, CModbusDPListStationDocument a_ModbusDPListStationDocument);

        /// <summary>
        /// Renders the document.
        /// </summary>
        /// <param name="a_strFilename"></param>
        /// <param name="a_ModbusDPListDatabaseDocument"></param>
        void renderDocument(string a_strFilename, CModbusDPListDatabaseDocument a_ModbusDPListDatabaseDocument);
    }
}
