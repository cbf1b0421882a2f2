using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OBVEREX;
using Razer.Chroma.Broadcast;

namespace Z_SYNC
{
    public partial class frmHome : Form
    {
        /// <summary>
        /// The applied LED mode and channels, beside ConfigInfo.json in the program's folder.
        /// </summary>
        private static readonly string LedInfoFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LedInfo.json");

        /// <summary>
        /// The program's own id towards the Chroma broadcast service.
        /// </summary>
        private static readonly Guid ObverexGuidForRazer = new Guid("a2151b7c-1222-479b-b797-e6033b290517");

        private RzChromaBroadcastAPI chromaBroadcastApi = null;

        private void btnHomePatternMode_MouseClick(object sender, MouseEventArgs e)
        {
            this.OpenLedEditor(LedModeType.Pattern);
        }

        private void btnHomeCustomMode_MouseClick(object sender, MouseEventArgs e)
        {
            this.OpenLedEditor(LedModeType.Custom);
        }

        private void btnHomeChromaMode_MouseClick(object sender, MouseEventArgs e)
        {
            this.OpenLedEditor(LedModeType.Chroma);
        }

        /// <summary>
        /// Shows the editor in the given mode, built from the applied channels. Each tile gets a
        /// copy of its saved PatternDetail, so edits reach LedChannelInfo only through Apply.
        /// </summary>
        private void OpenLedEditor(LedModeType mode)
        {
            this.LedMode = mode;
            this.StopHomeAnimation();
            this.StopPatternAnimation();
            this.StopCustomAnimation();
            this.StopRazerSync();

            this.LoadLedChannelInfo();
            // The combos' handlers find the tiles built and only confirm their model.
            this.cbPatternCH1.SelectedItem = this.LedChannelInfo[0].Count > 0 ? this.LedChannelInfo[0][0].Model : "Disconnected";
            this.cbPatternCH2.SelectedItem = this.LedChannelInfo[1].Count > 0 ? this.LedChannelInfo[1][0].Model : "Disconnected";

            LedControl first = this.LedChannel[0].Concat(this.LedChannel[1]).FirstOrDefault();
            if (first != null)
                this.SelectLedControl(first);
            else
                this.SetPatternDetail(new PatternDetailInfo());

            this.panHome.Visible = false;
            this.panPatternMode.Visible = true;

            if (mode == LedModeType.Pattern)
                this.threadPatternAnimation = this.StartAnimation(this.LedChannel, false);
            else if (mode == LedModeType.Custom)
                this.threadCustomAnimation = this.StartAnimation(this.LedChannel, true);
            else
                this.StartRazerSync();
        }

        /// <summary>
        /// Rebuilds the editor's tiles, in the current mode, from the applied channels. Its callers
        /// stop the threads that walk LedChannel first.
        /// </summary>
        private void LoadLedChannelInfo()
        {
            for (int group = 1; group <= 2; group++)
            {
                this.RemoveAllLedControl(group);
                foreach (LedControlInfo info in this.LedChannelInfo[group - 1])
                {
                    if (info.Type == LedControlType.LedStripBar)
                        this.AddStripBar(group, info.Ch, info.Model, CopyPatternDetail(info.PatternDetail));
                    else
                        this.AddFan(group, info.Ch, info.Model, CopyPatternDetail(info.PatternDetail));
                }
            }
            this.ResetPositionLedControls();
        }

        private static PatternDetailInfo CopyPatternDetail(PatternDetailInfo patternDetail)
        {
            return JsonConvert.DeserializeObject<PatternDetailInfo>(JsonConvert.SerializeObject(patternDetail));
        }

        private void SetStripBar(int group, string model)
        {
            List<LedControl> group_LedChannel = this.LedChannel[group - 1];
            if (group_LedChannel.Count <= 0)
            {
                if (this.NextCh != 8)
                {
                    this.AddStripBar(group, this.NextCh, model, null);
                    this.ResetPositionLedControls();
                }
            }
            else if (group_LedChannel[0].Type == LedControlType.LedStripBar)
            {
                foreach (LedControl control in group_LedChannel)
                {
                    control.Model = model;
                    control.LedCount = this.GetLedCount(model);
                }
            }
            else
            {
                // Fans become strip bars on the same channels with the same PatternDetail.
                List<LedControl> removes = new List<LedControl>(group_LedChannel);
                foreach (LedControl control in removes)
                {
                    group_LedChannel.Remove(control);
                    this.AddStripBar(group, control.Ch, model, control.PatternDetail);
                }
                foreach (LedControl control in removes)
                {
                    this.panPattern.Controls.Remove(control);
                    control.Dispose();
                }
                this.ResetPositionLedControls();
            }
        }

