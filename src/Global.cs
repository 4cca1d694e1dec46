using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
    /// <summary>
    /// Program-wide state and helpers. The defaults are those LoadConfigIni uses when an area has
    /// no settings file yet.
    /// </summary>
    public static class Global
    {
        #region 로그인, 서버
        public static bool bAuth = false;
        public static bool bErpAuth = false;
        public static bool bAutoLogin = false;
        public static string strId = "";
        public static string strPw = "";
        public static string strUserName = "";
        public static string strCompanyName = "";
        public static string strProgramVer = "";
        public static string strProjectId = "";
        public static string strTempProjectId = "";
        public static string strAreaId = "";
        public static string strUnitPriceFileName = "";
        #endregion

        #region 도면, 구역, 프로젝트
        public static int nCadVer = 0;
        public static string strCurFileName = "";
        public static string strLocation = "";
        public static string strProjectName = "";
        public static string strAddress = "";
        public static string strUsage = "";
        public static string strFloorArea = "";
        public static string strScale = "";
        public static string strAgency = "";
        public static string strManager = "";
        public static string strManagerPhone = "";
        public static int nDesignStep = 0;
        public static string strProjectDate = "";
        public static string strDesignCompany = "";
        public static string strImplementCompany = "";
        public static string strConstructionCompany = "";
        public static string strProjectWorker = "";
        public static string strProjectNote = "";
        #endregion

        #region SET_PROJECT
        public static int nQuakeLoadCalTypeIdx = 0;
        public static int nQuakeZoneIdx = 0;
        public static int nGroundTypeIdx = 0;
        public static int nRpIdx = 0;
        public static int nBuildingHeight = 90;
        // [i, 0] 높이, [i, 1] Cp (상층 → 하층)
        public static double[,] dArrCp = { { 90, 0.38 }, { 67.5, 0.32 }, { 45, 0.26 }, { 22.5, 0.19 }, { 0, 0.17 } };
        public static string[] strArrHeightType = { "상층", "중상층", "중층", "중하층", "하층" };
        #endregion

        #region SET_BRACE
        public static int nQuantity = 1;
        public static bool bAutoResetBrace = false;
        public static bool bAutoInsertDetailView = true;
        public static int nCpIdx = 0;
        public static string strBraceType = "ZoneVer_L";
        public static string strBraceType2 = "ZoneVer_L4";
        public static string strFirePipeType = "KS D 3507";
        public static int nInstAngleIdx = 1;
        public static int nInstAngleIdx2 = 1;
        public static string[] strArrInstAngle = { "60° ~ 70°", "70° ~ 80°", "80° ~ 90°" };
        public static int nBraceVer = 1;
        public static int nScale = 200;
        public static double dLegendScaleRate = 1.0;
        public static double dBraceScaleRate = 1.0;
        public static string strSupportFixtureType = "KS D 3562 #40 20A";
        public static string strSupportFixtureLength = "1500";
        public static string strAnchorType = "MKT";
        public static string strAnchorStandard = "M12(70mm)";
        public static string strAnchorInstStruct = "콘크리트";
        public static string strAnchorInstType = "천정형";
        public static int nArrangeBraceIdx = 0;
        public static int nFixtureSymbolTypeIdx = 0;
        public static int nFixtureDirTypeIdx = 0;
        #endregion

        #region SET_GENERAL
        public static double dHorMaxLength = 12000;
        public static double dVerMaxLength = 24000;
        public static double dHorDist = 1800;
        public static double dNearDist = 600;
        public static double dValveDist = 600;
        public static double dIgnoreCaliberLength = 600;
        public static double dSystematicBraceDist = 0.18;
        public static double dJointDist = 0.06;
        public static double dFixtureOneWayDist = 150;
        public static double dFixtureTwoWayDist = 600;
        public static double dFixtureNoHeaderDist = 300;
        public static double dStandingPipeLength = 4000;
        public static double dHorInfluZoneHeight = 200;
        public static double dVerInfluZoneHeight = 300;
        public static double dInfluZoneLineWidth = 0;
        public static double dInfluZoneLineScale = 1;
        public static double dHorInfluZoneDist = 2300;
        public static double dVerInfluZoneDist = 3000;
        public static double dFixHorInfluZoneDist = 500;
        public static double dFixVerInfluZoneDist = 800;
        public static double dInfluZoneFixStartDist = 1100;
        public static bool bCreateInfluZoenBox = true;
        public static bool bUseConnect = true;
        public static double dInfluZoneNumScale = 1;
        public static bool bInfluZoneNumFixPosition = false;
        public static bool bInfluZoneNumberFixAngle = true;
        public static int nInfluZoneConIdx = 0;
        public static bool bCreateDim = true;
        public static bool bUseMSDimStyle = false;
        public static double dDimScale = 50;
        public static double dHorDimHeight = 2000;
        public static double dVerDimHeight = 2700;
        public static double dComDimHeight = 1300;
        public static double dMainLineGlobalWidth = 100;
        public static double dBranchLineGlobalWidth = 100;
        public static bool bShowHorInfluZoneNo = true;
        public static bool bShowVerInfluZoneNo = true;
        public static bool bShowVerInfluZone = true;
        #endregion

        #region 역계산, 범례, 견적
        public static double dAllowDist = 1.0;
        public static double dBranchAllowDist = 1.0;
        public static bool bCheckBounding = true;
        public static bool bCreateDefaultLayer = false;
        public static bool bPrimarySide = false;
        public static bool bHighLoad = false;
        public static bool bUseUnitPrice = false;
        public static bool bManOnlyHor = false;
        public static int nManQuantity = 1;
        public static string strManFirePipeType = "KS D 3507";
        public static string strManSupportFixtureType = "KS D 3562 #40 20A";
        public static string strManAnchorStandard = "M12(70mm)";
        public static double[] dArrManStandingPipeLength = new double[12];
        #endregion

        #region 그리기, 키 입력 상태
        public static bool bAutoZoom = false;
        public static bool bCmdStart = false;
        public static bool bDrawArea = false;
        public static bool bDrawLine = false;
        public static bool bDrawBranch = false;
        public static bool bDrawPump = false;
        public static bool bRLine = false;
        public static bool bInputKey = false;
        public static bool bPLineFirstClick = false;
        public static bool bLockDocOpenDoc = false;
        public static bool bStop = false;
        public static int nPrevKey = 0;
        public static int nPrevLineIdx = 0;
        public static Point3d ptLastClick = new Point3d(0, 0, 0);
        public static ProgressForm frmProg = null;
        #endregion

        #region 계산
        public static double DegreeToRadian(double dDegree)
        {
            return dDegree * Math.PI / 180.0;
        }

        public static double RadianToDegree(double dRadian)
        {
            return dRadian * 180.0 / Math.PI;
        }

        /// <summary>
        /// 자릿수 올림: nDigits = -2 이면 100 단위로 올림 (4333.3 → 4400).
        /// </summary>
        public static double IntCeiling(double dValue, int nDigits)
        {
            double dUnit = Math.Pow(10, -nDigits);
            return Math.Ceiling(Math.Round(dValue / dUnit, 9)) * dUnit;
        }

        /// <summary>
        /// ptBase에서 dAngle 방향으로 dDist 떨어진 점 (end는 반대 방향).
        /// </summary>
        public static Point2d GetSettingPosition(double dAngle, double dDist, Point2d ptBase, e_BRACE_TERMINAL_POSITION ePos)
        {
            if (ePos == e_BRACE_TERMINAL_POSITION.end) dDist = -dDist;
            return new Point2d(ptBase.X + dDist * Math.Cos(dAngle), ptBase.Y + dDist * Math.Sin(dAngle));
        }

        /// <summary>
        /// 좌표를 소수점 nTol 자리로 반올림해서 같으면 같은 점.
        /// </summary>
        public static bool IsEqualToPoint(Point3d pt1, Point3d pt2, int nTol = 0)
        {
            return Math.Round(pt1.X, nTol) == Math.Round(pt2.X, nTol) && Math.Round(pt1.Y, nTol) == Math.Round(pt2.Y, nTol)
                && Math.Round(pt1.Z, nTol) == Math.Round(pt2.Z, nTol);
        }
        #endregion

        #region UI, 파일
        /// <summary>
        /// nDelayMs 후 UI 스레드에서 한 번 실행.
        /// </summary>
        public static void Execute(Action action, int nDelayMs)
        {
            Timer timer = new Timer { Interval = Math.Max(1, nDelayMs) };
            timer.Tick += (s, e) => { timer.Stop(); timer.Dispose(); action(); };
            timer.Start();
        }

        public static Form GetForm(string strFormName)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.Name == strFormName) return form;
            }
            return null;
        }

        /// <summary>
        /// 파일, 폴더를 기본 프로그램으로 연다. Unix에서는 xdg-open이 없으면 아무것도 하지 않는다.
        /// </summary>
        public static void OpenFile(string strPath)
        {
            try
            {
                if (Path.DirectorySeparatorChar == '\\')
                {
                    Process.Start(new ProcessStartInfo(strPath) { UseShellExecute = true });
                    return;
                }
                foreach (string strDir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(':'))
                {
                    string strOpen = Path.Combine(strDir, "xdg-open");
                    if (strDir == "" || !File.Exists(strOpen)) continue;
                    Process.Start(new ProcessStartInfo(strOpen, "\"" + strPath.Replace('\\', '/') + "\"") { UseShellExecute = false });
                    return;
                }
            }
            catch (Exception) { }
        }

        public static void ReleaseExcelObject(object obj)
        {
            try
            {
                if (obj != null && Marshal.IsComObject(obj)) Marshal.ReleaseComObject(obj);
            }
            catch (Exception) { }
        }
        #endregion

        #region 서버 통신
        private const string strFailReply = "{\"result\":\"fail\",\"data\":\"\"}";

        /// <summary>
        /// strPostData가 null이면 GET, 아니면 UTF-8 그대로(인코딩 없이) POST.
        /// </summary>
        private static byte[] WebRequestData(string strUrl, string strPostData)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(strUrl);
            req.Proxy = null;
            req.Timeout = 30000;
            if (strPostData != null)
            {
                byte[] arrBody = Encoding.UTF8.GetBytes(strPostData);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                req.ContentLength = arrBody.Length;
                using (Stream stream = req.GetRequestStream()) stream.Write(arrBody, 0, arrBody.Length);
            }
            using (WebResponse res = req.GetResponse())
            using (Stream stream = res.GetResponseStream())
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 응답 본문을 돌려준다. 실패하면 {"result":"fail","data":""}.
        /// </summary>
        public static string WebAccessPostData(string strUrl, string strPostData)
        {
            try
            {
                return Encoding.UTF8.GetString(WebRequestData(strUrl, strPostData ?? ""));
            }
            catch (Exception)
            {
                return strFailReply;
            }
        }

        private static JObject PostJson(string strUrl, string strPostData)
        {
            try
            {
                return JObject.Parse(WebAccessPostData(strUrl, strPostData));
            }
            catch (Exception)
            {
                return JObject.Parse(strFailReply);
            }
        }

        public static bool ReqLogin(string strId, string strPw)
        {
            JObject jsonData = PostJson(Constants.strURLServer + "login", "id=" + strId + "&pw=" + strPw);
            if ((string)jsonData["result"] != "success") return false;

            JObject jsonUser = jsonData["data"] as JObject;
            if (jsonUser != null)
            {
                strUserName = (string)jsonUser["user_name"] ?? "";
                strCompanyName = (string)jsonUser["company_name"] ?? "";
            }
            return true;
        }

        public static bool AccessErp(string strId)
        {
            return (string)PostJson(Constants.strURLServer + "erp_access", "id=" + strId)["result"] == "success";
        }

        /// <summary>
        /// 서버 버전이 strProgramVer보다 새로우면 설치 파일을 임시 폴더에 받고 true.
        /// </summary>
        public static bool UpdateCheck(string strProgramVer)
        {
            try
            {
                JObject jsonData = JObject.Parse(Encoding.UTF8.GetString(WebRequestData(Constants.strURLServer + "version", null)));
                if ((string)jsonData["result"] != "success") return false;
                if (new Version((string)jsonData["data"]) <= new Version(strProgramVer)) return false;

                File.WriteAllBytes(Path.GetTempPath() + Constants.strSetupFileName, WebRequestData(Constants.strURLServer + "setup", null));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 프로젝트 이름(과 설계 단계, -1 = 전체)으로 서버의 project_id를 찾는다. 없으면 "".
        /// </summary>
        public static string GetWebProjectId(string strProjectName, string strDesignStep)
        {
            string strPostData = "project_name=" + strProjectName + "&design_step=" + strDesignStep + "&access_mode=app&mode=get_project";
            JObject jsonData = PostJson(Constants.strURLErpProjectProcess, strPostData);
            if ((string)jsonData["result"] != "success") return "";

            JObject jsonProject = jsonData["data"] as JObject;
            return jsonProject == null ? "" : ((string)jsonProject["project_id"] ?? "");
        }
        #endregion
    }
}
