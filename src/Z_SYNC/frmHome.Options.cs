/*
 * Keeps the form's look and saved options in step. An accent colour is pushed to fixed controls,
 * to the monitor controls in five dictionaries, and to five icons. Each icon is redrawn from a
 * white resource through a GDI+ colour remap into a cached bitmap. The skin combo picks one of two
 * fixed palettes: the first uses dark greys, the second light greys. The language, skin, text
 * colour and accent colour are written as JSON by SaveConfig and read back by LoadConfig.
 * SaveConfig reads these values from controls, so anything that changes them must set the controls
 * first. The last handlers react to the LED channel combos and to the trackbar that sets one speed
 * for every connected LED.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using OBVEREX;

namespace Z_SYNC
{
    public partial class frmHome : Form
    {
        /// <summary>
        /// The language, skin and colours, beside the program whatever the working directory.
        /// </summary>
        private static readonly string ConfigInfoFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigInfo.json");

        /// <summary>
        /// Recolours every accent-coloured element with one colour. Fixed controls are set
        /// directly, the icons are redrawn, and then each monitor dictionary is walked. The skin
        /// handler calls this with a palette default; LoadConfig calls it with the saved colour.
        /// </summary>
        public void SetAllAccentColor(Color accentColor)
        {
            // This button's BackColor is the stored accent colour. SaveConfig reads it back, so it
            // must be set here or the new accent would not persist.
            btnAccentColor.BackColor = accentColor;

            // Each DrawIcon call redraws into its own cached bitmap and reassigns it to its button
            // or buttons, so all five icons take the accent at once.
            DrawIconBack(accentColor);
            DrawIconMin(accentColor);
            DrawIconClose(accentColor);
            DrawIconPlusBig(accentColor);
            DrawIconPlusSmall(accentColor);

            lbRGBCh1.ForeColor = accentColor;
            lbRGBCh2.ForeColor = accentColor;

            picTopLine.BackColor = accentColor;

            picHomeSystemLine.BackColor = accentColor;
            lbHomeSystem.ForeColor = accentColor;
            picHomeGPULine.BackColor = accentColor;
            lbHomeGPU.ForeColor = accentColor;
            picHomeHDDLine.BackColor = accentColor;
            lbHomeHDD.ForeColor = accentColor;
            
            btnPatternCustom1.BackColor = accentColor;
            btnPatternCustom2.BackColor = accentColor;
            btnPatternMode.BackColor = accentColor;
            btnCustomMode.BackColor = accentColor;
            
            btnPatternRemoveCh1.BackColor = accentColor;
            btnPatternRemoveCh2.BackColor = accentColor;

            btnPatternDetailSquare.FlatAppearance.BorderColor = accentColor;
            btnPatternApply.BackColor = accentColor;
            btnPatternCancel.BackColor = accentColor;
            btnPatternSyncMode.BackColor = accentColor;

            // MBMonitors, CPUMonitors, GPUMonitors, HDDMonitors1 and HDDMonitors2 are handled
            // alike. A MonitorInfo may lack its home label, configure label or chart, so each is
            // null-checked and skipped when absent. An empty dictionary simply does nothing.
            foreach (KeyValuePair<string, MonitorInfo> item in MBMonitors)
            {
                if (item.Value.HomeLabel != null) { item.Value.HomeLabel.SetAccentColor(accentColor); }
                if (item.Value.ConfigureLabel != null) { item.Value.ConfigureLabel.SetAccentColor(accentColor); }
                if (item.Value.ConfigureChart != null) { item.Value.ConfigureChart.SetAccentColor(accentColor); }
            }
            foreach (KeyValuePair<string, MonitorInfo> item in CPUMonitors)
            {
                if (item.Value.HomeLabel != null) { item.Value.HomeLabel.SetAccentColor(accentColor); }
                if (item.Value.ConfigureLabel != null) { item.Value.ConfigureLabel.SetAccentColor(accentColor); }
                if (item.Value.ConfigureChart != null) { item.Value.ConfigureChart.SetAccentColor(accentColor); }
            }
            foreach (KeyValuePair<string, MonitorInfo> item in GPUMonitors)
            {
                if (item.Value.HomeLabel != null) { item.Value.HomeLabel.SetAccentColor(accentColor); }
                if (item.Value.ConfigureLabel != null) { item.Value.ConfigureLabel.SetAccentColor(accentColor); }
                if (item.Value.ConfigureChart != null) { item.Value.ConfigureChart.SetAccentColor(accentColor); }
            }
            foreach (KeyValuePair<string, MonitorInfo> item in HDDMonitors1)
            {
                if (item.Value.HomeLabel != null) { item.Value.HomeLabel.SetAccentColor(accentColor); }
                if (item.Value.ConfigureLabel != null) { item.Value.ConfigureLabel.SetAccentColor(accentColor); }
                if (item.Value.ConfigureChart != null) { item.Value.ConfigureChart.SetAccentColor(accentColor); }
            }
            foreach (KeyValuePair<string, MonitorInfo> item in HDDMonitors2)
            {
                if (item.Value.HomeLabel != null) { item.Value.HomeLabel.SetAccentColor(accentColor); }
                if (item.Value.ConfigureLabel != null) { item.Value.ConfigureLabel.SetAccentColor(accentColor); }
                if (item.Value.ConfigureChart != null) { item.Value.ConfigureChart.SetAccentColor(accentColor); }
            }

            // The settings and device headers and the update button on the options page also take
            // the accent.
            picSettingLine.BackColor = accentColor;
            lbSetting.ForeColor = accentColor;
            picDeviceLine.BackColor = accentColor;
            lbDevice.ForeColor = accentColor;
            btnUpdate.BackColor = accentColor;
        }

        /// <summary>
        /// Walks the same five monitor dictionaries as SetAllAccentColor, with the same null
        /// checks, but sets only the background of the monitor labels and charts. Panels are
        /// coloured separately by the skin handler.
        /// </summary>
        public void SetMonitorControlsBackColor(Color backColor)
        {
            foreach (KeyValuePair<string, MonitorInfo> item in MBMonitors)
            {
                if (item.Value.HomeLabel != null) { item.Value.HomeLabel.SetBackColor(backColor); }
                if (item.Value.ConfigureLabel != null) { item.Value.ConfigureLabel.SetBackColor(backColor); }
                if (item.Value.ConfigureChart != null) { item.Value.ConfigureChart.SetBackColor(backColor); }
            }
            foreach (KeyValuePair<string, MonitorInfo> item in CPUMonitors)
            {
                if (item.Value.HomeLabel != null) { item.Value.HomeLabel.SetBackColor(backColor); }
                if (item.Value.ConfigureLabel != null) { item.Value.ConfigureLabel.SetBackColor(backColor); }
                if (item.Value.ConfigureChart != null) { item.Value.ConfigureChart.SetBackColor(backColor); }
            }
            foreach (KeyValuePair<string, MonitorInfo> item in GPUMonitors)
            {
                if (item.Value.HomeLabel != null) { item.Value.HomeLabel.SetBackColor(backColor); }
                if (item.Value.ConfigureLabel != null) { item.Value.ConfigureLabel.SetBackColor(backColor); }
                if (item.Value.ConfigureChart != null) { item.Value.ConfigureChart.SetBackColor(backColor); }
            }
            foreach (KeyValuePair<string, MonitorInfo> item in HDDMonitors1)
            {
                if (item.Value.HomeLabel != null) { item.Value.HomeLabel.SetBackColor(backColor); }
                if (item.Value.ConfigureLabel != null) { item.Value.ConfigureLabel.SetBackColor(backColor); }
                if (item.Value.ConfigureChart != null) { item.Value.ConfigureChart.SetBackColor(backColor); }
            }
            foreach (KeyValuePair<string, MonitorInfo> item in HDDMonitors2)
            {
                if (item.Value.HomeLabel != null) { item.Value.HomeLabel.SetBackColor(backColor); }
                if (item.Value.ConfigureLabel != null) { item.Value.ConfigureLabel.SetBackColor(backColor); }
                if (item.Value.ConfigureChart != null) { item.Value.ConfigureChart.SetBackColor(backColor); }
            }
        }

        /// <summary>
        /// Resting background of the LED "plus" buttons, chosen by the current skin index. Index 0
        /// gives (41,47,59) and index 1 gives (179,184,193). Any other index, including -1 when
        /// nothing is selected, gives black. Inside cbSkin_SelectedIndexChanged the index already
        /// holds the new skin, so the new palette's colour is returned.
        /// </summary>
        public Color GetLedControlBackColor()
        {
            if (this.cbSkin.SelectedIndex == 0)
            {
                return Color.FromArgb(41, 47, 59);
            }
            else if (this.cbSkin.SelectedIndex == 1)
            {
                return Color.FromArgb(179, 184, 193);
            }
            return Color.Black;
        }

        /// <summary>
        /// Hover and pressed background for the same LED buttons: (71,77,89) for skin 0 and
        /// (149,154,163) for skin 1. Each is 30 steps from the matching resting colour, lighter for
        /// skin 0 and darker for skin 1. Any other index gives black.
        /// </summary>
        public Color GetLedControlOverColor()
        {
            if (this.cbSkin.SelectedIndex == 0)
            {
                return Color.FromArgb(71, 77, 89);
            }
            else if (this.cbSkin.SelectedIndex == 1)
            {
                return Color.FromArgb(149, 154, 163);
            }
            return Color.Black;
        }

        /// <summary>
        /// Monitor control background for the current skin. The values match those that the skin
        /// handler passes to SetMonitorControlsBackColor: (50,56,70) for skin 0 and (228,229,230)
        /// for skin 1. Any other index gives black.
        /// </summary>
        public Color GetMonitorControlBackColor()
        {
            if (this.cbSkin.SelectedIndex == 0)
            {
                return Color.FromArgb(50, 56, 70);
            }
            else if (this.cbSkin.SelectedIndex == 1)
            {
                return Color.FromArgb(228, 229, 230);
            }
            return Color.Black;
        }

        /// <summary>
        /// Redraws the back-arrow icon in the given colour into the cached bitmap bmpBack through
        /// its Graphics gBack. The colour's own alpha is ignored; only its R, G and B are used.
        /// </summary>
        public void DrawIconBack(Color color)
        {
            // Clearing to fully transparent is needed before drawing. Without it the new icon
            // would be composited over the previous colour, and the old colour would show through
            // the partly transparent anti-aliased edges.
            gBack.SmoothingMode = SmoothingMode.AntiAlias;
            gBack.Clear(Color.FromArgb(0, 0, 0, 0));

            List<Color> oldColor = new List<Color>();
            // The remap table pairs white at alpha i with the target RGB at the same alpha i, for
            // all 256 alphas. A pixel (128,255,255,255) thus becomes (128,242,102,59) under the
            // first skin's accent, so soft edges keep their transparency. Pixels that are not pure
            // white at some alpha are left unchanged.
            for (int i = 0; i < 256; i++) { oldColor.Add(Color.FromArgb(i, 255, 255, 255)); }
            List<Color> newColor = new List<Color>();
            for (int i = 0; i < 256; i++) { newColor.Add(Color.FromArgb(i, color.R, color.G, color.B)); }

            // Each read of a resource makes a new bitmap: it and the remap table are released once drawn.
            using (Image icon = Z_SYNC.Properties.Resources.back)
            using (ImageAttributes imageAttributes = GetColorMap(oldColor, newColor))
            {
                // The source is the whole icon and the destination is the whole cached bitmap, so
                // the icon is scaled to the bitmap's size.
                gBack.DrawImage(icon, new Rectangle(0, 0, this.bmpBack.Width, this.bmpBack.Height),
                                0, 0, icon.Size.Width, icon.Size.Height, GraphicsUnit.Pixel, imageAttributes);
            }
            // The button gets the same cached bitmap object each time. Invalidate asks it to
            // repaint with the pixels just redrawn.
            this.btnBack.Image = this.bmpBack;
            this.btnBack.Invalidate();
        }

        /// <summary>
        /// Same steps as DrawIconBack, for the minimise button's icon, using gMin and bmpMin.
        /// </summary>
        public void DrawIconMin(Color color)
        {
            gMin.SmoothingMode = SmoothingMode.AntiAlias;
            gMin.Clear(Color.FromArgb(0, 0, 0, 0));

            List<Color> oldColor = new List<Color>();
            for (int i = 0; i < 256; i++) { oldColor.Add(Color.FromArgb(i, 255, 255, 255)); }
            List<Color> newColor = new List<Color>();
            for (int i = 0; i < 256; i++) { newColor.Add(Color.FromArgb(i, color.R, color.G, color.B)); }

            using (Image icon = Z_SYNC.Properties.Resources.icon_min)
            using (ImageAttributes imageAttributes = GetColorMap(oldColor, newColor))
            {
                gMin.DrawImage(icon, new Rectangle(0, 0, this.bmpMin.Width, this.bmpMin.Height),
                               0, 0, icon.Size.Width, icon.Size.Height, GraphicsUnit.Pixel, imageAttributes);
            }
            this.btnMin.Image = this.bmpMin;
            this.btnMin.Invalidate();
        }

        /// <summary>
        /// Same steps as DrawIconBack, for the close button's icon, using gClose and bmpClose.
        /// </summary>
        public void DrawIconClose(Color color)
        {
            gClose.SmoothingMode = SmoothingMode.AntiAlias;
            gClose.Clear(Color.FromArgb(0, 0, 0, 0));

            List<Color> oldColor = new List<Color>();
            for (int i = 0; i < 256; i++) { oldColor.Add(Color.FromArgb(i, 255, 255, 255)); }
            List<Color> newColor = new List<Color>();
            for (int i = 0; i < 256; i++) { newColor.Add(Color.FromArgb(i, color.R, color.G, color.B)); }

            using (Image icon = Z_SYNC.Properties.Resources.icon_close)
            using (ImageAttributes imageAttributes = GetColorMap(oldColor, newColor))
            {
                gClose.DrawImage(icon, new Rectangle(0, 0, this.bmpClose.Width, this.bmpClose.Height),
                                 0, 0, icon.Size.Width, icon.Size.Height, GraphicsUnit.Pixel, imageAttributes);
            }
            this.btnClose.Image = this.bmpClose;
            this.btnClose.Invalidate();
        }

        /// <summary>
        /// Same recolouring as DrawIconBack. The single bitmap bmpPlusBig is shared by the fan
        /// "plus" buttons of both channels, so one redraw serves both and both are invalidated.
        /// </summary>
        public void DrawIconPlusBig(Color color)
        {
            gPlusBig.SmoothingMode = SmoothingMode.AntiAlias;
            gPlusBig.Clear(Color.FromArgb(0, 0, 0, 0));

            List<Color> oldColor = new List<Color>();
            for (int i = 0; i < 256; i++) { oldColor.Add(Color.FromArgb(i, 255, 255, 255)); }
            List<Color> newColor = new List<Color>();
            for (int i = 0; i < 256; i++) { newColor.Add(Color.FromArgb(i, color.R, color.G, color.B)); }

            using (Image icon = Z_SYNC.Properties.Resources.icon_plus_big)
            using (ImageAttributes imageAttributes = GetColorMap(oldColor, newColor))
            {
                gPlusBig.DrawImage(icon, new Rectangle(0, 0, this.bmpPlusBig.Width, this.bmpPlusBig.Height),
                                   0, 0, icon.Size.Width, icon.Size.Height, GraphicsUnit.Pixel, imageAttributes);
            }
            this.btnPatternFanPlusCh1.Image = this.bmpPlusBig;
            this.btnPatternFanPlusCh2.Image = this.bmpPlusBig;
            this.btnPatternFanPlusCh1.Invalidate();
            this.btnPatternFanPlusCh2.Invalidate();
        }

        /// <summary>
        /// Same recolouring again. The one bitmap bmpPlusSmall is shared by the strip-bar "plus"
        /// buttons of channels 1 and 2, and both are repainted.
        /// </summary>
        public void DrawIconPlusSmall(Color color)
        {
            gPlusSmall.SmoothingMode = SmoothingMode.AntiAlias;
            gPlusSmall.Clear(Color.FromArgb(0, 0, 0, 0));

            List<Color> oldColor = new List<Color>();
            for (int i = 0; i < 256; i++) { oldColor.Add(Color.FromArgb(i, 255, 255, 255)); }
            List<Color> newColor = new List<Color>();
            for (int i = 0; i < 256; i++) { newColor.Add(Color.FromArgb(i, color.R, color.G, color.B)); }

            using (Image icon = Z_SYNC.Properties.Resources.icon_plus_small)
            using (ImageAttributes imageAttributes = GetColorMap(oldColor, newColor))
            {
                gPlusSmall.DrawImage(icon, new Rectangle(0, 0, this.bmpPlusSmall.Width, this.bmpPlusSmall.Height),
                                     0, 0, icon.Size.Width, icon.Size.Height, GraphicsUnit.Pixel, imageAttributes);
            }
            this.btnPatternStripBarPlusCh1.Image = this.bmpPlusSmall;
            this.btnPatternStripBarPlusCh2.Image = this.bmpPlusSmall;
            this.btnPatternStripBarPlusCh1.Invalidate();
            this.btnPatternStripBarPlusCh2.Invalidate();
        }

        /// <summary>
        /// Builds a GDI+ remap table that pairs entries by index: oldColor[i] maps to newColor[i].
        /// Its length is set by oldColor, so newColor needs at least as many entries or indexing
        /// throws. The caller owns the returned ImageAttributes and must dispose it; the DrawIcon
        /// methods do so with using blocks.
        /// </summary>
        public ImageAttributes GetColorMap(List<Color> oldColor, List<Color> newColor)
        {
            ColorMap[] colormap = new ColorMap[oldColor.Count];
            for (int i = 0; i < oldColor.Count; i++)
            {
                colormap[i] = new ColorMap();
                colormap[i].OldColor = oldColor[i];
                colormap[i].NewColor = newColor[i];
            }

            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetRemapTable(colormap);
            return imageAttributes;
        }
        
        public void SaveConfig()
        {
            // The settings are taken from the controls, not from fields. Language and skin are
            // combo indices cast to the ConfigInfo enums, and the colours are the BackColor of the
            // two colour buttons. The combos' item order must therefore match the enum order.
            ConfigInfo configInfo = new ConfigInfo();
            configInfo.Language = (ConfigInfo.LanguageType)this.cbLanguage.SelectedIndex;
            configInfo.Skin = (ConfigInfo.SkinType)this.cbSkin.SelectedIndex;
            configInfo.TextColor = this.btnTextColor.BackColor;
            configInfo.AccentColor = this.btnAccentColor.BackColor;

            // Newtonsoft.Json serialises the object. SaveConfig runs from both combo handlers and
            // at the end of LoadConfig, so each such change rewrites the file.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(configInfo);
            // Any existing file is overwritten.
            File.WriteAllText(ConfigInfoFile, json);
        }

        /// <summary>
        /// Restores the saved options. When no file exists, a new ConfigInfo supplies the defaults.
        /// Every exception is swallowed: bad JSON, an I/O error or an index outside a combo's
        /// range. The options applied before the failure stay, and the rest are skipped.
        /// </summary>
        public void LoadConfig()
        {
            try
            {
                ConfigInfo configInfo = null;
                if (File.Exists(ConfigInfoFile) == false)
                {
                    configInfo = new ConfigInfo();
                }
                else
                {
                    // Newtonsoft returns null for a file holding only the JSON null. The next line
                    // then throws, and the catch below swallows it.
                    configInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<ConfigInfo>(File.ReadAllText(ConfigInfoFile));
                }

                // The enum value is used directly as the combo index. A value outside the combo's
                // items throws ArgumentOutOfRangeException, and that leaves skin and colours
                // unapplied.
                this.cbLanguage.SelectedIndex = (int)configInfo.Language;
                // Changing this index raises cbSkin_SelectedIndexChanged, which applies the skin's
                // default colours and saves. The saved colours must therefore be applied after
                // this line, or the skin defaults would replace them, and saved again.
                this.cbSkin.SelectedIndex = (int)configInfo.Skin;
                // The text colour comes before the accent colour, after the skin, so both saved
                // colours override the skin defaults.
                SetAllTextColor(configInfo.TextColor);
                SetAllAccentColor(configInfo.AccentColor);
                // Writes the final restored state. This also creates the file on the first run,
                // when defaults were used because none existed.
                SaveConfig();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Applies a skin. Background images of the listed panels are cleared so that only their
        /// BackColor shows. Then the palette for index 0 or 1 is set, and the state is saved. The
        /// skin's default text and accent colours replace any custom ones. This is why LoadConfig
        /// re-applies saved colours after setting the skin.
        /// </summary>
        private void cbSkin_SelectedIndexChanged(object sender, EventArgs e)
        {
            //LED Channel background image reset
            this.lbRGBCh2.Location = new Point(this.lbRGBCh2.Location.X, 332);
            // The home LED channel panel loses any background image, as do the other panels below.
            this.panHomeChannel.BackgroundImage = null;

            //Monitor background image reset
            this.panHomeSystem.BackgroundImage = null;
            this.panHomeGPU.BackgroundImage = null;
            this.panHomeHDD.BackgroundImage = null;

            //Pattern background image reset
            this.panPattern.BackgroundImage = null;

            //Configure background image reset
            this.panConfigureMonitorLabel.BackgroundImage = null;
            this.panConfigureMonitorGraph.BackgroundImage = null;

            //Option background image reset
            this.panOptionDevice.BackgroundImage = null;
            this.panOptionSetting.BackgroundImage = null;

            // First palette: dark grey panels with an orange accent (242,102,59) and light grey
            // text (208,208,208).
            if (cbSkin.SelectedIndex == 0)
            {
                this.picLogo.BackgroundImage = Z_SYNC.Properties.Resources.obverex_logo;
                this.picZSYNC.BackgroundImage = Z_SYNC.Properties.Resources.logo_white;
                SetAllTextColor(Color.FromArgb(208, 208, 208));
                SetAllAccentColor(Color.FromArgb(242, 102, 59));
                // This runs after SetAllTextColor, so the menu text is updated once the new text
                // colour is in place.
                SetAllMenuTextColor();

                //panels
                this.panLeft.BackColor = Color.FromArgb(50, 56, 70);
                this.panLogo.BackColor = Color.FromArgb(242, 102, 59);

                this.panTop.BackColor = Color.FromArgb(50, 56, 70);

                //Home
                this.panHome.BackColor = Color.FromArgb(34, 39, 49);

                this.panHomeChannel.BackColor = Color.FromArgb(50, 56, 70);
                this.panHomeSystem.BackColor = Color.FromArgb(50, 56, 70);
                this.panHomeGPU.BackColor = Color.FromArgb(50, 56, 70);
                this.panHomeHDD.BackColor = Color.FromArgb(50, 56, 70);
                

                //Pattern
                this.btnPatternCustom1.Visible = true;
                this.btnPatternCustom2.Visible = true;
                // Both palettes show the two custom pattern buttons and hide the two mode buttons,
                // so the pattern page looks the same whichever skin is chosen.
                this.btnPatternMode.Visible = false;
                this.btnCustomMode.Visible = false;

                this.panPatternMode.BackColor = Color.FromArgb(34, 39, 49);

                this.panPattern.BackColor = Color.FromArgb(50, 56, 70);

                this.panPatternDetail.BackColor = Color.FromArgb(41, 47, 59);

                this.btnPatternDetailSquare.BackColor = Color.FromArgb(41, 47, 59);
                // The LED button colours come from the Get helpers rather than literals. Because
                // cbSkin already holds index 0, they return (41,47,59) at rest and (71,77,89) on
                // hover or press.
                this.btnPatternFanPlusCh1.BackColor = GetLedControlBackColor();
                this.btnPatternFanPlusCh1.FlatAppearance.MouseDownBackColor = GetLedControlOverColor();
                this.btnPatternFanPlusCh1.FlatAppearance.MouseOverBackColor = GetLedControlOverColor();
                this.btnPatternFanPlusCh2.BackColor = GetLedControlBackColor();
                this.btnPatternFanPlusCh2.FlatAppearance.MouseDownBackColor = GetLedControlOverColor();
                this.btnPatternFanPlusCh2.FlatAppearance.MouseOverBackColor = GetLedControlOverColor();
                this.btnPatternStripBarPlusCh1.BackColor = GetLedControlBackColor();
                this.btnPatternStripBarPlusCh1.FlatAppearance.MouseDownBackColor = GetLedControlOverColor();
                this.btnPatternStripBarPlusCh1.FlatAppearance.MouseOverBackColor = GetLedControlOverColor();
                this.btnPatternStripBarPlusCh2.BackColor = GetLedControlBackColor();
                this.btnPatternStripBarPlusCh2.FlatAppearance.MouseDownBackColor = GetLedControlOverColor();
                this.btnPatternStripBarPlusCh2.FlatAppearance.MouseOverBackColor = GetLedControlOverColor();                


                //Configure
                this.panConfigure.BackColor = Color.FromArgb(34, 39, 49);

                this.panConfigureMonitorLabel.BackColor = Color.FromArgb(34, 39, 49);

                this.panConfigureMonitorGraph.BackColor = Color.FromArgb(34, 39, 49);


                //Option
                this.panOption.BackColor = Color.FromArgb(34, 39, 49);

                this.panOptionDevice.BackColor = Color.FromArgb(55, 62, 78);
                this.panOptionSetting.BackColor = Color.FromArgb(55, 62, 78);


                // Monitor labels and charts take the same (50,56,70) as the home panels behind
                // them.
                SetMonitorControlsBackColor(Color.FromArgb(50, 56, 70));

                //button.mouseover
                this.btnHome.FlatAppearance.MouseDownBackColor = Color.FromArgb(85, 92, 108);
                // Each button uses one colour for both hover and press, so pressing gives no extra
                // change over hovering.
                this.btnHome.FlatAppearance.MouseOverBackColor = Color.FromArgb(85, 92, 108);
                this.btnConfigure.FlatAppearance.MouseDownBackColor = Color.FromArgb(85, 92, 108);
                this.btnConfigure.FlatAppearance.MouseOverBackColor = Color.FromArgb(85, 92, 108);
                this.btnOption.FlatAppearance.MouseDownBackColor = Color.FromArgb(85, 92, 108);
                this.btnOption.FlatAppearance.MouseOverBackColor = Color.FromArgb(85, 92, 108);

                this.tabPatternMode.FlatAppearance.MouseDownBackColor = Color.FromArgb(64, 69, 79);
                this.tabPatternMode.FlatAppearance.MouseOverBackColor = Color.FromArgb(64, 69, 79);
                this.tabCustomMode.FlatAppearance.MouseDownBackColor = Color.FromArgb(64, 69, 79);
                this.tabCustomMode.FlatAppearance.MouseOverBackColor = Color.FromArgb(64, 69, 79);

                this.btnMin.FlatAppearance.MouseDownBackColor = Color.FromArgb(80, 86, 100);
                this.btnMin.FlatAppearance.MouseOverBackColor = Color.FromArgb(80, 86, 100);
                this.btnClose.FlatAppearance.MouseDownBackColor = Color.FromArgb(80, 86, 100);
                this.btnClose.FlatAppearance.MouseOverBackColor = Color.FromArgb(80, 86, 100);

                this.btnBack.FlatAppearance.MouseDownBackColor = Color.FromArgb(64, 69, 79);
                this.btnBack.FlatAppearance.MouseOverBackColor = Color.FromArgb(64, 69, 79);
            }
            else if (cbSkin.SelectedIndex == 1)
            {
                // Second palette: light grey panels, a dark sidebar, a royal-blue accent
                // (65,105,225) and near-black text (22,23,25). The ZSYNC logo switches to its grey
                // variant.
                this.picLogo.BackgroundImage = Z_SYNC.Properties.Resources.obverex_logo;
                this.picZSYNC.BackgroundImage = Z_SYNC.Properties.Resources.logo_gray2;
                SetAllTextColor(Color.FromArgb(22, 23, 25));
                SetAllAccentColor(Color.FromArgb(65, 105, 225));
                SetAllMenuTextColor();

                //panels
                this.panLeft.BackColor = Color.FromArgb(57, 59, 62);
                this.panLogo.BackColor = Color.FromArgb(57, 59, 62);

                this.panTop.BackColor = Color.FromArgb(228, 229, 230);

                //Home
                this.panHome.BackColor = Color.FromArgb(153, 158, 167);

                this.panHomeChannel.BackColor = Color.FromArgb(228, 229, 230);
                this.panHomeSystem.BackColor = Color.FromArgb(228, 229, 230);
                this.panHomeGPU.BackColor = Color.FromArgb(228, 229, 230);
                this.panHomeHDD.BackColor = Color.FromArgb(228, 229, 230);
                

                //Pattern
                this.btnPatternCustom1.Visible = true;
                this.btnPatternCustom2.Visible = true;
                this.btnPatternMode.Visible = false;
                this.btnCustomMode.Visible = false;

                this.panPatternMode.BackColor = Color.FromArgb(153, 158, 167);

                this.panPattern.BackColor = Color.FromArgb(228, 229, 230);

                this.panPatternDetail.BackColor = Color.FromArgb(153, 158, 167);

                this.btnPatternDetailSquare.BackColor = Color.FromArgb(153, 158, 167);

                // With index 1 selected, the helpers return (179,184,193) at rest and
                // (149,154,163) on hover or press.
                this.btnPatternFanPlusCh1.BackColor = GetLedControlBackColor();
                this.btnPatternFanPlusCh1.FlatAppearance.MouseDownBackColor = GetLedControlOverColor();
                this.btnPatternFanPlusCh1.FlatAppearance.MouseOverBackColor = GetLedControlOverColor();
                this.btnPatternFanPlusCh2.BackColor = GetLedControlBackColor();
                this.btnPatternFanPlusCh2.FlatAppearance.MouseDownBackColor = GetLedControlOverColor();
                this.btnPatternFanPlusCh2.FlatAppearance.MouseOverBackColor = GetLedControlOverColor();
                this.btnPatternStripBarPlusCh1.BackColor = GetLedControlBackColor();
                this.btnPatternStripBarPlusCh1.FlatAppearance.MouseDownBackColor = GetLedControlOverColor();
                this.btnPatternStripBarPlusCh1.FlatAppearance.MouseOverBackColor = GetLedControlOverColor();
                this.btnPatternStripBarPlusCh2.BackColor = GetLedControlBackColor();
                this.btnPatternStripBarPlusCh2.FlatAppearance.MouseDownBackColor = GetLedControlOverColor();
                this.btnPatternStripBarPlusCh2.FlatAppearance.MouseOverBackColor = GetLedControlOverColor();                


                //Configure
                this.panConfigure.BackColor = Color.FromArgb(153, 158, 167);

                this.panConfigureMonitorLabel.BackColor = Color.FromArgb(228, 229, 230);

                this.panConfigureMonitorGraph.BackColor = Color.FromArgb(228, 229, 230);

                //Option
                this.panOption.BackColor = Color.FromArgb(153, 158, 167);

                this.panOptionDevice.BackColor = Color.FromArgb(228, 229, 230);
                this.panOptionSetting.BackColor = Color.FromArgb(228, 229, 230);

                // Monitor controls take (228,229,230), the same as the home panels here.
                SetMonitorControlsBackColor(Color.FromArgb(228, 229, 230));

                //button.mouseover
                this.btnHome.FlatAppearance.MouseDownBackColor = Color.FromArgb(87, 89, 92);
                this.btnHome.FlatAppearance.MouseOverBackColor = Color.FromArgb(87, 89, 92);
                this.btnConfigure.FlatAppearance.MouseDownBackColor = Color.FromArgb(87, 89, 92);
                this.btnConfigure.FlatAppearance.MouseOverBackColor = Color.FromArgb(87, 89, 92);
                this.btnOption.FlatAppearance.MouseDownBackColor = Color.FromArgb(87, 89, 92);
                this.btnOption.FlatAppearance.MouseOverBackColor = Color.FromArgb(87, 89, 92);

                this.tabPatternMode.FlatAppearance.MouseDownBackColor = Color.FromArgb(179, 179, 179);
                this.tabPatternMode.FlatAppearance.MouseOverBackColor = Color.FromArgb(179, 179, 179);
                this.tabCustomMode.FlatAppearance.MouseDownBackColor = Color.FromArgb(179, 179, 179);
                this.tabCustomMode.FlatAppearance.MouseOverBackColor = Color.FromArgb(179, 179, 179);

                this.btnMin.FlatAppearance.MouseDownBackColor = Color.FromArgb(210, 210, 210);
                this.btnMin.FlatAppearance.MouseOverBackColor = Color.FromArgb(210, 210, 210);
                this.btnClose.FlatAppearance.MouseDownBackColor = Color.FromArgb(210, 210, 210);
                this.btnClose.FlatAppearance.MouseOverBackColor = Color.FromArgb(210, 210, 210);

                this.btnBack.FlatAppearance.MouseDownBackColor = Color.FromArgb(179, 179, 179);
                this.btnBack.FlatAppearance.MouseOverBackColor = Color.FromArgb(179, 179, 179);
            }
            // The save runs for every index, including one that matches neither palette and so
            // changes no colours. The skin and the default colours just applied are written.
            SaveConfig();
        }

        /// <summary>
        /// A language change only persists the new index.
        /// </summary>
        private void cbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveConfig();
        }

        private void cbPatternCH2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The item text is compared exactly and case-sensitively with "Disconnected". That
            // choice removes every LED control on channel 2. Any other item text is passed
            // unchanged to SetLedControls for channel 2.
            if (this.cbPatternCH2.SelectedItem.ToString().Equals("Disconnected"))
            {
                RemoveAllLedControl(2);
            }
            else
            {
                SetLedControls(2, this.cbPatternCH2.SelectedItem.ToString());
            }
        }

        private void cbPatternCH1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same as the channel 2 handler, for channel 1: "Disconnected" clears the channel, and
            // any other item sets its LED controls from the item text.
            if (this.cbPatternCH1.SelectedItem.ToString().Equals("Disconnected"))
            {
                RemoveAllLedControl(1);
            }
            else
            {
                SetLedControls(1, this.cbPatternCH1.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Sets one speed for all LEDs. isAllSpeedChange is set before the per-LED speed trackbar
        /// is moved to the same value, because that assignment can raise the trackbar's own change
        /// handler. The flag stays set when this method returns.
        /// </summary>
        private void tbPatternDetailAllSpeed_ValueChanged(object sender, EventArgs e)
        {
            isAllSpeedChange = true;

            this.tbPatternDetailSpeed.Value = this.tbPatternDetailAllSpeed.Value;
            // Visits every channel in LedChannel and every LED control in each. Controls whose
            // Connected is false are skipped and keep their previous speed.
            for (int i = 0; i < LedChannel.Length; i++)
            {
                foreach (LedControl led in this.LedChannel[i])
                {
                    if (led.Connected == false)
                    {
                        continue;
                    }

                    // The trackbar value maps 0 to low, 1 to medium and 2 to high. For example,
                    // value 1 sets medium on every connected LED of both channels. Any other value
                    // leaves each LED's SpeedType unchanged.
                    switch (this.tbPatternDetailAllSpeed.Value)
                    {
                        case 0:
                            led.PatternDetail.SpeedType = SpeedType.low;
                            break;
                        case 1:
                            led.PatternDetail.SpeedType = SpeedType.medium;
                            break;
                        case 2:
                            led.PatternDetail.SpeedType = SpeedType.high;
                            break;
                    }
                }
            }
        }
    }
}