        /// <summary>
        /// AddFan for a strip bar: a wide, short tile. The caller places it with
        /// ResetPositionLedControls.
        /// </summary>
        private LedControl AddStripBar(int group, int ch, string model, PatternDetailInfo patternDetail)
        {
            List<LedControl> group_LedChannel = this.LedChannel[group - 1];
            if (group_LedChannel.Count >= 8)
                return null;

            bool pattern = this.LedMode == LedModeType.Pattern;
            LedControl control = new LedControl(ch, LedControlType.LedStripBar, pattern ? OBVEREX.LedMode.Pattern : OBVEREX.LedMode.Custom, model, this.GetLedCount(model), pattern ? 85 : 144, pattern ? 40 : 50, this.GetLedControlBackColor(), this.GetLedControlOverColor(), btnAccentColor.BackColor, pattern && this.cbSkin.SelectedIndex == 2);
            control.PatternDetail = patternDetail ?? control.PatternDetail;
            control.MouseClick += btnPatternFan_MouseClick;
            if (!pattern)
            {
                control.MouseDown += btnCustomFan_MouseDown;
                control.MouseMove += btnCustomFan_MouseMove;
                control.MouseUp += btnCustomFan_MouseUp;
            }
            control.checkBox1.Visible = true;
            control.InitAnimation();
            this.panPattern.Controls.Add(control);
            group_LedChannel.Add(control);
            if (!pattern)
                control.SendToBack();
            return control;
        }

        /// <summary>
        /// Pattern mode: one row a group, as AddFan places them. Custom and Chroma: one grid of
        /// four a row over both groups in turn.
        /// </summary>
        private void ResetPositionLedControls()
        {
            int index = 0;
            for (int i = 0; i < this.LedChannel.Length; i++)
            {
                for (int j = 0; j < this.LedChannel[i].Count; j++, index++)
                {
                    this.LedChannel[i][j].Location = (this.LedMode == LedModeType.Pattern)
                        ? new Point(35 + (j * 88), 70 + (i * 174))
                        : new Point(82 + (index % 4 * 154), 68 + (index / 4 * 152));
                }
            }
        }

        private void RemoveAllLedControl(int group)
        {
            foreach (LedControl control in this.LedChannel[group - 1])
            {
                this.panPattern.Controls.Remove(control);
                control.Dispose();
            }
            this.LedChannel[group - 1].Clear();
        }

        private bool ExistCheckPattern(int group)
        {
            return this.LedChannel[group - 1].Exists(control => control.checkBox1.Checked);
        }

        private void btnPatternFan_MouseClick(object sender, MouseEventArgs e)
        {
            this.SelectLedControl((LedControl)sender);
        }

        private void SelectLedControl(LedControl control)
        {
            foreach (LedControl other in this.LedChannel[0].Concat(this.LedChannel[1]))
                other.UnSelected();
            control.Selected();
            this.SelectedLedControl = control;
            this.cbPatternEffect.SelectedIndex = (int)control.PatternDetail.EffectType;
            this.SetPatternDetail(control.PatternDetail);
        }

        /// <summary>
        /// The scheme of the detail handlers in frmHome.PatternDetail.cs: the ticked tiles take the
        /// effect, else the selected one; the panel then shows that effect's editors.
        /// </summary>
        private void cbPatternEffect_SelectedIndexChanged(object sender, EventArgs e)
        {
            EffectType effect = (EffectType)this.cbPatternEffect.SelectedIndex;
            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                foreach (LedControl ledControl in this.LedChannel[0].Concat(this.LedChannel[1]))
                {
                    ledControl.UnSelected();
                    if (ledControl.Connected && ledControl.checkBox1.Checked)
                    {
                        ledControl.PatternDetail.EffectType = effect;
                        this.SelectedLedControl = ledControl;
                    }
                }
                this.SelectedLedControl.Selected();
            }
            else if (this.SelectedLedControl != null)
            {
                this.SelectedLedControl.PatternDetail.EffectType = effect;
            }

            if (this.SelectedLedControl != null)
                this.SetPatternDetail(this.SelectedLedControl.PatternDetail);
        }

        private void btnPatternFanPlusCh1_MouseClick(object sender, MouseEventArgs e)
        {
            this.AddLedControlPlus(1, LedControlType.LedFan);
        }

