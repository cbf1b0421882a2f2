/*
 * Steps single LedControl tiles in pattern mode and checks the LED output for static colour,
 * moving dots, speed, direction, and temperature colours. Each tile is a 16-LED SF-120 fan whose
 * effect, speed and direction are set before stepping.
 */
using System;
using System.Drawing;
using OBVEREX;
using Xunit;

namespace Z_SYNC.Tests
{
    public class LedControlTests
    {
        static LedControl Tile(EffectType effect, SpeedType speed = SpeedType.high, DirectType direct = DirectType.Forward)
        {
            LedControl tile = new LedControl(0, LedControlType.LedFan, LedMode.Pattern, "SF-120", 16, 85, 85, Color.Black, Color.Gray, Color.Orange, false);
            tile.PatternDetail.EffectType = effect;
            tile.PatternDetail.SpeedType = speed;
            tile.PatternDetail.DirectType = direct;
            return tile;
        }

        /// <summary>Steps the tile and gives the first lit LED.</summary>
        static int Dot(LedControl tile, int steps)
        {
            for (int i = 0; i < steps; i++)
                tile.StepAnimation();
            return Array.IndexOf(tile.LED_on, true);
        }

        [Fact]
        public void StaticShowsColor1OnEveryLed()
        {
            LedControl tile = Tile(EffectType.Static);
            tile.StepAnimation();
            Assert.All(tile.LED_output, c => Assert.Equal(tile.PatternDetail.Color1, c));
            Assert.All(tile.LED_on, Assert.True);
        }

        [Fact]
        public void ForwardAndBackwardMoveOppositeWays()
        {
            LedControl forward = Tile(EffectType.Bounce), backward = Tile(EffectType.Bounce, direct: DirectType.Backward);
            // Forward starts at LED 0 and is at 3 after three more steps. Backward starts at 15
            // and is at 12.
            Assert.Equal(new[] { 0, 3 }, new[] { Dot(forward, 1), Dot(forward, 3) });
            Assert.Equal(new[] { 15, 12 }, new[] { Dot(backward, 1), Dot(backward, 3) });
        }

        [Fact]
        public void HighSpeedMovesThreeTimesAsFastAsLow()
        {
            // High moves one LED per step, so seven steps go from 0 to 6. Low moves one per three
            // steps, so the six steps after the first give 2.
            Assert.Equal(6, Dot(Tile(EffectType.Bounce), 7));
            Assert.Equal(2, Dot(Tile(EffectType.Bounce, SpeedType.low), 7));
        }

        [Fact]
        public void TemperatureStepsAndGradientBlendsBetweenThresholds()
        {
            // Thresholds 25, 35, 45; Color2 yellow, Color3 red.
            LedControl steps = Tile(EffectType.Temperature), gradient = Tile(EffectType.Gradient);
            steps.Temperature = gradient.Temperature = 40;
            steps.StepAnimation();
            gradient.StepAnimation();
            Assert.Equal(Color.Yellow, steps.LED_output[0]);
            // Stepped temperature shows Color2 between 35 and 45. Gradient blends halfway, (40 -
            // 35) / (45 - 35), from yellow to red, so green is 255 × 0.5 = 127.
            Assert.Equal(Color.FromArgb(255, 127, 0), gradient.LED_output[0]);
        }
    }
}
