using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elletro;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;

namespace Elletro.Tests
{
    // The host loads the plug-in, the palette command checks for updates and opens the palette, which signs in.
    public class StartTests
    {
        [Fact]
        public void PaletteCommandOpensPaletteUnlockedAfterSignIn()
        {
            UserControl1 palette = Harness.OpenPalette("start");
            Assert.NotNull(palette);
            Assert.True(CadHost.Palettes[0].Visible);
            Assert.True(Global.bAuth);
            Assert.Equal("시험회사", Global.strCompanyName);
            Assert.True(Harness.Get<TabControl>(palette, "tabControl1").Enabled);
            Assert.True(Harness.Get<Button>(palette, "btn_setting").Enabled);
        }

        [Fact]
        public void PaletteLoadsDrawingSettingsAndAreas()
        {
            string strAreas = "{\"entities\":[" +
                "{\"type\":\"polyline\",\"layer\":\"구역_A\",\"points\":[[0,0],[1000,0],[1000,800],[0,800]],\"closed\":true}," +
                "{\"type\":\"polyline\",\"layer\":\"구역_B\",\"points\":[[2000,0],[3000,0],[3000,800],[2000,800]],\"closed\":true}]}";
            Directory.CreateDirectory(Constants.strProjectFolderPath);
            File.WriteAllText(Constants.strProjectFolderPath + "load.ini", "[SET_PROJECT]\r\nNAME=P1\r\n[MAIN_PIPE]\r\nCOLOR_25A=5\r\n[AREA]\r\nSHOWALL=True\r\nSEL_TEXT=B\r\n");
            UserControl1 palette = Harness.OpenPalette("load", strAreas);
            Assert.Equal("load.dwg", Global.strCurFileName);
            Assert.Equal("P1", Global.strProjectName);
            Assert.Equal(new[] { "A", "B" }, Harness.Get<ComboBox>(palette, "cmb_area").Items.Cast<string>());
            Assert.Equal("B", Global.strLocation);
            Assert.True(Harness.Get<CheckBox>(palette, "chk_showAllArea").Checked);
            Assert.Equal(5, Harness.Get<ZwSoft.ZwCAD.Colors.Color[]>(palette, "_arrColor")[0].ColorIndex);
        }

        [Fact]
        public void HidingPaletteRemovesKeyboardHookAndShowingAddsIt()
        {
            Harness.OpenPalette("hide");
            CadHost.Palettes[0].Visible = false;
            Assert.False(CadHost.SendKey(Keys.T) | CadHost.SendKey(Keys.F));
            CadHost.Palettes[0].Visible = true;
            Assert.True(CadHost.SendKey(Keys.T) | CadHost.SendKey(Keys.F));
            CadHost.Execute();
        }

        [Fact]
        public void WrongPasswordLeavesPaletteLocked()
        {
            Harness.StartServer();
            Harness.SetLogin("tester", "wrong", true);
            Harness.StartCad("locked");
            CadHost.Execute("Briredex");
            Harness.NoHostError();
            Assert.False(Global.bAuth);
            Assert.False(Harness.Get<TabControl>(MyCommands._myPalette, "tabControl1").Enabled);
        }

        [Fact]
        public void WrongPasswordLeavesHotkeysAndErpLocked()
        {
            Harness.StartServer();
            Harness.SetLogin("tester", "wrong", true);
            Harness.StartCad("locked2");
            CadHost.Execute("Briredex");
            Assert.False(Global.bErpAuth);
            Assert.False(CadHost.SendKey(Keys.T) | CadHost.SendKey(Keys.F));
        }

        [Fact]
        public void NewerVersionKeepsPaletteClosedAndSavesInstaller()
        {
            Harness.StartServer("9.9.9.9");
            Harness.SetLogin("tester", "pw1", true);
            Harness.StartCad("update");
            CadHost.Execute("Briredex");
            Harness.StartServer();
            Assert.Null(MyCommands._myPalette);
            Assert.Empty(CadHost.Palettes);
            Assert.True(File.Exists(Path.GetTempPath() + Constants.strSetupFileName));
        }
    }
}
