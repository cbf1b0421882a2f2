/*
 * Two-value direction enum: Forward (0) and Backward (1); PatternDetailInfo defaults to Forward.
 */
namespace OBVEREX
{
    public enum DirectType
    {
        Forward,
        Backward
    }
}
