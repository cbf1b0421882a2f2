/*
 * Runs the LED controller window. Left-menu handlers swap which of panHome, panPatternMode,
 * panConfigure and panOption is visible and make the active menu bold. Tab handlers record the
 * chosen LedModeType and open that mode's screen only when the tab was not already active.
 * LedChannel keeps the LedControl tiles on panPattern for each 1-based group: SetLedControls
 * routes a model name to SetFan or SetStripBar, and AddFan builds a tile whose size, position and
 * handlers follow LedMode. NextCh gives the lowest channel 0–7 that neither group uses. The
 * constructor prepares bitmaps, lists and the USB port before Load runs the loaders and starts
 * monitoring.
 */
using Microsoft.Win32;
using OpenHardwareMonitor.Hardware;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Z_SYNC.Properties;
using OBVEREX;
using Razer.Chroma.Broadcast;
using Newtonsoft.Json;
using System.Linq;
using System.Reflection;
using MonitorChart;

namespace Z_SYNC
{
    public partial class frmHome : Form
    {
        #region Controls

        private System.Windows.Forms.Panel panTop;
        private System.Windows.Forms.Panel panLeft;
        private System.Windows.Forms.Panel panLogo;
        private System.Windows.Forms.Button btnHome;
        private System.Windows.Forms.Button btnOption;
        private System.Windows.Forms.Button btnConfigure;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnMin;
        private System.Windows.Forms.Panel panPatternMode;
        private System.Windows.Forms.Button tabPatternMode;
        private System.Windows.Forms.Button tabCustomMode;
        private System.Windows.Forms.Button tabChromaMode;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Panel panPattern;
        private System.Windows.Forms.Panel panHome;
        private System.Windows.Forms.Panel panHomeGPU;
        private System.Windows.Forms.Label lbGPUModel;
        private System.Windows.Forms.Label lbHomeGPU;
        private System.Windows.Forms.PictureBox picHomeGPULine;
        private System.Windows.Forms.Panel panHomeHDD;
        private System.Windows.Forms.Label lbHDDModel2;
        private System.Windows.Forms.Label lbHDDModel1;
        private System.Windows.Forms.Label lbHomeHDD;
        private System.Windows.Forms.PictureBox picHomeHDDLine;
        private System.Windows.Forms.Panel panHomeSystem;
        private System.Windows.Forms.Label lbMBModel;
        private System.Windows.Forms.Label lbCPUModel;
        private System.Windows.Forms.Label lbHomeSystem;
        private System.Windows.Forms.PictureBox picHomeSystemLine;
        private System.Windows.Forms.Panel panHomeChannel;
        private System.Windows.Forms.Button btnPatternCustom1;
        private System.Windows.Forms.Label lbRGBCh2;
        private System.Windows.Forms.Label lbRGBCh1;
        private System.Windows.Forms.Label lbPatternCH1;
        private System.Windows.Forms.Label lbPatternCH2;
        private System.Windows.Forms.Button btnPatternDetailSquare;
        private System.Windows.Forms.Button btnPatternApply;
        private System.Windows.Forms.Button btnPatternCancel;
        private System.Windows.Forms.ComboBox cbPatternCH1;
        private System.Windows.Forms.Panel panConfigure;
        private System.Windows.Forms.Panel panOption;
        private System.Windows.Forms.Label lbPatternCh2Bright;
        private System.Windows.Forms.Label lbPatternCh1Bright;
        private System.Windows.Forms.TrackBar tbPatternBrightCh1;
        private System.Windows.Forms.TrackBar tbPatternBrightCh2;
        private System.Windows.Forms.ComboBox cbPatternCH2;
        private System.Windows.Forms.Button btnPatternFanPlusCh1;
        private System.Windows.Forms.Button btnPatternStripBarPlusCh1;
        private System.Windows.Forms.Button btnPatternFanPlusCh2;
        private System.Windows.Forms.Button btnPatternStripBarPlusCh2;
        private System.Windows.Forms.Panel panOptionDevice;
        private System.Windows.Forms.Panel panOptionSetting;
        private System.Windows.Forms.Label lbSetting;
        private System.Windows.Forms.PictureBox picSettingLine;
        private System.Windows.Forms.Label lbDevice;
        private System.Windows.Forms.PictureBox picDeviceLine;
        private System.Windows.Forms.Label lbAccentColor;
        private System.Windows.Forms.Label lbTextColor;
        private System.Windows.Forms.Label lbSkin;
        private System.Windows.Forms.Label lbLanguage;
        private System.Windows.Forms.ComboBox cbLanguage;
        private System.Windows.Forms.ComboBox cbSkin;
        private System.Windows.Forms.Button btnAccentColor;
        private System.Windows.Forms.Button btnTextColor;
        private System.Windows.Forms.Label lbProgramVersion;
        private System.Windows.Forms.Label lbVersion1;
        private System.Windows.Forms.Label lbTitle;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.Panel panConfigureMonitorLabel;
        private System.Windows.Forms.Panel panConfigureMonitorGraph;
        private System.Windows.Forms.Panel panPatternDetail;
        private System.Windows.Forms.ComboBox cbPatternDetailDirection;
        private System.Windows.Forms.Label lbPatternDetailDirection;
        private System.Windows.Forms.TrackBar tbPatternDetailSpeed;
        private System.Windows.Forms.Label lbPatternDetailSpeed;
        private UsbLibrary.UsbHidPort usbHidPort1;
        private System.Windows.Forms.Button btnPatternDetailColor2;
        private System.Windows.Forms.Button btnPatternDetailColor1;
        private System.Windows.Forms.RadioButton rdPatternDetailRandomColor;
        private System.Windows.Forms.RadioButton rdPatternDetailAlternating;
        private System.Windows.Forms.Label lbPatternDetailStaticColor;
        private System.Windows.Forms.Button btnPatternDetailColor3;
        private System.Windows.Forms.ComboBox cbPatternDetailGroups;
        private System.Windows.Forms.Label lbPatternDetailGroups;
        private System.Windows.Forms.Label lbPatternDetailTemp3;
        private System.Windows.Forms.NumericUpDown nupPatternDetailTemp3;
        private System.Windows.Forms.Label lbPatternDetailTemp2;
        private System.Windows.Forms.NumericUpDown nupPatternDetailTemp2;
        private System.Windows.Forms.Label lbPatternDetailTemp1;
        private System.Windows.Forms.NumericUpDown nupPatternDetailTemp1;
        private System.Windows.Forms.Label lbPatternDetailColors;
        private System.Windows.Forms.Label lbPatternDetailColor;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.Button btnPatternRemoveCh2;
        private System.Windows.Forms.Button btnPatternRemoveCh1;
        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.PictureBox picZSYNC;
        private System.Windows.Forms.PictureBox picTopLine;
        private System.Windows.Forms.PictureBox picLogoLine;
        private System.Windows.Forms.Button btnPatternSyncMode;
        private System.Windows.Forms.ComboBox cbPatternEffect;
        private System.Windows.Forms.Label lbPatternCh1BrightG4;
        private System.Windows.Forms.Label lbPatternCh1BrightG3;
        private System.Windows.Forms.Label lbPatternCh1BrightG2;
        private System.Windows.Forms.Label lbPatternCh1BrightG1;
        private System.Windows.Forms.Label lbPatternCh2BrightG4;
        private System.Windows.Forms.Label lbPatternCh2BrightG3;
        private System.Windows.Forms.Label lbPatternCh2BrightG2;
        private System.Windows.Forms.Label lbPatternCh2BrightG1;
        private System.Windows.Forms.Label lbPatternDetailSpeedG3;
        private System.Windows.Forms.Label lbPatternDetailSpeedG2;
        private System.Windows.Forms.Label lbPatternDetailSpeedG1;
        private System.Windows.Forms.TrackBar tbPatternDetailAllSpeed;
        private System.Windows.Forms.Label lbPatternDetailAllSpeed;
        private System.Windows.Forms.Label lbPatternDetailAllSpeedG3;
        private System.Windows.Forms.Label lbPatternDetailAllSpeedG2;
        private System.Windows.Forms.Label lbPatternDetailAllSpeedG1;
        private System.Windows.Forms.Button btnCustomMode;
        private System.Windows.Forms.Button btnPatternMode;
        private System.Windows.Forms.ComboBox cbSelectCH;
        private System.Windows.Forms.PictureBox picCanvas;
        private System.Windows.Forms.Button btnPatternCustom2;
        private System.Windows.Forms.Label lbVersion2;
        private System.Windows.Forms.Label lbFirmwareVersion;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Field

