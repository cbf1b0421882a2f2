// Stands in for the Razer Chroma Broadcast API (RzChromaBroadcastAPI). The Razer service is a host
// program these machines lack: isOk() reports ready, Init registers and reports the connection, and
// colors holds the broadcast colours, black until a caller (e.g. a test) sets them.
using System;
using System.Drawing;
using System.Linq;

namespace Razer.Chroma.Broadcast
{
    public class RzChromaBroadcastConnectionChangedEventArgs : EventArgs
    {
        public RzChromaBroadcastConnectionChangedEventArgs(bool connected)
        {
            this.Connected = connected;
        }

        public bool Connected { get; private set; }
    }

    public class RzChromaBroadcastAPI
    {
        /// <summary>The broadcast colours, one per index.</summary>
        public static Color[] colors = Enumerable.Repeat(Color.Black, 5).ToArray();

        public event EventHandler<RzChromaBroadcastConnectionChangedEventArgs> ConnectionChanged;

        public static bool isOk()
        {
            return true;
        }

        /// <summary>Registers the program and raises ConnectionChanged with Connected true.</summary>
        public void Init(Guid guid)
        {
            if (this.ConnectionChanged != null)
                this.ConnectionChanged(this, new RzChromaBroadcastConnectionChangedEventArgs(true));
        }
    }
}
