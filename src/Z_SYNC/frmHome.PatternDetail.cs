/*
 * Drives addressable LED channels over USB HID and keeps the pattern-detail panel in step with
 * each LED control's PatternDetailInfo. Every report is a 65-byte buffer with 0x00 in byte 0 and a
 * command byte after it: 0x35 sets a group effect, 0x32 carries one colour component for a
 * channel, and 0x33 is the trigger. SetPatternDetail copies a pattern into the panel's controls,
 * and the edit handlers copy user changes back. Those changes go to every connected, checked LED
 * control when ExistCheckPattern(1) or (2) holds, and otherwise only to SelectedLedControl. The
 * Razer sync thread repeatedly copies broadcast colours into each control and sends colour planes
 * followed by a trigger; form closing stops that work and the animations before removing the
 * controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OBVEREX;
using OpenHardwareMonitor.Hardware;
using System.Threading;
using UsbLibrary;
using System.IO.Ports;
using Razer.Chroma.Broadcast;
using Newtonsoft.Json.Linq;

namespace Z_SYNC
{
    public partial class frmHome : Form
    {
        /// <summary>
        /// Packs a whole effect setup into one 0x35 report and sends it. Each int is cast to byte,
        /// so only its low 8 bits are kept: ch 300 becomes 44, and a temperature of 256 becomes 0.
        /// The caller must already have split each temperature into its high and low bytes.
        /// </summary>
        private void WriteLedGroupSet(int ch, int ledCount, EffectType effect, SpeedType speed, DirectType direct, SelectType select, Color color1, Color color2, Color color3, int temp1h, int temp1l, int temp2h, int temp2l, int temp3h, int temp3l)
        {
            // Static, Gradient, Bounce, Float and Battery_Multi always send Alternating, whatever
            // select the caller passed. Wave, ColorFul, Temperature and any effect not listed here
            // send the caller's select unchanged.
            switch (effect)
            {
                case EffectType.Static:
                case EffectType.Gradient:
                case EffectType.Bounce:
                case EffectType.Float:
                case EffectType.Battery_Multi:
                    select = SelectType.Alternating;
                    break;
                case EffectType.Wave:
                    break;
                case EffectType.ColorFul:
                    break;
                case EffectType.Temperature:
                    break;
            }

            // Bytes not set below stay 0, so the unused tail of the 65-byte report is zero-filled.
            byte[] buffer = new byte[65];
            buffer[0] = 0x00;
            buffer[1] = 0x35;
            buffer[2] = (byte)ch;
            buffer[3] = 0x00;
            buffer[4] = (byte)ledCount;
            buffer[5] = (byte)effect;
            buffer[6] = (byte)speed;
            buffer[7] = (byte)direct;
            buffer[8] = (byte)select;
            // Brightness in this report is always 0xff; dimming is done elsewhere by scaling the
            // colours in WriteLedColorValues.
            buffer[9] = 0xff; //brightness
            buffer[10] = color1.R;
            buffer[11] = color1.G;
            buffer[12] = color1.B;
            buffer[13] = color2.R;
            buffer[14] = color2.G;
            buffer[15] = color2.B;
            buffer[16] = color3.R;
            buffer[17] = color3.G;
            buffer[18] = color3.B;
            // Temperature thresholds are stored as three high/low byte pairs, in the order of the
            // three colours above.
            buffer[19] = (byte)temp1h;
            buffer[20] = (byte)temp1l;
            buffer[21] = (byte)temp2h;
            buffer[22] = (byte)temp2l;
            buffer[23] = (byte)temp3h;
            buffer[24] = (byte)temp3l;

            SendUsbHidData(buffer);
        }

        /// <summary>
        /// Sends one channel's colours as three 0x32 reports, one each for red, green and blue,
        /// chosen by byte 5. The brightness step writes back into ledColor, so the caller's array
        /// (LED_output in the Razer loop) holds the dimmed colours afterwards. Only 100, 66, 33 and
        /// 0 change the colours; any other value sends them as given. ledCount must not exceed
        /// either array's length or 59, because LED data starts at byte 6 of a 65-byte buffer.
        /// </summary>
        private void WriteLedColorValues(int ch, int ledCount, Color[] ledColor, bool[] ledOn, int bright)
        {
            byte[] buffer;

            // At 100 the components are kept and each colour is rebuilt with FromArgb(r, g, b),
            // which sets alpha to 255.
            if(bright == 100)
            {
                for (int i = 0; i < ledCount; i++)
                {
                    ledColor[i] = Color.FromArgb(ledColor[i].R, ledColor[i].G, ledColor[i].B);
                }
            }
            else if(bright == 66)
            {
                // At 66 each component is shifted right once, halving it: (200, 90, 7) becomes
                // (100, 45, 3).
                for (int i = 0; i < ledCount; i++)
                {
                    ledColor[i] = Color.FromArgb(ledColor[i].R >> 1, ledColor[i].G >> 1, ledColor[i].B >> 1);
                }
            }
            else if (bright == 33)
            {
                // At 33 each component is shifted right twice, quartering it: (200, 90, 7) becomes
                // (50, 22, 1).
                for (int i = 0; i < ledCount; i++)
                {
                    ledColor[i] = Color.FromArgb(ledColor[i].R >> 2, ledColor[i].G >> 2, ledColor[i].B >> 2);
                }
            }
            else if (bright == 0)
            {
                // At 0 every LED up to ledCount is set to black, so all three planes send zeros.
                for (int i = 0; i < ledCount; i++)
                {
                    ledColor[i] = Color.FromArgb(0, 0, 0);
                }
            }

                // Red plane, selected by 0x00 in byte 5. Each LED takes one byte from offset 6
                // onward, and an LED whose ledOn entry is false sends 0 whatever its colour.
                buffer = new byte[65];
            buffer[0] = 0x00;
            buffer[1] = 0x32;
            buffer[2] = (byte)ch;
            buffer[3] = 0x00;
            buffer[4] = (byte)ledCount;
            buffer[5] = 0x00;
            for (int i = 0; i < ledCount; i++)
            {
                buffer[6 + i] = (byte)(ledOn[i] ? ledColor[i].R : 0);
            }
            SendUsbHidData(buffer);

            // Green plane, selected by 0x01 in byte 5. A fresh buffer is used so no red bytes
            // carry over.
            buffer = new byte[65];
            buffer[0] = 0x00;
            buffer[1] = 0x32;
            buffer[2] = (byte)ch;
            buffer[3] = 0x00;
            buffer[4] = (byte)ledCount;
            buffer[5] = 0x01;
            for (int i = 0; i < ledCount; i++)
            {
                buffer[6 + i] = (byte)(ledOn[i] ? ledColor[i].G : 0);
            }
            SendUsbHidData(buffer);

            // Blue plane, selected by 0x02 in byte 5. With three planes, one colour update for a
            // channel always costs three reports.
            buffer = new byte[65];
            buffer[0] = 0x00;
            buffer[1] = 0x32;
            buffer[2] = (byte)ch;
            buffer[3] = 0x00;
            buffer[4] = (byte)ledCount;
            buffer[5] = 0x02;
            for (int i = 0; i < ledCount; i++)
            {
                buffer[6 + i] = (byte)(ledOn[i] ? ledColor[i].B : 0);
            }
            SendUsbHidData(buffer);
        }

        /// <summary>
        /// Builds a 0x33 report with 0xff in byte 2 and zeros after it. The Razer loop sends it
        /// after each control's three colour planes.
        /// </summary>
        private void WriteLedTrigger()
        {
            byte[] buffer = new byte[65];
            buffer[0] = 0x00;
            buffer[1] = 0x33;
            buffer[2] = 0xff;
            SendUsbHidData(buffer);
        }

        /// <summary>
        /// In Chroma mode this hides the panel and every detail control. In any other mode it shows
        /// the panel and the effect box, hides every detail control, loads the pattern's values,
        /// then shows and places only the controls the effect uses. Anything not shown again by the
        /// effect's case stays hidden. Setting TrackBar.Value, NumericUpDown.Value or
        /// RadioButton.Checked raises their change events when the value actually changes, so the
        /// handlers below can write the loaded values back to LED controls. Setting SelectedIndex
        /// does not raise SelectionChangeCommitted.
        /// </summary>
        private void SetPatternDetail(PatternDetailInfo patternDetail)
        {
            if (LedMode == LedModeType.Chroma)
            {
                this.panPatternDetail.Visible = false;
                this.cbPatternEffect.Visible = false;
                this.lbPatternDetailSpeed.Visible = false;
                this.tbPatternDetailSpeed.Visible = false;
                this.lbPatternDetailSpeedG1.Visible = false;
                this.lbPatternDetailSpeedG2.Visible = false;
                this.lbPatternDetailSpeedG3.Visible = false;
                this.lbPatternDetailDirection.Visible = false;
                this.cbPatternDetailDirection.Visible = false;
                this.rdPatternDetailAlternating.Visible = false;
                this.btnPatternDetailColor1.Visible = false;
                this.btnPatternDetailColor2.Visible = false;
                this.btnPatternDetailColor3.Visible = false;
                this.rdPatternDetailRandomColor.Visible = false;
                this.lbPatternDetailStaticColor.Visible = false;
                this.lbPatternDetailColors.Visible = false;
                this.nupPatternDetailTemp1.Visible = false;
                this.nupPatternDetailTemp2.Visible = false;
                this.nupPatternDetailTemp3.Visible = false;
                this.lbPatternDetailTemp1.Visible = false;
                this.lbPatternDetailTemp2.Visible = false;
                this.lbPatternDetailTemp3.Visible = false;
                this.lbPatternDetailGroups.Visible = false;
                this.cbPatternDetailGroups.Visible = false;
                this.lbPatternDetailColor.Visible = false;
            }
            else
            {
                this.panPatternDetail.Visible = true;
                this.cbPatternEffect.Visible = true;
                this.lbPatternDetailSpeed.Visible = false;
                this.tbPatternDetailSpeed.Visible = false;
                this.lbPatternDetailSpeedG1.Visible = false;
                this.lbPatternDetailSpeedG2.Visible = false;
                this.lbPatternDetailSpeedG3.Visible = false;
                this.lbPatternDetailDirection.Visible = false;
                this.cbPatternDetailDirection.Visible = false;
                this.rdPatternDetailAlternating.Visible = false;
                this.btnPatternDetailColor1.Visible = false;
                this.btnPatternDetailColor2.Visible = false;
                this.btnPatternDetailColor3.Visible = false;
                this.rdPatternDetailRandomColor.Visible = false;
                this.lbPatternDetailStaticColor.Visible = false;
                this.lbPatternDetailColors.Visible = false;
                this.nupPatternDetailTemp1.Visible = false;
                this.nupPatternDetailTemp2.Visible = false;
                this.nupPatternDetailTemp3.Visible = false;
                this.lbPatternDetailTemp1.Visible = false;
                this.lbPatternDetailTemp2.Visible = false;
                this.lbPatternDetailTemp3.Visible = false;
                this.lbPatternDetailGroups.Visible = false;
                this.cbPatternDetailGroups.Visible = false;
                this.lbPatternDetailColor.Visible = false;

                // Maps low, medium and high to bar positions 0, 1 and 2, the reverse of
                // SetPatternDetailSpeed. Any other value leaves the bar where it was.
                switch (patternDetail.SpeedType)
                {
                    case SpeedType.low:
                        this.tbPatternDetailSpeed.Value = 0;
                        break;
                    case SpeedType.medium:
                        this.tbPatternDetailSpeed.Value = 1;
                        break;
                    case SpeedType.high:
                        this.tbPatternDetailSpeed.Value = 2;
                        break;
                }

                // Forward is combo index 0 and Backward is index 1, matching
                // SetPatternDetailDirection.
                switch (patternDetail.DirectType)
                {
                    case DirectType.Forward:
                        cbPatternDetailDirection.SelectedIndex = 0;
                        break;
                    case DirectType.Backward:
                        cbPatternDetailDirection.SelectedIndex = 1;
                        break;
                }

                // Only the radio for the stored choice is set to checked; a SelectType with no
                // case here leaves both radios as they were.
                switch (patternDetail.SelectType)
                {
                    case SelectType.Alternating:
                        this.rdPatternDetailAlternating.Checked = true;
                        break;
                    case SelectType.Randomcolor:
                        this.rdPatternDetailRandomColor.Checked = true;
                        break;
                }

                // These button colours also become the starting colour for the colour dialog and
                // the value that the click handlers apply.
                this.btnPatternDetailColor1.BackColor = patternDetail.Color1;
                this.btnPatternDetailColor2.BackColor = patternDetail.Color2;
                this.btnPatternDetailColor3.BackColor = patternDetail.Color3;

                // Only the high part of each temperature is shown and edited here. NumericUpDown
                // throws if a value falls outside its Minimum to Maximum range.
                this.nupPatternDetailTemp1.Value = patternDetail.Temp1H;
                this.nupPatternDetailTemp2.Value = patternDetail.Temp2H;
                this.nupPatternDetailTemp3.Value = patternDetail.Temp3H;

                // Values above were loaded even into hidden controls. This switch decides only
                // which controls are visible and where they sit.
                switch (patternDetail.EffectType)
                {
                    case EffectType.Breath:
                        this.lbPatternDetailSpeed.Visible = true;
                        this.tbPatternDetailSpeed.Visible = true;
                        this.lbPatternDetailSpeedG1.Visible = true;
                        this.lbPatternDetailSpeedG2.Visible = true;
                        this.lbPatternDetailSpeedG3.Visible = true;
                        this.lbPatternDetailDirection.Visible = true;
                        this.cbPatternDetailDirection.Visible = true;
                        break;
                    // Wave places the Alternating radio and two colour buttons on one row at y 58
                    // to 60, with the Random radio below at y 102.
                    case EffectType.Wave:
                        this.rdPatternDetailAlternating.Visible = true;
                        this.btnPatternDetailColor1.Visible = true;
                        this.btnPatternDetailColor2.Visible = true;
                        this.rdPatternDetailRandomColor.Visible = true;
                        this.lbPatternDetailSpeed.Visible = true;
                        this.tbPatternDetailSpeed.Visible = true;
                        this.lbPatternDetailSpeedG1.Visible = true;
                        this.lbPatternDetailSpeedG2.Visible = true;
                        this.lbPatternDetailSpeedG3.Visible = true;
                        this.rdPatternDetailAlternating.Location = new Point(30, 60);
                        this.btnPatternDetailColor1.Location = new Point(156, 58);
                        this.btnPatternDetailColor2.Location = new Point(222, 58);
                        this.rdPatternDetailRandomColor.Location = new Point(30, 102);
                        break;
                    // ColorFul uses exactly the Wave layout.
                    case EffectType.ColorFul:
                        this.rdPatternDetailAlternating.Visible = true;
                        this.btnPatternDetailColor1.Visible = true;
                        this.btnPatternDetailColor2.Visible = true;
                        this.rdPatternDetailRandomColor.Visible = true;
                        this.lbPatternDetailSpeed.Visible = true;
                        this.tbPatternDetailSpeed.Visible = true;
                        this.lbPatternDetailSpeedG1.Visible = true;
                        this.lbPatternDetailSpeedG2.Visible = true;
                        this.lbPatternDetailSpeedG3.Visible = true;
                        this.rdPatternDetailAlternating.Location = new Point(30, 60);
                        this.btnPatternDetailColor1.Location = new Point(156, 58);
                        this.btnPatternDetailColor2.Location = new Point(222, 58);
                        this.rdPatternDetailRandomColor.Location = new Point(30, 102);
                        break;
                    // Swing is the Wave layout plus the direction label and combo.
                    case EffectType.Swing:
                        this.rdPatternDetailAlternating.Visible = true;
                        this.btnPatternDetailColor1.Visible = true;
                        this.btnPatternDetailColor2.Visible = true;
                        this.rdPatternDetailRandomColor.Visible = true;
                        this.lbPatternDetailSpeed.Visible = true;
                        this.tbPatternDetailSpeed.Visible = true;
                        this.lbPatternDetailSpeedG1.Visible = true;
                        this.lbPatternDetailSpeedG2.Visible = true;
                        this.lbPatternDetailSpeedG3.Visible = true;
                        this.lbPatternDetailDirection.Visible = true;
                        this.cbPatternDetailDirection.Visible = true;
                        this.rdPatternDetailAlternating.Location = new Point(30, 60);
                        this.btnPatternDetailColor1.Location = new Point(156, 58);
                        this.btnPatternDetailColor2.Location = new Point(222, 58);
                        this.rdPatternDetailRandomColor.Location = new Point(30, 102);
                        break;
                    // Static shows one colour with a label and has no speed or direction controls.
                    case EffectType.Static:
                        this.lbPatternDetailStaticColor.Visible = true;
                        this.btnPatternDetailColor1.Visible = true;
                        this.lbPatternDetailStaticColor.Location = new Point(30, 60);
                        this.btnPatternDetailColor1.Location = new Point(140, 56);
                        break;
                    // Gradient is the only effect that shows all three colours and their
                    // temperature boxes, one row per colour about 34 to 35 px apart, with the
                    // group selector to the right of the first row.
                    case EffectType.Gradient:
                        this.lbPatternDetailColors.Visible = true;
                        this.btnPatternDetailColor1.Visible = true;
                        this.btnPatternDetailColor2.Visible = true;
                        this.btnPatternDetailColor3.Visible = true;
                        this.nupPatternDetailTemp1.Visible = true;
                        this.nupPatternDetailTemp2.Visible = true;
                        this.nupPatternDetailTemp3.Visible = true;
                        this.lbPatternDetailTemp1.Visible = true;
                        this.lbPatternDetailTemp2.Visible = true;
                        this.lbPatternDetailTemp3.Visible = true;
                        this.lbPatternDetailGroups.Visible = true;
                        this.cbPatternDetailGroups.Visible = true;
                        this.lbPatternDetailColors.Location = new Point(30, 50);
                        this.btnPatternDetailColor1.Location = new Point(100, 46);
                        this.btnPatternDetailColor2.Location = new Point(100, 80);
                        this.btnPatternDetailColor3.Location = new Point(100, 114);
                        this.nupPatternDetailTemp1.Location = new Point(170, 47);
                        this.nupPatternDetailTemp2.Location = new Point(170, 82);
                        this.nupPatternDetailTemp3.Location = new Point(170, 116);
                        this.lbPatternDetailTemp1.Location = new Point(212, 47);
                        this.lbPatternDetailTemp2.Location = new Point(212, 82);
                        this.lbPatternDetailTemp3.Location = new Point(212, 116);
                        this.lbPatternDetailGroups.Location = new Point(274, 50);
                        this.cbPatternDetailGroups.Location = new Point(340, 48);
                        break;
                    // Bounce uses the Wave layout.
                    case EffectType.Bounce:
                        this.rdPatternDetailAlternating.Visible = true;
                        this.btnPatternDetailColor1.Visible = true;
                        this.btnPatternDetailColor2.Visible = true;
                        this.rdPatternDetailRandomColor.Visible = true;
                        this.lbPatternDetailSpeed.Visible = true;
                        this.tbPatternDetailSpeed.Visible = true;
                        this.lbPatternDetailSpeedG1.Visible = true;
                        this.lbPatternDetailSpeedG2.Visible = true;
                        this.lbPatternDetailSpeedG3.Visible = true;
                        this.rdPatternDetailAlternating.Location = new Point(30, 60);
                        this.btnPatternDetailColor1.Location = new Point(156, 58);
                        this.btnPatternDetailColor2.Location = new Point(222, 58);
                        this.rdPatternDetailRandomColor.Location = new Point(30, 102);
                        break;
                    // Float shows one colour under its own label, at x 100 instead of the 140 used
                    // by Static, plus speed.
                    case EffectType.Float:
                        this.lbPatternDetailColor.Visible = true;
                        this.btnPatternDetailColor1.Visible = true;
                        this.lbPatternDetailSpeed.Visible = true;
                        this.tbPatternDetailSpeed.Visible = true;
                        this.lbPatternDetailSpeedG1.Visible = true;
                        this.lbPatternDetailSpeedG2.Visible = true;
                        this.lbPatternDetailSpeedG3.Visible = true;
                        this.lbPatternDetailColor.Location = new Point(30, 60);
                        this.btnPatternDetailColor1.Location = new Point(100, 56);
                        break;
                    // Suit uses the Wave layout.
                    case EffectType.Suit:
                        this.rdPatternDetailAlternating.Visible = true;
                        this.btnPatternDetailColor1.Visible = true;
                        this.btnPatternDetailColor2.Visible = true;
                        this.rdPatternDetailRandomColor.Visible = true;
                        this.lbPatternDetailSpeed.Visible = true;
                        this.tbPatternDetailSpeed.Visible = true;
                        this.lbPatternDetailSpeedG1.Visible = true;
                        this.lbPatternDetailSpeedG2.Visible = true;
                        this.lbPatternDetailSpeedG3.Visible = true;
                        this.rdPatternDetailAlternating.Location = new Point(30, 60);
                        this.btnPatternDetailColor1.Location = new Point(156, 58);
                        this.btnPatternDetailColor2.Location = new Point(222, 58);
                        this.rdPatternDetailRandomColor.Location = new Point(30, 102);
                        break;
                    // Battery_Static shows one colour at the Wave column x 156, plus speed and
                    // direction.
                    case EffectType.Battery_Static:
                        this.lbPatternDetailStaticColor.Visible = true;
                        this.btnPatternDetailColor1.Visible = true;
                        this.lbPatternDetailSpeed.Visible = true;
                        this.tbPatternDetailSpeed.Visible = true;
                        this.lbPatternDetailSpeedG1.Visible = true;
                        this.lbPatternDetailSpeedG2.Visible = true;
                        this.lbPatternDetailSpeedG3.Visible = true;
                        this.lbPatternDetailDirection.Visible = true;
                        this.cbPatternDetailDirection.Visible = true;
                        this.lbPatternDetailStaticColor.Location = new Point(30, 60);
                        this.btnPatternDetailColor1.Location = new Point(156, 58);
                        break;
                    // Battery_Multi shows only the speed controls; its colours are not editable in
                    // this panel.
                    case EffectType.Battery_Multi:
                        this.lbPatternDetailSpeed.Visible = true;
                        this.tbPatternDetailSpeed.Visible = true;
                        this.lbPatternDetailSpeedG1.Visible = true;
                        this.lbPatternDetailSpeedG2.Visible = true;
                        this.lbPatternDetailSpeedG3.Visible = true;
                        break;
                    // Effects without a case here, Temperature among them, show only the panel and
                    // the effect box.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Maps bar position 0, 1 or 2 to low, medium or high; any other position leaves the stored
        /// speed unchanged. A null control means nothing is selected, and the call does nothing.
        /// </summary>
        private void SetPatternDetailSpeed(LedControl control, int speedValue)
        {
            if (control == null)
                return;

            switch (speedValue)
            {
                case 0:
                    control.PatternDetail.SpeedType = SpeedType.low;
                    break;
                case 1:
                    control.PatternDetail.SpeedType = SpeedType.medium;
                    break;
                case 2:
                    control.PatternDetail.SpeedType = SpeedType.high;
                    break;
            }
        }

        /// <summary>
        /// When ExistCheckPattern(1) or (2) is true, every control in every channel is first
        /// unselected. Each connected control whose checkBox1 is checked then gets the new speed,
        /// and the last one found, in channel and then list order, becomes selected and
        /// SelectedLedControl. Disconnected controls are unselected but not changed. This branch
        /// needs at least one connected, checked control, because Selected() is called on the
        /// result. The other handlers below follow the same scheme.
        /// </summary>
        private void tbPatternDetailSpeed_ValueChanged(object sender, EventArgs e)
        {
            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                LedControl selectedLedControl = null;
                for (int i = 0; i < LedChannel.Length; i++)
                {
                    foreach (var ledControl in LedChannel[i])
                    {
                        ledControl.UnSelected();
                        if (!ledControl.Connected)
                            continue;
                        if (ledControl.checkBox1.Checked)
                        {
                            SetPatternDetailSpeed(ledControl, tbPatternDetailSpeed.Value);

                            selectedLedControl = ledControl;
                        }
                    }
                }

                selectedLedControl.Selected();
                SelectedLedControl = selectedLedControl;
            }
            else
            {
                // Without any checked pattern only the current SelectedLedControl changes; if that
                // is null the setter ignores the call.
                SetPatternDetailSpeed(SelectedLedControl, tbPatternDetailSpeed.Value);
            }
        }

        /// <summary>
        /// Index 0 stores Forward and index 1 stores Backward. Any other index, including -1 for no
        /// selection, leaves the direction unchanged.
        /// </summary>
        private void SetPatternDetailDirection(LedControl control, int selectedIndex)
        {
            if (control == null)
                return;

            switch (selectedIndex)
            {
                case 0:
                    control.PatternDetail.DirectType = DirectType.Forward;
                    break;
                case 1:
                    control.PatternDetail.DirectType = DirectType.Backward;
                    break;
            }
        }

        /// <summary>
        /// SelectionChangeCommitted is raised only by a user's choice, so the SelectedIndex
        /// assignment in SetPatternDetail never reaches this handler.
        /// </summary>
        private void cbPatternDetailDirection_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                LedControl selectedLedControl = null;
                for (int i = 0; i < LedChannel.Length; i++)
                {
                    foreach (var ledControl in LedChannel[i])
                    {
                        ledControl.UnSelected();
                        if (!ledControl.Connected)
                            continue;
                        if (ledControl.checkBox1.Checked)
                        {
                            SetPatternDetailDirection(ledControl, cbPatternDetailDirection.SelectedIndex);

                            selectedLedControl = ledControl;
                        }
                    }
                }

                selectedLedControl.Selected();
                SelectedLedControl = selectedLedControl;
            }
            else
            {
                SetPatternDetailDirection(SelectedLedControl, cbPatternDetailDirection.SelectedIndex);
            }
        }

        /// <summary>
        /// Overwrites the select mode; the colours stay stored, so switching back to Random keeps
        /// them.
        /// </summary>
        private void SetPatternDetailAlternating(LedControl control)
        {
            if (control == null)
                return;

            control.PatternDetail.SelectType = SelectType.Alternating;
        }

        /// <summary>
        /// The handler does not read Checked, so it stores Alternating whenever this radio's state
        /// changes, whether it was checked or unchecked.
        /// </summary>
        private void rdPatternDetailAlternating_CheckedChanged(object sender, EventArgs e)
        {
            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                LedControl selectedLedControl = null;
                for (int i = 0; i < LedChannel.Length; i++)
                {
                    foreach (var ledControl in LedChannel[i])
                    {
                        ledControl.UnSelected();
                        if (!ledControl.Connected)
                            continue;
                        if (ledControl.checkBox1.Checked)
                        {
                            SetPatternDetailAlternating(ledControl);

                            selectedLedControl = ledControl;
                        }
                    }
                }

                selectedLedControl.Selected();
                SelectedLedControl = selectedLedControl;
            }
            else
            {
                SetPatternDetailAlternating(SelectedLedControl);
            }
        }

        /// <summary>
        /// Sets Randomcolor and leaves Color1 and Color2 stored unchanged.
        /// </summary>
        private void SetPatternDetailRandomColor(LedControl control)
        {
            if (control == null)
                return;

            control.PatternDetail.SelectType = SelectType.Randomcolor;
        }

        /// <summary>
        /// The handler does not read Checked either, so it stores Randomcolor on any state change
        /// of this radio.
        /// </summary>
        private void rdPatternDetailRandomColor_CheckedChanged(object sender, EventArgs e)
        {
            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                LedControl selectedLedControl = null;
                for (int i = 0; i < LedChannel.Length; i++)
                {
                    foreach (var ledControl in LedChannel[i])
                    {
                        ledControl.UnSelected();
                        if (!ledControl.Connected)
                            continue;
                        if (ledControl.checkBox1.Checked)
                        {
                            SetPatternDetailRandomColor(ledControl);

                            selectedLedControl = ledControl;
                        }
                    }
                }

                selectedLedControl.Selected();
                SelectedLedControl = selectedLedControl;
            }
            else
            {
                SetPatternDetailRandomColor(SelectedLedControl);
            }
        }

        /// <summary>
        /// Writes Color1 directly; no brightness or select override is applied at this point.
        /// </summary>
        private void SetPatternDetailColor1(LedControl control, Color color)
        {
            if (control == null)
                return;

            control.PatternDetail.Color1 = color;
        }

        /// <summary>
        /// The dialog opens on the button's current colour. If the user cancels, the button keeps
        /// its old colour but the apply step below still runs, writing that unchanged colour to the
        /// targets.
        /// </summary>
        private void btnPatternDetailColor1_MouseClick(object sender, MouseEventArgs e)
        {
            this.colorDialog1.Color = btnPatternDetailColor1.BackColor;
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                btnPatternDetailColor1.BackColor = colorDialog1.Color;
            }

            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                LedControl selectedLedControl = null;
                for (int i = 0; i < LedChannel.Length; i++)
                {
                    foreach (var ledControl in LedChannel[i])
                    {
                        ledControl.UnSelected();
                        if (!ledControl.Connected)
                            continue;
                        if (ledControl.checkBox1.Checked)
                        {
                            SetPatternDetailColor1(ledControl, btnPatternDetailColor1.BackColor);

                            selectedLedControl = ledControl;
                        }
                    }
                }

                selectedLedControl.Selected();
                SelectedLedControl = selectedLedControl;
            }
            else
            {
                SetPatternDetailColor1(SelectedLedControl, btnPatternDetailColor1.BackColor);
            }
        }

        /// <summary>
        /// Same as SetPatternDetailColor1, for the second colour slot.
        /// </summary>
        private void SetPatternDetailColor2(LedControl control, Color color)
        {
            if (control == null)
                return;

            control.PatternDetail.Color2 = color;
        }

        /// <summary>
        /// Same flow as the Color1 handler: a cancelled dialog still applies the button's existing
        /// colour.
        /// </summary>
        private void btnPatternDetailColor2_MouseClick(object sender, MouseEventArgs e)
        {
            this.colorDialog1.Color = btnPatternDetailColor2.BackColor;
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                btnPatternDetailColor2.BackColor = colorDialog1.Color;
            }

            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                LedControl selectedLedControl = null;
                for (int i = 0; i < LedChannel.Length; i++)
                {
                    foreach (var ledControl in LedChannel[i])
                    {
                        ledControl.UnSelected();
                        if (!ledControl.Connected)
                            continue;
                        if (ledControl.checkBox1.Checked)
                        {
                            SetPatternDetailColor2(ledControl, btnPatternDetailColor2.BackColor);

                            selectedLedControl = ledControl;
                        }
                    }
                }

                selectedLedControl.Selected();
                SelectedLedControl = selectedLedControl;
            }
            else
            {
                SetPatternDetailColor2(SelectedLedControl, btnPatternDetailColor2.BackColor);
            }
        }

        /// <summary>
        /// Third colour slot, used only by the Gradient layout.
        /// </summary>
        private void SetPatternDetailColor3(LedControl control, Color color)
        {
            if (control == null)
                return;

            control.PatternDetail.Color3 = color;
        }

        /// <summary>
        /// Same flow as the Color1 handler, for the third colour button.
        /// </summary>
        private void btnPatternDetailColor3_MouseClick(object sender, MouseEventArgs e)
        {
            this.colorDialog1.Color = btnPatternDetailColor3.BackColor;
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                btnPatternDetailColor3.BackColor = colorDialog1.Color;
            }

            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                LedControl selectedLedControl = null;
                for (int i = 0; i < LedChannel.Length; i++)
                {
                    foreach (var ledControl in LedChannel[i])
                    {
                        ledControl.UnSelected();
                        if (!ledControl.Connected)
                            continue;
                        if (ledControl.checkBox1.Checked)
                        {
                            SetPatternDetailColor3(ledControl, btnPatternDetailColor3.BackColor);

                            selectedLedControl = ledControl;
                        }
                    }
                }

                selectedLedControl.Selected();
                SelectedLedControl = selectedLedControl;
            }
            else
            {

                SetPatternDetailColor3(SelectedLedControl, btnPatternDetailColor3.BackColor);
            }
        }

        /// <summary>
        /// Stores only the high temperature; Temp1L is not touched here.
        /// </summary>
        private void SetPatternDetailTemp1(LedControl control, ushort temp)
        {
            if (control == null)
                return;

            control.PatternDetail.Temp1H = temp;
        }

        /// <summary>
        /// NumericUpDown.Value is a decimal, and the cast to ushort drops any fraction, so 45.7 is
        /// stored as 45.
        /// </summary>
        private void nupPatternDetailTemp1_ValueChanged(object sender, EventArgs e)
        {
            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                LedControl selectedLedControl = null;
                for (int i = 0; i < LedChannel.Length; i++)
                {
                    foreach (var ledControl in LedChannel[i])
                    {
                        ledControl.UnSelected();
                        if (!ledControl.Connected)
                            continue;
                        if (ledControl.checkBox1.Checked)
                        {
                            SetPatternDetailTemp1(ledControl, (ushort)nupPatternDetailTemp1.Value);

                            selectedLedControl = ledControl;
                        }
                    }
                }

                selectedLedControl.Selected();
                SelectedLedControl = selectedLedControl;
            }
            else
            {
                SetPatternDetailTemp1(SelectedLedControl, (ushort)nupPatternDetailTemp1.Value);
            }
        }

        /// <summary>
        /// Stores only Temp2H; the low part stays as it was.
        /// </summary>
        private void SetPatternDetailTemp2(LedControl control, ushort temp)
        {
            if (control == null)
                return;

            control.PatternDetail.Temp2H = temp;
        }

        /// <summary>
        /// Same flow as Temp1, using the second temperature box.
        /// </summary>
        private void nupPatternDetailTemp2_ValueChanged(object sender, EventArgs e)
        {
            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                LedControl selectedLedControl = null;
                for (int i = 0; i < LedChannel.Length; i++)
                {
                    foreach (var ledControl in LedChannel[i])
                    {
                        ledControl.UnSelected();
                        if (!ledControl.Connected)
                            continue;
                        if (ledControl.checkBox1.Checked)
                        {
                            SetPatternDetailTemp2(ledControl, (ushort)nupPatternDetailTemp2.Value);

                            selectedLedControl = ledControl;
                        }
                    }
                }

                selectedLedControl.Selected();
                SelectedLedControl = selectedLedControl;
            }
            else
            {
                SetPatternDetailTemp2(SelectedLedControl, (ushort)nupPatternDetailTemp2.Value);
            }
        }

        /// <summary>
        /// Stores only Temp3H; the low part stays as it was.
        /// </summary>
        private void SetPatternDetailTemp3(LedControl control, ushort temp)
        {
            if (control == null)
                return;

            control.PatternDetail.Temp3H = temp;
        }

        /// <summary>
        /// Same flow as Temp1, using the third temperature box.
        /// </summary>
        private void nupPatternDetailTemp3_ValueChanged(object sender, EventArgs e)
        {
            if (ExistCheckPattern(1) || ExistCheckPattern(2))
            {
                LedControl selectedLedControl = null;
                for (int i = 0; i < LedChannel.Length; i++)
                {
                    foreach (var ledControl in LedChannel[i])
                    {
                        ledControl.UnSelected();
                        if (!ledControl.Connected)
                            continue;
                        if (ledControl.checkBox1.Checked)
                        {
                            SetPatternDetailTemp3(ledControl, (ushort)nupPatternDetailTemp3.Value);

                            selectedLedControl = ledControl;
                        }
                    }
                }

                selectedLedControl.Selected();
                SelectedLedControl = selectedLedControl;
            }
            else
            {
                SetPatternDetailTemp3(SelectedLedControl, (ushort)nupPatternDetailTemp3.Value);
            }
        }

        /// <summary>
        /// Unlike the pattern colour buttons, a cancelled dialog changes nothing: the recolour and
        /// SaveConfig run only on OK.
        /// </summary>
        private void btnTextColor_MouseClick(object sender, MouseEventArgs e)
        {
            this.colorDialog1.Color = btnTextColor.BackColor;
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                btnTextColor.BackColor = colorDialog1.Color;

                SetAllTextColor(btnTextColor.BackColor);

                SaveConfig();
            }
        }

        /// <summary>
        /// Same as the text colour: the accent colour is applied to every control and saved only
        /// when the dialog returns OK.
        /// </summary>
        private void btnAccentColor_MouseClick(object sender, MouseEventArgs e)
        {
            this.colorDialog1.Color = btnAccentColor.BackColor;
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                btnAccentColor.BackColor = colorDialog1.Color;

                SetAllAccentColor(btnAccentColor.BackColor);

                SaveConfig();
            }
        }

        /// <summary>
        /// Every running animation, the Razer sync and the monitor are stopped before any LED
        /// control is removed. The controls are removed for channels 1 and 2 in both the home view
        /// and the pattern view.
        /// </summary>
        private void frmHome_FormClosing(object sender, FormClosingEventArgs e)
        {
            StopHomeAnimation();
            StopCustomAnimation();
            StopRazerSync();
            StopPatternAnimation();
            StopMonitor();

            RemoveAllLedControlHome(1);
            RemoveAllLedControlHome(2);

            RemoveAllLedControl(1);
            RemoveAllLedControl(2);
        }

        /// <summary>
        /// Subscribed in StartRazerSync; connection changes are received and ignored.
        /// </summary>
        private static void RazerConnectionInfoFunc(object sender, RzChromaBroadcastConnectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs on its own thread with no exit condition, so only aborting the thread ends it. Each
        /// pass goes channel by channel: it reads that channel's brightness bar and a copy of its
        /// control list, fills each connected control with one broadcast colour, redraws it and
        /// sends three colour planes and a trigger. Any exception silently abandons the rest of
        /// that pass.
        /// </summary>
        private void RazerSyncListenerFunc()
        {
            while (true)
            {
                try
                {
                    // Broadcast colours are indexed by each control's Ch. With 5 colours only Ch 0
                    // to 4 are driven, and controls on higher channels are skipped.
                    int count = RzChromaBroadcastAPI.colors.Length;
                    // Declared outside the channel loop, so a bar value outside 0 to 3 reuses the
                    // previous channel's brightness, or 100 on the first channel.
                    int bright = 100;
                    for (int i = 0; i < LedChannel.Length; i++)
                    {
                        // Channel index 0 uses tbPatternBrightCh1; every other index uses
                        // tbPatternBrightCh2. The bars and the channel's list belong to the UI
                        // thread, so both are read there, and the pass walks a copy of the list.
                        int brightValue = 0;
                        LedControl[] ledControlList = null;
                        // Invoke blocks this thread until the UI thread has run the delegate, so
                        // brightValue and ledControlList are filled before the switch below reads
                        // them.
                        this.Invoke((MethodInvoker)delegate
                        {
                            brightValue = i == 0 ? tbPatternBrightCh1.Value : tbPatternBrightCh2.Value;
                            ledControlList = LedChannel[i].ToArray();
                        });
                        // Maps the bar's four positions 0, 1, 2 and 3 to the brightness levels 0,
                        // 33, 66 and 100 that WriteLedColorValues recognises.
                        switch (brightValue)
                        {
                            case 0:
                                bright = 0;
                                break;
                            case 1:
                                bright = 33;
                                break;
                            case 2:
                                bright = 66;
                                break;
                            case 3:
                                bright = 100;
                                break;
                        }

                        foreach (var ledControl in ledControlList)
                        {
                            if (!ledControl.Connected)
                                continue;
                            if (ledControl.Ch >= count)
                                continue;

                            // Every LED on the control gets the same colour, the one for its Ch,
                            // and is forced on, so LED_on edits made elsewhere are overwritten on
                            // each pass.
                            for (int j = 0; j < ledControl.LED_output.Length; j++)
                            {
                                ledControl.LED_output[j] = RzChromaBroadcastAPI.colors[ledControl.Ch];
                                ledControl.LED_on[j] = true;
                            }

                            // The control is drawn before dimming, so it shows the undimmed
                            // broadcast colour.
                            ledControl.DrawLedControlCustom();

                            // This dims LED_output in place, but the next pass refills it from the
                            // broadcast colours first, so the dimming does not compound: at
                            // brightness 66 a broadcast 200 is sent as 100 on every pass.
                            WriteLedColorValues(ledControl.Ch, ledControl.LedCount, ledControl.LED_output, ledControl.LED_on, bright);

                            // One trigger follows each control's three planes, so each control
                            // costs four reports per pass.
                            WriteLedTrigger();
                        }
                    }

                    // The custom canvas is redrawn once per pass, after all channels, and only
                    // while it is visible.
                    if (this.picCanvas.Visible)
                    {
                        drawCustomCanvas();
                    }
                }
                catch (Exception)
                {
                }

                // Runs after every pass, failed or not, so there are at most about 33 passes per
                // second (1000 / 30), fewer when a pass itself takes time.
                System.Threading.Thread.Sleep(30);
            }
        }

        /// <summary>
        /// Aborts any listener thread this method started before, then starts a new one at highest
        /// priority. The broadcast API object is created only on the first call and kept
        /// afterwards, so the connection handler is subscribed once and Init runs once with
        /// ObverexGuidForRazer. The listener thread is started before that first Init.
        /// </summary>
        public void StartRazerSync()
        {
            if (threadRazerSyncListener != null)
            {
                threadRazerSyncListener.Abort();
                threadRazerSyncListener = null;
            }
            threadRazerSyncListener = new System.Threading.Thread(new System.Threading.ThreadStart(RazerSyncListenerFunc));
            threadRazerSyncListener.Priority = ThreadPriority.Highest;
            threadRazerSyncListener.Start();

            if (chromaBroadcastApi == null)
            {
                chromaBroadcastApi = new RzChromaBroadcastAPI();
                chromaBroadcastApi.ConnectionChanged += RazerConnectionInfoFunc;
                chromaBroadcastApi.Init(ObverexGuidForRazer);
            }
        }
    }
}
