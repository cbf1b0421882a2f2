// Stands in for OpenHardwareMonitorLib (OpenHardwareMonitor.Hardware), which no registry serves here:
// a small working replacement with only the members Z_SYNC calls, reading this machine's figures
// where Linux exposes them (/proc, /sys/class/hwmon, thermal and dmi, mounted drives). Nothing is
// made up: a sensor with no reading has a null Value.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OpenHardwareMonitor.Hardware
{
    /// <summary>
    /// The library's SensorType has more kinds, such as Clock, Power and Control; this stub keeps
    /// only four, so no sensor of another kind is ever listed.
    /// </summary>
    public enum SensorType { Voltage, Temperature, Load, Fan }

    /// <summary>
    /// The library splits graphics cards into GpuNvidia and GpuAti and also has SuperIO and RAM,
    /// where this stub has a single GPU value and no more.
    /// </summary>
    public enum HardwareType { Mainboard, CPU, GPU, HDD }

    /// <summary>
    /// The library's IVisitor also declares VisitSensor and VisitParameter; visitors written
    /// against this stub implement only the computer and hardware visits.
    /// </summary>
    public interface IVisitor
    {
        void VisitComputer(Computer computer);
        void VisitHardware(IHardware hardware);
    }

    public interface ISensor
    {
        string Name { get; }
        SensorType SensorType { get; }
        float? Value { get; }
    }

    public interface IHardware
    {
        string Name { get; }
        HardwareType HardwareType { get; }
        ISensor[] Sensors { get; }
        IHardware[] SubHardware { get; }
        void Update();
        void Accept(IVisitor visitor);
    }

    class Sensor : ISensor
    {
        public string Name { get; set; }
        public SensorType SensorType { get; set; }
        public float? Value { get; set; }
        public Func<float?> Read;
    }

    class Hardware : IHardware
    {
        public List<Sensor> List = new List<Sensor>();
        public string Name { get; set; }
        public HardwareType HardwareType { get; set; }
        public ISensor[] Sensors { get { return List.ToArray(); } }
        /// <summary>
        /// In the library a mainboard lists its SuperIO chips here as sub-hardware; in this stub
        /// the list is always empty and every sensor sits directly on its hardware.
        /// </summary>
        public IHardware[] SubHardware { get { return new IHardware[0]; } }

        public void Update()
        {
            foreach (Sensor sensor in List)
                sensor.Value = sensor.Read();
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitHardware(this);
        }

        /// <summary>Adds a sensor read from a sysfs file (value / divisor) if the file reads.</summary>
        public void Add(string name, SensorType type, string file, float divisor)
        {
            Func<float?> read = () => { float v; return float.TryParse(Computer.ReadText(file), out v) ? v / divisor : (float?)null; };
            if (read() != null)
                List.Add(new Sensor { Name = name, SensorType = type, Read = read });
        }
    }

    public class Computer
    {
        static readonly string[] CpuDrivers = { "coretemp", "k10temp", "zenpower", "cpu_thermal" };
        static readonly string[] GpuDrivers = { "amdgpu", "nouveau", "radeon" };

        public bool CPUEnabled { get; set; }
        public bool MainboardEnabled { get; set; }
        public bool GPUEnabled { get; set; }
        public bool HDDEnabled { get; set; }
        public IHardware[] Hardware { get; private set; } = new IHardware[0];

        internal static string ReadText(string file)
        {
            try { return File.ReadAllText(file).Trim(); }
            catch (Exception) { return null; }
        }

        static string[] Dirs(string path, string pattern)
        {
            return Directory.Exists(path) ? Directory.GetDirectories(path, pattern) : new string[0];
        }

        /// <summary>Lists the enabled hardware that has a readable sensor and takes the first sample.</summary>
        public void Open()
        {
            string model = ReadText("/proc/cpuinfo").Split('\n').FirstOrDefault(l => l.StartsWith("model name"));
            Hardware cpu = new Hardware { Name = model != null ? model.Split(':')[1].Trim() : "CPU", HardwareType = HardwareType.CPU };
            string board = (ReadText("/sys/class/dmi/id/board_vendor") + " " + ReadText("/sys/class/dmi/id/board_name")).Trim();
            Hardware mainboard = new Hardware { Name = board != "" ? board : "Mainboard", HardwareType = HardwareType.Mainboard };
            List<Hardware> list = new List<Hardware> { cpu, mainboard };

            // CPU load is the busy share of the time counted between two samples (idle = idle + iowait).
            long[] last = null;
            cpu.List.Add(new Sensor { Name = "CPU Total", SensorType = SensorType.Load, Read = () =>
            {
                long[] f = ReadText("/proc/stat").Split('\n')[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Take(8).Select(long.Parse).ToArray();
                long[] now = { f[3] + f[4], f.Sum() };
                float? load = last != null && now[1] > last[1] ? 100f - 100f * (now[0] - last[0]) / (now[1] - last[1]) : (float?)null;
                last = now;
                return load;
            } });

            foreach (string dir in Dirs("/sys/class/hwmon", "*"))
            {
                string name = ReadText(Path.Combine(dir, "name")) ?? "hwmon";
                Hardware target = CpuDrivers.Contains(name) ? cpu : mainboard;
                if (GpuDrivers.Contains(name))
                    list.Add(target = new Hardware { Name = name, HardwareType = HardwareType.GPU });
                foreach (string file in Directory.GetFiles(dir, "temp*_input").Concat(Directory.GetFiles(dir, "fan*_input")))
                {
                    string prefix = file.Substring(0, file.Length - "_input".Length);
                    bool fan = Path.GetFileName(file).StartsWith("fan");
                    target.Add(ReadText(prefix + "_label") ?? name + " " + Path.GetFileName(prefix), fan ? SensorType.Fan : SensorType.Temperature, file, fan ? 1f : 1000f);
                }
            }
            foreach (string dir in Dirs("/sys/class/thermal", "thermal_zone*"))
            {
                string type = ReadText(Path.Combine(dir, "type")) ?? Path.GetFileName(dir);
                (type.Contains("cpu") || type.Contains("x86_pkg") ? cpu : mainboard).Add(type, SensorType.Temperature, Path.Combine(dir, "temp"), 1000f);
            }

            // One disk per fixed drive mounted from a block device, each device once.
            Dictionary<string, string> devices = ReadText("/proc/mounts").Split('\n').Select(l => l.Split(' ')).Where(f => f[0].StartsWith("/dev/"))
                .GroupBy(f => f[1]).ToDictionary(g => g.Key, g => g.Last()[0]);
            HashSet<string> seen = new HashSet<string>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                string device;
                if (drive.DriveType != DriveType.Fixed || !drive.IsReady || !devices.TryGetValue(drive.Name, out device) || !seen.Add(device))
                    continue;
                Hardware disk = new Hardware { Name = Path.GetFileName(device) + " (" + drive.Name + ")", HardwareType = HardwareType.HDD };
                disk.List.Add(new Sensor { Name = "Used Space", SensorType = SensorType.Load, Read = () => 100f - 100f * drive.TotalFreeSpace / drive.TotalSize });
                list.Add(disk);
            }

            bool[] enabled = { MainboardEnabled, CPUEnabled, GPUEnabled, HDDEnabled };
            Hardware = list.Where(h => h.List.Count > 0 && enabled[(int)h.HardwareType]).ToArray();
            foreach (IHardware hardware in Hardware)
                hardware.Update();
        }

        public void Close()
        {
            Hardware = new IHardware[0];
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitComputer(this);
        }

        public void Traverse(IVisitor visitor)
        {
            foreach (IHardware hardware in Hardware)
                hardware.Accept(visitor);
        }
    }
}
