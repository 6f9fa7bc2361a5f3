using System.Runtime.CompilerServices;
using System.Windows.Forms;

// The managers of these assemblies override the internal startRenderDocument.
[assembly: InternalsVisibleTo("IXRIRIO.GrafPro.GProPDFModbusDPList")]
[assembly: InternalsVisibleTo("IXRIRIO.GrafPro.GProPDFUtils")]

namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// Base of the managers that build a PDF document (lists, plans, documentation). A manager is
  /// handed to a render thread, which calls startRenderDocument; the manager builds its document
  /// model and lets the model's renderer write the file. The path is either given to the
  /// constructor (fixed path) or worked out by the manager (m_strPath stays null until then).
  /// </summary>
  public abstract class CPDFBaseManager
  {
    protected Control m_ParentControl = null;
    protected string m_strPath = null;
    protected bool m_bCancel = false;
    protected string m_strPdfGroup = "";

    protected CPDFBaseManager(Control a_ParentControl)
    {
      m_ParentControl = a_ParentControl;
    }

    protected CPDFBaseManager(Control a_ParentControl, string a_strPath)
      : this(a_ParentControl)
    {
      m_strPath = a_strPath;
    }

    /// <summary>
    /// The control that owns the manager's dialogs and runs its UI work (Invoke).
    /// </summary>
    public virtual Control parentControl
    {
      get { return m_ParentControl; }
    }

    /// <summary>
    /// The viewer group the finished PDF is shown in (e.g. "LISTE", "HW", "BACNET").
    /// </summary>
    public virtual string pdfGroup
    {
      get { return m_strPdfGroup; }
      set { m_strPdfGroup = value; }
    }

    /// <summary>
    /// The PDF file the manager writes (null until it is worked out).
    /// </summary>
    public virtual string pdfPath
    {
      get { return m_strPath; }
    }

    /// <summary>
    /// True when the manager stopped without a document (the user cancelled, nothing to list).
    /// </summary>
    public virtual bool cancelled
    {
      get { return m_bCancel; }
    }

    /// <summary>
    /// Builds the document and writes the PDF (runs on the render thread).
    /// </summary>
    internal abstract void startRenderDocument();
  }
}
