using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elletro;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;

namespace Elletro.Tests
{
    // Pump stoppers (stopper workbook, pump data, pump areas, stoppers, legend, PDF) and the detail view.
    public class StopperTests
    {
        const string strProject = "시험현장";

        public StopperTests()
        {
            Global.bDrawLine = Global.bDrawPump = Global.bRLine = Global.bInputKey = Global.bLockDocOpenDoc = Global.bCmdStart = false;
            Global.strProjectId = "";
        }

        static string Home => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Elletro");

        /// <summary>A drawing with one area B1 (0,0)-(40000,40000) whose drawing ini names the project.</summary>
        static UserControl1 Open(string strName, string strDrawing = null)
        {
            Directory.CreateDirectory(Home);
            File.WriteAllText(Path.Combine(Home, strName + ".ini"), "[SET_PROJECT]\r\nNAME=" + strProject + "\r\n");
            UserControl1 palette = Harness.OpenPalette(strName, strDrawing ??
                "{\"entities\":[{\"type\":\"polyline\",\"layer\":\"구역_B1\",\"points\":[[0,0],[40000,0],[40000,40000],[0,40000]],\"closed\":true}]}");
            Assert.Equal("B1", Global.strLocation);
            TabControl tab = Harness.Get<TabControl>(palette, "tabControl1");
            tab.SelectedTab = Harness.Get<TabPage>(palette, "tabPage2");
            return palette;
        }

        static string Bill(string strName, string strExt = ".xlsx") =>
            Path.Combine(Home, strName + ".dwg", "Excel", strProject, "StopperBill", "스토퍼계산서_" + strProject + "(B1)" + strExt);

        static void Click(UserControl1 palette, string strButton, params string[] strArrInput)
        {
            CadHost.Input(strArrInput);
            Harness.Get<Button>(palette, strButton).PerformClick();
            CadHost.Execute();
            Harness.NoHostError();
        }

        /// <summary>The stopper calculation with the pump count, then the user's part: each pump sheet filled and saved as Excel would.</summary>
        static void WriteBill(UserControl1 palette, string strName, int nPumps, double dWall = 150)
        {
            Harness.Get<TextBox>(palette, "txt_pumpCnt").Text = nPumps.ToString();
            Click(palette, "btn_calculStopper");
            using (var p = new ExcelPackage(new FileInfo(Bill(strName))))
            {
                for (int i = 2; i <= p.Workbook.Worksheets.Count; i++)
                {
                    var ws = p.Workbook.Worksheets[i];
                    ws.Cells["H6"].Value = "입형";
                    ws.Cells["H8"].Value = "소화(P-" + (i - 1) + ")";
                    ws.Cells["H10"].Value = 55.0;
                    ws.Cells["J10"].Value = 3000.0;
                    ws.Cells["H13"].Value = "KDS 41 17 00";
                    ws.Cells["H14"].Value = "ST-" + (i - 1);
                    ws.Cells["O11"].Value = 2;
                    ws.Cells["O12"].Value = 1;
                    ws.Cells["O13"].Value = 4;
                    ws.Cells["O14"].Value = 2;
                    for (int r = 40; r <= 45; r++) { ws.Cells["D" + r].Value = 80; ws.Cells["K" + r].Value = dWall; }
                }
                p.Workbook.Calculate();
                p.Save();
            }
        }

        /// <summary>Stopper calculation and loading: two pumps read back into the pump list.</summary>
        static UserControl1 LoadPumps(string strName)
        {
            UserControl1 palette = Open(strName);
            WriteBill(palette, strName, 2);
            Click(palette, "btn_loadStopperInfo");
            return palette;
        }

        static JObject Saved(string strName)
        {
            CadHost.Execute("QSAVE");
            Harness.NoHostError();
            return JObject.Parse(File.ReadAllText(Path.Combine(Harness.Work, strName + ".dwg")));
        }

        static JObject[] Ents(JObject jo, string strLayer, string strType) =>
            jo["entities"].OfType<JObject>().Where(e => (string)e["layer"] == strLayer && (string)e["type"] == strType).ToArray();

        static string Pt(JToken e) => Math.Round((double)e["position"][0]) + "," + Math.Round((double)e["position"][1]);

        /// <summary>Stopper calculation, loading and the pump area: the outline of pump P-1 drawn as a rectangle (1000,1000)-(4000,2200).</summary>
        static UserControl1 DrawPumpArea(string strName)
        {
            UserControl1 palette = LoadPumps(strName);
            Click(palette, "btn_drawPumpRectangle", "1000,1000", "4000,2200");
            return palette;
        }

