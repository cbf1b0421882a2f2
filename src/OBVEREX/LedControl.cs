namespace OBVEREX {
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// The tile of one LED device: a fan drawn as a ring of LEDs, a strip bar as a row. The
    /// animation threads call StepAnimation and DrawLedControlCustom, which touch only the tile's
    /// arrays and back buffer; the repaint itself runs on the UI thread.
    /// </summary>
    public partial class LedControl : System.Windows.Forms.UserControl {

        /// <summary>Colour of each LED, LedCount entries.</summary>
        public Color[] LED_output;
        /// <summary>Whether each LED is lit, LedCount entries.</summary>
        public bool[] LED_on;

        private int ch;
        private LedControlType type;
        private byte ledCount;
        private Color backColor;
        private Color overColor;
        private Color accentColor;
        private bool selected;

        // DrawLedControlCustom draws the buffer on an animation thread and OnPaint paints it on
        // the UI thread, both under this lock.
        private readonly object bufferLock = new object();
        private Bitmap bitmap;
        private Graphics g;

        // Randomcolor: the colour of the current cycle and the one of the next.
        private Random random = new Random();
        private Color random1;
        private Color random2;

        public int Ch {
            get { return ch; }
        }
        public LedControlType Type {
            get { return type; }
        }
        public string Model { get; set; }
        /// <summary>
        /// Setting it gives LED_output and LED_on new arrays of that length, all off.
        /// </summary>
        public byte LedCount {
            get { return ledCount; }

            set {
                ledCount = value;
                LED_output = new Color[value];
                LED_on = new bool[value];
            }
        }
        public PatternDetailInfo PatternDetail { get; set; }
        /// <summary>
        /// The tile stands for a device on its channel while it has a model.
        /// </summary>
        public bool Connected {
            get { return !string.IsNullOrEmpty(Model); }
        }
        /// <summary>
        /// °C that the Temperature and Gradient effects compare with the thresholds.
        /// </summary>
        public float Temperature { get; set; }

        /// <summary>
        /// Fans and strip bars draw the same way at any size and in either mode, so mode changes
        /// nothing. isSkin2, the skin without styling, gives the tile a plain single border.
        /// </summary>
        public LedControl(int ch, LedControlType type, LedMode mode, string model, byte ledCount, int width, int height, Color backColor, Color overColor, Color accentColor, bool isSkin2) {
            InitializeComponent();

            this.ch = ch;
            this.type = type;
            this.Model = model;
            this.ledCount = ledCount;
            this.PatternDetail = new PatternDetailInfo();
            InitAnimation();

            this.Size = new Size(width, height);
            this.backColor = backColor;
            this.overColor = overColor;
            this.accentColor = accentColor;
            this.BackColor = backColor;
            if (isSkin2)
                this.BorderStyle = BorderStyle.FixedSingle;

            bitmap = new Bitmap(width, height);
            g = Graphics.FromImage(bitmap);
            g.SmoothingMode = SmoothingMode.AntiAlias;
        }

        /// <summary>
        /// Draws the accent border.
        /// </summary>
        public void Selected() {
            selected = true;
            Invalidate();
        }

        public void UnSelected() {
            selected = false;
            Invalidate();
        }

        /// <summary>
        /// Starts the pattern over: PatternDetail's counters at zero, every LED off.
        /// </summary>
        public void InitAnimation() {
            PatternDetail.ticks = 0;
            PatternDetail.kinds_cnt = 0;
            PatternDetail.mod_compl = 0;
            LED_output = new Color[ledCount];
            LED_on = new bool[ledCount];
            random1 = RandomColor();
            random2 = RandomColor();
        }

        /// <summary>
        /// Computes one frame of PatternDetail into LED_output and LED_on. ticks counts the frames;
        /// mod_compl, the place in the effect's cycle, moves every 1, 2 or 3 frames (high, medium,
        /// low); kinds_cnt counts the finished cycles and so picks the colour (Alternating: Color1,
        /// Color2, Color1...; Randomcolor: a new colour each cycle). Effects run from LED 0 up;
        /// Backward mirrors the LED order.
        /// </summary>
        public void StepAnimation() {
            PatternDetailInfo p = PatternDetail;
            Color[] output = LED_output;
            bool[] on = LED_on;
            int n = output.Length;
            int m = p.mod_compl;
            int cycle = n;
            bool first = p.kinds_cnt % 2 == 0;
            Color c = p.SelectType == SelectType.Alternating ? (first ? p.Color1 : p.Color2) : random1;
            Color next = p.SelectType == SelectType.Alternating ? (first ? p.Color2 : p.Color1) : random2;
            Color[] three = { p.Color1, p.Color2, p.Color3 };

            for (int i = 0; i < n; i++) {
                Color col = c;
                bool lit = true;
                switch (p.EffectType) {
                    case EffectType.Static:
                        col = p.Color1;
                        break;
                    case EffectType.Temperature:
                    case EffectType.Gradient:
                        col = TemperatureColor(p, p.EffectType == EffectType.Gradient);
                        break;
                    // Hues around the ring, twice, once, or one hue on the whole ring.
                    case EffectType.RainbowWave:
                    case EffectType.Rainbow:
                    case EffectType.ColorFul:
                        cycle = 60;
                        int k = p.EffectType == EffectType.RainbowWave ? 2 : p.EffectType == EffectType.Rainbow ? 1 : 0;
                        col = Hue(k * 360 * i / n - m * 6);
                        break;
                    // The whole ring fades into the next colour.
                    case EffectType.ColorShift:
                        cycle = 32;
                        col = Blend(c, next, m / 32f);
                        break;
                    // Brightness up and down: a quick pulse or a slow breath.
                    case EffectType.ColorPulse:
                    case EffectType.Breath:
                        cycle = p.EffectType == EffectType.ColorPulse ? 16 : 48;
                        col = Blend(Color.Black, c, Triangle(m, cycle));
                        break;
                    case EffectType.Blink:
                        cycle = 8;
                        lit = m < 4;
                        break;
                    // A crest of brightness, or of the colour against the next, going round.
                    case EffectType.Wave:
                    case EffectType.ColorWave:
                        col = Blend(p.EffectType == EffectType.Wave ? Color.Black : next, c, Triangle(Mod(i - m, n), n));
                        break;
                    // Two on, two off, moving.
                    case EffectType.Marquee:
                        lit = Mod(i - m, n) % 4 < 2;
                        break;
                    // The next colour runs over the current one LED by LED.
                    case EffectType.Sequential:
                        col = i <= m ? next : c;
                        break;
                    // A segment going back and forth: a visor, a swinging half, a bouncing dot.
                    case EffectType.Visor:
                    case EffectType.Swing:
                    case EffectType.Bounce:
                        int w = p.EffectType == EffectType.Visor ? Math.Max(1, n / 4) : p.EffectType == EffectType.Swing ? n / 2 : 1;
                        cycle = Math.Max(1, 2 * (n - w));
                        int h = m <= n - w ? m : cycle - m;
                        lit = i >= h && i < h + w;
                        break;
                    // Color1, Color2 and Color3 in thirds going round, sharp or blended.
                    case EffectType.Suit:
                    case EffectType.Float:
                        float x = Mod(i - m, n) * 3f / n;
                        int s = (int)x;
                        col = p.EffectType == EffectType.Suit ? three[s] : Blend(three[s], three[(s + 1) % 3], x - s);
                        break;
                    // A bar filling up, in one colour or in Color1, Color2, Color3 by thirds.
                    case EffectType.Battery_Static:
                    case EffectType.Battery_Multi:
                        lit = i <= m;
                        col = p.EffectType == EffectType.Battery_Static ? c : three[i * 3 / n];
                        break;
                }
                int j = p.DirectType == DirectType.Backward ? n - 1 - i : i;
                output[j] = col;
                on[j] = lit;
            }

            if (++p.ticks % ((int)p.SpeedType + 1) == 0 && ++p.mod_compl >= cycle) {
                p.mod_compl = 0;
                p.kinds_cnt++;
                random1 = random2;
                random2 = RandomColor();
            }
        }

        /// <summary>
        /// Draws LED_output where LED_on is set into the tile's buffer, a ring of dots for a fan
        /// and a row for a strip bar, and has the tile repainted. Callable from any thread.
        /// </summary>
        public void DrawLedControlCustom() {
            Color[] output = LED_output;
            bool[] on = LED_on;
            int n = output.Length;

            lock (bufferLock) {
                g.Clear(Color.Transparent);
                float w = bitmap.Width, h = bitmap.Height, r = Math.Min(w, h) * 0.35f;
                // A tenth of the short side, narrower where the dots would touch; strip bar dots
                // keep a quarter of the height.
                float d = type == LedControlType.LedFan ? Math.Min(r / 3.5f, 5 * r / n) : Math.Min(h / 4, (w - 8) * 0.8f / n);
                float dh = type == LedControlType.LedFan ? d : h / 4;
                for (int i = 0; i < n; i++) {
                    if (!on[i])
                        continue;
                    double a = 2 * Math.PI * i / n;
                    PointF pt = type == LedControlType.LedFan
                        ? new PointF(w / 2 + r * (float)Math.Sin(a), h / 2 - r * (float)Math.Cos(a))
                        : new PointF(4 + (w - 8) * (i + 0.5f) / n, h * 0.6f);
                    using (SolidBrush brush = new SolidBrush(output[i])) {
                        g.FillEllipse(brush, pt.X - d / 2, pt.Y - dh / 2, d, dh);
                    }
                }
            }

            if (!InvokeRequired)
                Invalidate();
            else if (IsHandleCreated)
                BeginInvoke((MethodInvoker)Invalidate);
        }

        protected override void OnPaint(PaintEventArgs e) {
            lock (bufferLock) {
                e.Graphics.DrawImageUnscaled(bitmap, 0, 0);
            }
            if (selected) {
                using (Pen pen = new Pen(accentColor, 2)) {
                    e.Graphics.DrawRectangle(pen, 1, 1, ClientSize.Width - 2, ClientSize.Height - 2);
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseEnter(EventArgs e) {
            BackColor = overColor;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e) {
            BackColor = backColor;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Temperature: Color1 below Temp2H, Color2 from Temp2H, Color3 from Temp3H. Gradient:
        /// Color1 up to Temp1H, then blends into Color2 at Temp2H and into Color3 at Temp3H.
        /// </summary>
        private Color TemperatureColor(PatternDetailInfo p, bool gradient) {
            float t = Temperature;
            if (t >= p.Temp3H)
                return p.Color3;
            if (t >= p.Temp2H)
                return gradient ? Blend(p.Color2, p.Color3, (t - p.Temp2H) / (p.Temp3H - p.Temp2H)) : p.Color2;
            if (t >= p.Temp1H && gradient)
                return Blend(p.Color1, p.Color2, (t - p.Temp1H) / (p.Temp2H - p.Temp1H));
            return p.Color1;
        }

        private Color RandomColor() {
            return Hue(random.Next(360));
        }

        /// <summary>
        /// Full colour at hue degrees (any integer): 0 red, 120 green, 240 blue.
        /// </summary>
        private static Color Hue(int hue) {
            hue = Mod(hue, 360);
            int x = 255 * (hue % 60) / 60;
            switch (hue / 60) {
                case 0: return Color.FromArgb(255, x, 0);
                case 1: return Color.FromArgb(255 - x, 255, 0);
                case 2: return Color.FromArgb(0, 255, x);
                case 3: return Color.FromArgb(0, 255 - x, 255);
                case 4: return Color.FromArgb(x, 0, 255);
                default: return Color.FromArgb(255, 0, 255 - x);
            }
        }

        /// <summary>
        /// from at f = 0, to at f = 1.
        /// </summary>
        private static Color Blend(Color from, Color to, float f) {
            f = Math.Max(0, Math.Min(1, f));
            return Color.FromArgb((int)(from.R + (to.R - from.R) * f), (int)(from.G + (to.G - from.G) * f), (int)(from.B + (to.B - from.B) * f));
        }

        /// <summary>
        /// 0 at x = 0, 1 at half of length, 0 again at length.
        /// </summary>
        private static float Triangle(int x, int length) {
            return 1 - Math.Abs(2f * x / length - 1);
        }

        private static int Mod(int a, int b) {
            return (a % b + b) % b;
        }
    }
}
