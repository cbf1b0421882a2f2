/*
 * Declared order gives high 0, medium 1, low 2; PatternDetailInfo defaults to medium.
 */
namespace OBVEREX
{
    public enum SpeedType
    {
        high,
        medium,
        low
    }
}
