using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Elletro;
using ZwSoft.ZwCAD.ApplicationServices;
using Forms = System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Elletro.Tests
{
    /// <summary>Starts the server stand-in, the CAD host with a drawing and the plug-in, as the README's start commands do.</summary>
    public static class Harness
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(Harness).Assembly.Location);
        public static readonly string Work = Path.Combine(Path.GetTempPath(), "elletro-tests-" + Process.GetCurrentProcess().Id);
        public static readonly string Url = Environment.GetEnvironmentVariable("ELLETRO_TEST_URL") ?? "http://127.0.0.1:18080/";
        static Process server;
        static string strServerVersion;
        public static readonly List<string> Messages = new List<string>();
        static System.Threading.Timer timerDialogs;
        /// <summary>Answers for the next message boxes that have a button of that name (e.g. Yes); others get their default.</summary>
        public static readonly Queue<Forms.DialogResult> NextAnswers = new Queue<Forms.DialogResult>();

        /// <summary>Runs the server stand-in on a data folder of the test's own (accounts tester, and test05 of the home company with the agency price list, the price lists served, the given newest version).</summary>
        public static void StartServer(string strVersion = "1.0.0.0")
        {
            if (server != null && !server.HasExited && strServerVersion == strVersion) return;
            StopServer();
            string strData = Path.Combine(Work, "server");
            Directory.CreateDirectory(strData);
            File.WriteAllText(Path.Combine(strData, "accounts.json"), "[{\"id\":\"tester\",\"pw\":\"pw1\",\"user_name\":\"시험자\",\"company_name\":\"시험회사\",\"erp\":true},"
                + "{\"id\":\"test05\",\"pw\":\"pw2\",\"user_name\":\"대리점\",\"company_name\":\"" + Constants.strCompanyName + "\",\"erp\":true}]");
            // The price lists the server serves (GET /price/<name>).
            Directory.CreateDirectory(Path.Combine(strData, "prices"));
            foreach (string strFile in Directory.GetFiles(Path.GetFullPath(Path.Combine(Bin, "..", "..", "..", "..", "stubs", "Server", "data", "prices"))))
                File.Copy(strFile, Path.Combine(strData, "prices", Path.GetFileName(strFile)), true);
            File.WriteAllText(Path.Combine(strData, "server.json"), "{\"version\":\"" + strVersion + "\",\"setup\":\"setup.bin\"}");
            File.WriteAllText(Path.Combine(strData, "setup.bin"), "installer");
            File.Delete(Path.Combine(strData, "records.json"));
            string strExe = Path.GetFullPath(Path.Combine(Bin, "..", "..", "..", "..", "stubs", "Server", "bin", "Debug", "net48", "Server.exe"));
            SetLogin("", "", false);
            // The server ends with the test process.
            string strCmd = $"exec 2>/dev/null; mono \"{strExe}\" --settings \"{Path.Combine(Bin, "Program.ini")}\" --data \"{strData}\" > \"{strData}.log\" 2>&1 & p=$!; "
                + $"while kill -0 {Process.GetCurrentProcess().Id} 2>/dev/null && kill -0 $p 2>/dev/null; do sleep 0.2; done; kill $p";
            server = Process.Start(new ProcessStartInfo("bash", "-c '" + strCmd + "'") { UseShellExecute = false });
            strServerVersion = strVersion;
            for (int i = 0; i < 100; i++)
            {
                try { using (var wc = new WebClient()) { wc.DownloadString(Url + "records"); return; } }
                catch (WebException) { System.Threading.Thread.Sleep(100); }
            }
            throw new Exception("server did not start");
        }

        public static void StopServer()
        {
            if (server != null && !server.HasExited) Process.Start("pkill", "-P " + server.Id).WaitForExit();
            server?.WaitForExit();
            server = null;
        }

        public static Newtonsoft.Json.Linq.JObject Records()
        {
            using (var wc = new WebClient { Encoding = System.Text.Encoding.UTF8 })
                return Newtonsoft.Json.Linq.JObject.Parse(wc.DownloadString(Url + "records"));
        }

        /// <summary>Writes the sign-in part of the program's settings file.</summary>
        public static void SetLogin(string strId, string strPw, bool bAuto)
        {
            File.WriteAllText(Path.Combine(Bin, "Program.ini"), $"[SERVER]\r\nURL={Url}\r\n[LOGIN]\r\nID={strId}\r\nPW={strPw}\r\nAUTO_LOGIN={bAuto}\r\n");
        }

        /// <summary>Host start: opens the drawing (JSON text written by the test, or a new one), loads the plug-in.</summary>
        public static Document StartCad(string strName, string strDrawingJson = null)
        {
            CadHost.Close();
            MyCommands._myPaletteSet = null;
            MyCommands._myPalette = null;
            Messages.Clear();
            NextAnswers.Clear();
            Directory.CreateDirectory(Work);
            string strPath = Path.Combine(Work, strName + ".dwg");
            if (strDrawingJson != null) File.WriteAllText(strPath, strDrawingJson);
            else File.Delete(strPath);
            AutoCloseDialogs();
            Document doc = CadHost.Open(strPath);
            CadHost.LoadPlugin(Path.Combine(Bin, "Elletro.dll"));
            return doc;
        }

        /// <summary>Start with sign-in as the tester and run the palette command.</summary>
        public static UserControl1 OpenPalette(string strName, string strDrawingJson = null)
        {
            StartServer();
            SetLogin("tester", "pw1", true);
            StartCad(strName, strDrawingJson);
            CadHost.Execute("Briredex");
            NoHostError();
            return MyCommands._myPalette;
        }

        /// <summary>Message boxes are answered with their default button; their texts are kept in Messages.</summary>
        static void AutoCloseDialogs()
        {
            if (timerDialogs != null) return;
            // A background timer, so that message boxes shown on worker threads are answered too:
            // each box is closed on its own thread.
            var setSeen = new HashSet<Forms.Form>();
            timerDialogs = new System.Threading.Timer(_ =>
            {
                List<Forms.Form> listForms;
                try { listForms = Forms.Application.OpenForms.Cast<Forms.Form>().ToList(); }
                catch (InvalidOperationException) { return; }
                foreach (Forms.Form f in listForms)
                    if (f.GetType().Name.Contains("MessageBox") && f.IsHandleCreated && f.Visible && setSeen.Add(f))
                        f.BeginInvoke((Action)(() =>
                        {
                            // Mono's message box keeps its text in a field, not in a control.
                            lock (Messages)
                                Messages.Add(string.Join(" ", f.Controls.Cast<Forms.Control>().Select(c => c.Text)) + " " + f.Text + " "
                                    + f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f));
                            if (NextAnswers.Count > 0 && f.Controls.OfType<Forms.Button>().Any(b => b.Text == NextAnswers.Peek().ToString()))
                                f.DialogResult = NextAnswers.Dequeue();
                            f.Close();
                        }));
            }, null, 50, 50);
        }

        /// <summary>Runs open, which shows a modal T; act runs on the shown form, which is then closed.</summary>
        public static void WithDialog<T>(Action open, Action<T> act) where T : Forms.Form
        {
            Exception exAct = null;
            Forms.Timer timer = new Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T f = Forms.Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                if (f == null) return;
                timer.Stop();
                try { act(f); } catch (Exception ex) { exAct = ex; }
                f.Close();
            };
            timer.Start();
            try { open(); } finally { timer.Dispose(); }
            if (exAct != null) throw new Exception("dialog action failed", exAct);
        }

        public static void NoHostError()
        {
            if (CadHost.LastException != null) throw new Exception("command failed", CadHost.LastException);
        }

        public static T Get<T>(object obj, string strName) where T : class
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(strName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (fi != null) return (T)fi.GetValue(obj);
            }
            throw new MissingFieldException(obj.GetType().Name, strName);
        }

        public static object Call(object obj, string strName, params object[] args) =>
            obj.GetType().GetMethod(strName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(obj, args);
    }

}
