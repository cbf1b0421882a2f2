/*
 * Holds one pattern's settings in public fields: effect, speed, direction, selection mode, three
 * colors, six 16-bit values in H/L pairs and three further numeric fields. The constructor sets
 * all but SelectType, which keeps Alternating.
 */
using System;

namespace OBVEREX
{
    public class PatternDetailInfo

    {
        public EffectType EffectType;
        public SpeedType SpeedType;
        public DirectType DirectType;

        public SelectType SelectType;
        public System.Drawing.Color Color1;
        public System.Drawing.Color Color2;
        public System.Drawing.Color Color3;
        public UInt16 Temp1H;
        public UInt16 Temp1L;
        public UInt16 Temp2H;
        public UInt16 Temp2L;
        public UInt16 Temp3H;
        public UInt16 Temp3L;
        public UInt16 ticks;
        public byte kinds_cnt;
        public byte mod_compl;
        /// <summary>
        /// 기본 입력값
        /// </summary>
        public PatternDetailInfo()
        {
            EffectType = EffectType.RainbowWave;
            SpeedType = SpeedType.medium;
            DirectType = DirectType.Forward;
            // Default
            Color1 = System.Drawing.Color.FromArgb(128, 255, 255);
            Color2 = System.Drawing.Color.Yellow;
            Color3 = System.Drawing.Color.Red;

            // H values step 25, 35 and 45 across the three pairs, and every L value starts at 0.
            Temp1H = 25;
            Temp1L = 0;

            Temp2H = 35;
            Temp2L = 0;

            Temp3H = 45;
            Temp3L = 0;


            ticks = 0;
            kinds_cnt = 0;
            mod_compl = 0;
        }

    }

}
