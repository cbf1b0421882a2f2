using MonitorChart;
using OpenHardwareMonitor.Hardware;

namespace Z_SYNC
{
    /// <summary>
    /// One monitored sensor and the controls that show it: a small label on the home panel, a
    /// label and a chart on the Configure panel.
    /// </summary>
    public class MonitorInfo
    {
        public ISensor Sensor;
        public OBVEREX.MonitorLabel HomeLabel;
        public OBVEREX.MonitorLabel ConfigureLabel;
        public MonitorGraph ConfigureChart;
    }
}
