using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OBVEREX;
using Razer.Chroma.Broadcast;
using Xunit;

namespace Z_SYNC.Tests
{
    /// <summary>
    /// The window, the options and the LED editor, driven through frmHome's handlers.
    /// </summary>
    public class FormTests
    {
        /// <summary>
        /// Clears the settings, opens the form and clicks the pattern mode button, so the LED
        /// editor's combos, tiles and track bars respond the way they do after a user opens it.
        /// </summary>
        static frmHome OpenEditor()
        {
            Harness.NewDirectory();
            frmHome form = Harness.Open();
            Harness.Call(form, "btnPatternMode_MouseClick", null, null);
            return form;
        }

        static T Control<T>(frmHome form, string name)
        {
            return Harness.Get<T>(form, name);
        }

        /// <summary>
        /// LedChannel holds one list of tiles per channel combo. Group 0 belongs to cbPatternCH1
        /// and group 1 to cbPatternCH2.
        /// </summary>
        static List<LedControl> Tiles(frmHome form, int group)
        {
            return Harness.Get<List<LedControl>[]>(form, "LedChannel")[group];
        }

        /// <summary>
        /// Setting SelectedItem raises the combo's selection change handler, just as a pick made in
        /// the UI does.
        /// </summary>
        static void Choose(frmHome form, string combo, string model)
        {
            Control<ComboBox>(form, combo).SelectedItem = model;
        }

        /// <summary>The reports with the given command byte, as bytes.</summary>
        static List<byte[]> Reports(string output, int command)
        {
            // Trim removes a trailing carriage return, and blank lines are skipped. Each token is
            // parsed as hex, and only 65-byte reports whose byte 1 matches are kept. For example,
            // the line "00 35 00 ..." gives report[1] = 0x35.
            return output.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0)
                .Select(line => line.Split(' ').Select(hex => System.Convert.ToByte(hex, 16)).ToArray())
                .Where(report => report.Length == 65 && report[1] == command).ToList();
        }

