// Stand-in for the PDF viewer GrafProPDFViewer.exe that the program starts beside itself (009
// GP_PdfViewer), written for this project. The program starts it with two arguments, the ipc port
// name and the object name ("GrafPro PDFViewer"), then sends it messages through the published
// GProRemoting.RemoteProxy: a DataGroup1 (viewer group, PDF file) to show, or "ABORT" to end.
// This stand-in lists the files it is given, one line per file ("group<TAB>file", also written to
// its standard output), and draws no PDF. When another viewer already serves the port it ends.
// The program names it with a backslash path, which Mono takes for the application base; the
// libraries beside the exe are therefore looked up by hand.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Windows.Forms;
using GProRemoting;

namespace GrafProPDFViewer
{
  static class Program
  {
    [STAThread]
    static int Main(string[] args)
    {
      string strDir = Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', '/'));
      AppDomain.CurrentDomain.AssemblyResolve += delegate (object s, ResolveEventArgs e)
      {
        string strFile = Path.Combine(strDir, new AssemblyName(e.Name).Name + ".dll");
        return File.Exists(strFile) ? Assembly.LoadFrom(strFile) : null;
      };
      return Run(args);
    }

    static int Run(string[] args)
    {
      string strPort = args.Length > 0 ? args[0] : "GrafPro";
      string strObject = args.Length > 1 ? args[1] : "PDFViewer";
      Form form = new Form();
      form.Text = "GrafPro PDF";
      ListBox list = new ListBox();
      list.Dock = DockStyle.Fill;
      form.Controls.Add(list);
      form.CreateControl();

      RemoteProxy proxy = new RemoteProxy();
      try
      {
        ChannelServices.RegisterChannel(new IpcServerChannel(strPort), false);
      }
      catch (Exception)
      {
        return 1;
      }
      RemotingServices.Marshal(proxy, strObject);
      proxy.Enforcer.MessageReceived += delegate (object sender, MessageEventArgs e)
      {
        DataGroup1 data = e.Message as DataGroup1;
        if (data != null)
        {
          string strLine = data.StrGroup + "\t" + data.StrData;
          Console.WriteLine(strLine);
          Console.Out.Flush();
          form.BeginInvoke(new MethodInvoker(delegate { list.Items.Add(strLine); form.Activate(); }));
        }
        else if ("ABORT".Equals(e.Message))
          form.BeginInvoke(new MethodInvoker(form.Close));
      };
      Application.Run(form);
      return 0;
    }
  }
}
