/*
 * Checks the current Windows user's roles, asks in a dialog for another account's user, domain and
 * password, and switches the running thread to that account. The dialog's three texts fit the
 * arguments of impersonateValidUser, and undoImpersonation must be called on the same
 * ImpersonateUser object, since only it holds the context needed to switch back.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;

namespace IXRIRIO.E33_Utils.GrafPro.Security
{
  /// <summary>The rights of the user the program runs as.</summary>
  public static class CheckUser
  {
    /// <summary>True when the user is in the role (e.g. Administrator).</summary>
    public static bool IsUser(WindowsBuiltInRole role)
    {
      // Any failure while reading the current identity or checking the role gives false, so
      // callers never see an exception and an error counts as lacking the role.
      try
      {
        return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(role);
      }
      catch (System.Exception)
      {
        return false;
      }
    }
  }

  /// <summary>Asks for the login of another user: user, domain, password.</summary>
  public class FormLoginUser : Form
  {
    private readonly TextBox m_txtUser = new TextBox();
    private readonly TextBox m_txtDomain = new TextBox();
    private readonly TextBox m_txtPassword = new TextBox { UseSystemPasswordChar = true };

    public string SelectedUser { get { return m_txtUser.Text; } }
    public string SelectedDomain { get { return m_txtDomain.Text; } }
    public string SelectedPassword { get { return m_txtPassword.Text; } }

    public FormLoginUser()
    {
      Text = LangUtils.Translate("GrafPro.FullTitle");
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = false;
      ClientSize = new Size(300, 130);
      // Builds three rows 28 pixels apart: boxes at y 10, 38 and 66, each label 2 pixels lower to
      // line up with its box's text; the buttons at y 98 sit below the last box, which ends at 86.
      string[] labels = { "User", "Domain", "Password" };
      TextBox[] boxes = { m_txtUser, m_txtDomain, m_txtPassword };
      for (int i = 0; i < 3; i++)
      {
        Controls.Add(new Label { Text = labels[i], Bounds = new Rectangle(10, 12 + i * 28, 80, 20) });
        boxes[i].Bounds = new Rectangle(95, 10 + i * 28, 195, 20);
        Controls.Add(boxes[i]);
      }
      // Prefilled with the domain of the user the program runs as; the user may overwrite it.
      m_txtDomain.Text = Environment.UserDomainName;
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(130, 98, 75, 23) };
      Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(215, 98, 75, 23) };
      Controls.Add(ok);
      Controls.Add(cancel);
      // Enter closes the dialog as OK and Escape as Cancel; the Selected properties are read
      // afterwards and hold whatever was typed, empty strings included.
      AcceptButton = ok;
      CancelButton = cancel;
    }
  }

  /// <summary>Runs the program as another (logged-on) user until undone (Windows logon).</summary>
  public class ImpersonateUser
  {
    private const int LOGON32_LOGON_INTERACTIVE = 2;
    private const int LOGON32_PROVIDER_DEFAULT = 0;

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);

    [DllImport("kernel32.dll")]
    private static extern bool CloseHandle(IntPtr handle);

    private WindowsImpersonationContext m_context;

    /// <summary>Logs the user on and runs as that user; false when the logon fails.</summary>
    public bool impersonateValidUser(string strUser, string strDomain, string strPassword)
    {
      IntPtr token;
      try
      {
        // A false from LogonUser and a missing advapi32 both end in a plain false before any token
        // is used.
        if (!LogonUser(strUser, strDomain, strPassword, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out token))
          return false;
      }
      catch (DllNotFoundException)
      {
        return false;
      }
      try
      {
        m_context = new WindowsIdentity(token).Impersonate();
        return true;
      }
      finally
      {
        // The token is closed whether Impersonate succeeds or throws; an exception from
        // Impersonate still reaches the caller.
        CloseHandle(token);
      }
    }

    /// <summary>Runs as the program's own user again.</summary>
    public void undoImpersonation()
    {
      // When no impersonation is active only the field is cleared, and clearing it makes a second
      // call do nothing.
      if (m_context != null) m_context.Undo();
      m_context = null;
    }
  }
}
