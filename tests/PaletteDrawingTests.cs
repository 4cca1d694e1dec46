using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Elletro;
using Newtonsoft.Json.Linq;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;

namespace Elletro.Tests
{
    // Drawing jobs of the palette (pipes, layer colours, areas, symbols, keys) and each drawing's data.
    public class PaletteDrawingTests
    {
        // Read after the server stand-in has written the program settings (Constants reads its address once).
        static string PF => Constants.strProjectFolderPath;

        public PaletteDrawingTests()
        {
            Global.bDrawLine = Global.bRLine = Global.bInputKey = Global.bDrawBranch = Global.bLockDocOpenDoc = Global.bCmdStart = false;
            Global.ptLastClick = ZwSoft.ZwCAD.Geometry.Point3d.Origin;
        }

        /// <summary>Removes the drawing's ini and project folder, writes the given ini files (relative to the project folder), opens the palette.</summary>
        static UserControl1 Open(string strName, string strDrawing, params string[] strArrIni)
        {
            Harness.StartServer();
            Directory.CreateDirectory(PF);
            File.Delete(PF + strName + ".ini");
            if (Directory.Exists(PF + strName + ".dwg")) Directory.Delete(PF + strName + ".dwg", true);
            for (int i = 0; i + 1 < strArrIni.Length; i += 2)
            {
                Directory.CreateDirectory(Path.GetDirectoryName((PF + strArrIni[i]).Replace('\\', '/')));
                File.WriteAllText(PF + strArrIni[i], strArrIni[i + 1]);
            }
            return Harness.OpenPalette(strName, strDrawing);
        }

        static string Areas(params string[] strArrName) => "{\"entities\":[" + string.Join(",", strArrName.Select((s, i) =>
            $"{{\"type\":\"polyline\",\"layer\":\"구역_{s}\",\"points\":[[{i * 2000},0],[{i * 2000 + 1000},0],[{i * 2000 + 1000},800],[{i * 2000},800]],\"closed\":true}}")) + "]}";

        static JObject Saved(string strName)
        {
            CadHost.Execute("QSAVE");
            Harness.NoHostError();
            return JObject.Parse(File.ReadAllText(Path.Combine(Harness.Work, strName + ".dwg")));
        }

        static JObject[] Ents(JObject jo, string strLayer) => jo["entities"].OfType<JObject>().Where(e => (string)e["layer"] == strLayer).ToArray();
        static JObject Layer(JObject jo, string strLayer) => jo["layers"].OfType<JObject>().FirstOrDefault(l => (string)l["name"] == strLayer);
        static string Pts(JObject e) => string.Join(" ", e["points"].Select(p => p[0] + "," + p[1]));

        static string Ini(string strPath, string strSection, string strKey)
        {
            Match m = Regex.Match(File.ReadAllText(strPath), @"\[" + strSection + @"\][^\[]*?^" + strKey + @"=(.*?)\r?$", RegexOptions.Multiline | RegexOptions.Singleline);
            return m.Success ? m.Groups[1].Value : null;
        }

        static void Click(UserControl1 palette, string strButton)
        {
            Harness.Get<Button>(palette, strButton).PerformClick();
            CadHost.Execute();
            Harness.NoHostError();
        }

