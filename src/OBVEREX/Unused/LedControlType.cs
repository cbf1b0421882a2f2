/*
 * Two-member enum with underlying values Fan 0 and StripBar 1.
 */
namespace OBVEREX
{
    public enum LedControlType
    {
        Fan,
        StripBar
    }


}