        private void btnPatternFanPlusCh2_MouseClick(object sender, MouseEventArgs e)
        {
            this.AddLedControlPlus(2, LedControlType.LedFan);
        }

        private void btnPatternStripBarPlusCh1_MouseClick(object sender, MouseEventArgs e)
        {
            this.AddLedControlPlus(1, LedControlType.LedStripBar);
        }

        private void btnPatternStripBarPlusCh2_MouseClick(object sender, MouseEventArgs e)
        {
            this.AddLedControlPlus(2, LedControlType.LedStripBar);
        }

        /// <summary>
        /// Adds one tile of the button's kind on the lowest free channel, with the model chosen in
        /// the group's combo; nothing when the combo holds no model of that kind.
        /// </summary>
        private void AddLedControlPlus(int group, LedControlType type)
        {
            string model = (group == 1 ? this.cbPatternCH1 : this.cbPatternCH2).SelectedItem as string;
            if (model == null || model == "Disconnected" || (model == "LED Strip bar") != (type == LedControlType.LedStripBar) || this.NextCh == 8)
                return;

            if (type == LedControlType.LedStripBar)
                this.AddStripBar(group, this.NextCh, model, null);
            else
                this.AddFan(group, this.NextCh, model, null);
            this.ResetPositionLedControls();
        }

        private void btnPatternRemoveCh1_MouseClick(object sender, MouseEventArgs e)
        {
            this.RemoveLastLedControl(1);
        }

        private void btnPatternRemoveCh2_MouseClick(object sender, MouseEventArgs e)
        {
            this.RemoveLastLedControl(2);
        }

        /// <summary>
        /// Takes the group's last tile away; an emptied group shows "Disconnected".
        /// </summary>
        private void RemoveLastLedControl(int group)
        {
            List<LedControl> group_LedChannel = this.LedChannel[group - 1];
            if (group_LedChannel.Count == 0)
                return;

            LedControl control = group_LedChannel[group_LedChannel.Count - 1];
            group_LedChannel.Remove(control);
            this.panPattern.Controls.Remove(control);
            control.Dispose();
            if (group_LedChannel.Count == 0)
                (group == 1 ? this.cbPatternCH1 : this.cbPatternCH2).SelectedIndex = 0;
            this.ResetPositionLedControls();
        }

        private void btnCustomFan_MouseDown(object sender, MouseEventArgs e)
        {
            this.isDrag = true;
            this.SelectedLedControl = (LedControl)sender;
            this.dragStartPoint = e.Location;
            this.dragRect = this.SelectedLedControl.Bounds;
        }