        static void DoubleClickPipeRow(UserControl1 palette, int nRow)
        {
            ListView lv = Harness.Get<ListView>(palette, "listView_pipeColor");
            lv.Items[nRow].Selected = true;
            Harness.Call(palette, "listView_pipeColor_MouseDoubleClick", lv, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
        }

        static void RenameFirstArea(UserControl1 palette, string strNewName, bool bLeave = true)
        {
            ListView lv = Harness.Get<ListView>(palette, "listView_area");
            var rt = lv.Items[0].Bounds;
            Harness.Call(palette, "listView_area_MouseDoubleClick", lv, new MouseEventArgs(MouseButtons.Left, 2, rt.X + 5, rt.Y + rt.Height / 2, 0));
            TextBox tb = Harness.Get<TextBox>(palette, "textBox1");
            tb.Text = strNewName;
            Harness.Call(palette, "textBox1_PreviewKeyDown", tb, new PreviewKeyDownEventArgs(Keys.Return));
            // WinForms moves the focus off a focused control that is hidden (raising Leave); Mono does not.
            if (bLeave && !tb.Visible && tb.Focused) palette.ActiveControl = lv;
            Harness.NoHostError();
        }

        [Fact]
        public void PipeButtonTogglesBranchListAndCreatesItsLayers()
        {
            UserControl1 palette = Open("pd_p3", null);
            Click(palette, "btn_pipe");
            Assert.Equal(Constants.strArrLayerBranchLine, Harness.Get<ListView>(palette, "listView_pipeColor").Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal("주,교차배관", Harness.Get<Button>(palette, "btn_pipe").Text);
            Assert.Equal(2, (int)Layer(Saved("pd_p3"), "PB_32A")["color"]);
            Click(palette, "btn_pipe");
            Assert.Equal(12, Harness.Get<ListView>(palette, "listView_pipeColor").Items.Count);
        }

        [Fact]
        public void PipeRowDoubleClickDrawsContinuedPlinesOnItsLayerUntilEsc()
        {
            UserControl1 palette = Open("pd_p4", null);
            DoubleClickPipeRow(palette, 1);
            CadHost.Execute("0,0", "1000,0", "", "1000,500", "");
            Assert.True(CadHost.SendKey(Keys.Escape));
            CadHost.Execute("PLINE", "0,0", "0,300", "");
            Harness.NoHostError();
            Assert.False(Global.bDrawLine);
            Assert.Equal(1, Global.nPrevLineIdx);
            JObject jo = Saved("pd_p4");
            Assert.Equal(new[] { "0,0 1000,0", "1000,0 1000,500", "0,0 0,300" }, Ents(jo, "PP_32A").Select(Pts));
        }

        [Fact]
        public void AfterOpeningDrawingPipeRepeatedWithSpaceIsNotContinued()
        {
            // Space repeats PLINE; its start clears the flag that would continue the pipe.
            UserControl1 palette = Open("pd_space", null);
            File.Delete(Path.Combine(Harness.Work, "pd_space2.dwg"));
            CadHost.Open(Path.Combine(Harness.Work, "pd_space2.dwg"));
            DoubleClickPipeRow(palette, 0);
            CadHost.SendKey(Keys.Space);
            CadHost.Execute("0,0", "1000,0", "", "1000,500");
            Harness.NoHostError();
            Assert.Contains("Unknown command \"1000,500\"", CadHost.Output.ToString());
            Assert.Equal(new[] { "0,0 1000,0" }, Ents(Saved("pd_space2"), "PP_25A").Select(Pts));
        }

        [Fact] // once a drawing was opened with the palette up: only a pipe ended with Enter (or Space) is continued
        public void AfterOpeningDrawingOnlyPipeEndedWithEnterIsContinued()
        {
            UserControl1 palette = Open("pd_lock", null);
            File.Delete(Path.Combine(Harness.Work, "pd_lock2.dwg"));
            CadHost.Open(Path.Combine(Harness.Work, "pd_lock2.dwg"));
            Assert.True(Global.bLockDocOpenDoc);
            DoubleClickPipeRow(palette, 0);
            CadHost.SendKey(Keys.Return);
            CadHost.Execute("0,0", "1000,0", "", "1000,500", "", "2000,0");
            Harness.NoHostError();
            Assert.Contains("Unknown command \"2000,0\"", CadHost.Output.ToString());
            Assert.Equal(new[] { "0,0 1000,0", "1000,0 1000,500" }, Ents(Saved("pd_lock2"), "PP_25A").Select(Pts));
        }

        [Fact]
        public void BackspaceWhileDrawingUndoesTheLastPipe()
        {
            UserControl1 palette = Open("pd_back", null);
            DoubleClickPipeRow(palette, 2);
            CadHost.Execute("0,0", "1000,0", "", "1000,500", "");
            Assert.True(CadHost.SendKey(Keys.Back));
            CadHost.Execute();
            Assert.Equal(new[] { "0,0 1000,0" }, Ents(Saved("pd_back"), "PP_40A").Select(Pts));
        }

        [Fact]
        public void ColourBoxDoubleClickRecoloursLayerAndKeepsItInDrawingIni()
        {
            UserControl1 palette = Open("pd_p5", null);
            CadHost.NextColorIndex = 3;
            Harness.Call(palette, "picBox_MouseDoubleClick", Harness.Get<PictureBox[]>(palette, "_arrPicBox")[0], System.EventArgs.Empty);
            Assert.Equal("3", Harness.Get<ListView>(palette, "listView_pipeColor").Items[0].SubItems[1].Text.Trim());
            Assert.Equal(3, (int)Layer(Saved("pd_p5"), "PP_25A")["color"]);
            Assert.Equal("3", Ini(PF + "pd_p5.ini", "MAIN_PIPE", "COLOR_25A"));
        }

        [Fact]
        public void SelectingAreaMakesItCurrentAndShowsItsLayerAndPipeWidths()
        {
            string strDrawing = Areas("A", "B").Replace("]}", ",{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[0,0],[900,0]]}]}");
            UserControl1 palette = Open("pd_p6", strDrawing, "pd_p6.dwg\\Data\\\\B\\Config.ini", "[SET_GENERAL]\r\nMAIN_LINE_GLOBAL_WIDTH=80\r\n");
            Assert.Equal("A", Global.strLocation);
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "B";
            Harness.Get<CheckBox>(palette, "chk_lineGlobalWidth").Checked = true;
            Assert.Equal("B", Global.strLocation);
            JObject jo = Saved("pd_p6");
            Assert.True((bool?)Layer(jo, "구역_A")["isOff"]);
            Assert.Null(Layer(jo, "구역_B")["isOff"]);
            Assert.Equal(80.0, (double)Ents(jo, "PP_50A")[0]["widths"][0][0]);
            Assert.Equal("B", Ini(PF + "pd_p6.ini", "AREA", "SEL_TEXT"));
            Assert.Equal("True", Ini(PF + "pd_p6.ini", "AREA", "GLOBAL_WIDTH"));
        }

        [Fact]
        public void AddAreaButtonDrawsRectangleOnNewAreaLayerAndMakesItCurrent()
        {
            UserControl1 palette = Open("pd_p7", Areas("A"));
            CadHost.Input("3000,0", "5000,1000");
            Click(palette, "btn_addArea");
            Assert.Equal(new[] { "A", "구역1" }, Harness.Get<ComboBox>(palette, "cmb_area").Items.Cast<string>());
            Assert.Equal("구역1", Global.strLocation);
            JObject jo = Saved("pd_p7");
            Assert.Equal("3000,0 5000,0 5000,1000 3000,1000 3000,0", Pts(Ents(jo, "구역_구역1").Single()));
            Assert.Equal("0", (string)jo["clayer"]);
            Assert.Equal("구역1", Ini(PF + "pd_p7.ini", "AREA_LIST", "AREA_1"));
        }

        [Fact] // a cancelled rectangle adds no area
        public void CancelledAreaRectangleLeavesNoAreaOrLayer()
        {
            UserControl1 palette = Open("pd_p7c", null);
            CadHost.Input("0,0", "*");
            Click(palette, "btn_addArea");
            Assert.Empty(Harness.Get<ComboBox>(palette, "cmb_area").Items);
            Assert.Null(Layer(Saved("pd_p7c"), "구역_구역1"));
        }

        [Fact]
        public void RenamingAreaMovesItsFolderAndLayerAndTellsServer()
        {
            Harness.StartServer();
            string strId = (string)JObject.Parse(Global.WebAccessPostData(Constants.strURLErpAreaProcess, "project_id=1&area_name=A&access_mode=app&mode=create_area"))["data"];
            UserControl1 palette = Open("pd_p8", Areas("A", "C"), "pd_p8.ini", "[SET_PROJECT]\r\nNAME=P1\r\n",
                "pd_p8.dwg\\Data\\P1\\A\\Config.ini", "[SET_PROJECT]\r\nAREA_ID=" + strId + "\r\n");
            RenameFirstArea(palette, "B");
            Assert.True(File.Exists(PF + "pd_p8.dwg\\Data\\P1\\B\\Config.ini"));
            Assert.False(Directory.Exists(PF + "pd_p8.dwg\\Data\\P1\\A"));
            Assert.Equal(new[] { "B", "C" }, Harness.Get<ComboBox>(palette, "cmb_area").Items.Cast<string>());
            Assert.Equal("B", Harness.Get<ListView>(palette, "listView_area").Items[0].Text);
            Assert.Equal("B", Global.strLocation);
            JObject jo = Saved("pd_p8");
            Assert.Single(Ents(jo, "구역_B"));
            Assert.Null(Layer(jo, "구역_A"));
            Assert.Equal("B", (string)Harness.Records()["areas"].Single(a => (string)a["area_id"] == strId)["area_name"]);
        }

        [Fact] // forbidden characters and duplicate names are refused
        public void RenameRefusesForbiddenCharacterAndDuplicateName()
        {
            UserControl1 palette = Open("pd_p8r", Areas("A", "C"));
            RenameFirstArea(palette, "A/1");
            RenameFirstArea(palette, "C");
            Assert.Contains(Harness.Messages, m => m.Contains("문자 사용불가"));
            Assert.Contains(Harness.Messages, m => m.Contains("구역명 중복"));
            Assert.Equal(new[] { "A", "C" }, Harness.Get<ComboBox>(palette, "cmb_area").Items.Cast<string>());
            Assert.Single(Ents(Saved("pd_p8r"), "구역_A"));
        }

        [Fact] // saved before the focus leaves the hidden box (Mono keeps it there)
        public void RenamedAreaKeepsItsPlaceWhenSavedAtOnce()
        {
            UserControl1 palette = Open("pd_p8s", Areas("A", "C"));
            RenameFirstArea(palette, "B", false);
            Saved("pd_p8s");
            Assert.Equal("B", Ini(PF + "pd_p8s.ini", "AREA_LIST", "AREA_0"));
        }

        [Fact] // placing braces writes no data folder, so none is moved
        public void RenamedAreaWithoutDataFolderKeepsItsBraces()
        {
            UserControl1 palette = Open("pd_p8b", "{\"entities\":[{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[40000,0],[40000,20000],[0,20000]],\"closed\":true}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_50A\",\"points\":[[2000,5000],[14000,5000]]}]}");
            Harness.Get<ComboBox>(palette, "cmb_area").SelectedItem = "A";
            Harness.WithDialog<ReverseSetOpt>(() => Harness.Get<Button>(palette, "btn_setBrace").PerformClick(), f => Harness.Get<Button>(f, "btn_yes").PerformClick());
            CadHost.Execute();
            RenameFirstArea(palette, "B");
            Assert.Equal(new[] { "B" }, palette.DicTotBrace.Keys);
        }

        [Fact] // after a reorder that was not saved
        public void AddingAreaKeepsTheOrderAndChecksOnScreen()
        {
            UserControl1 palette = Open("pd_p7o", Areas("A", "B"));
            ListView lv = Harness.Get<ListView>(palette, "listView_area");
            lv.Items[1].Checked = true;
            Click(palette, "btn_top");
            CadHost.Input("5000,0", "6000,800");
            Click(palette, "btn_addArea");
            Assert.Equal(new[] { "B", "A", "구역1" }, Harness.Get<ComboBox>(palette, "cmb_area").Items.Cast<string>());
            Assert.Equal(new[] { "B", "A", "구역1" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.True(lv.Items[0].Checked);
        }

        [Fact]
        public void ReorderedAreasKeepTheirOrderAfterSaveAndReopen()
        {
            UserControl1 palette = Open("pd_p9", Areas("A", "B", "C"));
            Harness.Get<ListView>(palette, "listView_area").Items[2].Checked = true;
            Click(palette, "btn_top");
            Assert.Equal(new[] { "C", "A", "B" }, Harness.Get<ComboBox>(palette, "cmb_area").Items.Cast<string>());
            string strSaved = Saved("pd_p9").ToString();
            Assert.Equal("C", Ini(PF + "pd_p9.ini", "AREA_LIST", "AREA_0"));
            palette = Harness.OpenPalette("pd_p9", strSaved);
            Assert.Equal(new[] { "C", "A", "B" }, Harness.Get<ListView>(palette, "listView_area").Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal("A", Global.strLocation);
        }

        [Fact]
        public void MovingTheLastAreasDownKeepsThemLast()
        {
            UserControl1 palette = Open("pd_p9d", Areas("A", "B", "C", "D"));
            ListView lv = Harness.Get<ListView>(palette, "listView_area");
            lv.Items[2].Checked = true;
            lv.Items[3].Checked = true;
            Click(palette, "btn_down");
            Assert.Equal(new[] { "A", "B", "C", "D" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal(new[] { "A", "B", "C", "D" }, Harness.Get<ComboBox>(palette, "cmb_area").Items.Cast<string>());
        }

        [Fact]
        public void RiserButtonInsertsSymbolAtPickedPointAtLegendScale()
        {
            UserControl1 palette = Open("pd_p13", Areas("A"), "pd_p13.dwg\\Data\\\\A\\Config.ini", "[SET_BRACE]\r\nSCALE=400\r\nARRANGE_BRACE_INDEX=3\r\n");
            CadHost.Input("500,600");
            Click(palette, "btn_TF");
            JObject ins = Ents(Saved("pd_p13"), "BR_TF").Single();
            Assert.Equal("BR_TF", (string)ins["block"]);
            Assert.Equal("500,600", ins["position"][0] + "," + ins["position"][1]);
            Assert.Equal(2.0, (double)ins["scale"]);
        }

        [Fact]
        public void TwoLetterHotkeyInsertsRiserSymbol()
        {
            Open("pd_key", null);
            CadHost.Input("100,200");
            Assert.False(CadHost.SendKey(Keys.B));
            Assert.True(CadHost.SendKey(Keys.B));
            CadHost.Execute();
            Harness.NoHostError();
            Assert.Equal("BR_BFN", (string)Ents(Saved("pd_key"), "BR_BFN").Single()["block"]);
        }

        [Fact]
        public void HeadButtonInsertsHeadSymbolAtBraceScale()
        {
            UserControl1 palette = Open("pd_p14", Areas("A"), "pd_p14.dwg\\Data\\\\A\\Config.ini", "[SET_BRACE]\r\nSCALE=400\r\n");
            CadHost.Input("10,20");
            Click(palette, "btn_head");
            JObject ins = Ents(Saved("pd_p14"), Constants.strLayerHeadSymbol).Single();
            Assert.Equal(1.5, (double)ins["scale"]);
        }

        [Fact]
        public void SwitchingDrawingsSavesOneAndLoadsTheOther()
        {
            UserControl1 palette = Open("pd_sw1", Areas("A"));
            Document doc1 = CadHost.ActiveDocument;
            CadHost.NextColorIndex = 4;
            Harness.Call(palette, "picBox_MouseDoubleClick", Harness.Get<PictureBox[]>(palette, "_arrPicBox")[1], System.EventArgs.Empty);
            File.Delete(PF + "pd_sw2.ini");
            File.WriteAllText(Path.Combine(Harness.Work, "pd_sw2.dwg"), Areas("Z"));
            CadHost.Open(Path.Combine(Harness.Work, "pd_sw2.dwg"));
            Harness.NoHostError();
            Assert.Equal("4", Ini(PF + "pd_sw1.ini", "MAIN_PIPE", "COLOR_32A"));
            Assert.Equal("A", Ini(PF + "pd_sw1.ini", "AREA_LIST", "AREA_0"));
            Assert.Equal(new[] { "Z" }, Harness.Get<ComboBox>(palette, "cmb_area").Items.Cast<string>());
            Assert.Equal(2, Harness.Get<ZwSoft.ZwCAD.Colors.Color[]>(palette, "_arrColor")[1].ColorIndex);
            CadHost.Activate(doc1);
            Assert.Equal("pd_sw1.dwg", Global.strCurFileName);
            Assert.Equal(new[] { "A" }, Harness.Get<ComboBox>(palette, "cmb_area").Items.Cast<string>());
            Assert.Equal(4, Harness.Get<ZwSoft.ZwCAD.Colors.Color[]>(palette, "_arrColor")[1].ColorIndex);
        }

        [Fact] // a drawing activated while the palette was hidden is taken when it is shown
        public void ShowingPaletteAgainTakesTheDrawingActivatedWhileHidden()
        {
            Open("pd_hide1", Areas("A"), "pd_hide1.ini", "[SET_PROJECT]\r\nNAME=P1\r\n", "pd_hide1.dwg\\Data\\P1\\A\\Config.ini", "[SET_BRACE]\r\nSCALE=300\r\n");
            CadHost.Palettes[0].Visible = false;
            File.WriteAllText(PF + "pd_hide2.ini", "[SET_PROJECT]\r\nNAME=P2\r\n");
            File.WriteAllText(Path.Combine(Harness.Work, "pd_hide2.dwg"), Areas("Z"));
            CadHost.Open(Path.Combine(Harness.Work, "pd_hide2.dwg"));
            CadHost.Palettes[0].Visible = true;
            Saved("pd_hide2");
            Assert.Equal("P2", Ini(PF + "pd_hide2.ini", "SET_PROJECT", "NAME"));
            Assert.Equal("Z", Ini(PF + "pd_hide2.ini", "AREA_LIST", "AREA_0"));
            Assert.False(Directory.Exists(PF + "pd_hide2.dwg"));
        }

        [Fact]
        public void SaveAsNewNameCopiesProjectFolderAndWritesItsIni()
        {
            Open("pd_sa1", Areas("A"), "pd_sa1.ini", "[SET_PROJECT]\r\nNAME=P1\r\n", "pd_sa1.dwg\\Data\\P1\\A\\Config.ini", "[SET_BRACE]\r\nSCALE=300\r\n");
            File.Delete(PF + "pd_sa2.ini");
            if (Directory.Exists(PF + "pd_sa2.dwg")) Directory.Delete(PF + "pd_sa2.dwg", true);
            CadHost.Execute("SAVEAS " + Path.Combine(Harness.Work, "pd_sa2.dwg"));
            Harness.NoHostError();
            Assert.Equal("pd_sa2.dwg", Global.strCurFileName);
            Assert.Equal("300", Ini(PF + "pd_sa2.dwg\\Data\\P1\\A\\Config.ini", "SET_BRACE", "SCALE"));
            Assert.Equal("P1", Ini(PF + "pd_sa2.ini", "SET_PROJECT", "NAME"));
            Assert.Equal("A", Ini(PF + "pd_sa2.ini", "AREA", "SEL_TEXT"));
            Assert.True(File.Exists(Path.Combine(Harness.Work, "pd_sa2.dwg")));
        }
    }
}
