using System;
using System.Drawing;
using VideoControl;
using Xunit;

namespace Tests
{
    public class AutofocusTests
    {
        static bool Measure(Bitmap frame, out float afValue, out float brValue)
        {
            Autofocus autofocus = new Autofocus();
            autofocus.Initialize(frame.Width, frame.Height);
            return autofocus.FindAFBrightness(frame, out afValue, out brValue);
        }

        [Fact]
        public void SharpEdgesScoreHigherThanRampsAndAFlatFrameScoresZero()
        {
            float sharp, ramp, flat, brightness;
            // 16 pixel stripes, black to white in one step or in a ramp of 8 steps
            Assert.True(Measure(Frames.Grey(640, 480, (x, y) => x / 16 % 2 * 255), out sharp, out brightness));
            Assert.True(Measure(Frames.Grey(640, 480, (x, y) => Math.Min(255, Math.Abs(x % 32 - 16) * 32)), out ramp, out brightness));
            Assert.True(sharp > ramp);

            // flat over the focus area of focusconfig.xml, x 220 to 419 and y 140 to 339, and black around it
            Assert.True(Measure(Frames.Grey(640, 480, (x, y) => x >= 220 && x < 420 && y >= 140 && y < 340 ? 100 : 0), out flat, out brightness));
            Assert.Equal(0f, flat);
            Assert.Equal(100f, brightness);
        }

        [Fact]
        public void AFrameSmallerThanTheFocusAreaIsNotMeasured()
        {
            float afValue, brValue;
            Assert.False(Measure(Frames.Grey(320, 240, (x, y) => 100), out afValue, out brValue));

            // initialized again for a frame that is too small
            Autofocus autofocus = new Autofocus();
            autofocus.Initialize(640, 480);
            autofocus.Initialize(320, 240);
            Assert.False(autofocus.FindAFBrightness(Frames.Grey(320, 240, (x, y) => 100), out afValue, out brValue));
        }
    }
}
