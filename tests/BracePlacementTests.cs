using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elletro;
using Newtonsoft.Json.Linq;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro.Tests
{
    // Brace placement and reverse calculation of an area, and the rules they rest on.
    public class BracePlacementTests
    {
        // Area A (0,0)-(40000,20000): a 50A pipe 12000 long from the valve at (2000,5000) east, turning
        // north into a 32A pipe 6000 long.
        const string Pipes =
            "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
            "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[2000,5000],[14000,5000]]}," +
            "{\"type\":\"polyline\",\"layer\":\"PP_32A\",\"points\":[[14000,5000],[14000,11000]]}," +
            "{\"type\":\"insert\",\"layer\":\"BR_Head\",\"block\":\"BR_Head\",\"position\":[2000,5000]}";

        public BracePlacementTests()
        {
            Global.nArrangeBraceIdx = 0;
            Global.bPrimarySide = false;
            Global.bCheckBounding = true;
            Global.strBraceType = "ZoneVer_L";
            Global.strBraceType2 = "ZoneVer_L4";
            foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f is ReverseSetResultForm || f is BraceInfoForm).ToList()) f.Dispose();
        }

        static UserControl1 Open(string strName, string strExtra = "")
        {
            UserControl1 palette = Harness.OpenPalette(strName, "{\"entities\":[" + Pipes + strExtra + "]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            return palette;
        }

        /// <summary>Clicks the palette button, confirming ReverseSetOpt with its Yes button, runs what it queued and saves.</summary>
        static JObject Click(UserControl1 palette, string strButton)
        {
            Harness.WithDialog<ReverseSetOpt>(() => Harness.Get<Button>(palette, strButton).PerformClick(),
                f => Harness.Get<Button>(f, "btn_yes").PerformClick());
            CadHost.Execute();
            Harness.NoHostError();
            string strPath = Path.Combine(Harness.Work, "saved.dwg");
            CadHost.Save(strPath);
            return JObject.Parse(File.ReadAllText(strPath));
        }

        static List<JToken> Ents(JObject jo, string strType, Func<string, bool> layer = null) =>
            jo["entities"].Where(e => (string)e["type"] == strType && (layer == null || layer((string)e["layer"]))).ToList();

        static double[] Pt(JToken t) => t.Select(v => (double)v).ToArray();

        static object BraceOf(UserControl1 palette) => Harness.Get<object>(palette, "_brace");
        static T Dic<T>(UserControl1 palette, string strProp) => (T)BraceOf(palette).GetType().GetProperty(strProp).GetValue(BraceOf(palette));
        static List<st_BRACE_SET_INFO> Braces(UserControl1 palette) => Dic<Dictionary<string, List<st_BRACE_SET_INFO>>>(palette, "DicTotBrace")["A"];
        static string Brace(string strBlock, double x, double y) =>
            $",{{\"type\":\"insert\",\"layer\":\"{strBlock}\",\"block\":\"{strBlock}\",\"position\":[{x},{y}]}}";

        [Fact]
        public void PlacementInsertsBracesZonesNumbersAndDimensions()
        {
            UserControl1 palette = Open("brace1");
            JObject jo = Click(palette, "btn_setBrace");
            // Four-way braces 600 from the valve and from the bend, a lateral 32A brace 1800 before the open end.
            var braces = Ents(jo, "insert", l => l.Contains("버팀대")).Select(b => $"{b["block"]} {Pt(b["position"])[0]},{Pt(b["position"])[1]}").ToList();
            Assert.Equal(new[] { "MS-4방향버팀대_50A 2600,5000", "MS-4방향버팀대_50A 13400,5000", "MS-횡방향버팀대_32A 14000,9200" }, braces);
            // The four-way brace at the bend also supports the 32A pipe: its next zones (종-003, 횡-003) run on over the bend.
            Assert.Equal(new[] { "횡-ZONE-001", "종-ZONE-001", "횡-ZONE-002", "종-ZONE-003", "종-ZONE-002", "횡-ZONE-003", "횡-ZONE-004" },
                Ents(jo, "mtext", l => l.EndsWith("ZONE_NO")).Select(t => (string)t["text"]));
            // Longitudinal zones as hidden-line boxes: halfway between the four-way braces, and from the bend brace through the bend to the 32A end.
            var zones = Ents(jo, "polyline", l => l == Constants.strLayerVerInfluZone).Select(z => string.Join(",", Pt(z["points"][0])) + ">" + string.Join(",", Pt(z["points"][2])));
            Assert.Equal(new[] { "2000,4700>8000,5300", "8000,4700>14000,5300", "13400,4700>14000,5300", "14300,5000>13700,11000" }, zones);
            // Spacing dimensions along the pipe, and the zones across the bend dimensioned in two parts.
            var dims = Ents(jo, "aligneddimension", l => l == Constants.strMSDimStyleName).Select(d => string.Join(",", Pt(d["xline1"])) + ">" + string.Join(",", Pt(d["xline2"]))).ToList();
            Assert.Contains("2000,5000>2600,5000", dims);
            Assert.Contains("2600,5000>13400,5000", dims);
            Assert.Contains("14000,9200>14000,11000", dims);
            Assert.Contains("13400,5000>14000,5000", dims);
            Assert.Contains("14000,5000>14000,11000", dims);
            Assert.Contains("14000,5000>14000,7100", dims);
            // Riser lengths: the valve brace has the default riser of its calibre.
            Assert.Equal(new[] { Global.dStandingPipeLength, 0, 0 }, Braces(palette).Select(b => b.dArrStandingPipeLength.Sum()));
        }

        [Fact]
        public void ArrangementTwoNumbersItsLongitudinalZones()
        {
            UserControl1 palette = Open("brace7");
            Global.nArrangeBraceIdx = 2;
            JObject jo = Click(palette, "btn_setBrace");
            Assert.Equal(new[] { "MS-4방향버팀대_50A", "MS-횡방향버팀대_50A" }, Ents(jo, "insert", l => l.Contains("버팀대")).Select(b => (string)b["block"]));
            Assert.Equal(new[] { "종-ZONE-001", "종-ZONE-002" }, Ents(jo, "mtext", l => l.EndsWith("ZONE_NO")).Select(t => (string)t["text"]));
        }

        [Fact]
        public void ReverseCalculationListsMismatchedBraces()
        {
            UserControl1 palette = Open("brace2", Brace("MS-4방향버팀대_50A", 2600, 5000) + Brace("MS-4방향버팀대_50A", 13400, 5000)
                + Brace("MS-횡방향버팀대_50A", 14000, 9200) + Brace("MS-횡방향버팀대_32A", 20000, 15000)
                // Branch pipes: one off the 50A main with a brace on it, one 5 mm short of the 32A main.
                + ",{\"type\":\"polyline\",\"layer\":\"PB_25A\",\"points\":[[8000,5000],[8000,8000]]}" + Brace("MS-횡방향버팀대_25A", 8000, 7000)
                + ",{\"type\":\"polyline\",\"layer\":\"PB_25A\",\"points\":[[14005,8000],[18000,8000]]}");
            JObject jo = Click(palette, "btn_reverseSet");
            Assert.Equal(5, Ents(jo, "insert", l => l.Contains("버팀대")).Count);
            // The calibre mismatch stays matched and is listed too; the brace on the branch pipe is a branch brace.
            Assert.Equal(new[] { false, false, false, true }, Braces(palette).Select(b => b.bBranchBrace));
            ReverseSetResultForm form = System.Windows.Forms.Application.OpenForms.OfType<ReverseSetResultForm>().Single();
            var rows = Harness.Get<ListView>(form, "listView_brace").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + " " + i.SubItems[4].Text);
            Assert.Equal(new[] { "MS-횡방향버팀대_50A 버팀대와 배관 관경 불일치", "MS-횡방향버팀대_32A 배관 배치 실패" }, rows);
            var branches = Harness.Get<ListView>(form, "listView_branchLine").Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(t => t.Text)));
            Assert.Equal(new[] { "가지 배관|25|5.00|주배관과 매치 실패" }, branches);
            Assert.Contains("횡-ZONE-001", Ents(jo, "mtext").Select(t => (string)t["text"]));
        }

        [Fact]
        public void BracelessRunBeforeANearFourWayBraceLeavesOtherRunsAlone()
        {
            // A 50A pipe with two bends: a lateral brace on the first run, none on the second, four-way braces on the third.
            UserControl1 palette = Harness.OpenPalette("brace14", "{\"entities\":[" +
                "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[2000,5000],[7000,5000],[7000,15000],[20000,15000]]}" +
                Brace("MS-횡방향버팀대_50A", 4500, 5000) + Brace("MS-4방향버팀대_50A", 7400, 15000) + Brace("MS-4방향버팀대_50A", 19400, 15000) + "]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Click(palette, "btn_reverseSet");
            Assert.Equal(e_DIST_TYPE.dtCenter, Braces(palette).Single(b => b.pt3dBrace.X == 4500).eEndDistType);
            ReverseSetResultForm form = System.Windows.Forms.Application.OpenForms.OfType<ReverseSetResultForm>().Single();
            Assert.DoesNotContain(Harness.Get<ListView>(form, "listView_line").Items.Cast<ListViewItem>(), i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(t => t.Text.Contains("끝 인접")));
        }

        [Fact]
        public void LongitudinalBraceNearTheStartOfTheNextRunIsFound()
        {
            // A 50A pipe turning north at 14000; the next run's longitudinal brace sits 400 past the bend.
            UserControl1 palette = Harness.OpenPalette("brace15", "{\"entities\":[" +
                "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[2000,5000],[14000,5000],[14000,19000]]}" +
                Brace("MS-횡방향버팀대_50A", 2600, 5000) + Brace("MS-횡방향버팀대_50A", 8000, 5000) + Brace("MS-횡방향버팀대_50A", 14000, 8000) + Brace("MS-횡방향버팀대_50A", 14000, 18500) +
                Brace("MS-종방향버팀대_50A", 2500, 5000) + Brace("MS-종방향버팀대_50A", 14000, 5400) + "]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Global.nArrangeBraceIdx = 1;
            Click(palette, "btn_reverseSet");
            ReverseSetResultForm form = System.Windows.Forms.Application.OpenForms.OfType<ReverseSetResultForm>().Single();
            ListViewItem row = Assert.Single(Harness.Get<ListView>(form, "listView_line").Items.Cast<ListViewItem>());
            Assert.Contains(row.SubItems.Cast<ListViewItem.ListViewSubItem>(), t => t.Text.StartsWith("시작 인접"));
        }

        [Fact]
        public void PipeMeetingPipesAtBothEndsTakesEachEndsOwnCrossing()
        {
            // Two 32A pipes between a 50A pipe (2000..20000) and a 50A pipe starting at x 6000: one drawn north, one south.
            UserControl1 palette = Harness.OpenPalette("brace16", "{\"entities\":[" +
                "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,30000],[0,30000]],\"closed\":true}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[2000,5000],[20000,5000]]}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[6000,15000],[20000,15000]]}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_32A\",\"points\":[[10000,5000],[10000,15000]]}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_32A\",\"points\":[[16000,15000],[16000,5000]]}" +
                Brace("MS-횡방향버팀대_32A", 10000, 5600) + Brace("MS-횡방향버팀대_32A", 10000, 14400) +
                Brace("MS-횡방향버팀대_32A", 16000, 5600) + Brace("MS-횡방향버팀대_32A", 16000, 14400) + "]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Global.nArrangeBraceIdx = 2;
            Click(palette, "btn_reverseSet");
            // The braces by the lower pipe measure from where their own pipe meets it, 8000 and 14000 from its start.
            Assert.Equal(new[] { 8000.0, 14000.0 }, Braces(palette).Where(b => b.pt3dBrace.Y == 5600).OrderBy(b => b.pt3dBrace.X).Select(b => b.dDistFromCrossLineStart));
        }

        [Fact]
        public void BraceInfoAfterReverseCalculationLeavesBranchBracesOut()
        {
            UserControl1 palette = Open("brace8", Brace("MS-4방향버팀대_50A", 2600, 5000) + Brace("MS-4방향버팀대_50A", 13400, 5000)
                + ",{\"type\":\"polyline\",\"layer\":\"PB_25A\",\"points\":[[8000,5000],[8000,9000]]}" + Brace("MS-횡방향버팀대_25A", 8000, 6000) + Brace("MS-4방향버팀대_25A", 8000, 8000));
            Click(palette, "btn_reverseSet");
            Assert.Equal(2, Braces(palette).Count(b => b.bBranchBrace));
            Harness.Get<Button>(palette, "btn_modifySetBrace").PerformClick();
            Harness.NoHostError();
            BraceInfoForm f = System.Windows.Forms.Application.OpenForms.OfType<BraceInfoForm>().Single();
            // Only the main braces' zones are listed, each with its load.
            var rows = Harness.Get<ListView>(f, "listView_horBrace").Items.Cast<ListViewItem>().Select(i => i.SubItems[7].Text + " " + i.SubItems[6].Text).ToList();
            Assert.Equal(3, rows.Count);
            Assert.All(rows, r => Assert.Matches("^MS-4방향버팀대_50A [0-9]+\\.[0-9]{2}$", r));
        }

        [Fact]
        public void LongitudinalBraceAtABendGetsALateralZoneOnTheCrossingRun()
        {
            UserControl1 palette = Open("brace9", Brace("MS-횡방향버팀대_50A", 2600, 5000) + Brace("MS-종방향버팀대_50A", 2550, 5000) + Brace("MS-횡방향버팀대_50A", 13000, 5000)
                + Brace("MS-종방향버팀대_50A", 13600, 5000) + Brace("MS-횡방향버팀대_32A", 14000, 9200));
            Global.nArrangeBraceIdx = 1;
            JObject jo = Click(palette, "btn_reverseSet");
            // The longitudinal brace 400 before the bend supports the 32A pipe laterally: zone, label and dimensions split at the bend.
            st_BRACE_SET_INFO st = Braces(palette).Single(b => b.pt3dBrace.X == 13600);
            Assert.True(st.stInfluZoneInfo.bHorNextZone);
            Assert.Contains("횡-ZONE-" + st.stInfluZoneInfo.nNextHorNo.ToString("000"), Ents(jo, "mtext").Select(t => (string)t["text"]));
            var dims = Ents(jo, "aligneddimension").Select(d => string.Join(",", Pt(d["xline1"])) + ">" + string.Join(",", Pt(d["xline2"]))).ToList();
            Assert.Contains("13600,5000>14000,5000", dims);
            Assert.Contains("14000,5000>14000,7100", dims);
        }

        [Fact]
        public void ZoneStartingAtASizeJointStartsOnTheNextPipe()
        {
            // An 80A pipe joining a 65A pipe at 12000; the four-way braces at 2600 and 21400 split their zones exactly at the joint.
            UserControl1 palette = Harness.OpenPalette("brace10", "{\"entities\":[" +
                "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_80A\",\"points\":[[2000,5000],[12000,5000]]}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_65A\",\"points\":[[12000,5000],[30000,5000]]}" +
                Brace("MS-4방향버팀대_80A", 2600, 5000) + Brace("MS-4방향버팀대_65A", 21400, 5000) + Brace("MS-4방향버팀대_65A", 29400, 5000) + "]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            JObject jo = Click(palette, "btn_reverseSet");
            var zones = Ents(jo, "polyline", l => l == Constants.strLayerVerInfluZone).Select(z => string.Join(",", Pt(z["points"][0])) + ">" + string.Join(",", Pt(z["points"][2])));
            Assert.Equal(new[] { "2000,4700>12000,5300", "12000,4700>25400,5300", "25400,4700>30000,5300" }, zones);
        }

        [Fact]
        public void RunsAreChainedEndToStartAndCutAtBends()
        {
            // Drawn out of order: the 32A bend leg first, then a 25A straight continuation of the 50A pipe.
            UserControl1 palette = Harness.OpenPalette("brace3", "{\"entities\":[" +
                "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
                "{\"type\":\"line\",\"layer\":\"PP_32A\",\"start\":[20000,5000],\"end\":[20000,12000]}," +
                "{\"type\":\"line\",\"layer\":\"PP_25A\",\"start\":[12000,5000],\"end\":[20000,5000]}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[2000,5000],[12000,5000]]}]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Click(palette, "btn_setBrace");
            var lines = Dic<Dictionary<string, List<st_LINE_INFO>>>(palette, "DicTotLineInfo")["A"];
            Assert.Equal(new[] { "2000,5000>20000,5000 x2", "20000,5000>20000,12000 x1" },
                lines.Select(l => $"{l.ptStart.X},{l.ptStart.Y}>{l.ptEnd.X},{l.ptEnd.Y} x{l.nUnitLineCnt}"));
            var units = Dic<Dictionary<string, List<st_UNIT_LINE>>>(palette, "DicTotUnitLine")["A"];
            Assert.Equal(new[] { 50, 25, 32 }, units.Select(u => u.nCaliber));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void RunCalibreIsTheLargestOfItsPipes(int nArrange)
        {
            // A straight run: 25A for 4000, then 50A for 8000.
            UserControl1 palette = Harness.OpenPalette("brace11_" + nArrange, "{\"entities\":[" +
                "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
                "{\"type\":\"line\",\"layer\":\"PP_25A\",\"start\":[2000,5000],\"end\":[6000,5000]}," +
                "{\"type\":\"line\",\"layer\":\"PP_50A\",\"start\":[6000,5000],\"end\":[14000,5000]}]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Global.nArrangeBraceIdx = nArrange;
            Click(palette, "btn_setBrace");
            st_LINE_INFO line = Dic<Dictionary<string, List<st_LINE_INFO>>>(palette, "DicTotLineInfo")["A"].Single();
            Assert.Equal("50 1", line.nUnitLineMaxCaliber + " " + line.nUnitLineMaxCaliberIdx);
        }

        [Fact]
        public void DimensionOfABraceOfAnotherTypeStartsAtItsRunStart()
        {
            // A straight 50A run going on into a 25A pipe, lateral braces at both ends and longitudinal ones inside them.
            UserControl1 palette = Harness.OpenPalette("brace12", "{\"entities\":[" +
                "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[2000,5000],[12000,5000]]}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_25A\",\"points\":[[12000,5000],[20000,5000]]}" +
                Brace("MS-횡방향버팀대_50A", 2600, 5000) + Brace("MS-종방향버팀대_50A", 3000, 5000) +
                Brace("MS-종방향버팀대_25A", 19000, 5000) + Brace("MS-횡방향버팀대_25A", 19400, 5000) + "]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Global.nArrangeBraceIdx = 1;
            JObject jo = Click(palette, "btn_reverseSet");
            var dims = Ents(jo, "aligneddimension").Select(d => string.Join(",", Pt(d["xline1"])) + ">" + string.Join(",", Pt(d["xline2"])));
            Assert.Contains("2000,5000>3000,5000", dims);
        }

        [Fact]
        public void MoveRefusedOffThePipeLeavesTheGapsAsTheyWere()
        {
            UserControl1 palette = Harness.OpenPalette("brace13", "{\"entities\":[" +
                "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[2000,5000],[32000,5000]]}]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Click(palette, "btn_setBrace");
            Func<string> gaps = () => string.Join(" ", Braces(palette).Select(b => b.dFrontDist + "/" + b.dBackDist));
            string strBefore = gaps();
            foreach (e_DIRECTION eDir in new[] { e_DIRECTION.Back, e_DIRECTION.Front })
            {
                palette.MoveBrace("A", 1, eDir, 50000, true);
                Assert.Equal(strBefore, gaps());
            }
        }

        [Fact]
        public void NearSymbolAtAnEndKeepsTheBraceCloserThanAnOpenEnd()
        {
            // A lone straight 50A pipe 30000 long with a near symbol at its far end and none at its start.
            UserControl1 palette = Harness.OpenPalette("brace4", "{\"entities\":[" +
                "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[2000,5000],[32000,5000]]}," +
                "{\"type\":\"insert\",\"layer\":\"BR_Near\",\"block\":\"BR_Near\",\"position\":[32000,5000]}]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Click(palette, "btn_setBrace");
            List<double> listX = Braces(palette).Select(b => b.pt3dBrace.X).OrderBy(x => x).ToList();
            Assert.Equal(2000 + Global.dHorDist, listX.First());
            Assert.Equal(32000 - Global.dNearDist, listX.Last());
            // Spacing limits: lateral braces at most dHorMaxLength apart, longitudinal (four-way) at most dVerMaxLength.
            Assert.All(listX.Zip(listX.Skip(1), (a, b) => b - a), d => Assert.True(d <= Global.dHorMaxLength));
            List<double> listVer = Braces(palette).Where(b => b.eBraceType != e_BRACE_TYPE.HorizontalBrace).Select(b => b.pt3dBrace.X).OrderBy(x => x).ToList();
            Assert.All(listVer.Zip(listVer.Skip(1), (a, b) => b - a), d => Assert.True(d <= Global.dVerMaxLength));
        }

        [Fact]
        public void HandPlacedBraceOffThePipeByMoreThanTheAllowedDistanceIsUnmatched()
        {
            UserControl1 palette = Open("brace5", Brace("MS-4방향버팀대_50A", 2600, 5000.5) + Brace("MS-4방향버팀대_50A", 13400, 5005));
            Click(palette, "btn_reverseSet");
            Assert.Equal(new[] { 2600.0 }, Braces(palette).Select(b => b.pt3dBrace.X));
            ReverseSetResultForm form = System.Windows.Forms.Application.OpenForms.OfType<ReverseSetResultForm>().Single();
            var rows = Harness.Get<ListView>(form, "listView_brace").Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text + " " + i.SubItems[4].Text);
            Assert.Equal(new[] { "5.00 배관 배치 실패" }, rows);
        }

        [Fact]
        public void AreaWithoutPipesIsRefused()
        {
            UserControl1 palette = Harness.OpenPalette("brace6", "{\"entities\":[{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[4000,0],[4000,2000],[0,2000]],\"closed\":true}]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            JObject jo = Click(palette, "btn_setBrace");
            Assert.Contains(Harness.Messages, m => m.Contains("구역 안에 배관이 없습니다!"));
            Assert.Empty(Ents(jo, "insert"));
        }
    }
}
