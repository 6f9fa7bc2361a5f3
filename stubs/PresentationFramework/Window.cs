// Stand-in for PresentationFramework (WPF) under Mono, written for this project: a window's state and
// the types Mono loads with the vector editor's window (stubs/SVGLibEditor).

using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
  public enum WindowState
  {
    Normal,
    Minimized,
    Maximized
  }

  /// <summary>A window (here only its state; Mono shows no WPF window).</summary>
  public class Window
  {
    public WindowState WindowState { get; set; }

    /// <summary>Closes the window (none is shown under Mono).</summary>
    public void Close()
    {
    }
  }
}

namespace System.Windows.Controls
{
  // The vector editor's control and its text field: Mono loads them with the editor window's type.
  public class UserControl
  {
  }

  public class TextBox
  {
  }
}

namespace System.Windows
{
  public enum MessageBoxResult
  {
    None = 0,
    OK = 1,
  }

  /// <summary>A message box (shown as a Windows Forms one).</summary>
  public static class MessageBox
  {
    public static MessageBoxResult Show(string messageBoxText, string caption)
    {
      System.Windows.Forms.MessageBox.Show(messageBoxText, caption);
      return MessageBoxResult.OK;
    }
  }
}
