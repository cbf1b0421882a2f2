/*
 * A WinForms tile that shows one sensor reading as a value, a title and a tinted icon. Type picks
 * the unit format that Value uses and the icon that gets drawn. LabelStyle lays out the child
 * controls and rebuilds the icon bitmap. DrawIcon paints the icon into a private bitmap and
 * Graphics that picIcon displays, tinted with the accent colour. The constructor must set
 * LabelStyle first, because that creates the bitmap and Graphics that Type and the colour setters
 * draw through.
 */
namespace OBVEREX {
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using OpenHardwareMonitor.Hardware;
    using System.Collections.Generic;

    public partial class MonitorLabel : System.Windows.Forms.UserControl {

        public enum MonitorLabelStyle { Normal, Small };

        private SensorType type;
        private MonitorLabelStyle labelStyle;

        private Graphics g;
        private Bitmap bitmap;

        public string Title {
            set {
                lbTitle.Text = value;
            }
        }
        /// <summary>
        /// The text follows the current Type, so Type should be set before Value. For example,
        /// 45.67 as Temperature becomes "45.7 °C" and 1234.4 as Fan becomes "1234 rpm". For any
        /// other sensor type the text is left unchanged. The number format uses the current
        /// culture.
        /// </summary>
        public float Value {
            set {
                switch (type) {
                    case SensorType.Temperature:
                        lbValue.Text = value.ToString("0.0") + " °C";
                        break;
                    case SensorType.Fan:
                        lbValue.Text = value.ToString("0") + " rpm";
                        break;
                    case SensorType.Load:
                        lbValue.Text = value.ToString("0.0") + " %";
                        break;
                }
            }
        }
        public SensorType Type {
            get { return type; }

            // Redrawing here needs g, so it throws if no style has been set yet.
            set {
                type = value;
                DrawIcon();
            }
        }
        public MonitorLabelStyle LabelStyle {
            get { return labelStyle; }

            // Normal is 144×60 and Small is 104×34. The icon stays 31×31 in both styles, so only
            // the text shrinks.
            set {
                FontFamily fontFamily = new FontFamily("Noto Sans");

                if (value == MonitorLabelStyle.Normal) {
                    this.Size = new System.Drawing.Size(144, 60);
                    picIcon.Size = new System.Drawing.Size(31, 31);
                    picIcon.Location = new System.Drawing.Point(11, 15);
                    lbValue.Location = new System.Drawing.Point(52, 12);
                    lbValue.Font = new System.Drawing.Font(fontFamily, 16F, FontStyle.Bold, GraphicsUnit.Pixel);
                    lbTitle.Location = new System.Drawing.Point(54, 32);
                    lbTitle.Font = new System.Drawing.Font(fontFamily, 11F, FontStyle.Regular, GraphicsUnit.Pixel);
                } else {
                    this.Size = new System.Drawing.Size(104, 34);
                    picIcon.Size = new System.Drawing.Size(31, 31);
                    picIcon.Location = new System.Drawing.Point(0, 0);
                    lbValue.Location = new System.Drawing.Point(38, -2);
                    lbValue.Font = new System.Drawing.Font(fontFamily, 13F, FontStyle.Bold, GraphicsUnit.Pixel);
                    lbTitle.Location = new System.Drawing.Point(39, 16);
                    lbTitle.Font = new System.Drawing.Font(fontFamily, 10F, FontStyle.Regular, GraphicsUnit.Pixel);
                }

                // The bitmap is sized from picIcon, so the icon is drawn 1:1 into the picture box.
                CreateBitmap(picIcon.Size.Width,picIcon.Size.Height);

                labelStyle = value;
            }
        }

        /// <summary>
        /// The order matters: the LabelStyle setter creates the drawing surface, and each later
        /// call redraws onto it.
        /// </summary>
        public MonitorLabel(MonitorLabelStyle labelStyle, SensorType type, Color backColor, Color textColor, Color accentColor) {
            InitializeComponent();
            
            LabelStyle = labelStyle;
            this.Type = type;
            SetBackColor(backColor);
            SetTextColor(textColor);
            SetAccentColor(accentColor);
        }

