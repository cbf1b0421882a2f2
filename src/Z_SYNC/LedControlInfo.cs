using OBVEREX;

namespace Z_SYNC
{
    /// <summary>
    /// One applied device on a channel, as saved in LedInfo.json.
    /// </summary>
    public class LedControlInfo
    {
        public int Ch;
        public LedControlType Type;
        public string Model;
        public PatternDetailInfo PatternDetail;
    }
}