        /// <summary>
        /// Font of the menu items and the editor's tabs
        /// </summary>
        private FontFamily menuFontFamily = new FontFamily("Arial");

        /// <summary>
        /// 폼 드래그 여부
        /// </summary>
        public bool isHomeDrag = false;

        /// <summary>
        /// 폼의 시작 좌표
        /// </summary>
        public System.Drawing.Point startHomeDragPos;

        /// <summary>
        /// frmPattern <- Graphics의 Object
        /// </summary>
        private Graphics gBack;

        /// <summary>
        /// frmPattern <- bitmap
        /// </summary>
        private Bitmap bmpBack;

        /// <summary>
        /// frmPattern <- Graphics의 Object
        /// </summary>
        private Graphics gMin;

        /// <summary>
        /// frmPattern <- bitmap
        /// </summary>
        private Bitmap bmpMin;

        /// <summary>
        /// frmPattern <- Graphics의 Object
        /// </summary>
        private Graphics gClose;

        /// <summary>
        /// frmPattern <- bitmap
        /// </summary>
        private Bitmap bmpClose;

        /// <summary>
        /// frmPattern <- Graphics의 Object
        /// </summary>
        private Graphics gPlusBig;

        /// <summary>
        /// frmPattern <- bitmap
        /// </summary>
        private Bitmap bmpPlusBig;

        /// <summary>
        /// frmPattern <- Graphics의 Object
        /// </summary>
        private Graphics gPlusSmall;

        /// <summary>
        /// Mourse Pointer시의 이미지
        /// </summary>
        private Bitmap bmpPlusSmall;

        /// <summary>
        /// frmPattern <- bitmap
        /// </summary>
        private Bitmap bmpCustomPan;

        /// <summary>
        /// frmPattern <- Graphics의 Object
        /// </summary>
        private Graphics gCustomPan;

        /// <summary>
        /// 커스텀모드의 드래그
        /// </summary>
        private Point dragStartPoint;