        [Fact]
        public void WindowDragsHidesToTrayAndExits()
        {
            Harness.NewDirectory();
            frmHome form = Harness.Open();
            Point start = form.Location;
            // The mouse goes down at (10, 5) and moves to (14, 3), so the window should move by
            // the same offset, +4 and -2.
            Harness.Call(form, "panTop_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0));
            Harness.Call(form, "panTop_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 0, 14, 3, 0));
            Assert.Equal(new Point(start.X + 4, start.Y - 2), form.Location);

            Harness.Call(form, "btnClose_MouseClick", null, null);
            Assert.False(form.Visible);
            Harness.Call(form, "notifyIcon1_MouseDoubleClick", null, null);
            Assert.True(form.Visible);

            // Exit should dispose the form and clear the home animation thread field, not just
            // hide the window as Close did above.
            Harness.Call(form, "exitToolStripMenuItem_Click", null, null);
            Assert.True(form.IsDisposed);
            Assert.Null(Harness.Get<Thread>(form, "threadHomeAnimation"));
        }

        [Fact]
        public void MenuSwitchesPanelsAndColoursTheActiveItem()
        {
            Harness.NewDirectory();
            frmHome form = Harness.Open();
            // The accent and text colours are read from the colour buttons before switching. The
            // active menu item should take the accent colour and the others the text colour.
            Color accent = Control<Button>(form, "btnAccentColor").BackColor;
            Color text = Control<Button>(form, "btnTextColor").BackColor;

            Harness.Call(form, "btnConfigure_MouseClick", null, null);
            Assert.True(Control<Panel>(form, "panConfigure").Visible);
            Assert.False(Control<Panel>(form, "panHome").Visible);
            Assert.Equal(accent, Control<Button>(form, "btnConfigure").ForeColor);
            Assert.Equal(text, Control<Button>(form, "btnHome").ForeColor);

            Harness.Call(form, "btnOption_MouseClick", null, null);
            Assert.True(Control<Panel>(form, "panOption").Visible);
            Assert.False(Control<Panel>(form, "panConfigure").Visible);

            Harness.Call(form, "btnHome_MouseClick", null, null);
            Assert.True(Control<Panel>(form, "panHome").Visible);
            Assert.Equal(accent, Control<Button>(form, "btnHome").ForeColor);
            form.Close();
        }

        [Fact]
        public void SkinAndChosenColoursSurviveTwoRestarts()
        {
            Harness.NewDirectory();
            frmHome form = Harness.Open();
            // Skin index 1 is checked after each restart through panLeft's background, 57, 59, 62.
            Control<ComboBox>(form, "cbSkin").SelectedIndex = 1;
            // What the colour buttons do once the dialog answers OK.
            form.SetAllAccentColor(Color.FromArgb(10, 200, 30));
            form.SetAllTextColor(Color.FromArgb(90, 80, 70));
            form.SaveConfig();
            form.Close();

            // NewDirectory(false) keeps the files beside the program but changes the working
            // directory. Both restarts must therefore find the settings saved beside the program.
            for (int start = 0; start < 2; start++)
            {
                // Each start from another working directory, as from a shortcut.
                Harness.NewDirectory(false);
                form = Harness.Open();
                Assert.Equal(1, Control<ComboBox>(form, "cbSkin").SelectedIndex);
                Assert.Equal(Color.FromArgb(57, 59, 62).ToArgb(), Control<Panel>(form, "panLeft").BackColor.ToArgb());
                Assert.Equal(Color.FromArgb(10, 200, 30).ToArgb(), Control<Button>(form, "btnAccentColor").BackColor.ToArgb());
                Assert.Equal(Color.FromArgb(10, 200, 30).ToArgb(), Control<Label>(form, "lbHomeSystem").ForeColor.ToArgb());
                Assert.Equal(Color.FromArgb(90, 80, 70).ToArgb(), Control<Label>(form, "lbLanguage").ForeColor.ToArgb());
                form.Close();
            }
        }

        [Fact]
        public void ChannelModelBuildsTilesAndStripBarReplacesThem()
        {
            // LF-120 builds one fan tile with 18 LEDs. Switching to the strip bar replaces it with
            // a 40-LED bar on the same channel that shares the same PatternDetail object, and
            // Disconnected leaves the group empty.
            frmHome form = OpenEditor();
            Choose(form, "cbPatternCH1", "LF-120");
            LedControl fan = Tiles(form, 0).Single();
            Assert.Equal(LedControlType.LedFan, fan.Type);
            Assert.Equal(18, fan.LedCount);

            Choose(form, "cbPatternCH1", "LED Strip bar");
            LedControl bar = Tiles(form, 0).Single();
            Assert.Equal(LedControlType.LedStripBar, bar.Type);
            Assert.Equal(40, bar.LedCount);
            Assert.Equal(fan.Ch, bar.Ch);
            Assert.Same(fan.PatternDetail, bar.PatternDetail);

            Choose(form, "cbPatternCH1", "Disconnected");
            Assert.Empty(Tiles(form, 0));
            form.Close();
        }

        [Fact]
        public void PlusAddsOnTheLowestFreeChannelAndRemoveTakesTheLast()
        {
            frmHome form = OpenEditor();
            // CH1's SF-140 tile takes channel 0 and CH2's strip bar takes channel 1, so channel
            // numbers are shared across both groups.
            Choose(form, "cbPatternCH1", "SF-140");
            Choose(form, "cbPatternCH2", "LED Strip bar");
            Harness.Call(form, "btnPatternFanPlusCh1_MouseClick", null, null);
            // A strip bar is not of channel 1's kind.
            Harness.Call(form, "btnPatternStripBarPlusCh1_MouseClick", null, null);
            // The fan plus skips channel 1, which CH2's bar holds, and takes 2. The ignored
            // strip-bar plus adds nothing, and the new tile copies the group's model.
            Assert.Equal(new[] { 0, 2 }, Tiles(form, 0).Select(tile => tile.Ch));
            Assert.All(Tiles(form, 0), tile => Assert.Equal("SF-140", tile.Model));

            // Remove drops CH1's last tile, channel 2, which frees it. The strip-bar plus on CH2
            // then takes that channel.
            Harness.Call(form, "btnPatternRemoveCh1_MouseClick", null, null);
            Harness.Call(form, "btnPatternStripBarPlusCh2_MouseClick", null, null);
            Assert.Equal(new[] { 0 }, Tiles(form, 0).Select(tile => tile.Ch));
            Assert.Equal(new[] { 1, 2 }, Tiles(form, 1).Select(tile => tile.Ch));
            Assert.Equal(LedControlType.LedStripBar, Tiles(form, 1)[1].Type);
            form.Close();
        }

        [Fact]
        public void TickedTilesChangeTogetherAndAClickShowsTheTilesEffect()
        {
            frmHome form = OpenEditor();
            Choose(form, "cbPatternCH1", "SF-120");
            // The two clicks give three SF-120 tiles on CH1. Ticking the first and third makes
            // speed changes apply only to them, so the middle tile keeps the default medium.
            Harness.Call(form, "btnPatternFanPlusCh1_MouseClick", null, null);
            Harness.Call(form, "btnPatternFanPlusCh1_MouseClick", null, null);
            List<LedControl> tiles = Tiles(form, 0);
            tiles[0].checkBox1.Checked = true;
            tiles[2].checkBox1.Checked = true;
            Control<TrackBar>(form, "tbPatternDetailSpeed").Value = 0;
            Assert.Equal(new[] { SpeedType.low, SpeedType.medium, SpeedType.low }, tiles.Select(tile => tile.PatternDetail.SpeedType).ToArray());

            tiles[0].checkBox1.Checked = false;
            tiles[2].checkBox1.Checked = false;
            tiles[1].PatternDetail.EffectType = EffectType.Static;
            // Clicking a tile, passed as the sender, loads that tile's effect into the detail
            // controls. Static shows the static colour label and hides the speed bar.
            Harness.Call(form, "btnPatternFan_MouseClick", tiles[1], null);
            Assert.Equal((int)EffectType.Static, Control<ComboBox>(form, "cbPatternEffect").SelectedIndex);
            Assert.True(Control<Label>(form, "lbPatternDetailStaticColor").Visible);
            Assert.False(Control<TrackBar>(form, "tbPatternDetailSpeed").Visible);

            // With no tile ticked, the effect change reaches only the tile last clicked. Tile 0
            // keeps the default RainbowWave.
            Control<ComboBox>(form, "cbPatternEffect").SelectedIndex = (int)EffectType.Gradient;
            Assert.Equal(EffectType.Gradient, tiles[1].PatternDetail.EffectType);
            Assert.Equal(EffectType.RainbowWave, tiles[0].PatternDetail.EffectType);
            form.Close();
        }

        [Fact]
        public void ApplyInPatternModeSendsEachTilesSettings()
        {
            frmHome form = OpenEditor();
            Choose(form, "cbPatternCH1", "SF-120");
            Choose(form, "cbPatternCH2", "LED Strip bar");
            PatternDetailInfo detail = Tiles(form, 0)[0].PatternDetail;
            detail.EffectType = EffectType.Wave;
            detail.SpeedType = SpeedType.high;
            detail.DirectType = DirectType.Backward;
            detail.Color1 = Color.FromArgb(1, 2, 3);
            detail.Temp2H = 60;

            // One 0x35 report is expected per tile: CH1's SF-120 and CH2's strip bar.
            List<byte[]> reports = Reports(Harness.Reports(() => Harness.Call(form, "btnPatternApply_MouseClick", null, null)), 0x35);
            Assert.Equal(2, reports.Count);
            // Byte 2 is the channel (0), byte 4 the LED count (16), byte 5 the effect, and bytes
            // 10 to 12 Color1's 1, 2, 3.
            Assert.Equal(new byte[] { 0x35, 0, 0, 16, (byte)EffectType.Wave, 0, 1, 0, 0xff, 1, 2, 3 }, reports[0].Skip(1).Take(12));
            // The temperature thresholds fall on every second byte from 19, with Temp2H's 60
            // between the defaults 25 and 45.
            Assert.Equal(new byte[] { 25, 0, 60, 0, 45, 0 }, reports[0].Skip(19).Take(6));
            // The second report carries channel 1 and the strip bar's 40 LEDs, with the default
            // RainbowWave effect.
            Assert.Equal(new byte[] { 0x35, 1, 0, 40, (byte)EffectType.RainbowWave }, reports[1].Skip(1).Take(5));
            // After Apply the form is back on the home panel.
            Assert.True(Control<Panel>(form, "panHome").Visible);
            form.Close();
        }

        [Fact]
        public void ApplySavesChannelsAndModeAndCancelLeavesThem()
        {
            frmHome form = OpenEditor();
            Harness.Call(form, "tabCustomMode_MouseClick", null, null);
            // Custom mode and the RFD-120 model are applied and saved. The form is then reopened
            // without NewDirectory, so those settings stay in place.
            Choose(form, "cbPatternCH1", "RFD-120");
            Harness.Call(form, "btnPatternApply_MouseClick", null, null);
            form.Close();

            form = Harness.Open();
            Harness.Call(form, "btnPatternMode_MouseClick", null, null);
            Harness.Call(form, "tabPatternMode_MouseClick", null, null);
            Choose(form, "cbPatternCH1", "LED 8");
            // Cancel must drop both the pattern tab and the LED 8 choice. The mode stays Custom in
            // memory, and after the next reopen as well.
            Harness.Call(form, "btnPatternCancel_MouseClick", null, null);
            Assert.Equal(LedModeType.Custom, Harness.Get<LedModeType>(form, "LedMode"));
            form.Close();

            form = Harness.Open();
            Assert.Equal(LedModeType.Custom, Harness.Get<LedModeType>(form, "LedMode"));
            Assert.Equal("RFD-120", Control<Label>(form, "lbPatternCH1").Text);
            // On the home panel, channel 1's list has eight slots. Only the first holds a tile,
            // the 18-LED RFD-120, and the rest are null.
            List<LedControl> home = Harness.Get<List<LedControl>[]>(form, "HomeLedChannel")[0];
            Assert.Equal(8, home.Count);
            Assert.Equal(18, home[0].LedCount);
            Assert.All(home.Skip(1), Assert.Null);
            form.Close();
        }

        [Fact]
        public void CustomPassStreamsPlanesScaledByBrightnessThenATrigger()
        {
            // The applied Custom mode streams from the start and after Configure, without the editor.
            Harness.NewDirectory();
            PatternDetailInfo detail = new PatternDetailInfo { EffectType = EffectType.Static, Color1 = Color.FromArgb(200, 100, 40) };
            List<LedControlInfo>[] applied = { new List<LedControlInfo> { new LedControlInfo { Ch = 0, Type = LedControlType.LedFan, Model = "LED 8", PatternDetail = detail } }, new List<LedControlInfo>() };
            // This writes the applied settings straight into LedInfo.json beside the program:
            // Custom mode, one static LED 8 fan on channel 0 coloured 200, 100, 40, and an empty
            // second group.
            File.WriteAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LedInfo.json"), new JObject(new JProperty("LedMode", "Custom"), new JProperty("LedChannelInfo", JArray.FromObject(applied))).ToString());
            frmHome form = null;
            // The capture covers the open and 300 ms of message pumping, so the stream started on
            // load can print.
            string start = Harness.Reports(() => { form = Harness.Open(); Harness.Pump(300); });
            string configure = Harness.Reports(() => { Harness.Call(form, "btnConfigure_MouseClick", null, null); Harness.Pump(300); });
            foreach (string output in new[] { start, configure })
            {
                // At full brightness, the channel-0 plane report should carry the red value 200 in
                // its first LED byte.
                Assert.Contains(Reports(output, 0x32), report => report[2] == 0 && report[6] == 200);
                Assert.NotEmpty(Reports(output, 0x33));
            }

            Harness.Call(form, "btnPatternMode_MouseClick", null, null);
            // Stopping the stream means the single AnimationPass below is the only writer to the
            // capture, so the report counts are exact.
            Harness.Call(form, "StopCustomAnimation");
            Control<TrackBar>(form, "tbPatternBrightCh1").Value = 1;
            string pass = Harness.Reports(() => Harness.Call(form, "AnimationPass", Harness.Get<List<LedControl>[]>(form, "LedChannel"), true));
            List<byte[]> planes = Reports(pass, 0x32);
            // There is one plane per colour component. Brightness 1 scales each value to a
            // quarter: 200 to 50, 100 to 25, 40 to 10.
            Assert.Equal(3, planes.Count);
            for (int plane = 0; plane < 3; plane++)
            {
                // Bytes 2 to 5 hold channel 0, a zero, the 8 LEDs and the plane index. Bytes 6 to
                // 13 hold the eight LED values.
                Assert.Equal(new byte[] { 0, 0, 8, (byte)plane }, planes[plane].Skip(2).Take(4));
                Assert.All(planes[plane].Skip(6).Take(8), value => Assert.Equal(new byte[] { 50, 25, 10 }[plane], value));
            }
            // The pass ends with exactly one 0x33 report after its three planes.
            Assert.Single(Reports(pass, 0x33));

            // What the editor changed and Cancel discarded is not sent.
            Tiles(form, 0)[0].PatternDetail.Color1 = Color.Black;
            string cancel = Harness.Reports(() => { Harness.Call(form, "btnPatternCancel_MouseClick", null, null); Harness.Pump(300); });
            // After Cancel, the red plane still shows 50, the applied 200 at the brightness set
            // above, not the 0 from the black the editor set.
            Assert.All(Reports(cancel, 0x32).Where(report => report[5] == 0), report => Assert.Equal(50, report[6]));
            Assert.NotEmpty(Reports(cancel, 0x32));
            form.Close();
        }

        [Fact]
        public void ChromaSendsTheBroadcastColours()
        {
            frmHome form = OpenEditor();
            Harness.Call(form, "tabChromaMode_MouseClick", null, null);
            Choose(form, "cbPatternCH1", "LED 10");
            // colors is static and shared by every test, so it is set to black again right after
            // the capture.
            RzChromaBroadcastAPI.colors[0] = Color.FromArgb(7, 8, 9);
            string output = Harness.Reports(() =>
            {
                Harness.Pump(300);
                // The sync stops inside the capture, so its thread writes nothing after standard
                // output is restored.
                Harness.Call(form, "StopRazerSync");
            });
            RzChromaBroadcastAPI.colors[0] = Color.Black;

            // Plane 0 carries red, so each of the ten LED 10 values should be colors[0]'s red, 7.
            byte[] red = Reports(output, 0x32).First(report => report[5] == 0);
            Assert.All(red.Skip(6).Take(10), value => Assert.Equal(7, value));
            Assert.NotEmpty(Reports(output, 0x33));
            form.Close();
        }
    }
}
