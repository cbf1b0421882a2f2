/*
 * Checks MonitorLabel's text formats and frmHome's monitor refresh and skin colours. The label's
 * private lbValue label is read through Harness. The form tests call timerMonitor_Tick directly
 * and read the CPUMonitors dictionary, whose entries pair each sensor with its home label,
 * configure label and configure chart.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OpenHardwareMonitor.Hardware;
using Xunit;

namespace Z_SYNC.Tests
{
    /// <summary>
    /// The hardware monitor: label formats, the refresh of labels and charts, the skin colours.
    /// </summary>
    public class MonitorTests
    {
        static string Text(OBVEREX.MonitorLabel label)
        {
            return Harness.Get<Label>(label, "lbValue").Text;
        }

        [Fact]
        public void LabelFormatsByType()
        {
            OBVEREX.MonitorLabel label = new OBVEREX.MonitorLabel(OBVEREX.MonitorLabel.MonitorLabelStyle.Normal, SensorType.Temperature, Color.Black, Color.White, Color.Red);
            // Temperature shows one decimal with °C, so 42.37 becomes 42.4. Fan speed rounds to
            // whole rpm, so 1234.6 becomes 1235.
            label.Value = 42.37f;
            Assert.Equal("42.4 °C", Text(label));
            label.Type = SensorType.Fan;
            label.Value = 1234.6f;
            Assert.Equal("1235 rpm", Text(label));
            label.Type = SensorType.Load;
            label.Value = 7.25f;
            Assert.Equal("7.3 %", Text(label));
            label.Type = SensorType.Voltage;
            label.Value = 12f;
            // For Voltage the label keeps its previous text, the Load value's 7.3 %.
            Assert.Equal("7.3 %", Text(label));
        }

        [Fact]
        public void TickShowsCpuLoadOnLabelsAndChart()
        {
            Harness.NewDirectory();
            frmHome form = Harness.Open();
            Thread.Sleep(200);
            Harness.Call(form, "timerMonitor_Tick", null, null);

            // This picks the CPU sensor of type Load. Its value should look like one or more
            // digits, one decimal and a percent sign.
            MonitorInfo load = Harness.Get<Dictionary<string, MonitorInfo>>(form, "CPUMonitors").Values.First(m => m.Sensor.SensorType == SensorType.Load);
            Assert.Matches(@"^\d+\.\d %$", Text(load.HomeLabel));
            Assert.Equal(Text(load.HomeLabel), Text(load.ConfigureLabel));
            // The value the tick pushed onto the configure chart, formatted to one decimal, should
            // match both labels.
            Assert.Equal(Text(load.HomeLabel), Harness.Get<List<float>>(load.ConfigureChart, "values").Last().ToString("0.0") + " %");
            form.Close();
        }

        [Fact]
        public void SkinRecoloursMonitorControls()
        {
            Harness.NewDirectory();
            frmHome form = Harness.Open();
            // Skin index 1 should give the home label, the configure label and the chart of the
            // first CPU monitor the background 228, 229, 230.
            Harness.Get<ComboBox>(form, "cbSkin").SelectedIndex = 1;

            MonitorInfo info = Harness.Get<Dictionary<string, MonitorInfo>>(form, "CPUMonitors").Values.First();
            Assert.Equal(Color.FromArgb(228, 229, 230), info.HomeLabel.BackColor);
            Assert.Equal(Color.FromArgb(228, 229, 230), info.ConfigureLabel.BackColor);
            Assert.Equal(Color.FromArgb(228, 229, 230), info.ConfigureChart.BackColor);
            form.Close();
        }
    }
}
