using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Elletro
{
    /// <summary>
    /// Fixed names and values. Folder paths end with "\". A pipe layer is a three-character
    /// prefix, the caliber and "A" (read as Substring(3, IndexOf("A") - 3)); legend and fixture
    /// names hold the words the legend code looks for ("종방향", "(절연)", "양방향", "고정장치").
    /// </summary>
    public static class Constants
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int GetPrivateProfileString(string section,
            string key, string def, StringBuilder retVal,
            int size, string filePath);

        public const string strProgramName = "Briredex";
        public const string strCompanyName = "DefaultCompany";
        public const string strAssemblyName = "Elletro.dll";
        public const string strSetupFileName = "ElletroSetup.exe";

        #region 폴더, 파일
        // 프로그램 폴더 = 플러그인 어셈블리가 있는 폴더
        public static readonly string strProgramFolderPath = Path.GetDirectoryName(typeof(Constants).Assembly.Location) + "\\";
        public static readonly string strProjectFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Elletro") + "\\";
        public static readonly string strProjectInfoFolderPath = strProjectFolderPath + "ProjectInfo\\";
        public static readonly string strStandardFilePath = strProgramFolderPath + "Standard.dwg";
        public static readonly string strStandardOldFilePath = strProgramFolderPath + "StandardOld.dwg";
        public static readonly string strFormFolderPath = strProgramFolderPath + "Form\\";
        public static readonly string strExcelEstimateFilePath = strFormFolderPath + "Estimate.xlsx";
        public static readonly string strExcelEstimateLaborCost1FilePath = strFormFolderPath + "EstimateLaborCost1.xlsx";
        public static readonly string strExcelEstimateLaborCost2FilePath = strFormFolderPath + "EstimateLaborCost2.xlsx";
        public static readonly string strExcelBraceBillFilePath = strFormFolderPath + "BraceBill.xlsx";
        public static readonly string strExcelTotalBraceBillFilePath = strFormFolderPath + "TotalBraceBill.xlsx";
        public static readonly string strExcelStopperBillFilePath = strFormFolderPath + "StopperBill.xlsx";

        public const string strDataFolderName = "Data";
        public const string strConfigIniFileName = "Config.ini";
        public const string strCalculateDataFileName = "CalculateData.txt";
        public const string strLoadQuantityFileName = "LoadQuantity.txt";
        public const string strEstimateFolderName = "Estimate";
        public const string strFormatNoIniFileName = "FormatNo.ini";
        public const string strEstimateFileName = "견적서";
        public const string strExcelFolderName = "Excel";
        public const string strBillFolderName = "Bill";
        public const string strBraceBillFileName = "내진계산서";
        public const string strStopperBillFolderName = "StopperBill";
        public const string strStopperBillFileName = "스토퍼계산서";
        public const string strUnitPriceListFileName = "UnitPriceList.txt";
        public const string strUnitPriceAgencyFileName = "대리점단가표";
        public const string strUnitPriceGoverFileName = "관급용단가표";
        #endregion

        #region 서버 (Program.ini [SERVER] URL)
        public static readonly string strURLServer = ReadServerUrl();
        public static readonly string strURLErpProjectProcess = strURLServer + "erp/project";
        public static readonly string strURLErpAreaProcess = strURLServer + "erp/area";
        public static readonly string strURLProjectInfo = strURLServer + "project_info";
        public static readonly string strURLUnitPrice = strURLServer + "price/";

        private static string ReadServerUrl()
        {
            string strUrl = "http://127.0.0.1:18080/";
            try
            {
                StringBuilder sb = new StringBuilder(256);
                GetPrivateProfileString("SERVER", "URL", strUrl, sb, sb.Capacity, strProgramFolderPath + "Program.ini");
                if (sb.ToString().Trim() != "") strUrl = sb.ToString().Trim();
            }
            catch (Exception) { }
            return strUrl.EndsWith("/") ? strUrl : strUrl + "/";
        }
        #endregion

        #region 버팀대 추가 모드 (Brace.AddBrace nAddMode)
        public const int ADD_ALL = 0;
        public const int ADD_PREV = 1;
        public const int ADD_NEXT = 2;
        public const int ADD_START = 3;
        public const int ADD_END = 4;
        public const int ADD_START_LINE = 5;
        public const int ADD_END_LINE = 6;
        public const int ADD_START_300 = 7;
        public const int ADD_END_300 = 8;
        public const int ADD_PREV_LINE = 9;
        public const int ADD_NEXT_LINE = 10;
        #endregion

        #region 거리, 크기
        public const int nExceptLength = 600;           // 예외 배관 길이(600 이하)
        public const int nStandardNearDist = 600;       // 근접 기준 거리(dt600)
        public const int nOffsetLength = 600;           // 600 Offset
        public const double dMinMove = 0.001;
        public const double dInfluZoneNumberTextHeight = 250;
        public const double dFixNumberWideDist = 2500;
        #endregion

        #region 레이어, 블록
        public static readonly string[] strArrLayerLine = { "PP_25A", "PP_32A", "PP_40A", "PP_50A", "PP_65A", "PP_80A", "PP_100A", "PP_125A", "PP_150A", "PP_200A", "PP_250A", "PP_300A" };
        public static readonly string[] strArrLayerBranchLine = { "PB_25A", "PB_32A", "PB_40A", "PB_50A", "PB_65A" };
        public const string strAreaBeforeString = "구역_";

        public const string strLineTypeHidden2 = "HIDDEN2";
        public const string strLineTypeContinuous = "Continuous";
        public const string strLineTypeByLayer = "ByLayer";
        public const string strMSDimStyleName = "BR_DIM";

        public const string strLayerTFSymbol = "BR_TF";
        public const string strLayerTFNSymbol = "BR_TFN";
        public const string strLayerBFSymbol = "BR_BF";
        public const string strLayerBFNSymbol = "BR_BFN";
        public const string strLayerEndSymbol = "BR_END";
        public const string strLayerHeadSymbol = "BR_Head";
        public const string strLayerNearSymbol = "BR_Near";
        public const string strLayerConnectSymbol = "BR_CONNECT";
        public const string strLayerConnectNotice = "BR_CONNECT_NOTE";
        public const string strLayerLineSelSymbol = "BR_배관 선택 심볼";     // "선택 심볼"을 포함해야 함
        public const string strLayerStopper = "BR_STOPPER";
        public const string strLayerPump = "BR_PUMP";
        public const string strLayerAttention = "BR_CHECK";
        public const string strLayerDetailViewAndNote = "BR_Detail_Note";
        public const string strLayerHorInfluZoneNo = "BR_HOR_ZONE_NO";
        public const string strLayerVerInfluZoneNo = "BR_VER_ZONE_NO";
        public const string strLayerVerInfluZone = "BR_VER_ZONE";
        public const string strLayerPrimarySideHorInfluZoneNo = "BR_1ST_HOR_ZONE_NO";
        public const string strLayerPrimarySideVerInfluZoneNo = "BR_1ST_VER_ZONE_NO";
        public const string strLayerPrimarySideVerInfluZone = "BR_1ST_VER_ZONE";

        // 가지배관 고정장치 블록: "가지배관"을 포함, ShortHanger는 "25"가 한 번만 나옴
        public const string strLayerBranchShortHangerOneWay25A = "MS-가지배관 단축행거(단방향)_25A";
        public const string strLayerBranchShortHangerTwoWay25A = "MS-가지배관 단축행거(양방향)_25A";
        public const string strLayerBranchMulti38OneWay25_40A = "MS-가지배관 Multi(삼부)(단방향)_25~40A";
        public const string strLayerBranchMulti38OneWay50A = "MS-가지배관 Multi(삼부)(단방향)_50A";
        public const string strLayerBranchMulti38TwoWay25_40A = "MS-가지배관 Multi(삼부)(양방향)_25~40A";
        public const string strLayerBranchMulti38TwoWay50A = "MS-가지배관 Multi(삼부)(양방향)_50A";
        public const string strLayerBranchMulti12OneWay25_40A = "MS-가지배관 Multi(연부)(단방향)_25~40A";
        public const string strLayerBranchMulti12OneWay50A = "MS-가지배관 Multi(연부)(단방향)_50A";

        // 범례표: S4, SP(CPVC)횡은 코드의 비교 문자열과 같음. 종방향 표는 "종방향", 절연은 "(절연)"을 붙임
        public const string strLayerLegendLL4 = "MS-범례-LL4";
        public const string strLayerLegendLL4Ver = "MS-범례-LL4(종방향)";
        public const string strLayerLegendLL4Insulator = "MS-범례-LL4(절연)";
        public const string strLayerLegendLL4VerInsulator = "MS-범례-LL4(종방향)(절연)";
        public const string strLayerLegendLL4HBeam = "MS-범례-LL4-HBeam";
        public const string strLayerLegendLL4HBeamVer = "MS-범례-LL4-HBeam(종방향)";
        public const string strLayerLegendLL4HBeamInsulator = "MS-범례-LL4-HBeam(절연)";
        public const string strLayerLegendLL4HBeamVerInsulator = "MS-범례-LL4-HBeam(종방향)(절연)";
        public const string strLayerLegendLL4PC = "MS-범례-LL4-PC";
        public const string strLayerLegendLL4PCVer = "MS-범례-LL4-PC(종방향)";
        public const string strLayerLegendLL4PCInsulator = "MS-범례-LL4-PC(절연)";
        public const string strLayerLegendLL4PCVerInsulator = "MS-범례-LL4-PC(종방향)(절연)";
        public const string strLayerLegendSS4 = "MS-범례-SS4";
        public const string strLayerLegendSS4Ver = "MS-범례-SS4(종방향)";
        public const string strLayerLegendSS4Insulator = "MS-범례-SS4(절연)";
        public const string strLayerLegendSS4VerInsulator = "MS-범례-SS4(종방향)(절연)";
        public const string strLayerLegendS4 = "MS-범례-S4";
        public const string strLayerLegendSP = "MS-범례-SP(CPVC)";
        public const string strLayerLegendSPHor = "MS-범례-SP(CPVC)횡";
        public const string strLayerLegendVL = "MS-범례-VL";
        public const string strLayerLegendVLInsulator = "MS-범례-VL(절연)";
        public const string strLayerLegendVS = "MS-범례-VS";
        public const string strLayerLegendVSInsulator = "MS-범례-VS(절연)";
        public const string strLayerLegendFixtureShortHangerOneWay = "MS-범례-고정장치-단축행거(단방향)";
        public const string strLayerLegendFixtureShortHangerTwoWay = "MS-범례-고정장치-단축행거(양방향)";
        public const string strLayerLegendFixtureShortHangerOneWayInsulator = "MS-범례-고정장치-단축행거(단방향)(절연)";
        public const string strLayerLegendFixtureShortHangerTwoWayInsulator = "MS-범례-고정장치-단축행거(양방향)(절연)";
        public const string strLayerLegendFixtureMulti38OneWay = "MS-범례-고정장치-Multi(삼부)(단방향)";
        public const string strLayerLegendFixtureMulti38TwoWay = "MS-범례-고정장치-Multi(삼부)(양방향)";
        public const string strLayerLegendFixtureMulti12OneWay = "MS-범례-고정장치-Multi(연부)(단방향)";
        public const string strLayerLegendEarthQuakeJoint = "MS-범례-지진분리이음";
        public const string strLayerLegendStopper = "MS-범례-스토퍼";
        public const string strLayerLegendStopperSchedule = "MS-범례-스토퍼 일람표";
        #endregion
    }
}
