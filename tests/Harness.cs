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
        public static readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
        static Process server;
        static string strServerVersion;
        public static readonly List<string> Messages = new List<string>();
        static Forms.Timer timerDialogs;

        /// <summary>Runs the server stand-in on a data folder of the test's own (one account, the given newest version).</summary>
        public static void StartServer(string strVersion = "1.0.0.0")
        {
            if (server != null && !server.HasExited && strServerVersion == strVersion) return;
            StopServer();
            string strData = Path.Combine(Work, "server");
            Directory.CreateDirectory(strData);
            File.WriteAllText(Path.Combine(strData, "accounts.json"), "[{\"id\":\"tester\",\"pw\":\"pw1\",\"user_name\":\"시험자\",\"company_name\":\"시험회사\",\"erp\":true}]");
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

        static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int n = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return n;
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
            timerDialogs = new Forms.Timer { Interval = 50 };
            timerDialogs.Tick += (s, e) =>
            {
                foreach (Forms.Form f in Forms.Application.OpenForms.Cast<Forms.Form>().ToList())
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        Messages.Add(string.Join(" ", f.Controls.Cast<Forms.Control>().Select(c => c.Text)) + " " + f.Text);
                        f.Close();
                    }
            };
            timerDialogs.Start();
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
