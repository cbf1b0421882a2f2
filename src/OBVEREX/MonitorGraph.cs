namespace MonitorChart {
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Draws the recent readings of one sensor as a line in the accent colour over the back
    /// colour, with the title and the last value. It is fed on the UI thread.
    /// </summary>
    public class MonitorGraph : System.Windows.Forms.UserControl {

        private const int MaxValues = 60;

        private readonly List<float> values = new List<float>();
        private string title = "";

        public string Title {
            set {
                title = value;
                Invalidate();
            }
        }

        public MonitorGraph(Color backColor, Color accentColor) {
            this.DoubleBuffered = true;
            this.Font = new Font("Noto Sans", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.Size = new Size(250, 120);
            SetBackColor(backColor);
            SetAccentColor(accentColor);
        }

        public void SetBackColor(Color backColor) {
            this.BackColor = backColor;
            Invalidate();
        }

        public void SetAccentColor(Color accentColor) {
            this.ForeColor = accentColor;
            Invalidate();
        }

        /// <summary>Adds a reading; only the last 60 are kept.</summary>
        public void AddValue(float value) {
            values.Add(value);
            if (values.Count > MaxValues) {
                values.RemoveAt(0);
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            using (Brush brush = new SolidBrush(ForeColor))
            using (Pen pen = new Pen(ForeColor, 2F)) {
                g.DrawString(title, Font, brush, 8, 6);
                if (values.Count == 0) {
                    return;
                }
                string last = values[values.Count - 1].ToString("0.0");
                g.DrawString(last, Font, brush, Width - 8 - g.MeasureString(last, Font).Width, 6);

                // The plot spans 0 to the largest reading (at least 100), oldest reading on the left.
                float max = System.Math.Max(100F, values.Max());
                float top = 28, bottom = Height - 8, step = (Width - 16F) / (MaxValues - 1);
                PointF[] points = values.Select((v, i) => new PointF(8 + i * step, bottom - v / max * (bottom - top))).ToArray();
                if (points.Length > 1) {
                    g.DrawLines(pen, points);
                }
            }
        }
    }
}
