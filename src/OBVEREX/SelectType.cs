/*
 * Alternating (0) or Randomcolor (1); an unassigned PatternDetailInfo.SelectType reads
 * Alternating.
 */
namespace OBVEREX
{
    public enum SelectType
    {
        Alternating,
        Randomcolor
    }
}
