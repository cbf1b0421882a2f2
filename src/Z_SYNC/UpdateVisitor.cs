using OpenHardwareMonitor.Hardware;

namespace Z_SYNC
{
    /// <summary>
    /// Refreshes every hardware and its sub-hardware when the computer accepts it.
    /// </summary>
    public class UpdateVisitor : IVisitor
    {
        public void VisitComputer(Computer computer)
        {
            computer.Traverse(this);
        }

        public void VisitHardware(IHardware hardware)
        {
            hardware.Update();
            foreach (IHardware subHardware in hardware.SubHardware)
                subHardware.Accept(this);
        }
    }
}
