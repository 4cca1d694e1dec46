using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elletro;
using Newtonsoft.Json.Linq;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;

namespace Elletro.Tests
{
    // The entity right-click menu "블록 유틸리티" and the forms its items open.
    public class ContextMenuTests
    {
        const string strTitle = "블록 유틸리티";
        const string strMove = "[Briredex]영향구역번호, offset 표기 이동(MM)";

        [Fact]
        public void MoveObjectMovesSelectedZoneNumbersAndBoxesOnly()
        {
            string strDwg = "{\"entities\":[" +
                "{\"type\":\"mtext\",\"layer\":\"BR_HOR_ZONE_NO\",\"position\":[1000,1000],\"text\":\"횡-ZONE-001\",\"height\":250}," +
                "{\"type\":\"polyline\",\"layer\":\"BR_1ST_VER_ZONE_NO\",\"points\":[[500,500],[1600,500],[1600,1600],[500,1600]],\"closed\":true}," +
                "{\"type\":\"polyline\",\"layer\":\"PP_25A\",\"points\":[[0,0],[3000,0]]}]}";
            Harness.OpenPalette("move", strDwg);
            CadHost.Execute("SELECT -100,-100 5000,5000");
            CadHost.Input("1000,1000", "1500,1200");
            CadHost.ClickMenu(strTitle, strMove);
            Harness.NoHostError();
            CadHost.Save();

            JArray ents = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(Harness.Work, "move.dwg")))["entities"];
            Assert.Equal(new[] { 1500.0, 1200.0 }, ents.First(e => (string)e["type"] == "mtext")["position"].Take(2).Select(t => (double)t));
            Assert.Equal(new[] { 1000.0, 700.0 }, ents.First(e => (string)e["layer"] == "BR_1ST_VER_ZONE_NO")["points"][0].Select(t => (double)t));
            Assert.Equal(new[] { 0.0, 0.0 }, ents.First(e => (string)e["layer"] == "PP_25A")["points"][0].Select(t => (double)t));
        }

        [Fact]
        public void MoveObjectWithoutZoneNumbersSaysSo()
        {
            Harness.OpenPalette("movenone", "{\"entities\":[{\"type\":\"polyline\",\"layer\":\"PP_25A\",\"points\":[[0,0],[3000,0]]}]}");
            CadHost.Execute("SELECT -100,-100 5000,5000", "MENU " + strTitle + "|" + strMove);
            Harness.NoHostError();
            Assert.Contains(Harness.Messages, m => m.Contains("이동할 영향구역 번호가 없습니다."));
        }

        [Fact]
        public void MenuHoldsEveryItemAndEachReachesItsMethod()
        {
            Harness.OpenPalette("menu");
            ToolStripMenuItem top = CadHost.BuildContextMenu().Items.OfType<ToolStripMenuItem>().Single(i => i.Text == strTitle);
            string[] strArrItem = top.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
            Assert.Equal(new[] { "블록 스케일 변경", "블록 카운트", "중복 블록 삭제", "동일 블록 선택", "영향구역번호, offset 표기 이동(MM)", "선택 블록 범례표 출력",
                "동일관경 입상배관 버팀대 선택", "입상배관 길이 입력", "버팀대 블록 교체(설정된 구역내 버팀대만 교체 가능)" }.Select(s => "[Briredex]" + s), strArrItem);
            ToolStripMenuItem swap = (ToolStripMenuItem)top.DropDownItems[8];
            Assert.Equal(7, swap.DropDownItems.Count);

            // The items whose methods name the WPF message box reach them: Mono fails to load that method.
            foreach (string[] path in strArrItem.Where((s, i) => i != 4 && i != 5 && i != 8).Select(s => new[] { s })
                .Concat(swap.DropDownItems.Cast<ToolStripItem>().Select(i => new[] { strArrItem[8], i.Text })))
            {
                Exception exBefore = CadHost.LastException;
                CadHost.Execute("MENU " + strTitle + "|" + string.Join("|", path));
                Assert.NotSame(exBefore, CadHost.LastException);
                Assert.Contains("PresentationFramework", CadHost.LastException.Message);
            }
        }

        [Fact]
        public void LegendSettingFormFromMenuSetsLegendOptions()
        {
            Harness.OpenPalette("legend");
            Harness.WithDialog<LegendSettingForm>(() => CadHost.Execute("MENU " + strTitle + "|[Briredex]선택 블록 범례표 출력"), f =>
            {
                Harness.Get<TextBox>(f, "txt_quantity").Text = "3";
                Harness.Get<ComboBox>(f, "cmb_supportFixtureType").SelectedItem = "M12 전산볼트";
                Harness.Get<ComboBox>(f, "cmb_anchorStandard").SelectedItem = "M10(60mm)";
                Harness.Get<CheckBox>(f, "chk_onlyHor").Checked = true;
                Harness.Get<Button>(f, "btn_ok").PerformClick();
            });
            Assert.Equal(3, Global.nManQuantity);
            Assert.Equal("M12 전산볼트", Global.strManSupportFixtureType);
            Assert.Equal("M10(60mm)", Global.strManAnchorStandard);
            Assert.True(Global.bManOnlyHor);
            // OK goes on to OutputLegend, which names the WPF message box.
            Assert.Contains("PresentationFramework", CadHost.LastException.Message);
        }

        [Fact]
        public void LegendSettingFormRefusesZeroQuantity()
        {
            Harness.StartCad("legendzero");
            Global.nManQuantity = 2;
            Harness.WithDialog<LegendSettingForm>(() => new LegendSettingForm().ShowDialog(), f =>
            {
                Harness.Get<TextBox>(f, "txt_quantity").Text = "0";
                Harness.Get<Button>(f, "btn_ok").PerformClick();
                Assert.True(f.Visible);
            });
            Assert.Equal(2, Global.nManQuantity);
            Assert.Contains(Harness.Messages, m => m.Contains("수량을 1 이상의 숫자로 입력하세요!"));
        }

        [Fact]
        public void InputStandingPipeLengthFormSetsTwelveLengths()
        {
            st_BRACE_SET_INFO stBrace = new st_BRACE_SET_INFO { strBraceName = "버팀대_횡방향_65A", dArrStandingPipeLength = Enumerable.Repeat(4000.0, 12).ToArray() };
            DialogResult dr = DialogResult.None;
            Harness.WithDialog<InputStandingPipeLengthForm>(() => dr = new InputStandingPipeLengthForm(stBrace).ShowDialog(), f =>
            {
                TextBox[] txtArr = Harness.Get<TextBox[]>(f, "_txtArrLength");
                Assert.Equal("4000", txtArr[11].Text);
                for (int i = 0; i < 12; i++) txtArr[i].Text = (100 * (i + 1)).ToString();
                Harness.Get<Button>(f, "btn_ok").PerformClick();
            });
            Assert.Equal(DialogResult.OK, dr);
            Assert.Equal(Enumerable.Range(1, 12).Select(i => 100.0 * i), Global.dArrManStandingPipeLength);
        }

        [Fact]
        public void AreaListFormListsServersAreasOfTheSameName()
        {
            Harness.OpenPalette("arealist");
            foreach (string strPlan in new[] { "a.dwg", "b.dwg" })
                Global.WebAccessPostData(Constants.strURLErpAreaProcess, "mode=create_area&project_id=p11&area_name=A&plan_filename=" + strPlan + "&access_mode=app");
            JObject reply = JObject.Parse(Global.WebAccessPostData(Constants.strURLErpAreaProcess, "project_id=p11&area_name=A&access_mode=app&mode=get_area_list_same_area_name"));
            using (AreaListForm frm = new AreaListForm((JArray)reply["data"]))
            {
                frm.Show();
                ListView lv = Harness.Get<ListView>(frm, "listView_area");
                Assert.Equal(new[] { "a.dwg", "b.dwg" }, lv.Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text));
                Assert.Equal("A", lv.Items[0].SubItems[1].Text);
            }
        }

        [Fact]
        public void PickedServerAreaGivesTheCurrentAreaItsId()
        {
            Harness.OpenPalette("areapick", "{\"entities\":[{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[1000,0],[1000,800],[0,800]],\"closed\":true}]}");
            foreach (string strPlan in new[] { "a.dwg", "b.dwg" })
                Global.WebAccessPostData(Constants.strURLErpAreaProcess, "mode=create_area&project_id=p12&area_name=A&plan_filename=" + strPlan + "&access_mode=app");
            JArray data = (JArray)JObject.Parse(Global.WebAccessPostData(Constants.strURLErpAreaProcess, "project_id=p12&area_name=A&access_mode=app&mode=get_area_list_same_area_name"))["data"];
            string strCfg = (Constants.strProjectFolderPath + "areapick.dwg\\Data\\" + Global.strProjectName + "\\A\\").Replace('\\', '/');
            Directory.CreateDirectory(strCfg);
            AreaListForm frm = new AreaListForm(data);
            frm.Show();
            ListView lv = Harness.Get<ListView>(frm, "listView_area");
            System.Drawing.Rectangle rc = lv.Items[1].Bounds;
            Harness.Call(lv, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, rc.X + 2, rc.Y + 2, 0));
            Assert.Equal((string)data[1]["area_id"], Global.strAreaId);
            Assert.Contains("AREA_ID=" + data[1]["area_id"], File.ReadAllText(strCfg + Constants.strConfigIniFileName));
            Assert.False(frm.Visible);
        }
    }
}
