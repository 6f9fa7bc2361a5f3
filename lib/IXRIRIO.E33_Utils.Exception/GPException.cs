using System.Text;

namespace IXRIRIO.E33_Utils.Exception
{
  /// <summary>
  /// An exception that the error report shows once.
  /// </summary>
  public interface IGPException
  {
    bool ExceptionDisplayed { get; set; }

    /// <summary>The text that says what failed ("" when none).</summary>
    string PreText { get; }
    /// <summary>The error number; <see cref="GPException.ERR_NONE"/> for an exception without one of its own.</summary>
    uint GetErrNr { get; }
    string Message { get; }
    string StackTrace { get; }
    /// <summary>The first thing handed to the check that failed (e.g. a text); null when none.</summary>
    object GetErrObj { get; }
    /// <summary>The exception this one wraps; null when none.</summary>
    System.Exception RootException { get; }
  }

  /// <summary>
  /// The program's own exception: an error number and the texts handed to the check that failed.
  /// Any other exception is wrapped in one by <see cref="CastException"/>.
  /// </summary>
  public class GPException : System.Exception, IGPException
  {
    public uint ErrorNr;
    public object[] Args;
    public bool ExceptionDisplayed { get; set; }

    public GPException(uint uiErrorNr, params object[] args)
      : base(BuildMessage(uiErrorNr, args))
    {
      ErrorNr = uiErrorNr;
      Args = args ?? new object[0];
    }

    public GPException(System.Exception inner)
      : this(inner, inner.Message)
    {
    }

    public GPException(System.Exception inner, string strText)
      : base(strText, inner)
    {
      Args = new object[0];
      ErrorNr = ERR_NONE;
      if (strText != inner.Message) m_strPreText = strText;
    }

    /// <summary>The number of an exception that has none of its own (a wrapped one).</summary>
    public const uint ERR_NONE = 0xFFFF;

    private string m_strPreText = "";
    public string PreText { get { return m_strPreText; } }
    public uint GetErrNr { get { return ErrorNr; } }
    public object GetErrObj { get { return Args.Length > 0 ? Args[0] : null; } }
    public System.Exception RootException { get { return InnerException; } }

    private static string BuildMessage(uint uiErrorNr, object[] args)
    {
      StringBuilder sb = new StringBuilder("Error " + uiErrorNr.ToString());
      if (args != null)
        foreach (object o in args)
          sb.Append(" - ").Append(o);
      return sb.ToString();
    }

    /// <summary>
    /// The exception itself when it is a GPException, otherwise a GPException around it.
    /// </summary>
    public static GPException CastException(System.Exception e)
    {
      GPException gpe = e as GPException;
      return gpe ?? new GPException(e);
    }

    /// <summary>
    /// As <see cref="CastException(System.Exception)"/>, with a text that says what failed; a
    /// GPException keeps its own text.
    /// </summary>
    public static GPException CastException(System.Exception e, string strText)
    {
      GPException gpe = e as GPException;
      return gpe ?? new GPException(e, strText + ": " + e.Message);
    }
  }

  /// <summary>
  /// Checks that throw a <see cref="GPException"/>.
  /// </summary>
  public static class Func
  {
    /// <summary>
    /// Throws a GPException with the error number and texts when the condition holds.
    /// </summary>
    public static void CHECK(bool bFailed, uint uiErrorNr, params object[] args)
    {
      if (bFailed)
        throw new GPException(uiErrorNr, args);
    }

    public static void CHECK(bool bFailed, int iErrorNr, params object[] args)
    {
      CHECK(bFailed, unchecked((uint)iErrorNr), args);
    }

    /// <summary>
    /// Disposes the object (a dialog shown modally is not disposed when it closes); a failure is
    /// thrown as a GPException that names the method that owned the object.
    /// </summary>
    public static void CHECK_DISPOSE(System.IDisposable obj, System.Reflection.MethodBase mb)
    {
      if (obj == null) return;
      try
      {
        obj.Dispose();
      }
      catch (System.Exception e)
      {
        throw GPException.CastException(e, "Dispose in " + (mb != null ? mb.DeclaringType.Name + "." + mb.Name : "?"));
      }
    }
  }
}
