using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ImageProcessing;
using Xunit;

namespace Tests
{
    public class ImageProcessingTests
    {
        // a dark disc of radius 30 centred at (90, 110) on a lighter background
        static Bitmap Hole()
        {
            return Frames.Grey(200, 200, (x, y) => Frames.InDisc(x, y, 90, 110, 30) ? 20 : 200);
        }

        [Fact]
        public void LocateHoleFindsTheDiscCentreWithGivenAndAutomaticThresholds()
        {
            int x, y;
            double highest;
            Assert.True(new LocateHole().LocateHoleInImage(Hole(), 5, 0, 60, out x, out y, out highest) > 0);
            Assert.InRange(x, 88, 92);
            Assert.InRange(y, 108, 112);

            Assert.True(new LocateHole().LocateHoleInImage(Hole(), 5, -1, -1, out x, out y, out highest) > 0);
            Assert.InRange(x, 88, 92);
            Assert.InRange(y, 108, 112);
        }

        [Fact]
        public void LocateHoleWithABandNoPixelFallsInFindsNothing()
        {
            int x, y;
            double highest;
            Assert.Equal(0, new LocateHole().LocateHoleInImage(Hole(), 5, 250, 255, out x, out y, out highest));
            Assert.Equal(0, x);
            Assert.Equal(0, y);
        }

        [Fact]
        public void LocateLaserFindsTheSpotCentreAndOnlyCountsValuesAboveTheThreshold()
        {
            Bitmap spot = Frames.Grey(200, 200, (x, y) => Frames.InDisc(x, y, 120, 70, 6) ? 255 : 0);
            int cx, cy;
            double highest;
            Assert.True(new AutoLocateIR().LocateLaserInImage(spot, 5, 382, out cx, out cy, out highest) > 0);
            Assert.InRange(cx, 118, 122);
            Assert.InRange(cy, 68, 72);

            Assert.Equal(0, new AutoLocateIR().LocateLaserInImage(spot, 5, 800, out cx, out cy, out highest));
            Assert.Equal(0, cx);
            Assert.Equal(0, cy);
        }

        [Fact]
        public void FormsShow()
        {
            using (ImageSettings settings = new ImageSettings())
            {
                settings.Show();
                Assert.True(settings.Controls.OfType<PropertyGrid>().Single().Visible);
            }
            using (Form form = new Form())
            {
                UserControl1 control = new UserControl1();
                form.Controls.Add(control);
                form.Show();
                Assert.True(control.Visible);
            }
        }
    }
}
