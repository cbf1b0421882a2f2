/*
 * Defines the LED device kinds (fan, strip bar) and the lighting modes a tile can take.
 */
namespace OBVEREX
{
    public enum LedControlType
    {
        LedFan = 0,
        LedStripBar = 1,
    }

    public enum LedMode
    {
        Speed = 0,
        Pattern = 1,
        Custom = 2
    }
}