        public void SetBackColor(Color backColor) {
            this.BackColor = backColor;
            // The background is baked into the icon by g.Clear, so a new background colour needs a
            // redraw.
            DrawIcon();
        }

        /// <summary>
        /// No redraw is needed here, because the text is not part of the bitmap.
        /// </summary>
        public void SetTextColor(Color textColor) {
            this.lbTitle.ForeColor = textColor;
            this.lbValue.ForeColor = textColor;
        }

        public void SetAccentColor(Color accentColor) {
            // The control's ForeColor is only the tint colour that DrawIcon reads. The labels get
            // their own colour from SetTextColor.
            this.ForeColor = accentColor;
            DrawIcon();
        }

        private void CreateBitmap(int width, int height) {
            // A style set again replaces the bitmap and graphics: the icon is drawn into the new
            // ones before the old ones are released.
            Bitmap oldBitmap = bitmap;
            Graphics oldGraphics = g;
            bitmap = new Bitmap(width, height);
            g = Graphics.FromImage(bitmap);
            // On the first call there is nothing to release, and drawing waits for the Type
            // setter.
            if (oldBitmap != null) {
                DrawIcon();
                oldGraphics.Dispose();
                oldBitmap.Dispose();
            }
        }

        private void DrawIcon() {
            Image icon = null;

            switch (type) {
                case SensorType.Temperature:
                    icon = global::MonitorLabel.Properties.Resources.icon_temper;
                break;
                case SensorType.Fan:
                    icon = global::MonitorLabel.Properties.Resources.icon_fan;
                break;
                case SensorType.Load:
                    icon = global::MonitorLabel.Properties.Resources.icon_elect;
                break;
                // Unknown sensor types share the Load icon.
                default:
                    icon = global::MonitorLabel.Properties.Resources.icon_elect;
                break;
            }

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Clearing to BackColor makes the transparent parts of the icon match the tile.
            g.Clear(BackColor);
            
            List<Color> oldColor = new List<Color>();

            // White at each of the 256 alphas maps to the accent RGB at the same alpha. For
            // example, (128,255,255,255) becomes (128,R,G,B). Pixels that are not pure white keep
            // their colour.
            for (int i = 0; i < 256; i++) {
                oldColor.Add(Color.FromArgb(i,255,255,255));
            }

            List<Color> newColor = new List<Color>();

            for (int i = 0; i < 256; i++) {
                newColor.Add(Color.FromArgb(i, ForeColor.R, ForeColor.G, ForeColor.B));
            }

            // The icon is scaled to fill the bitmap, which has the picIcon size of 31×31 in both
            // styles.
            // Each read of a resource makes a new bitmap: it and the remap table are released once
            // drawn.
            using (icon)
            using (ImageAttributes imageAttributes = GetColorMap(oldColor, newColor)) {
                g.DrawImage(icon, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, icon.Size.Width, icon.Size.Height, GraphicsUnit.Pixel, imageAttributes);
            }

            // picIcon holds this same bitmap, so later redraws paint into it. Invalidate forces a
            // repaint even when the reference is unchanged.
            picIcon.Image = bitmap;
            picIcon.Invalidate();
        }

        /// <summary>
        /// Entries are paired by index, so newColor needs at least as many entries as oldColor. The
        /// caller owns the returned ImageAttributes and must dispose it.
        /// </summary>
        public ImageAttributes GetColorMap(List<Color> oldColor, List<Color> newColor) {
            ColorMap[] colorMap = new ColorMap[oldColor.Count];

            for (int i = 0; i < oldColor.Count; i++) {
                colorMap[i] = new ColorMap();
                colorMap[i].OldColor = oldColor[i];
                colorMap[i].NewColor = newColor[i];
            }

            ImageAttributes imageAttributes = new ImageAttributes();

            imageAttributes.SetRemapTable(colorMap);

            return imageAttributes;
        }

    }
}