        [Fact]
        public void StopperCalculationWritesWorkbookFromTemplate()
        {
            UserControl1 palette = Open("stopper17");
            Harness.Get<TextBox>(palette, "txt_pumpCnt").Text = "3";
            Click(palette, "btn_calculStopper");
            using (var p = new ExcelPackage(new FileInfo(Bill("stopper17"))))
            {
                Assert.Equal(4, p.Workbook.Worksheets.Count);
                Assert.Equal(strProject, p.Workbook.Worksheets[1].Cells["D17"].Text);
                for (int i = 2; i <= 4; i++)
                {
                    Assert.Equal(DateTime.Now.ToString("yyyy년 MM월 dd일"), p.Workbook.Worksheets[i].Cells["H5"].Text);
                    Assert.Equal("B1", p.Workbook.Worksheets[i].Cells["H7"].Text);
                }
            }
            Assert.True(Harness.Get<Button>(palette, "btn_loadStopperInfo").Enabled);
        }
    
        [Fact]
        public void LoadStopperInfoReadsFilledWorkbook()
        {
            UserControl1 palette = LoadPumps("stopper18");
            Assert.Equal(new[] { "P-1", "P-2" }, Harness.Get<ComboBox>(palette, "cmb_pumpList").Items.Cast<string>());
            Assert.Equal("2", Harness.Get<TextBox>(palette, "txt_pumpCnt").Text);
            Assert.False(Harness.Get<Button>(palette, "btn_loadStopperInfo").Enabled);
            Assert.Contains(Harness.Messages, m => m.Contains("스토퍼 계산 데이터 설정 완료!"));
            Assert.Contains("모델 ST-1", CadHost.Output.ToString());
        }

        [Fact]
        public void PumpRectangleIsDrawnAndLabelled()
        {
            DrawPumpArea("stopper19");
            JObject jo = Saved("stopper19");
            Assert.Single(Ents(jo, Constants.strLayerPump, "polyline"));
            JObject mt = Ents(jo, Constants.strLayerPump, "mtext").Single();
            Assert.Equal("P-1", (string)mt["text"]);
            Assert.Equal("2500,1600", Pt(mt));
        }

        [Fact]
        public void PumpLineIsDrawnAndLabelledAlongItsLongSide()
        {
            UserControl1 palette = LoadPumps("stopper19l");
            Harness.Get<ComboBox>(palette, "cmb_pumpList").SelectedIndex = 1;
            Click(palette, "btn_drawPumpLine", "6000,1000", "6000,4000", "7000,4000", "7000,1000", "6000,1000", "");
            JObject mt = Ents(Saved("stopper19l"), Constants.strLayerPump, "mtext").Single();
            Assert.Equal("P-2", (string)mt["text"]);
            Assert.Equal("6500,2500", Pt(mt));
            Assert.Equal(Math.PI / 2, (double)mt["rotation"], 6);
        }

        [Fact]
        public void CancelledPumpRectangleAddsNothing()
        {
            UserControl1 palette = DrawPumpArea("stopper19c");
            Harness.Get<ComboBox>(palette, "cmb_pumpList").SelectedIndex = 1;
            Click(palette, "btn_drawPumpRectangle", "*");
            Click(palette, "btn_setStopper");
            JObject jo = Saved("stopper19c");
            Assert.Equal(new[] { "P-1" }, Ents(jo, Constants.strLayerPump, "mtext").Select(e => (string)e["text"]));
            Assert.Equal(6, Ents(jo, Constants.strLayerStopper, "insert").Length);
        }

        [Fact]
        public void PumpsSavedWithTheDrawingAreThereAfterARestart()
        {
            DrawPumpArea("stopper19r");
            string strSaved = Saved("stopper19r").ToString();
            UserControl1 palette = Open("stopper19r", strSaved);
            Assert.Equal(new[] { "P-1", "P-2" }, Harness.Get<ComboBox>(palette, "cmb_pumpList").Items.Cast<string>());
            Click(palette, "btn_setStopper");
            Assert.Equal(6, Ents(Saved("stopper19r"), Constants.strLayerStopper, "insert").Length);
        }

        [Fact]
        public void StoppersArePlacedOnTheSidesOfThePumpArea()
        {
            UserControl1 palette = DrawPumpArea("stopper20");
            Click(palette, "btn_setStopper");
            var listPt = Ents(Saved("stopper20"), Constants.strLayerStopper, "insert").Select(Pt).OrderBy(s => s);
            Assert.Equal(new[] { "1000,1600", "2000,1000", "2000,2200", "3000,1000", "3000,2200", "4000,1600" }, listPt);
        }

