using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elletro;
using Newtonsoft.Json.Linq;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;
using Application = System.Windows.Forms.Application;

namespace Elletro.Tests
{
    // The brace info form after placement, the total list, and the load rules.
    public class BraceInfoTests
    {
        // Area A: a 50A pipe 12000 long from the valve east, turning north into a 32A pipe 6000 long.
        const string Drawing = "{\"entities\":[" +
            "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
            "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[2000,5000],[14000,5000]]}," +
            "{\"type\":\"polyline\",\"layer\":\"PP_32A\",\"points\":[[14000,5000],[14000,11000]]}," +
            "{\"type\":\"insert\",\"layer\":\"BR_Head\",\"block\":\"BR_Head\",\"position\":[2000,5000]}";

        public BraceInfoTests()
        {
            Global.nArrangeBraceIdx = 0;
            Global.bPrimarySide = false;
            Global.bCheckBounding = true;
            Global.bAutoResetBrace = false;
            Global.strBraceType = "ZoneVer_L";
            Global.strBraceType2 = "ZoneVer_L4";
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f is BraceInfoForm || f is TotalListForm).ToList()) f.Dispose();
        }

        /// <summary>Places the braces of area A from the palette, then opens the brace info form with the palette's button.</summary>
        static BraceInfoForm Open(string strName, string strExtra = "")
        {
            UserControl1 palette = Harness.OpenPalette(strName, Drawing + strExtra + "]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Harness.WithDialog<ReverseSetOpt>(() => Harness.Get<Button>(palette, "btn_setBrace").PerformClick(),
                f => Harness.Get<Button>(f, "btn_yes").PerformClick());
            CadHost.Execute();
            Harness.NoHostError();
            Harness.Get<Button>(palette, "btn_modifySetBrace").PerformClick();
            Harness.NoHostError();
            return Application.OpenForms.OfType<BraceInfoForm>().Single();
        }

        /// <summary>Area A (40000 x 20000) with the given pipes and Cp 0.95: braces placed from the palette, the brace info form opened.</summary>
        static BraceInfoForm OpenHighCp(string strName, string strPipes)
        {
            UserControl1 palette = Harness.OpenPalette(strName, "{\"entities\":[{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}" + strPipes + "]}");
            SetCpTop(0.95);
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Harness.WithDialog<ReverseSetOpt>(() => Harness.Get<Button>(palette, "btn_setBrace").PerformClick(), x => Harness.Get<Button>(x, "btn_yes").PerformClick());
            CadHost.Execute();
            Harness.Get<Button>(palette, "btn_modifySetBrace").PerformClick();
            return Application.OpenForms.OfType<BraceInfoForm>().Single();
        }

        /// <summary>Writes [SET_PROJECT] CP_TOP of area A's settings, as the setting form's Cp table does.</summary>
        static void SetCpTop(double dCp)
        {
            string strPath = AreaFolder() + Constants.strConfigIniFileName;
            Directory.CreateDirectory(AreaFolder());
            string strText = File.Exists(strPath) ? File.ReadAllText(strPath) : "";
            File.WriteAllText(strPath, "[SET_PROJECT]\r\nCP_TOP=" + dCp + "\r\n" + strText.Replace("[SET_PROJECT]", ""));
        }

        /// <summary>Area A's data folder of the open drawing, spelt as the program spells it.</summary>
        static string AreaFolder() => Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + Global.strProjectName + "\\A\\";

        static JObject Save()
        {
            string strPath = Path.Combine(Harness.Work, "saved.dwg");
            CadHost.Save(strPath);
            return JObject.Parse(File.ReadAllText(strPath));
        }

        static void Click(Form f, string strButton)
        {
            Harness.Get<Button>(f, strButton).PerformClick();
            CadHost.Execute();
            Harness.NoHostError();
        }

        static void Select(ListView lv, int nRow)
        {
            lv.SelectedItems.Clear();
            lv.Items[nRow].Selected = true;
        }

        static string Text(Form f, string strName) => Harness.Get<Control>(f, strName).Text;
        static void Choose(Form f, string strCombo, string strItem) => Harness.Get<ComboBox>(f, strCombo).SelectedItem = strItem;
        static Dictionary<string, st_BRACE_QUAKE_CAL_INFO> Cal(BraceInfoForm f, bool bHor) => Harness.Get<Dictionary<string, st_BRACE_QUAKE_CAL_INFO>>(f, bHor ? "_dicHorBraceQuakeCal" : "_dicVerBraceQuakeCal");


        static ListView Hor(BraceInfoForm f) => Harness.Get<ListView>(f, "listView_horBrace");
        static ListView Ver(BraceInfoForm f) => Harness.Get<ListView>(f, "listView_verBrace");
        static IEnumerable<string> Rows(ListView lv) => lv.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(s => s.Text)));

        [Fact]
        public void FormListsThePlacedBracesWithTheirLoads()
        {
            BraceInfoForm f = Open("bi1");
            // The valve brace's zone carries the riser; the bend brace's next zones run on along the 32A pipe.
            Assert.Equal(new[] { "횡-ZONE-001|50A|4방향|O|0|322.03|MS-4방향버팀대_50A", "횡-ZONE-002|50A|4방향|O|1|193.22|MS-4방향버팀대_50A",
                                 "횡-ZONE-003|50A|4방향|O|1|58.79|MS-4방향버팀대_50A", "횡-ZONE-004|32A|횡방향|O|2|73.30|MS-횡방향버팀대_32A" }, Rows(Hor(f)));
            Assert.Equal(new[] { "종-ZONE-001|50A|4방향|O|0|322.03|MS-4방향버팀대_50A", "종-ZONE-002|50A|4방향|O|1|193.22|MS-4방향버팀대_50A",
                                 "종-ZONE-003|50A|4방향|O|1|132.09|MS-4방향버팀대_50A" }, Rows(Ver(f)));
            Assert.Equal("사용 불가: 0", Text(f, "lbl_horCantUseCnt"));
            Assert.Equal("A", Text(f, "txt_location"));
        }

        [Fact]
        public void PickingALocationMakesItTheCurrentArea()
        {
            BraceInfoForm f = Open("bi2", ",{\"type\":\"polyline\",\"layer\":\"구역_B\",\"points\":[[0,30000],[10000,30000],[10000,40000],[0,40000]],\"closed\":true}");
            ListView lvLoc = Harness.Get<ListView>(f, "listView_location");
            Hor(f).Items[2].Checked = true;
            Select(lvLoc, lvLoc.Items.Cast<ListViewItem>().First(i => i.Text == "B").Index);
            Harness.NoHostError();
            Assert.Equal("B", Harness.Get<ComboBox>(MyCommands._myPalette, "cmb_area").Text);
            Assert.Equal("B", Text(f, "txt_location"));
            Assert.Empty(Hor(f).Items);
            // The checks of the location left are kept and come back with it.
            Select(lvLoc, lvLoc.Items.Cast<ListViewItem>().First(i => i.Text == "A").Index);
            Assert.Equal(new[] { "횡-ZONE-003" }, Hor(f).CheckedItems.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
        }

        [Fact]
        public void SelectingABraceMarksItAndShowsItsData()
        {
            BraceInfoForm f = Open("bi3");
            Select(Hor(f), 3);
            CadHost.Execute();
            Harness.NoHostError();
            var marks = Save()["entities"].Where(e => (string)e["layer"] == Constants.strLayerAttention).ToList();
            Assert.Equal("circle", (string)Assert.Single(marks)["type"]);
            Assert.Equal(new[] { 14000.0, 9200.0 }, marks[0]["center"].Take(2).Select(v => (double)v));
            Assert.Equal("횡-ZONE-004", Text(f, "txt_influZoneNo"));
            Assert.Equal("ZoneVer_L", Text(f, "cmb_braceType"));
            Assert.Equal("73.30", Text(f, "txt_horQuakeLoad"));
        }

        [Fact]
        public void EditingTheAnchorRefreshesTheAllowedLoads()
        {
            BraceInfoForm f = Open("bi4");
            Select(Hor(f), 2);
            string strBefore = Text(f, "txt_combinLoad");
            Choose(f, "cmb_anchorStandard", "M10(40mm)");
            Assert.Equal("3599", strBefore);
            Assert.Equal("1855", Text(f, "txt_combinLoad"));
        }

        [Fact]
        public void ApplyingGivesTheCheckedBracesTheShownParameters()
        {
            BraceInfoForm f = Open("bi5");
            Select(Hor(f), 2);
            Choose(f, "cmb_anchorStandard", "M10(40mm)");
            Hor(f).Items[1].Checked = true;
            Hor(f).Items[2].Checked = true;
            Click(f, "btn_apply");
            Assert.Equal(new[] { "M12(70mm)", "M10(40mm)", "M10(40mm)" }, new[] { 1, 2, 3 }.Select(n => Cal(f, true)["A_횡-ZONE-00" + n].strAnchorStandard));
            Assert.Equal("사용 불가: 0", Text(f, "lbl_horCantUseCnt"));
        }

        [Fact]
        public void RecalculatingTheSelectedBraceStoresItsNewParameters()
        {
            BraceInfoForm f = Open("bi6");
            Select(Hor(f), 2);
            Choose(f, "cmb_instAngle", Global.strArrInstAngle[2]);
            Click(f, "btn_reCalculate");
            Assert.Equal(2, Cal(f, true)["A_횡-ZONE-003"].nInstAngleIdx);
            Assert.Equal(Text(f, "txt_ratedLoad"), Cal(f, true)["A_횡-ZONE-003"].strRatedLoad);
        }

        [Fact]
        public void AutoRearrangementTurnsABraceBesideAnOverloadedZoneIntoFourWay()
        {
            // A straight 100A run; a high Cp overloads the first longitudinal zone only.
            BraceInfoForm f = OpenHighCp("bi7", ",{\"type\":\"polyline\",\"layer\":\"PP_100A\",\"points\":[[2000,5000],[38000,5000]]}");
            Assert.Equal("X", Ver(f).Items[0].SubItems[4].Text);
            Assert.Equal("사용 불가: 1", Text(f, "lbl_verCantUseCnt"));
            Assert.Equal(2, Save()["entities"].Count(e => ((string)e["block"] ?? "").StartsWith("MS-4방향")));
            Click(f, "btn_resetBracePosition");
            Assert.All(Ver(f).Items.Cast<ListViewItem>().Concat(Hor(f).Items.Cast<ListViewItem>()), i => Assert.Equal("O", i.SubItems[4].Text));
            // The lateral braces beside the long zones became four-way braces where they stood.
            var braces = Save()["entities"].Where(e => (string)e["type"] == "insert" && ((string)e["block"]).Contains("버팀대")).Select(e => e["block"] + "@" + e["position"][0]);
            Assert.Equal(new[] { "MS-4방향버팀대_100A@3800", "MS-4방향버팀대_100A@14000", "MS-4방향버팀대_100A@26000", "MS-4방향버팀대_100A@36200" }, braces.OrderBy(b => double.Parse(b.Split('@')[1])));
        }

        [Fact]
        public void AutoRearrangementKeepsEachZoneEntryWithItsOwnBrace()
        {
            // 150A then 80A: the added braces renumber the zones, and a lateral 80A brace takes a
            // number that a four-way brace had.
            BraceInfoForm f = OpenHighCp("bi16", ",{\"type\":\"polyline\",\"layer\":\"PP_150A\",\"points\":[[2000,5000],[38000,5000]]}" +
                ",{\"type\":\"polyline\",\"layer\":\"PP_80A\",\"points\":[[38000,5000],[38000,19000]]}");
            Click(f, "btn_resetBracePosition");
            Assert.DoesNotContain(Harness.Messages, m => m.Contains("버팀대 종류가 맞지 않습니다"));
            Assert.All(Ver(f).Items.Cast<ListViewItem>().Concat(Hor(f).Items.Cast<ListViewItem>()), i => Assert.Equal("O", i.SubItems[4].Text));
        }

        [Fact]
        public void CalculationFileIsSavedReadBackAndDeleted()
        {
            BraceInfoForm f = Open("bi8");
            Select(Hor(f), 2);
            Choose(f, "cmb_instAngle", Global.strArrInstAngle[2]);
            Click(f, "btn_reCalculate");
            Click(f, "btn_save");
            Assert.True(File.Exists(AreaFolder() + Constants.strCalculateDataFileName));
            f.Close();
            Harness.Get<Button>(MyCommands._myPalette, "btn_modifySetBrace").PerformClick();
            f = Application.OpenForms.OfType<BraceInfoForm>().Single(x => x.Visible);
            Assert.Equal(2, Cal(f, true)["A_횡-ZONE-003"].nInstAngleIdx);
            Harness.NextAnswers.Enqueue(DialogResult.Yes);
            Click(f, "btn_delData");
            Assert.False(File.Exists(AreaFolder() + Constants.strCalculateDataFileName));
            Assert.False(f.Visible);
        }

        [Fact]
        public void HeaderClicksCheckAndSortAndClosingKeepsTheChecks()
        {
            BraceInfoForm f = Open("bi9");
            Harness.Call(f, "listView_horBrace_ColumnClick", Hor(f), new ColumnClickEventArgs(0));
            Assert.Equal(4, Hor(f).CheckedItems.Count);
            // The check click sorted ascending; the load column flips it to descending.
            Harness.Call(f, "listView_horBrace_ColumnClick", Hor(f), new ColumnClickEventArgs(6));
            Assert.Equal("횡-ZONE-004", Hor(f).Items[2].SubItems[1].Text);
            Select(Hor(f), 0);
            Directory.CreateDirectory(AreaFolder());
            Click(f, "btn_close");
            Assert.DoesNotContain(Save()["entities"], e => (string)e["layer"] == Constants.strLayerAttention);
            string strCfg = File.ReadAllText(AreaFolder() + Constants.strConfigIniFileName);
            Assert.Contains("HOR_LISTVIEW=0,1,3,2", strCfg);
        }

        [Fact]
        public void LegendButtonWritesTheEstimateOfTheArea()
        {
            // The legend table is already on the drawing in the area (no point to pick).
            string strTable = Constants.strLayerLegendLL4;
            BraceInfoForm f = Open("bi10", $",{{\"type\":\"insert\",\"layer\":\"{strTable}\",\"block\":\"{strTable}\",\"position\":[30000,15000]}}");
            Click(f, "btn_outputLegend");
            string strDat = Path.Combine(Harness.Bin, Constants.strEstimateFolderName, Global.strProjectName ?? "", "A_qty(1)_견적new.dat");
            Assert.True(File.Exists(strDat));
            UserControl1 palette = MyCommands._myPalette;
            palette.ClearLegendData();
            palette.LoadEstQuantity("A", 1, strDat);
            var legends = palette.DicBraceLegend["A"];
            Assert.Equal(2, legends[strTable].nArrFourBraceCnt[3]);
            Assert.Equal(1, legends.Values.Sum(l => l.nArrHorBraceCnt[1]));
        }

        [Fact]
        public void TotalListShowsTheCheckedLocationAndWritesTheBills()
        {
            BraceInfoForm f = Open("bi11");
            Harness.Get<ListView>(f, "listView_location").Items[0].Checked = true;
            Click(f, "btn_totList");
            TotalListForm t = Application.OpenForms.OfType<TotalListForm>().Single();
            // Each brace, and first the highest load of each calibre ("-").
            Assert.Equal(new[] { "-", "-", "1", "2", "3", "4" }, Harness.Get<ListView>(t, "listView_horBrace").Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal(new[] { "-", "1", "2", "3" }, Harness.Get<ListView>(t, "listView_verBrace").Items.Cast<ListViewItem>().Select(i => i.Text));
            Global.strAddress = "서울"; Global.strFloorArea = "100"; Global.strScale = "1/100"; Global.strUsage = "업무시설";
            Harness.Get<CheckBox>(t, "chk_printGapji").Checked = true;
            Click(t, "btn_excelPrint");
            string strBill = Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strExcelFolderName;
            var files = Directory.GetFiles(strBill, "*", SearchOption.AllDirectories).Select(Path.GetFileName).ToList();
            Assert.Contains(files, n => n.EndsWith(".xlsx"));
            Assert.Contains(files, n => n.EndsWith(".pdf"));
            Assert.Equal("서울", (string)Harness.Records()["project_info"].Last["address"]);
            Click(t, "btn_openFolder");
            Assert.DoesNotContain(Harness.Messages, m => m.Contains("실패"));
        }

        [Fact]
        public void TotalListOfCheckedZonesRenumbersThem()
        {
            BraceInfoForm f = Open("bi15");
            Hor(f).Items[2].Checked = true;
            Harness.NextAnswers.Enqueue(DialogResult.Yes);   // only the checked zones
            Harness.NextAnswers.Enqueue(DialogResult.Yes);   // draw the zones again
            Click(f, "btn_totList");
            TotalListForm t = Application.OpenForms.OfType<TotalListForm>().Single();
            Assert.Equal(new[] { "-|횡-ZONE-001", "1|횡-ZONE-001" }, Harness.Get<ListView>(t, "listView_horBrace").Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[2].Text));
            Assert.Empty(Harness.Get<ListView>(t, "listView_verBrace").Items);
            // The drawing shows only the checked zone's number.
            Assert.Equal(new[] { "횡-ZONE-003" }, Save()["entities"].Where(e => (string)e["type"] == "mtext" && ((string)e["text"]).Contains("ZONE")).Select(e => (string)e["text"]));
        }

        [Fact]
        public void TotalListOfACheckedLongitudinalZoneDimensionsIt()
        {
            BraceInfoForm f = Open("bi16");
            Ver(f).Items[1].Checked = true;
            Harness.NextAnswers.Enqueue(DialogResult.Yes);   // only the checked zones
            Harness.NextAnswers.Enqueue(DialogResult.Yes);   // draw the zones again
            Click(f, "btn_totList");
            var dims = Save()["entities"].Where(e => (string)e["type"] == "aligneddimension").Select(e => string.Join(",", e["xline1"].Take(2)) + ">" + string.Join(",", e["xline2"].Take(2)));
            Assert.Contains("8000,5000>14000,5000", dims);
        }

        [Fact]
        public void TotalListRefusesWhenNoLocationIsChecked()
        {
            BraceInfoForm f = Open("bi12");
            Click(f, "btn_totList");
            Assert.Contains(Harness.Messages, m => m.Contains("설치 위치 목록을 선택하세요!"));
            Assert.Empty(Application.OpenForms.OfType<TotalListForm>());
        }

        [Fact]
        public void LoadBelowEveryAllowanceIsUsableAndAboveTheRatedLoadIsNot()
        {
            BraceInfoForm f = Open("bi13");
            Select(Hor(f), 0);
            Assert.Equal("3428 > 322.03", Text(f, "txt_ratedLoadJudg"));
            Assert.Equal("사용 가능", Cal(f, true)["A_횡-ZONE-001"].strUseRatedLoadJudg);
            // The longitudinal zone has no maximum allowed load of a pipe span.
            Assert.Equal("해당 없음", Cal(f, false)["A_종-ZONE-001"].strUseMaxAllowLoadJudg);
            f.Close();
            SetCpTop(8);
            Harness.Get<Button>(MyCommands._myPalette, "btn_modifySetBrace").PerformClick();
            f = Application.OpenForms.OfType<BraceInfoForm>().Single(x => x.Visible);
            st_BRACE_QUAKE_CAL_INFO info = Cal(f, true)["A_횡-ZONE-001"];
            Assert.Equal("사용 불가", info.strUseRatedLoadJudg);
            Assert.StartsWith("3428 < ", info.strRatedLoadJudg);
            Assert.Equal("X", Hor(f).Items[0].SubItems[4].Text);
            Assert.Equal("사용 불가: " + Hor(f).Items.Cast<ListViewItem>().Count(i => i.SubItems[4].Text == "X"), Text(f, "lbl_horCantUseCnt"));
        }

        [Fact]
        public void RatedLoadFailureStaysWhenTheAllowedLoadDoesNotApply()
        {
            BraceInfoForm f = Open("bi17");
            f.Close();
            SetCpTop(5);
            Harness.Get<Button>(MyCommands._myPalette, "btn_modifySetBrace").PerformClick();
            f = Application.OpenForms.OfType<BraceInfoForm>().Single(x => x.Visible);
            Select(Ver(f), 0);
            Choose(f, "cmb_anchorStandard", "M16(85mm)");
            Choose(f, "cmb_supportFixtureType", "KS D 3562 #40 20A");
            Choose(f, "cmb_supportFixtureLength", "양방향");
            Ver(f).Items[0].Checked = true;
            Click(f, "btn_apply");
            st_BRACE_QUAKE_CAL_INFO info = Cal(f, false)["A_종-ZONE-001"];
            Assert.Equal("해당 없음 사용 가능 사용 불가", info.strUseAllowLoadJudg + " " + info.strUseCombinLoadJudg + " " + info.strUseRatedLoadJudg);
            Assert.Equal("X", Ver(f).Items[0].SubItems[4].Text);
        }

        [Fact]
        public void AnchorWithoutLoadDataMakesTheBraceUnusable()
        {
            BraceInfoForm f = Open("bi14");
            Select(Hor(f), 2);
            // 메이크순 anchors have no side mount, so there is no anchor load.
            Choose(f, "cmb_anchorType", "메이크순");
            Choose(f, "cmb_anchorInstType", "측면형");
            Hor(f).Items[2].Checked = true;
            Click(f, "btn_apply");
            Assert.Equal("X", Hor(f).Items[2].SubItems[4].Text);
            Assert.Equal("사용 불가", Cal(f, true)["A_횡-ZONE-003"].strUseCombinLoadJudg);
            Assert.Equal("사용 불가: 1", Text(f, "lbl_horCantUseCnt"));
        }
    }
}
