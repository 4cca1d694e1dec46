// Stand-in for the maker's web server: sign-in, ERP access, update check, ERP project/area records,
// project-info posts and price-list files, on 127.0.0.1 at the port of [SERVER] URL in Program.ini.
// Usage: Server.exe [--settings <Program.ini path>] [--data <folder>]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    static class Program
    {
        static string strDataFolder;
        static JObject joRecords;
        // Ids whose last sign-in succeeded; only they are granted ERP access.
        static readonly System.Collections.Generic.HashSet<string> setSignedIn = new System.Collections.Generic.HashSet<string>();
        static readonly string[] strArrTables = { "projects", "areas", "fixtures", "joints", "stoppers", "project_info" };

        static void Main(string[] args)
        {
            string strSettings = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--settings") strSettings = args[++i];
                else if (args[i] == "--data") strDataFolder = args[++i];
            }
            string strBase = AppDomain.CurrentDomain.BaseDirectory;
            strSettings = strSettings ?? FindUp(strBase, Path.Combine("src", "ProgramFolder", "Program.ini")) ?? "Program.ini";
            if (strDataFolder == null)
            {
                string strProj = FindUp(strBase, "Server.csproj");
                strDataFolder = strProj != null ? Path.Combine(Path.GetDirectoryName(strProj), "data") : "data";
            }

            string strUrl = ReadIni(strSettings, "SERVER", "URL") ?? "http://127.0.0.1:18080/";
            if (!strUrl.EndsWith("/")) strUrl += "/";
            string strPrefix = new UriBuilder(strUrl) { Host = "127.0.0.1" }.Uri.ToString();
            string strBasePath = new Uri(strPrefix).AbsolutePath;

            string strRecords = Path.Combine(strDataFolder, "records.json");
            joRecords = File.Exists(strRecords) ? JObject.Parse(File.ReadAllText(strRecords, Encoding.UTF8)) : new JObject();
            foreach (string strTable in strArrTables)
                if (joRecords[strTable] == null) joRecords[strTable] = new JArray();
            if (joRecords["last_id"] == null) joRecords["last_id"] = new JObject();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(strPrefix);
            listener.Start();
            Console.WriteLine("listening on " + strPrefix + " (settings " + (File.Exists(strSettings) ? Path.GetFullPath(strSettings) : "not found") + ", data " + Path.GetFullPath(strDataFolder) + ")");

            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    Handle(ctx, strBasePath);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                    try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch { }
                }
            }
        }

        static string FindUp(string strDir, string strRel)
        {
            for (DirectoryInfo di = new DirectoryInfo(strDir); di != null; di = di.Parent)
            {
                string strPath = Path.Combine(di.FullName, strRel);
                if (File.Exists(strPath)) return strPath;
            }
            return null;
        }

        static string ReadIni(string strPath, string strSection, string strKey)
        {
            if (!File.Exists(strPath)) return null;
            bool bIn = false;
            foreach (string strLine in File.ReadAllLines(strPath, Encoding.UTF8).Select(s => s.Trim()))
            {
                if (strLine.StartsWith("[")) bIn = string.Equals(strLine.Trim('[', ']', ' '), strSection, StringComparison.OrdinalIgnoreCase);
                else if (bIn && strLine.Contains("=") && string.Equals(strLine.Substring(0, strLine.IndexOf('=')).Trim(), strKey, StringComparison.OrdinalIgnoreCase))
                    return strLine.Substring(strLine.IndexOf('=') + 1).Trim();
            }
            return null;
        }

        static void Handle(HttpListenerContext ctx, string strBasePath)
        {
            HttpListenerRequest req = ctx.Request;
            string strPath = Uri.UnescapeDataString(req.Url.AbsolutePath);
            strPath = strPath.StartsWith(strBasePath) ? strPath.Substring(strBasePath.Length) : strPath.TrimStart('/');
            strPath = strPath.TrimEnd('/');
            string strBody;
            using (StreamReader sr = new StreamReader(req.InputStream, Encoding.UTF8)) strBody = sr.ReadToEnd();

            // Bodies are raw "a=b&c=d" (not URL-encoded); split on '&' and the first '='.
            JObject joParam = new JObject();
            foreach (string strPair in strBody.Split('&').Where(s => s != ""))
            {
                int nEq = strPair.IndexOf('=');
                if (nEq > 0) joParam[strPair.Substring(0, nEq)] = strPair.Substring(nEq + 1);
                else if (nEq < 0) joParam[strPair] = "";
            }
            string strMode = (string)joParam["mode"] ?? "";

            if (req.HttpMethod == "GET" && (strPath == "setup" || strPath.StartsWith("price/")))
            {
                string strFile = strPath == "setup" ? Path.Combine(strDataFolder, (string)ReadJson("server.json")["setup"] ?? "setup.bin")
                                                    : Path.Combine(strDataFolder, "prices", Path.GetFileName(strPath.Substring(6)));
                bool bExist = File.Exists(strFile);
                byte[] bytes = bExist ? File.ReadAllBytes(strFile) : Encoding.UTF8.GetBytes("not found");
                ctx.Response.StatusCode = bExist ? 200 : 404;
                ctx.Response.ContentType = "application/octet-stream";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " GET /" + strPath + " -> " + (bExist ? bytes.Length + " bytes" : "404"));
                return;
            }

            JObject joReply;
            switch (strPath)
            {
                case "login": joReply = Login(joParam); break;
                case "erp_access":
                    JObject joAcc = FindAccount((string)joParam["id"]);
                    joReply = Reply(joAcc != null && (bool?)joAcc["erp"] == true && setSignedIn.Contains((string)joAcc["id"]) ? "success" : "fail", "");
                    break;
                case "version": joReply = Reply("success", (string)ReadJson("server.json")["version"] ?? ""); break;
                case "records": joReply = joRecords; break;
                case "project_info": joReply = Reply("success", Add("project_info", "info_id", joParam)); break;
                case "erp/project": joReply = ProjectMode(strMode, joParam); break;
                case "erp/area": joReply = AreaMode(strMode, joParam); break;
                default: joReply = Reply("fail", ""); ctx.Response.StatusCode = 404; break;
            }

            byte[] reply = new UTF8Encoding(false).GetBytes(joReply.ToString(Formatting.None));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(reply, 0, reply.Length);
            ctx.Response.Close();
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + req.HttpMethod + " /" + strPath + (strMode != "" ? " " + strMode : "") + " -> " + (joReply == joRecords ? "records" : (string)joReply["result"]));
        }

        static JObject Reply(string strResult, JToken data) => new JObject { ["result"] = strResult, ["data"] = data };

        // Data files may start with // comments.
        static JToken ReadJson(string strName)
        {
            using (JsonTextReader reader = new JsonTextReader(new StreamReader(Path.Combine(strDataFolder, strName), Encoding.UTF8)))
            {
                while (reader.Read() && reader.TokenType == JsonToken.Comment) { }
                return JToken.Load(reader);
            }
        }

        static JObject FindAccount(string strId) =>
            ((JArray)ReadJson("accounts.json")).OfType<JObject>().FirstOrDefault(a => strId != null && (string)a["id"] == strId);

        static JObject Login(JObject joParam)
        {
            JObject joAcc = FindAccount((string)joParam["id"]);
            setSignedIn.Remove((string)joParam["id"] ?? "");
            if (joAcc == null || (string)joAcc["pw"] != (string)joParam["pw"]) return Reply("fail", "");
            setSignedIn.Add((string)joAcc["id"]);
            return Reply("success", new JObject { ["user_name"] = joAcc["user_name"], ["company_name"] = joAcc["company_name"] });
        }

        static JArray Table(string strTable) => (JArray)joRecords[strTable];

        static JObject Find(string strTable, Func<JObject, bool> match) => Table(strTable).OfType<JObject>().LastOrDefault(match);

        static bool Is(JObject jo, JObject joParam, params string[] strArrKeys) => strArrKeys.All(k => (string)jo[k] == (string)joParam[k]);

        static void Save()
        {
            Directory.CreateDirectory(strDataFolder);
            File.WriteAllText(Path.Combine(strDataFolder, "records.json"), joRecords.ToString(Formatting.Indented), new UTF8Encoding(false));
        }

        // Copies every parameter but mode/access_mode into the record.
        static void Set(JObject jo, JObject joParam, params string[] strArrSkip)
        {
            foreach (JProperty prop in joParam.Properties())
                if (prop.Name != "mode" && prop.Name != "access_mode" && !strArrSkip.Contains(prop.Name)) jo[prop.Name] = prop.Value.DeepClone();
        }

        // New record with the next id of its table (increasing integers as strings); returns the id.
        static string Add(string strTable, string strIdKey, JObject joParam, params string[] strArrSkip)
        {
            JObject joLast = (JObject)joRecords["last_id"];
            int nId = ((int?)joLast[strTable] ?? 0) + 1;
            joLast[strTable] = nId;
            JObject jo = new JObject { [strIdKey] = nId.ToString() };
            Set(jo, joParam, strArrSkip);
            Table(strTable).Add(jo);
            Save();
            return nId.ToString();
        }

        static JObject Update(string strTable, string strIdKey, JObject joParam)
        {
            JObject jo = Find(strTable, r => (string)r[strIdKey] == (string)joParam[strIdKey]);
            if (jo == null) return Reply("fail", "");
            Set(jo, joParam);
            Save();
            return Reply("success", (string)jo[strIdKey]);
        }

        static JObject ProjectMode(string strMode, JObject joParam)
        {
            switch (strMode)
            {
                case "create_project":
                    if (Find("projects", p => Is(p, joParam, "project_name", "design_step")) != null) return Reply("exist", "");
                    return Reply("success", Add("projects", "project_id", joParam));
                case "update_project":
                case "update_note":
                    return Update("projects", "project_id", joParam);
                case "get_project":
                    string strStep = (string)joParam["design_step"] ?? "-1";
                    JObject jo = Find("projects", p => (string)p["project_name"] == (string)joParam["project_name"] && (strStep == "-1" || strStep == "" || (string)p["design_step"] == strStep));
                    return jo != null ? Reply("success", jo.DeepClone()) : Reply("none", "");
            }
            return Reply("fail", "");
        }

        // Fixture and joint counts sent with an area are kept as fixture/joint records of that area.
        static void AreaParts(JObject joArea, JObject joParam)
        {
            JObject jo = new JObject { ["project_id"] = joArea["project_id"], ["area_id"] = joArea["area_id"], ["area_name"] = joArea["area_name"], ["quantity"] = joParam["quantity"] };
            string[] strArrFixture = { "way_type", "fixture_type", "fixture_25", "fixture_32", "fixture_40", "fixture_50", "multi_25_40", "multi_50" };
            if (joParam["way_type"] != null)
            {
                foreach (string k in strArrFixture.Where(k => joParam[k] != null)) jo[k] = joParam[k];
                JObject joOld = Find("fixtures", f => Is(f, jo, "project_id", "area_name", "way_type", "fixture_type"));
                if (joOld != null) { Set(joOld, jo); Save(); }
                else Add("fixtures", "fixture_id", jo);
            }
            if (joParam["joint_40"] != null)
            {
                JObject joJoint = new JObject(jo.Properties().Where(p => !strArrFixture.Contains(p.Name)));
                foreach (JProperty prop in joParam.Properties().Where(p => p.Name.StartsWith("joint_"))) joJoint[prop.Name] = prop.Value;
                JObject joOld = Find("joints", j => Is(j, joJoint, "project_id", "area_name"));
                if (joOld != null) { Set(joOld, joJoint); Save(); }
                else Add("joints", "joint_id", joJoint);
            }
        }

        static JObject AreaMode(string strMode, JObject joParam)
        {
            JObject jo;
            string[] strArrPart = { "way_type", "fixture_type", "fixture_25", "fixture_32", "fixture_40", "fixture_50", "multi_25_40", "multi_50",
                                    "joint_40", "joint_50", "joint_65", "joint_80", "joint_100", "joint_125", "joint_150", "joint_200", "joint_250", "joint_300" };
            switch (strMode)
            {
                case "get_area_id":
                    jo = Find("areas", a => Is(a, joParam, "project_id", "area_name", "legend_table_name"));
                    return jo != null ? Reply("success", (string)jo["area_id"]) : Reply("none", "");
                case "create_area":
                    string strId = Add("areas", "area_id", joParam, strArrPart);
                    AreaParts(Find("areas", a => (string)a["area_id"] == strId), joParam);
                    return Reply("success", strId);
                case "update_area":
                    jo = Find("areas", a => (string)a["area_id"] == (string)joParam["area_id"]);
                    if (jo == null) return Reply("fail", "");
                    Set(jo, joParam, strArrPart);
                    Save();
                    AreaParts(jo, joParam);
                    return Reply("success", (string)jo["area_id"]);
                case "get_fixture_id":
                    jo = Find("fixtures", f => Is(f, joParam, "project_id", "area_name", "way_type", "fixture_type"));
                    return jo != null ? Reply("success", (string)jo["fixture_id"]) : Reply("none", "");
                case "update_area_fixture":
                    return Update("fixtures", "fixture_id", joParam);
                case "get_earthquake_joint_id":
                    jo = Find("joints", j => Is(j, joParam, "project_id", "area_name"));
                    return jo != null ? Reply("success", (string)jo["joint_id"]) : Reply("none", "");
                case "update_area_earthquake_joint":
                    return Update("joints", "joint_id", joParam);
                case "get_area_list_same_area_name":
                    return Reply("success", new JArray(Table("areas").OfType<JObject>().Where(a => Is(a, joParam, "project_id", "area_name"))
                        .Select(a => new JObject { ["area_id"] = a["area_id"], ["area_name"] = a["area_name"], ["legend_table_name"] = a["legend_table_name"], ["plan_filename"] = a["plan_filename"] })));
                case "change_area_name":
                    jo = Find("areas", a => (string)a["area_id"] == (string)joParam["area_id"]);
                    if (jo == null) return Reply("fail", "");
                    foreach (string strTable in new[] { "fixtures", "joints" })
                        foreach (JObject joPart in Table(strTable).OfType<JObject>().Where(p => (string)p["area_id"] == (string)jo["area_id"]))
                            joPart["area_name"] = joParam["area_name"];
                    jo["area_name"] = joParam["area_name"];
                    Save();
                    return Reply("success", (string)jo["area_id"]);
                case "isvalid_area":
                    return Reply(Find("areas", a => (string)a["area_id"] == (string)joParam["area_id"]) != null ? "valid" : "invalid", "");
                case "delete_stopper":
                    foreach (JToken jt in Table("stoppers").Where(s => (string)s["area_id"] == (string)joParam["area_id"]).ToList()) jt.Remove();
                    Save();
                    return Reply("success", "");
                case "create_stopper":
                    return Reply("success", Add("stoppers", "stopper_id", joParam));
            }
            return Reply("fail", "");
        }
    }
}
