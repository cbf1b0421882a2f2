using MonitorChart;
using OpenHardwareMonitor.Hardware;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Z_SYNC
{
    public partial class frmHome
    {
        /// <summary>
        /// The last CPU temperature the monitor read, for the LED tiles.
        /// </summary>
        private float cpuTemperature;

        /// <summary>
        /// Opens the computer and, for each temperature, fan and load sensor of the first CPU,
        /// mainboard and GPU and of the first two disks, adds a small label under the hardware's
        /// name on home and a label and a chart on Configure; then starts the refresh timer.
        /// </summary>
        private void StartMonitor()
        {
            this.computer.CPUEnabled = true;
            this.computer.MainboardEnabled = true;
            this.computer.GPUEnabled = true;
            this.computer.HDDEnabled = true;
            this.computer.Open();

            int configure = 0;
            foreach (IHardware hardware in this.computer.Hardware)
            {
                Dictionary<string, MonitorInfo> monitors;
                Label model;
                switch (hardware.HardwareType)
                {
                    case HardwareType.CPU:
                        monitors = this.CPUMonitors;
                        model = this.lbCPUModel;
                        break;
                    case HardwareType.Mainboard:
                        monitors = this.MBMonitors;
                        model = this.lbMBModel;
                        break;
                    case HardwareType.GPU:
                        monitors = this.GPUMonitors;
                        model = this.lbGPUModel;
                        break;
                    default:
                        monitors = this.HDDMonitors1.Count == 0 ? this.HDDMonitors1 : this.HDDMonitors2;
                        model = monitors == this.HDDMonitors1 ? this.lbHDDModel1 : this.lbHDDModel2;
                        break;
                }
                if (monitors.Count > 0)
                    continue;
                model.Text = hardware.Name;

                // The small labels go in rows from 30 px under the name, 4 a row, or 2 on the
                // disk panel, whose halves hold one disk each.
                int perRow = hardware.HardwareType == HardwareType.HDD ? 2 : 4;
                int i = 0;
                foreach (ISensor sensor in hardware.Sensors.Where(s => s.SensorType == SensorType.Temperature || s.SensorType == SensorType.Fan || s.SensorType == SensorType.Load))
                {
                    MonitorInfo info = new MonitorInfo { Sensor = sensor };
                    info.HomeLabel = this.AddMonitorLabel(OBVEREX.MonitorLabel.MonitorLabelStyle.Small, sensor, model.Parent, new Point(model.Left + i % perRow * 115, model.Top + 30 + i / perRow * 40));
                    info.ConfigureLabel = this.AddMonitorLabel(OBVEREX.MonitorLabel.MonitorLabelStyle.Normal, sensor, this.panConfigureMonitorLabel, new Point(20 + configure % 6 * 165, 20 + configure / 6 * 70));
                    info.ConfigureChart = new MonitorGraph(this.GetMonitorControlBackColor(), this.btnAccentColor.BackColor);
                    info.ConfigureChart.Title = sensor.Name;
                    info.ConfigureChart.Location = new Point(10 + configure % 4 * 257, 10 + configure / 4 * 125);
                    this.panConfigureMonitorGraph.Controls.Add(info.ConfigureChart);
                    monitors.Add(sensor.SensorType + "/" + i, info);
                    i++;
                    configure++;
                }
            }

            // The first readings are shown at once; the CPU load has one from the next tick on.
            this.timerMonitor_Tick(this, EventArgs.Empty);
            this.timerMonitor = new System.Windows.Forms.Timer();
            this.timerMonitor.Interval = 1000;
            this.timerMonitor.Tick += timerMonitor_Tick;
            this.timerMonitor.Start();
        }

        private OBVEREX.MonitorLabel AddMonitorLabel(OBVEREX.MonitorLabel.MonitorLabelStyle style, ISensor sensor, Control parent, Point location)
        {
            OBVEREX.MonitorLabel label = new OBVEREX.MonitorLabel(style, sensor.SensorType, this.GetMonitorControlBackColor(), this.btnTextColor.BackColor, this.btnAccentColor.BackColor);
            label.Title = sensor.Name;
            label.Location = location;
            // Its fonts are in pixels; scaled to the form's font it would outgrow its place in the grid.
            label.AutoScaleMode = AutoScaleMode.None;
            parent.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Refreshes the sensors and gives each label and chart its sensor's reading; sensors
        /// with no reading yet are skipped.
        /// </summary>
        private void timerMonitor_Tick(object sender, EventArgs e)
        {
            this.computer.Accept(this.updateVisitor);

            foreach (MonitorInfo info in this.MBMonitors.Values.Concat(this.CPUMonitors.Values).Concat(this.GPUMonitors.Values).Concat(this.HDDMonitors1.Values).Concat(this.HDDMonitors2.Values))
            {
                if (info.Sensor.Value == null)
                    continue;
                info.HomeLabel.Value = info.Sensor.Value.Value;
                info.ConfigureLabel.Value = info.Sensor.Value.Value;
                info.ConfigureChart.AddValue(info.Sensor.Value.Value);
            }

            MonitorInfo temperature = this.CPUMonitors.Values.FirstOrDefault(m => m.Sensor.SensorType == SensorType.Temperature && m.Sensor.Value != null);
            if (temperature != null)
                this.cpuTemperature = temperature.Sensor.Value.Value;
        }

        private void StopMonitor()
        {
            this.timerMonitor.Stop();
            this.computer.Close();
        }
    }
}
