using System.IO;
using System.Windows.Forms;
using Elletro;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;

namespace Elletro.Tests
{
    // Issue 4: the host loads the plug-in, the palette command checks for updates and opens the palette, which signs in.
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
