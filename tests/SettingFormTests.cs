using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elletro;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Elletro.Tests
{
    // The settings form the palette's 설정 button opens.
    public class SettingFormTests
    {
        const string strArea = "{\"entities\":[{\"type\":\"polyline\",\"layer\":\"구역_A1\",\"points\":[[0,0],[1000,0],[1000,800],[0,800]],\"closed\":true}]}";
        static string PF => Constants.strProjectFolderPath.Replace('\\', '/');

        // Constants reads the server address from the program's settings file once, as soon as a test
        // method naming it is compiled: the server (which writes that file) is started before.
        public SettingFormTests() => Harness.StartServer();

        /// <summary>Opens the drawing (with a project named in its ini if given) and the palette.</summary>
        static UserControl1 Open(string strName, string strProject = null)
        {
            Directory.CreateDirectory(PF);
            if (strProject != null) File.WriteAllText(PF + strName + ".ini", "[SET_PROJECT]\r\nNAME=" + strProject + "\r\n");
            return Harness.OpenPalette(strName, strArea);
        }

        /// <summary>Clicks the palette's 설정 button and runs act on the settings form it shows.</summary>
        static void Setting(UserControl1 palette, Action<SettingForm> act) =>
            Harness.WithDialog<SettingForm>(() => Harness.Get<Button>(palette, "btn_setting").PerformClick(), act);

        static void Set(Form f, params string[] strArrNameText)
        {
            for (int i = 0; i < strArrNameText.Length; i += 2)
                Harness.Get<Control>(f, strArrNameText[i]).Text = strArrNameText[i + 1];
        }

        static void Click(Form f, string strButton) => Harness.Get<Button>(f, strButton).PerformClick();

        static void FillProject(SettingForm f, string strName, string strAddress)
        {
            Set(f, "txt_projectName", strName, "txt_address", strAddress, "txt_usage", "업무시설", "txt_floorArea", "1,234.5",
                "txt_scale", "지하2층 지상10층", "txt_designCompany", "시험설계", "txt_buildingHeight", "45");
            Harness.Get<ComboBox>(f, "cmb_designStep").SelectedIndex = 1;
        }

        static JObject[] Projects(string strName) =>
            Harness.Records()["projects"].OfType<JObject>().Where(p => (string)p["project_name"] == strName).ToArray();

        static string Ini(string strPath, string strSection, string strKey)
        {
            string strCur = null;
            foreach (string strLine in File.ReadAllLines(strPath.Replace('\\', '/')).Select(l => l.Trim()))
                if (strLine.StartsWith("[")) strCur = strLine.Trim('[', ']');
                else if (strCur == strSection && strLine.StartsWith(strKey + "=")) return strLine.Substring(strKey.Length + 1);
            return null;
        }

        static string Cfg(string strDwg, string strProject) => PF + strDwg + ".dwg/Data/" + strProject + "/A1/Config.ini";

        [Fact]
        public void FormOfDrawingWithProjectShowsItsSavedInfo()
        {
            Directory.CreateDirectory(Constants.strProjectInfoFolderPath.Replace('\\', '/'));
            File.WriteAllText(Constants.strProjectInfoFolderPath.Replace('\\', '/') + "저장된현장.ini",
                "[SET_PROJECT]\r\nNAME=저장된 현장\r\nADDRESS=대구시\r\nDESIGN_STEP=2\r\nDATE=2023-05-06\r\n");
            UserControl1 palette = Open("sf_show", "저장된 현장");
            Setting(palette, f =>
            {
                Assert.Equal("저장된 현장", Harness.Get<TextBox>(f, "txt_projectName").Text);
                Assert.Equal("대구시", Harness.Get<TextBox>(f, "txt_address").Text);
                Assert.Equal(2, Harness.Get<ComboBox>(f, "cmb_designStep").SelectedIndex);
                Assert.Equal(new DateTime(2023, 5, 6), Harness.Get<DateTimePicker>(f, "dateTimePicker1").Value.Date);
            });
        }

        [Fact]
        public void SaveProjectCreatesItOnServerWritesIniFilesAndSecondSaveUpdatesIt()
        {
            UserControl1 palette = Open("sf_create");
            Harness.NextAnswers.Enqueue(DialogResult.Yes);
            Setting(palette, f => { FillProject(f, "시험 현장", "서울시 1"); Click(f, "btn_saveProject"); });

            JObject joProject = Projects("시험 현장").Single();
            Assert.Equal("서울시 1", (string)joProject["address"]);
            Assert.Equal("1234.5", (string)joProject["floor_area"]);
            Assert.Equal("1", (string)joProject["design_step"]);
            Assert.Equal((string)joProject["project_id"], Global.strProjectId);
            string strInfo = Constants.strProjectInfoFolderPath + "시험현장.ini";
            Assert.Equal("서울시 1", Ini(strInfo, "SET_PROJECT", "ADDRESS"));
            Assert.Equal("1,234.5", Ini(strInfo, "SET_PROJECT", "FLOORAREA"));
            Assert.Equal("시험 현장", Ini(PF + "sf_create.ini", "SET_PROJECT", "NAME"));
            Assert.Equal("45", Ini(Cfg("sf_create", "시험 현장"), "SET_PROJECT", "BUILDING_HEIGHT"));
            Assert.NotNull(Ini(Cfg("sf_create", "시험 현장"), "SET_GENERAL", "HOR_MAX_LENGTH"));

            Harness.NextAnswers.Enqueue(DialogResult.Yes);
            Setting(palette, f =>
            {
                Assert.Equal("서울시 1", Harness.Get<TextBox>(f, "txt_address").Text);
                Set(f, "txt_address", "서울시 2", "txt_note", "메모 2");
                Click(f, "btn_saveProject");
            });
            Assert.Equal("서울시 2", (string)Projects("시험 현장").Single()["address"]);
            Assert.Equal("메모 2", (string)Projects("시험 현장").Single()["note"]);
            Assert.Equal("서울시 2", Ini(strInfo, "SET_PROJECT", "ADDRESS"));
            Assert.Contains(Harness.Messages, m => m.Contains("프로젝트 정보가 수정 되었습니다."));
        }

        [Fact]
        public void ProjectNameWithForbiddenCharacterIsRefused()
        {
            UserControl1 palette = Open("sf_forbidden");
            Setting(palette, f => { FillProject(f, "시험/현장", "서울시"); Click(f, "btn_saveProject"); });
            Assert.Contains(Harness.Messages, m => m.Contains("프로젝트 명에 / , \" ; : \\ | = < > [ ] ` ? 문자 사용불가!"));
            Assert.Empty(Projects("시험/현장"));
            Assert.Equal("", Global.strProjectName);
        }

        [Fact]
        public void EmptyAddressIsRefused()
        {
            UserControl1 palette = Open("sf_empty");
            Setting(palette, f => { FillProject(f, "주소없는 현장", ""); Click(f, "btn_saveProject"); });
            Assert.Contains(Harness.Messages, m => m.Contains("현장 주소를 입력 하세요!"));
            Assert.Empty(Projects("주소없는 현장"));
            Assert.False(File.Exists(Constants.strProjectInfoFolderPath.Replace('\\', '/') + "주소없는현장.ini"));
        }

        [Fact]
        public void SaveBraceSettingsWritesAreaConfig()
        {
            UserControl1 palette = Open("sf_brace", "버팀대 현장");
            Setting(palette, f =>
            {
                Set(f, "txt_quantity", "3", "cmb_scale", "300", "cmb_supportFixtureLength", "1000");
                Harness.Get<RadioButton>(f, "rdo_arrangeBrace2").Checked = true;
                Harness.Get<RadioButton>(f, "rdo_braceDrawType1").Checked = true;
                Click(f, "btn_saveBrace");
            });
            string strCfg = Cfg("sf_brace", "버팀대 현장");
            Assert.Equal("3", Ini(strCfg, "SET_BRACE", "QUANTITY"));
            Assert.Equal("300", Ini(strCfg, "SET_BRACE", "SCALE"));
            Assert.Equal("1000", Ini(strCfg, "SET_BRACE", "SUPPORTFIXTURE_LENGTH"));
            Assert.Equal("2", Ini(strCfg, "SET_BRACE", "ARRANGE_BRACE_INDEX"));
            Assert.Equal("1", Ini(strCfg, "SET_BRACE", "DRAW_TYPE"));
            Assert.Equal(1.5, Global.dBraceScaleRate);
        }

        [Fact] // the palette follows the saved arrangement once the form closes
        public void ClosingFormShowsTheSavedArrangementOnThePalette()
        {
            UserControl1 palette = Open("sf_arrange", "배치 현장");
            Setting(palette, f => { Harness.Get<RadioButton>(f, "rdo_arrangeBrace3").Checked = true; Click(f, "btn_saveBrace"); });
            Assert.False(Harness.Get<GroupBox>(palette, "gb_draw1").Visible);
            Assert.False(Harness.Get<Button>(palette, "btn_modifySetBrace").Enabled);
        }

        [Fact]
        public void SaveGeneralSettingsWritesAreaConfig()
        {
            UserControl1 palette = Open("sf_general", "일반 현장");
            Setting(palette, f =>
            {
                Set(f, "txt_horMaxLength", "10000", "txt_jointDist", "10");
                Harness.Get<CheckBox>(f, "chk_createDim").Checked = false;
                Click(f, "btn_saveGeneral");
            });
            string strCfg = Cfg("sf_general", "일반 현장");
            Assert.Equal("10000", Ini(strCfg, "SET_GENERAL", "HOR_MAX_LENGTH"));
            Assert.Equal("10", Ini(strCfg, "SET_GENERAL", "EARTHQUAKE_JOINT_DIST"));
            Assert.Equal("False", Ini(strCfg, "SET_GENERAL", "DIM_CREATE"));
            Assert.Equal(0.1, Global.dJointDist);
        }

        [Fact]
        public void GeneralDistanceOverLimitIsRefused()
        {
            UserControl1 palette = Open("sf_limit", "한도 현장");
            Setting(palette, f => { Set(f, "txt_horMaxLength", "13000"); Click(f, "btn_saveGeneral"); });
            Assert.Contains(Harness.Messages, m => m.Contains("횡방향 영향구역의 기준 거리는 12000 이하여야 합니다!"));
            Assert.False(File.Exists(Cfg("sf_limit", "한도 현장")));
        }

        [Fact]
        public void SearchProjectFillsFormAndSaveAdoptsServerProject()
        {
            UserControl1 palette = Open("sf_search");
            string strId = (string)JObject.Parse(Global.WebAccessPostData(Constants.strURLErpProjectProcess,
                "project_name=검색 현장&address=부산시&floor_area=500&usage=공장&scale=지상1층&design_step=2&design_company=검색설계&mode=create_project"))["data"];
            Setting(palette, f =>
            {
                Set(f, "txt_projectName", "검색 현장");
                Click(f, "btn_searchProject");
                Assert.Equal("부산시", Harness.Get<TextBox>(f, "txt_address").Text);
                Assert.Equal(2, Harness.Get<ComboBox>(f, "cmb_designStep").SelectedIndex);
                Click(f, "btn_saveProject");
            });
            Assert.Equal(strId, Global.strProjectId);
            Assert.Single(Projects("검색 현장"));
            Assert.Equal("부산시", Ini(Constants.strProjectInfoFolderPath + "검색현장.ini", "SET_PROJECT", "ADDRESS"));
        }

        [Fact]
        public void SearchOfUnknownProjectSaysNoneFound()
        {
            UserControl1 palette = Open("sf_nosearch");
            Setting(palette, f => { Set(f, "txt_projectName", "없는 현장"); Click(f, "btn_searchProject"); });
            Assert.Contains(Harness.Messages, m => m.Contains("검색된 프로젝트가 없습니다."));
        }
    }
}
