// Stands in for UsbLibrary's UsbHidPort and the OBVEREX controller behind it (VID 1C57, PID 7ED0),
// a device these machines lack. CheckDevicePresent finds the controller for those ids, and each
// report sent to it is written to standard output as one line of hex bytes.
using System;
using System.ComponentModel;

namespace UsbLibrary
{
    public class UsbHidPort : Component
    {
        public UsbHidPort(IContainer container)
        {
            container.Add(this);
        }

        public int VendorId { get; set; }
        public int ProductId { get; set; }

        /// <summary>The controller, or null until CheckDevicePresent finds it.</summary>
        public SpecifiedDevice SpecifiedDevice { get; private set; }

        public void CheckDevicePresent()
        {
            this.SpecifiedDevice = this.VendorId == 0x1C57 && this.ProductId == 0x7ED0 ? new SpecifiedDevice() : null;
        }
    }

    public class SpecifiedDevice
    {
        /// <summary>
        /// Writes the report as one line such as "00 35 00 00 10 ...". The program stops its
        /// stream threads with Thread.Abort, which waits for a finally block: aborted inside a
        /// console write, Mono leaves the console broken or crashes.
        /// </summary>
        public void SendData(byte[] data)
        {
            try { }
            finally
            {
                Console.Out.WriteLine(BitConverter.ToString(data).Replace('-', ' '));
            }
        }
    }
}