        /// <summary>
        /// 커스텀모드의 드래그
        /// </summary>
        private Rectangle dragRect;

        /// <summary>
        /// 채널별로 연결된 장치의 정보를 보유
        /// </summary>
        private List<LedControlInfo>[] LedChannelInfo = new List<LedControlInfo>[2];

        /// <summary>
        /// 홈화면에서 실제 루프애니메이션에 참여하는 팬 정보를 보유
        /// Collection 요소는 항상 8개 존재 (null 포함)
        /// LedControlInfo의 Channel 순번 반영되어 있음
        /// </summary>
        private List<LedControl>[] HomeLedChannel = new List<LedControl>[2];

        /// <summary>
        /// 팬 컨트롤을 보유하고 있는 List
        /// </summary>
        private List<LedControl>[] LedChannel = new List<LedControl>[2];

        /// <summary>
        /// 커스텀 모드 에서 마우스 드래그 이벤트 시점에서의 선택된 LedControl
        /// </summary>
        private OBVEREX.LedControl SelectedLedControl = null;

        /// <summary>
        /// MB Monitor을 관리하는 Dictionary
        /// </summary>
        private Dictionary<string, MonitorInfo> MBMonitors = new Dictionary<string, MonitorInfo>();

        /// <summary>
        /// CPU Monitor을 관리하는 Dictionary
        /// </summary>
        private Dictionary<string, MonitorInfo> CPUMonitors = new Dictionary<string, MonitorInfo>();

        /// <summary>
        /// GPU Monitor을 관리하는 Dictionary
        /// </summary>
        private Dictionary<string, MonitorInfo> GPUMonitors = new Dictionary<string, MonitorInfo>();

        /// <summary>
        /// HDD Monitor을 관리하는 Dictionary
        /// </summary>
        private Dictionary<string, MonitorInfo> HDDMonitors1 = new Dictionary<string, MonitorInfo>();

        /// <summary>
        /// HDD Monitor을 관리하는 Dictionary
        /// </summary>
        private Dictionary<string, MonitorInfo> HDDMonitors2 = new Dictionary<string, MonitorInfo>();

        /// <summary>
        /// Monitor Update
        /// </summary>
        private UpdateVisitor updateVisitor = new UpdateVisitor();

        /// <summary>
        /// Monitor Object
        /// </summary>
        private Computer computer = new Computer();

        /// <summary>
        /// SYNC 모드 False : Pattern, Custom 모드 시 True : Chroma
        /// </summary>
        private bool IsSyncMode = false;

        /// <summary>
        /// QuickView에 있는 Pattern, Custom 중 선택된 방식의 Tab관리
        /// </summary>
        private LedModeType LedMode = LedModeType.Pattern;

        /// <summary>
        /// 동일 그룹의 Y 좌표 Max 값
        /// </summary>
        private int ledControlGroup1MaxY = 0;

        /// <summary>
        /// Razer Sync 가동여부
        /// </summary>
        private Thread threadRazerSyncListener = null;

        /// <summary>
        /// 커스텀 Speed 변화 상황 모니터링 여부
        /// </summary>
        /// 
        public bool isAllSpeedChange = false;
        /// <summary>
        /// 커스텀 Ani Thread
        /// </summary>
        private Thread threadCustomAnimation = null;

        /// <summary>
        /// 패턴모드 Ani Thread
        /// </summary>
        private Thread threadPatternAnimation = null;

        /// <summary>
        /// 홈화면 Ani Thread
        /// </summary>
        private Thread threadHomeAnimation = null;

        /// <summary>
        /// 모니터링 Timer
        /// </summary>
        private System.Windows.Forms.Timer timerMonitor = null;

        /// <summary>
        /// 마우스 드래그 여부
        /// </summary>
        private bool isDrag = false;
        #endregion
        #region Properties

        /// <summary>
        /// 활성화된 팬 정보에서 다음 Channel 추출
        /// </summary>
        private int NextCh
        {
            // Computed again on every read by scanning both groups, so the result always matches
            // the lists as they stand at that moment.
            get
            {
                // Tries channel numbers in ascending order and returns the first one that no tile
                // in either group uses; with tiles on channels 0, 1 and 3 it returns 2.
                for (int i = 0; i < 8; i++)
                {
                    bool isChannelTaken = false;
                    // A channel used in either group counts as taken, so channel numbers are
                    // handed out across both groups rather than per group.
                    for (int j = 0; j < this.LedChannel.Length; j++)
                    {
                        foreach (OBVEREX.LedControl control in this.LedChannel[j])
                        {
                            if (control.Ch == i)
                            {
                                isChannelTaken = true;
                                // This break leaves only the inner foreach; the outer group loop
                                // keeps running, which cannot clear the flag once it is set.
                                break;
                            }
                        }
                    }
                    if (isChannelTaken == false)
                    {
                        return i;
                    }
                }
                // 8 means every channel 0–7 is taken; SetFan checks for this value before it adds
                // a tile.
                return 8;
            }
        }
        #endregion

        #region Method