        /// <summary>
        /// Once the tile is moved, picCanvas shows it at dragRect; the tile itself keeps its place
        /// and its mouse capture until release.
        /// </summary>
        private void btnCustomFan_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.isDrag == false)
                return;

            this.dragRect.Location = new Point(this.SelectedLedControl.Left + e.X - this.dragStartPoint.X, this.SelectedLedControl.Top + e.Y - this.dragStartPoint.Y);
            if (this.picCanvas.Visible == false && this.dragRect.Location != this.SelectedLedControl.Location)
            {
                this.picCanvas.Visible = true;
                this.picCanvas.BringToFront();
            }
            this.drawCustomCanvas();
        }

        private void btnCustomFan_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.isDrag && this.picCanvas.Visible)
            {
                this.SelectedLedControl.Location = this.dragRect.Location;
                this.picCanvas.Visible = false;
            }
            this.isDrag = false;
        }

        /// <summary>
        /// Draws panPattern's tiles into bmpCustomPan, the dragged one at dragRect, and shows it
        /// on picCanvas. The stream threads call it too, so it runs on the UI thread.
        /// </summary>
        private void drawCustomCanvas()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(this.drawCustomCanvas));
                return;
            }

            this.gCustomPan.Clear(this.panPattern.BackColor);
            foreach (LedControl control in this.LedChannel[0].Concat(this.LedChannel[1]))
            {
                using (Bitmap image = new Bitmap(control.Width, control.Height))
                {
                    // Mono's DrawToBitmap clips to the tile's bounds in its parent, so the tile
                    // is drawn from the origin.
                    Point location = control.Location;
                    control.Location = Point.Empty;
                    control.DrawToBitmap(image, new Rectangle(0, 0, image.Width, image.Height));
                    control.Location = location;
                    this.gCustomPan.DrawImage(image, control == this.SelectedLedControl ? this.dragRect.Location : location);
                }
            }
            this.picCanvas.Image = this.bmpCustomPan;
            this.picCanvas.Invalidate();
        }

        /// <summary>
        /// Runs one animation loop on its own thread: every ~30 ms each connected tile steps and
        /// redraws; with stream set, its colours go to the controller as RazerSyncListenerFunc
        /// sends them.
        /// </summary>
        private Thread StartAnimation(List<LedControl>[] channels, bool stream)
        {
            Thread thread = new Thread(() => this.AnimationLoop(channels, stream));
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        private void AnimationLoop(List<LedControl>[] channels, bool stream)
        {
            while (true)
            {
                try
                {
                    this.AnimationPass(channels, stream);
                }
                catch (Exception)
                {
                    // A tile removed during the pass; the next pass sees the new lists.
                }
                Thread.Sleep(30);
            }
        }

        private void AnimationPass(List<LedControl>[] channels, bool stream)
        {
            for (int i = 0; i < channels.Length; i++)
            {
                // The bar's 0-3 as the steps WriteLedColorValues knows, and a copy of the list, both
                // read on the UI thread as in RazerSyncListenerFunc.
                int bright = 0;
                LedControl[] controls = null;
                this.Invoke((MethodInvoker)delegate
                {
                    bright = new[] { 0, 33, 66, 100 }[i == 0 ? this.tbPatternBrightCh1.Value : this.tbPatternBrightCh2.Value];
                    controls = channels[i].ToArray();
                });
                foreach (LedControl control in controls)
                {
                    if (control == null || !control.Connected)
                        continue;

                    control.Temperature = this.cpuTemperature;
                    control.StepAnimation();
                    control.DrawLedControlCustom();
                    if (stream)
                    {
                        WriteLedColorValues(control.Ch, control.LedCount, control.LED_output, control.LED_on, bright);
                        WriteLedTrigger();
                    }
                }
            }

            if (stream && this.picCanvas.Visible)
                this.drawCustomCanvas();
        }

        private static void StopThread(ref Thread thread)
        {
            if (thread != null)
            {
                thread.Abort();
                thread.Join();
                thread = null;
            }
        }

        public void StopPatternAnimation()
        {
            StopThread(ref this.threadPatternAnimation);
        }

        public void StopCustomAnimation()
        {
            StopThread(ref this.threadCustomAnimation);
        }

        public void StopHomeAnimation()
        {
            StopThread(ref this.threadHomeAnimation);
        }

        public void StopRazerSync()
        {
            StopThread(ref this.threadRazerSyncListener);
        }

        /// <summary>
        /// Saves the editor's tiles and the current mode, sends them in Pattern mode and returns
        /// home, where LoadLedChannelInfoHome starts the Custom or Chroma output.
        /// </summary>
        private void btnPatternApply_MouseClick(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < this.LedChannel.Length; i++)
            {
                this.LedChannelInfo[i] = this.LedChannel[i].Select(control => new LedControlInfo { Ch = control.Ch, Type = control.Type, Model = control.Model, PatternDetail = CopyPatternDetail(control.PatternDetail) }).ToList();
            }
            JObject ledInfo = new JObject(new JProperty("LedMode", this.LedMode.ToString()), new JProperty("LedChannelInfo", JArray.FromObject(this.LedChannelInfo)));
            File.WriteAllText(LedInfoFile, ledInfo.ToString());

            if (this.LedMode == LedModeType.Pattern)
                this.SyncLedControls();

            this.btnBack_MouseClick(sender, e);
        }

        private static JObject ReadLedInfo()
        {
            return File.Exists(LedInfoFile) ? JObject.Parse(File.ReadAllText(LedInfoFile)) : null;
        }

        private void LoadPatternModeInfo()
        {
            JObject ledInfo = ReadLedInfo();
            if (ledInfo != null)
                this.LedChannelInfo = ledInfo["LedChannelInfo"].ToObject<List<LedControlInfo>[]>();
        }

        /// <summary>
        /// The applied mode; a tab switch that was not applied is undone here.
        /// </summary>
        private void LoadLedModeInfo()
        {
            JObject ledInfo = ReadLedInfo();
            this.LedMode = (ledInfo == null) ? LedModeType.Pattern : ledInfo["LedMode"].ToObject<LedModeType>();
        }

        /// <summary>
        /// Rebuilds the home tiles from LedChannelInfo: eight entries a group, the tile of channel
        /// i at index i, null where the group has none; then the home animation runs them. The
        /// editor's previews stop; an applied Custom or Chroma mode's output runs on editor tiles
        /// rebuilt from LedChannelInfo.
        /// </summary>
        private void LoadLedChannelInfoHome()
        {
            this.StopPatternAnimation();
            this.StopCustomAnimation();
            this.StopRazerSync();
            this.StopHomeAnimation();
            for (int group = 1; group <= 2; group++)
            {
                this.RemoveAllLedControlHome(group);
                List<LedControlInfo> infos = this.LedChannelInfo[group - 1];
                for (int ch = 0; ch < 8; ch++)
                {
                    LedControlInfo info = infos.Find(x => x.Ch == ch);
                    LedControl control = null;
                    if (info != null)
                    {
                        int count = this.HomeLedChannel[group - 1].Count(x => x != null);
                        control = new LedControl(info.Ch, info.Type, OBVEREX.LedMode.Pattern, info.Model, this.GetLedCount(info.Model), 56, info.Type == LedControlType.LedStripBar ? 24 : 56, this.GetLedControlBackColor(), this.GetLedControlOverColor(), btnAccentColor.BackColor, false);
                        control.PatternDetail = CopyPatternDetail(info.PatternDetail);
                        control.Location = new Point(20 + (count * 60), 80 + ((group - 1) * 312));
                        control.InitAnimation();
                        this.panHomeChannel.Controls.Add(control);
                    }
                    this.HomeLedChannel[group - 1].Add(control);
                }
                (group == 1 ? this.lbPatternCH1 : this.lbPatternCH2).Text = infos.Count > 0 ? infos[0].Model : "Disconnected";
            }
            this.threadHomeAnimation = this.StartAnimation(this.HomeLedChannel, false);

            if (this.LedMode != LedModeType.Pattern)
                this.LoadLedChannelInfo();
            if (this.LedMode == LedModeType.Custom)
                this.threadCustomAnimation = this.StartAnimation(this.LedChannel, true);
            else if (this.LedMode == LedModeType.Chroma)
                this.StartRazerSync();
        }

        private void RemoveAllLedControlHome(int group)
        {
            foreach (LedControl control in this.HomeLedChannel[group - 1].Where(x => x != null))
            {
                this.panHomeChannel.Controls.Remove(control);
                control.Dispose();
            }
            this.HomeLedChannel[group - 1].Clear();
        }

        /// <summary>
        /// One 0x35 report per connected editor tile with its settings.
        /// </summary>
        private void SyncLedControls()
        {
            foreach (LedControl control in this.LedChannel[0].Concat(this.LedChannel[1]).Where(x => x.Connected))
            {
                PatternDetailInfo p = control.PatternDetail;
                WriteLedGroupSet(control.Ch, control.LedCount, p.EffectType, p.SpeedType, p.DirectType, p.SelectType, p.Color1, p.Color2, p.Color3, p.Temp1H, p.Temp1L, p.Temp2H, p.Temp2L, p.Temp3H, p.Temp3L);
            }
        }

        private void SendUsbHidData(byte[] data)
        {
            if (this.usbHidPort1.SpecifiedDevice != null)
                this.usbHidPort1.SpecifiedDevice.SendData(data);
        }

        /// <summary>
        /// The bold menu item and the bold tab take the accent colour, the others the text colour.
        /// </summary>
        private void SetAllMenuTextColor()
        {
            foreach (Button button in new[] { this.btnHome, this.btnConfigure, this.btnOption, this.tabPatternMode, this.tabCustomMode, this.tabChromaMode })
                button.ForeColor = button.Font.Bold ? this.btnAccentColor.BackColor : this.btnTextColor.BackColor;
        }

        /// <summary>
        /// Stores the text colour in btnTextColor (SaveConfig reads it there) and gives it to every
        /// label and radio button of the form, monitor labels included, but those that
        /// SetAllAccentColor colours.
        /// </summary>
        public void SetAllTextColor(Color textColor)
        {
            this.btnTextColor.BackColor = textColor;
            this.SetTextColor(this.Controls, textColor, new Control[] { this.lbRGBCh1, this.lbRGBCh2, this.lbHomeSystem, this.lbHomeGPU, this.lbHomeHDD, this.lbSetting, this.lbDevice });
            this.SetAllMenuTextColor();
        }

        private void SetTextColor(Control.ControlCollection controls, Color textColor, Control[] accentLabels)
        {
            foreach (Control control in controls)
            {
                if ((control is Label || control is RadioButton) && !accentLabels.Contains(control))
                    control.ForeColor = textColor;
                this.SetTextColor(control.Controls, textColor, accentLabels);
            }
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.Activate();
        }

        /// <summary>
        /// Closing the form, even hidden, runs frmHome_FormClosing, which stops the threads.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