        [Fact]
        public void LegendScheduleEstimateFileAndServerRecords()
        {
            string strName = "stopper21";
            string strDir = Path.Combine(Home, strName + ".dwg", "Data", strProject, "B1");
            Directory.CreateDirectory(strDir);
            File.WriteAllText(Path.Combine(strDir, "Config.ini"), "[SET_PROJECT]\r\nAREA_ID=999\r\n");
            UserControl1 palette = DrawPumpArea(strName);
            using (var wc = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 })
                Global.strProjectId = (string)JObject.Parse(wc.UploadString(Harness.Url + "erp/project", "project_name=" + strProject + "&design_step=0&access_mode=app&mode=create_project"))["data"];
            Click(palette, "btn_outputLegend", "20000,20000");

            JObject jo = Saved(strName);
            string[] strArrBlock = jo["entities"].Where(e => (string)e["type"] == "insert").Select(e => (string)e["block"]).ToArray();
            Assert.Equal(2, strArrBlock.Count(b => b == Constants.strLayerLegendStopperSchedule + "(바디)"));
            Assert.Contains(Constants.strLayerLegendStopperSchedule + "(헤드)", strArrBlock);
            Assert.Contains(Constants.strLayerLegendStopper, strArrBlock);
            string[] strArrText = Ents(jo, Constants.strLayerLegendStopperSchedule, "mtext").Select(e => (string)e["text"]).ToArray();
            Assert.Equal(new[] { "P-1", "1", "소화", "-", "B1", "55.00", "3000.00", "6", "6", "ST-1" }, strArrText);

            string strDat = Path.Combine(Harness.Bin, "Estimate", strProject, "B1_스토퍼견적.dat");
            for (int i = 0; i < 100 && (!File.Exists(strDat) || File.ReadAllLines(strDat).Length < 6); i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            Assert.Equal(new[] { "B1", "1", Constants.strLayerLegendStopper, "ST-1", "6", "12" }, File.ReadAllLines(strDat));

            JObject joRec = Harness.Records();
            JToken area = joRec["areas"].Last;
            Assert.Equal("B1", (string)area["area_name"]);
            JToken stopper = joRec["stoppers"].Single(s => (string)s["project_id"] == Global.strProjectId);
            Assert.Equal((string)area["area_id"], (string)stopper["area_id"]);
            Assert.Equal("P-1", (string)stopper["device_number_app"]);
            Assert.Equal("6", (string)stopper["stopper_qty_app"]);
            Assert.Contains("AREA_ID=" + (string)area["area_id"], File.ReadAllText(Path.Combine(strDir, "Config.ini")));
        }

        [Fact]
        public void SecondLegendRunKeepsTheTableInPlaceAndUpdatesTheSchedule()
        {
            UserControl1 palette = DrawPumpArea("stopper21b");
            Click(palette, "btn_outputLegend", "20000,20000");
            Harness.Get<ComboBox>(palette, "cmb_pumpList").SelectedIndex = 1;
            Click(palette, "btn_drawPumpRectangle", "6000,1000", "9000,2200");
            Click(palette, "btn_outputLegend");
            JObject jo = Saved("stopper21b");
            // Both runs put the legend blocks above the table's head (20000,21425), not at the origin, each block once.
            Assert.Equal(new[] { "20000,24562", "26836,24562" }, jo["entities"].Where(e => (string)e["block"] == Constants.strLayerLegendStopper).Select(Pt).OrderBy(s => s));
            Assert.Contains("P-2", Ents(jo, Constants.strLayerLegendStopperSchedule, "mtext").Select(e => (string)e["text"]));
        }

        [Fact]
        public void StopperBillToPdf()
        {
            UserControl1 palette = Open("stopper22");
            Harness.Get<TextBox>(palette, "txt_pumpCnt").Text = "1";
            Click(palette, "btn_calculStopper");
            Click(palette, "btn_outputPDF");
            Assert.True(new FileInfo(Bill("stopper22", ".pdf")).Length > 0);
        }

        [Fact]
        public void ClearStoppersRemovesThemFromTheArea()
        {
            UserControl1 palette = DrawPumpArea("stopper23");
            Click(palette, "btn_setStopper");
            Click(palette, "btn_initStopper");
            JObject jo = Saved("stopper23");
            Assert.Empty(Ents(jo, Constants.strLayerStopper, "insert"));
            Assert.Single(Ents(jo, Constants.strLayerPump, "polyline"));
        }

