using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Elletro;
using OfficeOpenXml;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;
using Application = System.Windows.Forms.Application;
using Timer = System.Windows.Forms.Timer;

namespace Elletro.Tests
{
    // The legend and estimate window as the palette opens it.
    public class LegendFormTests
    {
        const string strProject = "시험현장";
        static readonly string strEstDir = Path.Combine(Harness.Bin, "Estimate");
        // Not Constants.strProjectFolderPath: Mono runs Constants' initializer (which reads the server
        // address from Program.ini) when a method naming one of its static fields is compiled,
        // before the server stand-in has written its address.
        static readonly string strProjectDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Elletro");

        /// <summary>Drawing with area A of project 시험현장, signed in as strId; opens the window with btn_legend.</summary>
        static LegendForm Open(string strName, string strId = "tester", string strPw = "pw1")
        {
            Harness.StartServer();
            Directory.CreateDirectory(strProjectDir);
            File.WriteAllText(Path.Combine(strProjectDir, strName + ".ini"), "[SET_PROJECT]\r\nNAME=" + strProject + "\r\n");
            Harness.SetLogin(strId, strPw, true);
            Harness.StartCad(strName, "{\"entities\":[{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[1000,0],[1000,1000],[0,1000]],\"closed\":true}]}");
            CadHost.Execute("Briredex");
            Harness.NoHostError();
            Harness.Get<Button>(MyCommands._myPalette, "btn_legend").PerformClick();
            return Application.OpenForms.OfType<LegendForm>().Last();
        }

