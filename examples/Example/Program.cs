/*
 * Runs the image-processing library on one image from the command line, or opens the image
 * settings dialog when the only argument is --settings. With six arguments it loads the bitmap
 * once and passes the same bitmap to the hole locator, then the laser locator, then the autofocus
 * measure, printing each result. The x, y and highest-average outputs are reused between the two
 * locator calls, so each print must follow its own call.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ImageProcessing;
using VideoControl;

namespace Example
{
    /// <summary>
    /// Locates the hole and the laser spot in an image and measures its focus, or shows the
    /// image settings dialog.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "--settings")
            {
                Application.Run(new ImageSettings());
                return 0;
            }
            // Any argument count other than six, or a single argument other than --settings,
            // prints the usage and exits with code 2.
            if (args.Length != 6)
            {
                Console.Error.WriteLine("usage: Example.exe IMAGE RADIUS MIN MAX BLURCELL THRESHOLD | --settings");
                return 2;
            }

            Bitmap bitmap = new Bitmap(args[0]);
            int x, y, points;
            double highestAverageValue;

            points = new LocateHole().LocateHoleInImage(bitmap, int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[3]),
                                                        out x, out y, out highestAverageValue);
            Console.WriteLine("hole: {0} points, centre {1} {2}, highest average {3}", points, x, y, highestAverageValue);

            // The threshold is parsed with the invariant culture, so it is written with a '.'
            // decimal point whatever the machine's locale; the integer arguments use the current
            // culture and throw on bad input.
            points = new AutoLocateIR().LocateLaserInImage(bitmap, int.Parse(args[4]), double.Parse(args[5], CultureInfo.InvariantCulture),
                                                           out x, out y, out highestAverageValue);
            Console.WriteLine("laser: {0} points, centre {1} {2}, highest average {3}", points, x, y, highestAverageValue);

            Autofocus autofocus = new Autofocus();
            // Initialize is given the frame size before FindAFBrightness is called, and a false
            // result is reported as a frame that was not measured.
            autofocus.Initialize(bitmap.Width, bitmap.Height);
            float afValue, brValue;
            if (autofocus.FindAFBrightness(bitmap, out afValue, out brValue))
                Console.WriteLine("focus: {0} brightness {1}", afValue, brValue);
            else
                Console.WriteLine("focus: frame not measured (the focus area of focusconfig.xml lies outside it)");
            return 0;
        }
    }
}