        [Fact]
        public void OpenFolderCreatesStopperBillFolder()
        {
            UserControl1 palette = Open("stopper24");
            Click(palette, "btn_openFolder");
            Assert.True(Directory.Exists(Path.GetDirectoryName(Bill("stopper24"))));
            Assert.Empty(Harness.Messages);
        }

        [Fact]
        public void DetailViewWindowInsertsChosenDetailView()
        {
            // The detail-view button shows in the drawing group of areas arranged as a riser diagram (index 3).
            string strDir = Path.Combine(Home, "detailview.dwg", "Data", strProject, "B1");
            Directory.CreateDirectory(strDir);
            File.WriteAllText(Path.Combine(strDir, "Config.ini"), "[SET_BRACE]\r\nARRANGE_BRACE_INDEX=3\r\n");
            UserControl1 palette = Open("detailview");
            Click(palette, "btn_detailView2");
            DetailViewForm form = System.Windows.Forms.Application.OpenForms.OfType<DetailViewForm>().Single();
            try
            {
                Assert.Equal(palette.Height + 20, form.Height);
                ListBox lb = Harness.Get<ListBox>(form, "listBox_detailView");
                Assert.Contains("MS-ZoneVer-L4타입-기본 상세도", lb.Items.Cast<string>());
                lb.SelectedItem = "MS-노트-기본-공통 사항";
                CadHost.Input("500,600");
                Harness.Get<Button>(form, "btn_insert").PerformClick();
                Harness.NoHostError();
            }
            finally { form.Close(); }
            JObject ins = Ents(Saved("detailview"), Constants.strLayerDetailViewAndNote, "insert").Single();
            Assert.Equal("MS-노트-기본-공통 사항", (string)ins["block"]);
            Assert.Equal("500,600", Pt(ins));
        }

        [Fact]
        public void StopperCalculationRefusedWithoutPumpCount()
        {
            UserControl1 palette = Open("stopper17x");
            Click(palette, "btn_calculStopper");
            Assert.Contains(Harness.Messages, m => m.Contains("펌프 수를 입력하세요!"));
            Assert.False(File.Exists(Bill("stopper17x")));
        }

        [Fact]
        public void LoadRefusedWhenPlacementReviewIsNotAllUsable()
        {
            UserControl1 palette = Open("stopper18x");
            WriteBill(palette, "stopper18x", 2, 60);
            Click(palette, "btn_loadStopperInfo");
            Assert.Contains(Harness.Messages, m => m.Contains("사용불가 항목이 있습니다."));
            Assert.Empty(Harness.Get<ComboBox>(palette, "cmb_pumpList").Items);
            Assert.True(Harness.Get<Button>(palette, "btn_loadStopperInfo").Enabled);
        }

        [Fact]
        public void PumpAreaRefusedWithoutPumpData()
        {
            UserControl1 palette = Open("stopper19x");
            Click(palette, "btn_drawPumpRectangle");
            Assert.Contains(Harness.Messages, m => m.Contains("[스토퍼 계산] 버튼을 눌러 펌프 정보를 입력하세요!"));
            Assert.Empty(Ents(Saved("stopper19x"), Constants.strLayerPump, "polyline"));
        }

        [Fact]
        public void StoppersRefusedWithoutPumpArea()
        {
            UserControl1 palette = LoadPumps("stopper20x");
            Click(palette, "btn_setStopper");
            Assert.Contains(Harness.Messages, m => m.Contains("펌프 영역 정보가 없거나 맞지 않습니다!"));
        }

        [Fact]
        public void NewCalculationClearsPumpAreasOnlyAfterYes()
        {
            UserControl1 palette = DrawPumpArea("stopper17y");
            Click(palette, "btn_setStopper");
            Harness.NextAnswers.Enqueue(DialogResult.No);
            Click(palette, "btn_calculStopper");
            Assert.Single(Ents(Saved("stopper17y"), Constants.strLayerPump, "polyline"));
            Harness.NextAnswers.Enqueue(DialogResult.Yes);
            Click(palette, "btn_calculStopper");
            JObject jo = Saved("stopper17y");
            Assert.Empty(Ents(jo, Constants.strLayerPump, "polyline"));
            Assert.Empty(Ents(jo, Constants.strLayerStopper, "insert"));
        }
    }
}