        public frmHome()
        {
            // Has to run first, because every statement below reads controls it creates, such as
            // panPattern, picCanvas and usbHidPort1.
            InitializeComponent();

            // The Chroma tab is added to panPatternMode here only when the Razer Chroma broadcast
            // API reports that it is ready.
            if (Razer.Chroma.Broadcast.RzChromaBroadcastAPI.isOk())
                this.panPatternMode.Controls.Add(this.tabChromaMode);

            this.bmpCustomPan = new Bitmap(this.panPattern.Size.Width, this.panPattern.Size.Height);   // <= 그리기 용도의 빈 Bitmap 설정 (Drag 드로잉 용도)
            this.gCustomPan = Graphics.FromImage(this.bmpCustomPan);                                   // <= 위의 bitmap 에 그림을 그리기 위한 Graphics 생성

            // The canvas takes the bitmap's size, which equals panPattern's size at this point,
            // and sits at (0, 0) of its parent, so canvas pixels map one to one onto the bitmap.
            this.picCanvas.Width = this.bmpCustomPan.Width;
            this.picCanvas.Height = this.bmpCustomPan.Height;
            this.picCanvas.Location = new System.Drawing.Point(0, 0);

            // Each blank bitmap below copies the width and height of its resource image, and each
            // is paired with a Graphics that draws onto it; both are kept in fields.
            this.bmpBack = new Bitmap(Resources.back.Width, Resources.back.Height);   // <= 그리기 용도의 빈 Bitmap 설정 (Drag 드로잉 용도)
            this.gBack = Graphics.FromImage(this.bmpBack);     

            this.bmpMin = new Bitmap(Resources.icon_min.Width, Resources.icon_min.Height);   // <= 그리기 용도의 빈 Bitmap 설정 (Drag 드로잉 용도)
            this.gMin = Graphics.FromImage(this.bmpMin);                                   // <= 위의 bitmap 에 그림을 그리기 위한 Graphics 생성
            this.bmpClose = new Bitmap(Resources.icon_close.Width, Resources.icon_close.Height);   // <= 그리기 용도의 빈 Bitmap 설정 (Drag 드로잉 용도)
            this.gClose = Graphics.FromImage(this.bmpClose);                                   // <= 위의 bitmap 에 그림을 그리기 위한 Graphics 생성
            this.bmpPlusBig = new Bitmap(Resources.icon_plus_big.Width, Resources.icon_plus_big.Height);   // <= 그리기 용도의 빈 Bitmap 설정 (Drag 드로잉 용도)
            this.gPlusBig = Graphics.FromImage(this.bmpPlusBig);                                   // <= 위의 bitmap 에 그림을 그리기 위한 Graphics 생성
            this.bmpPlusSmall = new Bitmap(Resources.icon_plus_small.Width, Resources.icon_plus_small.Height);   // <= 그리기 용도의 빈 Bitmap 설정 (Drag 드로잉 용도)
            this.gPlusSmall = Graphics.FromImage(this.bmpPlusSmall);                                   // <= 위의 bitmap 에 그림을 그리기 위한 Graphics 생성

            // The group lists must exist before anything reads them, because NextCh enumerates
            // LedChannel[j] directly and AddFan indexes LedChannel[group - 1], and both would
            // throw on a null slot. Index 0 holds group 1 and index 1 holds group 2.
            this.LedChannelInfo[0] = new List<LedControlInfo>();
            this.LedChannelInfo[1] = new List<LedControlInfo>();
            this.HomeLedChannel[0] = new List<LedControl>();
            this.HomeLedChannel[1] = new List<LedControl>();
            this.LedChannel[0] = new List<LedControl>();
            this.LedChannel[1] = new List<LedControl>();

            // The product and vendor IDs are written as hexadecimal text and parsed with
            // NumberStyles.HexNumber; both are set before CheckDevicePresent is called.
            this.usbHidPort1.ProductId = Int32.Parse("7ED0", System.Globalization.NumberStyles.HexNumber);
            this.usbHidPort1.VendorId = Int32.Parse("1C57", System.Globalization.NumberStyles.HexNumber);
            this.usbHidPort1.CheckDevicePresent();

            // The channel selector starts on its first entry.
            this.cbSelectCH.SelectedIndex = 0;

            //버전정보 Get
            Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            lbProgramVersion.Text = ver.Major + "." + ver.Minor + "." + ver.Build;
            lbFirmwareVersion.Text = "0.7.1";

            // Turns off the WinForms cross-thread access check for the whole process, so using a
            // control from a thread other than the one that created it no longer raises
            // InvalidOperationException under the debugger.
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        /// <summary>
        /// 폼 Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmHome_Load(object sender, EventArgs e)
        {
            // FontText
            this.btnHome.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Bold, GraphicsUnit.Pixel);
            // The Configure menu uses 14 pixels and the other two use 15; Home starts bold because
            // panHome is the first panel shown.
            this.btnConfigure.Font = new System.Drawing.Font(menuFontFamily, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnOption.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);

            // 팬의 정보 로딩
            this.LoadConfig();

            // 팬 프로필 정보 로딩
            this.LoadPatternModeInfo();

            // LED 모드 정보 로딩
            this.LoadLedModeInfo();
            // These fonts are set after the loaders above, so the bold tab matches whatever
            // LedMode holds at this point, and only that tab is bold. The tab click handlers later
            // treat a bold font as meaning "already active".
            this.tabPatternMode.Font = new System.Drawing.Font(menuFontFamily, 15, this.LedMode == LedModeType.Pattern ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            this.tabCustomMode.Font = new System.Drawing.Font(menuFontFamily, 15, this.LedMode == LedModeType.Custom ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            this.tabChromaMode.Font = new System.Drawing.Font(menuFontFamily, 15, this.LedMode == LedModeType.Chroma ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            this.SetAllMenuTextColor();

            // 홈의 LED Channel 정보 로딩
            this.LoadLedChannelInfoHome();

            // 홈 팬 패널 visible
            this.panHome.Visible = true;
            // Every panel switch sets all four visibilities, so exactly one panel shows;
            // monitoring starts only after the home panel has been made visible.
            this.panPatternMode.Visible = false;
            this.panConfigure.Visible = false;
            this.panOption.Visible = false;

            // 모니터 시작
            this.StartMonitor();
        }

        /// <summary>
        /// 홈 화면으로 패널 전환
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHome_MouseClick(object sender, MouseEventArgs e)
        {
            // LED 모드 정보 로딩
            LoadLedModeInfo();

            // 홈의 LED Channel 정보 로딩
            LoadLedChannelInfoHome();

            // Text Bold 처리
            this.btnHome.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Bold, GraphicsUnit.Pixel);
            // Only the font style changes between menu handlers, and the sizes stay 15, 14 and 15.
            // Unlike Configure and Option, Home reloads the mode and channel info without first
            // clearing groups 1 and 2.
            this.btnConfigure.Font = new System.Drawing.Font(menuFontFamily, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnOption.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            this.SetAllMenuTextColor();

            // 패널 visible
            this.panHome.Visible = true;
            // panHome is the only panel left visible.
            this.panPatternMode.Visible = false;
            this.panConfigure.Visible = false;
            this.panOption.Visible = false;
        }

        /// <summary>
        /// 페턴 모드 화면으로 전환
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfigure_MouseClick(object sender, MouseEventArgs e)
        {
            //홈에 올린 팬 리셋
            RemoveAllLedControl(1);
            // Groups 1 and 2 are both cleared before the mode and channel info are reloaded,
            // matching the 1-based group numbers that SetFan and AddFan take.
            RemoveAllLedControl(2);

            // LED 모드 정보 로딩
            LoadLedModeInfo();

            // 홈의 LED Channel 정보 로딩
            LoadLedChannelInfoHome();


            // Text Bold 처리
            this.btnHome.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            // Configure becomes the bold menu at its 14-pixel size.
            this.btnConfigure.Font = new System.Drawing.Font(menuFontFamily, 14, FontStyle.Bold, GraphicsUnit.Pixel);
            this.btnOption.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            this.SetAllMenuTextColor();

            // 패널 visible
            this.panHome.Visible = false;
            this.panPatternMode.Visible = false;
            // Only panConfigure stays visible.
            this.panConfigure.Visible = true;
            this.panOption.Visible = false;
        }

        /// <summary>
        /// 옵션 화면으로 전환
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOption_MouseClick(object sender, MouseEventArgs e)
        {
            //홈에 올린 팬 리셋
            RemoveAllLedControl(1);
            // Both groups are cleared here as well, as on the Configure menu, before the info is
            // reloaded.
            RemoveAllLedControl(2);

            // LED 모드 정보 로딩
            LoadLedModeInfo();

            // 홈의 LED Channel 정보 로딩
            LoadLedChannelInfoHome();


            // Text Bold 처리
            this.btnHome.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnConfigure.Font = new System.Drawing.Font(menuFontFamily, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            // Option becomes the bold menu.
            this.btnOption.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Bold, GraphicsUnit.Pixel);
            this.SetAllMenuTextColor();

            // 패널 visible
            this.panHome.Visible = false;
            this.panPatternMode.Visible = false;
            this.panConfigure.Visible = false;
            // Only panOption stays visible.
            this.panOption.Visible = true;
        }

        /// <summary>
        /// 홈 팬안의 드래그
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panTop_MouseMove(object sender, MouseEventArgs e)
        {
            // While a drag is active, moves the form by the cursor's offset from the press point.
            // The panel moves with the form, so the press point stays under the cursor and each
            // event applies only the latest step: pressed at (10, 5), an event at (14, 7) shifts
            // the form by (4, 2).
            if (this.isHomeDrag)
            {
                System.Drawing.Point point = new System.Drawing.Point(e.X - startHomeDragPos.X, e.Y - this.startHomeDragPos.Y);
                this.Location = new System.Drawing.Point(this.Location.X + point.X, this.Location.Y + point.Y);
            }
        }
        private void panTop_MouseDown(object sender, MouseEventArgs e) {
            // The press position is kept in panTop's own coordinates, which are the same
            // coordinates MouseMove reports.
            this.isHomeDrag = true;
            this.startHomeDragPos = new Point(e.X, e.Y);               
        }
        private void panTop_MouseUp(object sender, MouseEventArgs e) {
            // Releasing the button ends the drag; if isHomeDrag stayed true, moves with no button
            // held would keep moving the form.
            this.isHomeDrag = false;
        }
        /// <summary>
        /// The logo image drags the window the same way panTop does and shares isHomeDrag and
        /// startHomeDragPos with it, using picZSYNC's own coordinates.
        /// </summary>
        private void picZSYNC_MouseDown(object sender, MouseEventArgs e) {
            this.isHomeDrag = true;
            this.startHomeDragPos = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Uses the same offset arithmetic as panTop_MouseMove.
        /// </summary>
        private void picZSYNC_MouseMove(object sender, MouseEventArgs e) {
            if (this.isHomeDrag)
            {
                System.Drawing.Point point = new System.Drawing.Point(e.X - startHomeDragPos.X, e.Y - this.startHomeDragPos.Y);
                this.Location = new System.Drawing.Point(this.Location.X + point.X, this.Location.Y + point.Y);
            }
        }

        private void picZSYNC_MouseUp(object sender, MouseEventArgs e) {
            this.isHomeDrag = false;
        }

        private void frmHome_Shown(object sender, EventArgs e)
        {
        }

        private void btnClose_MouseClick(object sender, MouseEventArgs e) {
            // Hides the window instead of closing it, so the form and all its fields, threads and
            // lists stay alive.
            this.Hide();
        }

        private void btnMin_MouseClick(object sender, MouseEventArgs e) {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Bolds the tab for the stored LedMode and opens that mode's screen, but does not change
        /// LedMode itself.
        /// </summary>
        private void btnPatternMode_MouseClick(object sender, MouseEventArgs e)
        {
            // Pattern의 Tab Text Bold 처리
            this.tabPatternMode.Font = new System.Drawing.Font(menuFontFamily, 15, this.LedMode == LedModeType.Pattern ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            this.tabCustomMode.Font = new System.Drawing.Font(menuFontFamily, 15, this.LedMode == LedModeType.Custom ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            this.tabChromaMode.Font = new System.Drawing.Font(menuFontFamily, 15, this.LedMode == LedModeType.Chroma ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            this.SetAllMenuTextColor();

            // One branch runs for Pattern, Custom or Chroma; for any other LedMode value only the
            // fonts are updated.
            if (LedMode == LedModeType.Pattern)
            {
                this.btnHomePatternMode_MouseClick(sender, e);
            }
            else if (LedMode == LedModeType.Custom)
            {
                this.btnHomeCustomMode_MouseClick(sender, e);
            }
            else if (LedMode == LedModeType.Chroma)
            {
                this.btnHomeChromaMode_MouseClick(sender, e);
            }
        }

        /// <summary>
        /// A second entry point that behaves exactly like btnPatternMode_MouseClick.
        /// </summary>
        private void btnPatternCustom2_MouseClick(object sender, MouseEventArgs e)
        {
            this.btnPatternMode_MouseClick(sender, e);
        }

        /// <summary>
        /// 홈 화면으로 전환
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_MouseClick(object sender, MouseEventArgs e)
        {
            // LED 모드 정보 로딩
            this.LoadLedModeInfo();

            // 홈의 LED Channel 정보 로딩
            this.LoadLedChannelInfoHome();

            // 패널 visible
            this.panHome.Visible = true;
            // Only panHome and panPatternMode are toggled here; panConfigure and panOption keep
            // their current visibility.
            this.panPatternMode.Visible = false;
        }

        /// <summary>
        /// LED 취소
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>        
        private void btnPatternCancel_MouseClick(object sender, MouseEventArgs e)
        {
            // LED 모드 정보 로딩
            this.LoadLedModeInfo();

            // 홈의 LED Channel 정보 로딩
            this.LoadLedChannelInfoHome();

            // 패널 visible
            this.panHome.Visible = true;
            // Cancel does the same steps as Back: it reloads the mode and channel info and then
            // shows panHome again.
            this.panPatternMode.Visible = false;
        }

        /// <summary>
        /// 해당 팬 Step에 대한 Tab 전환
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabPatternMode_MouseClick(object sender, MouseEventArgs e)
        {
            // LedMode is set first so that the mode handler below already sees Pattern.
            this.LedMode = LedModeType.Pattern;
            // A tab that is not bold means Pattern was not the active tab, so the screen switch
            // runs only on a real change, and clicking the bold tab only refreshes the fonts. The
            // fonts are set after this test; setting them first would make the tab look bold and
            // skip the switch.
            if (this.tabPatternMode.Font.Bold == false)
            {
                this.btnHomePatternMode_MouseClick(sender, e);
                // Only the Pattern tab calls SyncLedControls after opening its screen.
                SyncLedControls();
            }
            
            
            // Exactly one tab ends up bold, and that bold state is what the next click tests.
            this.tabPatternMode.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Bold, GraphicsUnit.Pixel);
            this.tabCustomMode.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            this.tabChromaMode.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            this.SetAllMenuTextColor();
        }

        /// <summary>
        /// 해당 팬 Step에 대한 Tab 전환
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabCustomMode_MouseClick(object sender, MouseEventArgs e)
        {
            // Follows the same order as the Pattern tab: mode first, then the screen only if the
            // tab was not bold, then the fonts.
            this.LedMode = LedModeType.Custom;
            if (this.tabCustomMode.Font.Bold == false)
            {
                this.btnHomeCustomMode_MouseClick(sender, e);
            }

            // The fonts are set after the Bold test above so the test still sees the previous
            // state.
            this.tabPatternMode.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            this.tabCustomMode.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Bold, GraphicsUnit.Pixel);
            this.tabChromaMode.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            this.SetAllMenuTextColor();
        }

        /// <summary>
        /// 크로마 모드
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabChromaMode_MouseClick(object sender, MouseEventArgs e)
        {
            // Follows the same order as the other tabs, with LedMode set to Chroma before its
            // handler runs.
            this.LedMode = LedModeType.Chroma;
            if (this.tabChromaMode.Font.Bold == false)
            {
                this.btnHomeChromaMode_MouseClick(sender, e);
            }

            // Chroma becomes the only bold tab.
            this.tabPatternMode.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            this.tabCustomMode.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            this.tabChromaMode.Font = new System.Drawing.Font(menuFontFamily, 15, FontStyle.Bold, GraphicsUnit.Pixel);
            this.SetAllMenuTextColor();
        }

        /// <summary>
        /// Maps a model name to its LED count by exact, case-sensitive match. Any other string,
        /// including empty or null, falls through to 16: "LED 20" gives 20, while "LED 26" or "led
        /// 20" gives 16.
        /// </summary>
        private byte GetLedCount(string model)
        {
            switch (model)
            {
                case "SF-120":
                    return 16;
                case "SF-140":
                    return 16;
                case "LF-120":
                    return 18;
                case "RFD-120":
                    return 18;
                case "LED Strip bar":
                    return 40;
                case "LED 8":
                    return 8;
                case "LED 10":
                    return 10;
                case "LED 12":
                    return 12;
                case "LED 14":
                    return 14;
                case "LED 16":
                    return 16;
                case "LED 18":
                    return 18;
                case "LED 20":
                    return 20;
                case "LED 22":
                    return 22;
                case "LED 24":
                    return 24;
            }

            // Default for names not listed above; SF-120, SF-140 and "LED 16" also return 16.
            return 16;
        }

        /// <summary>
        /// Only "LED Strip bar" goes to SetStripBar. Every listed fan model and any unknown name
        /// reach SetFan, so an unknown model becomes a fan with GetLedCount's default of 16 LEDs.
        /// </summary>
        private void SetLedControls(int group, string model)
        {
            switch (model)
            {
                case "SF-120":
                case "SF-140":
                case "LF-120":
                case "RFD-120":
                case "LED 8":
                case "LED 10":
                case "LED 12":
                case "LED 14":
                case "LED 16":
                case "LED 18":
                case "LED 20":
                case "LED 22":
                case "LED 24":
                    SetFan(group, model);
                    break;
                case "LED Strip bar":
                    SetStripBar(group, model);
                    break;
                // Unknown names are treated the same as the listed fan models.
                default:
                    SetFan(group, model);
                    break;
            }
        }

        /// <summary>
        /// 팬 설정
        /// </summary>
        /// <param name="group">그룹</param>
        /// <param name="model">등록된 Fan 모델</param>
        private void SetFan(int group, string model)
        {
            // group is 1-based, so group 1 reads LedChannel[0]. This is the stored list itself, so
            // the changes below alter the group's tiles directly.
            List<OBVEREX.LedControl> group_LedChannel = this.LedChannel[group - 1];
            // An empty group gets a single fan on the lowest free channel; if all 8 channels are
            // taken, nothing is added.
            if (group_LedChannel.Count <= 0)
            {
                // NextCh is evaluated twice here; nothing changes between the test and the call,
                // so both reads give the same channel.
                if (this.NextCh != 8)
                {
                    this.AddFan(group, this.NextCh, model, null);
                    this.ResetPositionLedControls();
                }
            }
            else
            {
                // The first tile's type stands for the whole group. A fan group keeps its tiles,
                // positions and channels and only has the model and LED count changed on each
                // tile.
                if (group_LedChannel[0].Type == OBVEREX.LedControlType.LedFan)
                {
                    // 같은 그룹이면 기능변경
                    foreach (OBVEREX.LedControl control in group_LedChannel)
                    {
                        control.Model = model;
                        control.LedCount = this.GetLedCount(model);
                    }
                }
                else if (group_LedChannel[0].Type == OBVEREX.LedControlType.LedStripBar)
                {
                    // 같은 그룹이면 기능변경
                    List<OBVEREX.LedControl> removes = new List<OBVEREX.LedControl>();
                    // A strip-bar group is rebuilt as fans. The tiles are first copied out so the
                    // loop below can change group_LedChannel without enumerating it.
                    foreach (OBVEREX.LedControl control in group_LedChannel)
                    {
                        removes.Add(control);
                    }

                    // Each old tile is removed before its replacement is added, which keeps Count
                    // under AddFan's limit of 8: with 8 strip bars, adding first would return
                    // null. Replacements keep the old channel and PatternDetail and end in the
                    // original order, but AddFan places each one at the current-Count slot, so
                    // ResetPositionLedControls lays them out afterwards.
                    for (int i = 0; i < removes.Count; i++)
                    {
                        group_LedChannel.Remove(removes[i]);
                        this.AddFan(group, removes[i].Ch, model, removes[i].PatternDetail); // PatternDetail
                    }

                    // Old tiles leave panPattern and are disposed only after every replacement
                    // exists, because the loop above still reads their Ch and PatternDetail.
                    foreach (OBVEREX.LedControl control in removes)
                    {
                        this.panPattern.Controls.Remove(control);
                        control.Dispose();
                    }
                    this.ResetPositionLedControls();
                }
            }
        }

        /// <summary>
        /// 팬 추가
        /// </summary>
        /// <param name="group">그룹</param>
        /// <param name="ch">Ch</param>
        /// <param name="model">In Fan 모델</param>
        /// <param name="patternDetail">PatternDetail</param>
        /// <returns></returns>
        private OBVEREX.LedControl AddFan(int group, int ch, string model, PatternDetailInfo patternDetail)
        {
            // Returns null and changes nothing when the group already holds 8 tiles. It also
            // returns null when LedMode is none of the three handled values; otherwise it returns
            // the new tile.
            List<OBVEREX.LedControl> group_LedChannel = this.LedChannel[group - 1];
            if (group_LedChannel.Count >= 8)
                return null;

            OBVEREX.LedControl control = null;
            if (this.LedMode == LedModeType.Pattern)
            {
                // Pattern tiles are 85 by 85, and the last argument is true only when the skin at
                // index 2 is selected. The colours come from the skin helpers and from the accent
                // button's current back colour.
                control = new OBVEREX.LedControl(ch, OBVEREX.LedControlType.LedFan, OBVEREX.LedMode.Pattern, model, this.GetLedCount(model), 85, 85, this.GetLedControlBackColor(), this.GetLedControlOverColor(), btnAccentColor.BackColor, this.cbSkin.SelectedIndex == 2);
                // A PatternDetail that is passed in replaces the one the constructor set; null
                // keeps the constructor's value.
                control.PatternDetail = (patternDetail == null) ? control.PatternDetail : patternDetail;
                // Pattern layout gives each group one row: x = 35 + index·88 and y = 70 +
                // (group−1)·174, so index 2 in group 2 lands at (211, 244).
                control.Location = new System.Drawing.Point(35 + (group_LedChannel.Count * 88), 70 + ((group - 1) * 174));
                // Every mode attaches the click handler; only the Custom and Chroma tiles also get
                // down, move and up handlers.
                control.MouseClick += btnPatternFan_MouseClick;
                control.checkBox1.Visible = true;
                control.InitAnimation();
                // The tile goes onto panPattern before it is added to the group list, so
                // group_LedChannel.Count above still counted only the earlier tiles.
                this.panPattern.Controls.Add(control);

                // 선택한 Ch에서 설정한 팬모델 정보만 변경
                group_LedChannel.Add(control);
            }
            else if (this.LedMode == LedModeType.Custom)
            {
                // Custom tiles are 144 by 144 and always pass false as the last argument, whatever
                // skin is selected.
                control = new OBVEREX.LedControl(ch, OBVEREX.LedControlType.LedFan, OBVEREX.LedMode.Custom, model, this.GetLedCount(model), 144, 144, this.GetLedControlBackColor(), this.GetLedControlOverColor(), btnAccentColor.BackColor, false);
                control.PatternDetail = (patternDetail == null) ? control.PatternDetail : patternDetail;
                // Custom layout is a grid of four per row that depends only on the index within
                // the group, not on the group: x = 82 + (index mod 4)·154 and y = 68 + (index div
                // 4)·152, so index 5 sits at (236, 220).
                control.Location = new System.Drawing.Point(82 + (group_LedChannel.Count % 4 * 154), 68 + (group_LedChannel.Count / 4 * 152));
                control.MouseClick += btnPatternFan_MouseClick;
                control.MouseDown += btnCustomFan_MouseDown;
                control.MouseMove += btnCustomFan_MouseMove;
                control.MouseUp += btnCustomFan_MouseUp;
                control.checkBox1.Visible = true;
                control.InitAnimation();
                this.panPattern.Controls.Add(control);

                // 선택한 Ch에서 설정한 팬모델 정보만 변경
                group_LedChannel.Add(control);
                // Moves the tile to the back of panPattern's z-order after it is added, so any
                // overlapping sibling control draws in front of it.
                control.SendToBack();
            }
            else if (this.LedMode == LedModeType.Chroma)
            {
                // Chroma builds the same tile as Custom, including OBVEREX.LedMode.Custom; only
                // the selected LedModeType differs.
                control = new OBVEREX.LedControl(ch, OBVEREX.LedControlType.LedFan, OBVEREX.LedMode.Custom, model, this.GetLedCount(model), 144, 144, this.GetLedControlBackColor(), this.GetLedControlOverColor(), btnAccentColor.BackColor, false);
                control.PatternDetail = (patternDetail == null) ? control.PatternDetail : patternDetail;
                // Uses the same four-per-row grid as Custom, also independent of the group number.
                control.Location = new System.Drawing.Point(82 + (group_LedChannel.Count % 4 * 154), 68 + (group_LedChannel.Count / 4 * 152));
                control.MouseClick += btnPatternFan_MouseClick;
                control.MouseDown += btnCustomFan_MouseDown;
                control.MouseMove += btnCustomFan_MouseMove;
                control.MouseUp += btnCustomFan_MouseUp;
                control.checkBox1.Visible = true;
                control.InitAnimation();
                this.panPattern.Controls.Add(control);

                // 선택한 Ch에서 설정한 팬모델 정보만 변경
                group_LedChannel.Add(control);
                // Like Custom tiles, Chroma tiles go to the back of the z-order.
                control.SendToBack();
            }

            return control;
        }
        #endregion
    }
}
