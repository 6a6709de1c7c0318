/*
 * Checks the hole and laser locators on synthetic discs whose centres are known. The tests cover
 * fixed and automatic thresholds, reuse of one instance on a larger frame, and 24-bit colour and
 * 32-bit ARGB inputs, which must give the same point count and centre as the grey frame. They also
 * check that a threshold band or level that no pixel reaches yields zero points and a centre of 0,
 * 0, and that the settings form and user control can be shown.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using ImageProcessing;
using Xunit;

namespace Tests
{
    public class ImageProcessingTests
    {
        // a dark disc of radius 30 centred at (90, 110) on a lighter background
        static Bitmap Hole(int size = 200)
        {
            return Frames.Grey(size, size, (x, y) => Frames.InDisc(x, y, 90, 110, 30) ? 20 : 200);
        }

        [Fact]
        public void LocateHoleFindsTheDiscCentreWithGivenAndAutomaticThresholds()
        {
            int x, y;
            double highest;
            LocateHole locate = new LocateHole();
            // The band from 0 to 60 takes in the disc value 20 but not the background value 200.
            Assert.True(locate.LocateHoleInImage(Hole(), 5, 0, 60, out x, out y, out highest) > 0);
            Assert.InRange(x, 88, 92);
            Assert.InRange(y, 108, 112);

            // -1 for both thresholds asks FindThresholds to work them out: darkest 20 and
            // brightest 200 give min 20 and max (20 + 200) / 2 = 110.
            Assert.True(new LocateHole().LocateHoleInImage(Hole(), 5, -1, -1, out x, out y, out highest) > 0);
            Assert.InRange(x, 88, 92);
            Assert.InRange(y, 108, 112);

            // the same instance again, on a larger frame
            Assert.True(locate.LocateHoleInImage(Hole(300), 5, 0, 60, out x, out y, out highest) > 0);
            Assert.InRange(x, 88, 92);
            Assert.InRange(y, 108, 112);
        }

        [Fact]
        public void LocateHoleReadsEachPixelsOwnChannelsInColourAnd32BitImages()
        {
            // each pixel's own channels average 20 in the disc and 200 around it, as in Hole()
            Bitmap colour = new Bitmap(200, 200, PixelFormat.Format24bppRgb);
            // Disc pixels (0, 0, 60) and background pixels (255, 255, 90) average 20 and 200
            // across their channels, matching the grey values of Hole().
            for (int i = 0; i < 200; i++)
                for (int j = 0; j < 200; j++)
                    colour.SetPixel(i, j, Frames.InDisc(i, j, 90, 110, 30) ? Color.FromArgb(0, 0, 60) : Color.FromArgb(255, 255, 90));
            // Copying through the Bitmap(Image) constructor gives a 32bpp ARGB bitmap, so the
            // locator must cope with four bytes a pixel.
            Bitmap argb = new Bitmap(Hole()); // 32 bits a pixel, with alpha

            int x, y, cx, cy;
            double highest;
            int points = new LocateHole().LocateHoleInImage(Hole(), 5, 0, 60, out x, out y, out highest);
            foreach (Bitmap b in new[] { colour, argb })
            {
                Assert.Equal(points, new LocateHole().LocateHoleInImage(b, 5, 0, 60, out cx, out cy, out highest));
                Assert.Equal(x, cx);
                Assert.Equal(y, cy);
            }
        }

        [Fact]
        public void LocateHoleWithABandNoPixelFallsInFindsNothing()
        {
            int x, y;
            double highest;
            // Neither 20 nor 200 falls in 250 to 255, so no point is found and the centre is left
            // at 0, 0.
            Assert.Equal(0, new LocateHole().LocateHoleInImage(Hole(), 5, 250, 255, out x, out y, out highest));
            Assert.Equal(0, x);
            Assert.Equal(0, y);
        }

        [Fact]
        public void LocateLaserFindsTheSpotCentreAndOnlyCountsValuesAboveTheThreshold()
        {
            Bitmap spot = Frames.Grey(200, 200, (x, y) => Frames.InDisc(x, y, 120, 70, 6) ? 255 : 0);
            int cx, cy, ax, ay;
            double highest;
            int points = new AutoLocateIR().LocateLaserInImage(spot, 5, 382, out cx, out cy, out highest);
            Assert.True(points > 0);
            Assert.InRange(cx, 118, 122);
            Assert.InRange(cy, 68, 72);

            // the same spot in a 32-bit bitmap with alpha
            Assert.Equal(points, new AutoLocateIR().LocateLaserInImage(new Bitmap(spot), 5, 382, out ax, out ay, out highest));
            Assert.Equal(cx, ax);
            Assert.Equal(cy, ay);

            // At a threshold of 800 no value counts, so zero points and a centre of 0, 0 are
            // expected.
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
                // The settings form must hold exactly one PropertyGrid, and that grid must be
                // visible after Show.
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
