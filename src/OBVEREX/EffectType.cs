namespace OBVEREX
{
    /// <summary>
    /// Underlying values run 0 to 20 in declared order; insert new members only at the end.
    /// </summary>
    public enum EffectType
    {
        RainbowWave,
        ColorShift,
        ColorPulse,
        ColorWave,
        Static,

        Temperature,
        Visor,
        Marquee,
        Blink,
        Sequential,
        Rainbow,
        Wave,
        ColorFul,
        Breath,
        Swing,
        Gradient,
        Bounce,
        Float,
        Suit,
        Battery_Static,
        Battery_Multi

     

    }
}