        /// <summary>Answers the file dialog of btn_loadQuantity with the given files.</summary>
        static void Import(LegendForm form, params string[] arrPath)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
                if (dlg == null) return;
                timer.Stop();
                Control[] all = Flatten(dlg).ToArray();
                all.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = string.Join(" ", arrPath.Select(p => "\"" + p + "\""));
                all.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            };
            timer.Start();
            try { Harness.Get<Button>(form, "btn_loadQuantity").PerformClick(); } finally { timer.Dispose(); }
        }

        static System.Collections.Generic.IEnumerable<Control> Flatten(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Flatten(x)));

        /// <summary>Estimate files as SaveManEstimateData (braces, fixtures, joint) and SaveStopperEstimateData write them.</summary>
        static string[] WriteDatFiles()
        {
            string strDir = Path.Combine(Harness.Work, "est");
            Directory.CreateDirectory(strDir);
            StringBuilder sb = new StringBuilder("1\nTrue\n" + Constants.strLayerLegendLL4 + "\n");
            for (int i = 0; i < 12; i++) sb.Append(i == 4 ? "3,0,1\n" : "0,0,0\n");   // D65: 3 four-way, 1 longitudinal
            sb.Append("3,3\n0,0\n0,0\n");                                                 // supports, anchors
            sb.Append("1\nTrue\n" + Constants.strLayerLegendFixtureShortHangerOneWay + "\n0\n5\n0\n0\n0\n");
            sb.Append("False\n\n" + string.Concat(Enumerable.Repeat("0\n", 10)));
            string strBrace = Path.Combine(strDir, "A_qty(2)_견적(수동).dat");
            File.WriteAllText(strBrace, sb.ToString());
            string strStopper = Path.Combine(strDir, "B_스토퍼견적.dat");
            File.WriteAllText(strStopper, "B\n1\n" + Constants.strLayerLegendStopper + "\nZV-ST 24\n4\n16\n");
            return new[] { strBrace, strStopper };
        }

        /// <summary>Imports both files and draws the total legend tables (btn_output), which loads their quantities into the palette's legend
        /// dictionaries and then draws the tables through InsertBlockPickPoint; that method names the WPF
        /// MessageBox and cannot load under Mono.</summary>
        static void LoadQuantities(LegendForm form)
        {
            Import(form, WriteDatFiles());
            try { Harness.Get<Button>(form, "btn_output").PerformClick(); } catch (FileNotFoundException) { }
        }

        /// <summary>Runs the quotation; returns the xlsx path of the quote number shown before.</summary>
        static string Quote(LegendForm form)
        {
            string strXlsx = Path.Combine(strEstDir, strProject, Constants.strEstimateFileName + "_" + strProject + "(" + Harness.Get<TextBox>(form, "txt_formatNo").Text + ").xlsx");
            File.Delete(strXlsx);
            File.Delete(Path.ChangeExtension(strXlsx, ".pdf"));
            Harness.Get<Button>(form, "btn_excelEstimate").PerformClick();
            return strXlsx;
        }

        [Fact]
        public void OpenLoadsPriceListNamesQuoteNumberAndSavedList()
        {
            Directory.CreateDirectory(strEstDir);
            File.WriteAllText(Path.Combine(strEstDir, Constants.strFormatNoIniFileName), "[FORMAT]\r\nUSE_UNITPRICE=True\r\nDAY=" + DateTime.Now.Day + "\r\nNO=4\r\n");
            string strArea = Path.Combine(strProjectDir, "legend0.dwg", Constants.strDataFolderName, strProject, "A") + "/";
            Directory.CreateDirectory(strArea);
            File.WriteAllText(strArea + Constants.strLoadQuantityFileName, "B1,3,/x/B1_qty(3)_견적(수동).dat\n");

            LegendForm form = Open("legend0");
            ComboBox cmb = Harness.Get<ComboBox>(form, "cmb_unitPriceType");
            Assert.Equal(new[] { "관급용단가표", "관급용노무비(상반기)", "관급용노무비(하반기)" }, cmb.Items.Cast<string>());
            Assert.Equal("관급용단가표", cmb.Text);
            Assert.True(cmb.Enabled);
            Assert.Equal(string.Format("MS{0:yy}-{0:MMdd}05", DateTime.Now), Harness.Get<TextBox>(form, "txt_formatNo").Text);
            ListViewItem item = Harness.Get<ListView>(form, "listView1").Items.Cast<ListViewItem>().Single();
            Assert.Equal(new[] { "B1", "3", "/x/B1_qty(3)_견적(수동).dat" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            form.Close();
        }

        [Fact]
        public void ImportListsNamesAndQuantitiesOfDatFiles()
        {
            LegendForm form = Open("legend1");
            string[] arrDat = WriteDatFiles();
            Import(form, arrDat);
            var rows = Harness.Get<ListView>(form, "listView1").Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text + "|" + i.SubItems[2].Text);
            Assert.Equal(new[] { "A(수동)|2|" + arrDat[0], "B|1|" + arrDat[1] }, rows);
            form.Close();
        }

        [Fact]
        public void EditingQuantityCellCommitsOnEnter()
        {
            LegendForm form = Open("legend2");
            Import(form, WriteDatFiles());
            ListView lv = Harness.Get<ListView>(form, "listView1");
            form.Activate();
            Application.DoEvents();
            TextBox txt = Harness.Get<TextBox>(form, "textBox1");
            System.Drawing.Rectangle rc = lv.Items[0].SubItems[1].Bounds;
            Harness.Call(lv, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, rc.X + 2, rc.Y + 2, 0));
            Assert.True(txt.Visible && txt.Focused);
            txt.Text = "7";
            Harness.Call(txt, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Application.DoEvents();
            Assert.False(txt.Visible);
            // Windows moves the focus as the box hides, which raises Leave; under Mono it moves with the next click.
            lv.Focus();
            Assert.Equal("7", lv.Items[0].SubItems[1].Text);
            form.Close();
        }

        [Fact]
        public void QuotationWritesQuantitiesAndPricesToXlsxAndPdf()
        {
            LegendForm form = Open("legend4", "test05", "pw2");
            Assert.Equal(Constants.strUnitPriceAgencyFileName, Harness.Get<ComboBox>(form, "cmb_unitPriceType").Text);
            LoadQuantities(form);
            Harness.Get<CheckBox>(form, "chk_unitPrice").Checked = true;
            string strXlsx = Quote(form);
            Assert.Empty(Harness.Messages);
            Assert.True(File.Exists(Path.ChangeExtension(strXlsx, ".pdf")));
            using (ExcelPackage p = new ExcelPackage(new FileInfo(strXlsx)))
            {
                ExcelWorksheet ws = p.Workbook.Worksheets[1];
                Func<string, string, int> row = (n, s) => Enumerable.Range(35, 149).First(r => ws.Cells["B" + r].Text == n && ws.Cells["L" + r].Text == s);
                Assert.Equal("A", ws.Cells["AK34"].Text);
                Assert.Equal("B", ws.Cells["AL34"].Text);
                int r1 = row("일체형 수평 4방향 흔들림 방지 버팀대-L4", "D65"), r2 = row("내진스토퍼(이동,전도방지형)", "H240");
                Assert.Equal(6.0, ws.Cells["AK" + r1].Value);
                Assert.Equal(120000.0, ws.Cells["W" + r1].Value);
                Assert.Equal(4.0, ws.Cells["AL" + r2].Value);
                Assert.Equal(10.0, ws.Cells["AK" + row("가지배관 고정장치(단축)", "D25")].Value);
                Assert.Equal(16.0, ws.Cells["AL" + row("스토퍼 내진앵커", "M12")].Value);
                Assert.False(ws.Row(165).Hidden);
                Assert.True(ws.Row(row("횡방향 흔들림 방지 버팀대- L", "D65")).Hidden);
            }
            form.Close();
        }

        [Fact]
        public void LaborCostQuotationFillsSheet8()
        {
            LegendForm form = Open("legend9", "test05", "pw2");
            LoadQuantities(form);
            Harness.Get<ComboBox>(form, "cmb_unitPriceType").SelectedItem = "관급용노무비(상반기)";
            string strXlsx = Quote(form);
            Assert.Empty(Harness.Messages);
            Assert.True(File.Exists(Path.ChangeExtension(strXlsx, ".pdf")));
            using (ExcelPackage p = new ExcelPackage(new FileInfo(strXlsx)))
            {
                ExcelWorksheet ws = p.Workbook.Worksheets[8];
                int r = Enumerable.Range(5, 64).First(n => ws.Cells["B" + n].Text == "내진스토퍼(이동,전도방지형)" && ws.Cells["L" + n].Text == "H240");
                Assert.Equal("관급용노무비(상반기)", p.Workbook.Worksheets[1].Cells["A1"].Text);
                Assert.Equal(new[] { "A", "B" }, new[] { ws.Cells["AF3"].Text, ws.Cells["AG3"].Text });
                Assert.Equal(4.0, ws.Cells["AG" + r].Value);
                Assert.True(p.Workbook.Worksheets[5].Row(r - 1).Hidden);
            }
            form.Close();
        }

        [Fact]
        public void UnitPriceCheckTogglesPricesAndCombo()
        {
            LegendForm form = Open("legend5");
            CheckBox chk = Harness.Get<CheckBox>(form, "chk_unitPrice");
            chk.Checked = false;
            Assert.False(Global.bUseUnitPrice);
            Assert.False(Harness.Get<ComboBox>(form, "cmb_unitPriceType").Enabled);
            chk.Checked = true;
            Assert.True(Global.bUseUnitPrice);
            Assert.True(Harness.Get<ComboBox>(form, "cmb_unitPriceType").Enabled);
            form.Close();
        }

        [Fact]
        public void OpenFolderCreatesEstimateFolderWithoutError()
        {
            LegendForm form = Open("legend6");
            Harness.Get<Button>(form, "btn_openFolder").PerformClick();
            Assert.True(Directory.Exists(Path.Combine(strEstDir, strProject)));
            Assert.Empty(Harness.Messages);
            form.Close();
        }

        [Fact]
        public void OtherCompanyGetsPdfOnly()   // the government list on the general template: labour layout
        {
            LegendForm form = Open("legend7");
            LoadQuantities(form);
            string strXlsx = Quote(form);
            Assert.True(File.Exists(Path.ChangeExtension(strXlsx, ".pdf")));
            Assert.False(File.Exists(strXlsx));
            form.Close();
        }

        [Fact]
        public void OutputReportsAnEstimateFileThatCannotBeRead()
        {
            LegendForm form = Open("legend10");
            string[] arrDat = WriteDatFiles();
            Import(form, arrDat);
            File.Delete(arrDat[0]);
            try { Harness.Get<Button>(form, "btn_output").PerformClick(); } catch (FileNotFoundException) { }
            Assert.Contains(Harness.Messages, m => m.Contains("A(수동) 견적 파일 읽기 실패!"));
            form.Close();
        }

        [Fact]
        public void EmptyListRefusesOutputAndQuotation()
        {
            LegendForm form = Open("legend8");
            Harness.Get<Button>(form, "btn_output").PerformClick();
            Harness.Get<Button>(form, "btn_excelEstimate").PerformClick();
            Assert.Contains(Harness.Messages, m => m.Contains("다른 도면의 견적 수량을 가져 오세요!"));
            Assert.Contains(Harness.Messages, m => m.Contains("견적 수량이 없습니다!"));
            form.Close();
        }
    }
}
