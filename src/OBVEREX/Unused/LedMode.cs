/*
 * Three-member enum whose values run DISABLE 0, NOMAL 1, SINK 2.
 */
namespace OBVEREX
{
    public enum LedMode
    {
        DISABLE,
        NOMAL,
        SINK
    }
}
