using System;
using System.Drawing;
using CommonTypesParms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ImageProcessing
{
    /// <summary>
    /// A class to locate the center point of a hole in an image.
    /// </summary>
    public partial class LocateHole
    {
        // the width and height of the image
        int width = 0;
        int height = 0;
        // stride is the number of pixel rows in bytes.  Each row may be padded so it may make the stride
        // longer than width * height
        int stride = 0;
        // true if the images is grescale (if false then the image is color
        bool greyscale = false;
        // an array to save the avarage values of the pixel matrix
        double[] pixelAverageBuffer = null;

        // for profiling
        TestTimer ts = new TestTimer();

        // greyscale extracted from input bitmap
        int[,] pixelData = null;

        // histogram
        int[] histogramData = new int[256];


        /// <summary>
        /// Constructor
        /// </summary>
        public LocateHole()
        {
        }

 
        /// <summary>
        /// Initialize the width, height and offset.
        /// </summary>
        /// <param name="imageB">The image to analyze.</param>
        private void Initialize(Bitmap imageB)
        {
            // Each call to LocateHoleInImage reinitializes its state from the new bitmap.
            width = imageB.Width;
            height = imageB.Height;

            if (imageB.PixelFormat == PixelFormat.Format16bppGrayScale)
                greyscale = true;
            else
                greyscale = false;

            // initialize histogram
            for (int i = 0; i < histogramData.Length; i++)
                histogramData[i] = 0;


            // agorithm for Stride taken from MSDN C# library.
            int mod;
            if (greyscale == false)  // color
                mod = (int)Math.Ceiling((double)width * 3 / 4);
            else
                mod = (int)Math.Ceiling((double)width / 4); // greyscale

            stride = mod * 4;

            // A new buffer is allocated per image. Pixels outside the radius band stay zero.
            pixelAverageBuffer = new double[width * height];

            // let's convert to greyscale
            ConvertToGreyScale(imageB);
        }

        /// <summary>
        /// Convert to greyscale 
        /// </summary>
        /// <param name="b">The bitmap being used.</param>
        private void ConvertToGreyScale(Bitmap b)
        {
            // Reduces the bitmap to one intensity per pixel in pixelData[x, y].
            int count, offset, x, y;
             IntPtr ptr;

            count = offset = x = y = 0;

            BitmapData map = b.LockBits(new Rectangle(0, 0, width, height),
                                 ImageLockMode.ReadOnly,
                                 b.PixelFormat);
            ptr = map.Scan0;

            int bytesPerPixel = 3; // 3 is 24 bit color and 4 is 32 bit color
            if (Image.GetPixelFormatSize(b.PixelFormat) == 32)
                bytesPerPixel = 4;
            // For 16-bit RGB formats, the bytes are averaged raw rather than unpacked into
            // channels.
            if ((b.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppRgb555) ||
                (b.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppRgb565 ) )
                            bytesPerPixel = 2;



            // initialize greyscale data
            if (pixelData == null || pixelData.GetLength(0) != b.Width || pixelData.GetLength(1) != b.Height)
                pixelData = new int[b.Width,b.Height];

            // The divisor counts the pixel's own colour bytes read: 3, or 2 for the 16-bit
            // formats. A 32-bit pixel's fourth byte (alpha) is not read.
            int samples = 0;
            for (y = 0; y < b.Height; y++)
            {
                for (x = 0; x < b.Width; x++)
                {
                    if (!greyscale)
                    {
                        samples = 1;
                        offset = y * map.Stride + x * bytesPerPixel;
                        count = Marshal.ReadByte(ptr, offset);
                        count = count + Marshal.ReadByte(ptr, offset + 1); samples++;
                        if (bytesPerPixel > 2) { count = count + Marshal.ReadByte(ptr, offset + 2); samples++; }

                        // Worked example: bytes 30, 60 and 90 give 180 / 3 = 60.
                        pixelData[x, y] = count  / samples;
                    }
                    else // greyscale
                    {
                        offset = y * map.Stride + x;
                        pixelData[x, y] = Marshal.ReadByte(ptr, offset);

                    }
                }
            }

            b.UnlockBits(map);
        }


        /// <summary>
        /// Take the average of all values in a circular matrix surronding each pixel.
        /// The results are stored in pixelAverageBuffer.
        /// </summary>
        /// <param name="radius">The radius of the matrix.</param>
        private void CalculateAverages(int radius)
        {
            // The "circle" is a star of four lines: vertical, horizontal and both diagonals, all
            // through the pixel.
            int count, x, y, i, j;
            int samples = 0;

            // Starting at radius - 1 keeps y - (radius - 1) at zero or above. Ending before height
            // - radius keeps y + radius - 1 inside the array.
            for (y = radius - 1; y < height - radius; y++)
            {
                for (x = radius - 1; x < width - radius; x++)
                {

                    count = 0;
                    samples = 0;

                    // Worked example: with radius 3, the vertical line covers offsets -2 to 2,
                    // which is 5 samples.
                    for (j = 1 - radius; j <= radius - 1; j++)
                    {
                        count = count + pixelData[x, y + j];
                        samples++;
                    }

                    for (i = 1 - radius; i <= radius - 1; i++)
                    {
                        // The centre pixel was already counted in the vertical pass.
                        if (i != 0)
                        {
                            count = count + pixelData[x + i, y];
                            samples++;
                        }
                    }

                    // Diagonals reach only radius - 2, one step shorter than the axes. Offset 0 is
                    // skipped to avoid counting the centre again.
                    j = 2 - radius;
                    i = 2 - radius;
                    while (j <= radius - 2)
                    {
                        if (j != 0)
                        {
                            count = count + pixelData[x + i, y + j];
                            samples++;
                        }
                        j++;
                        i++;
                    }

                    // This walks the other diagonal. Radius 3 gives 5 + 4 + 2 + 2 = 13 samples.
                    j = radius - 2;
                    i = 2 - radius;
                    while (j >= 2 - radius)
                    {
                        if (j != 0)
                        {
                            count = count + pixelData[x + i, y + j];
                            samples++;
                        }
                        j--;
                        i++;
                    }



                    // Integer division truncates before the result is stored as a double.
                    int offset = y * width + x;
                    if (offset < width * height)
                        pixelAverageBuffer[offset] = count / samples;
                }
            }
        }



        /// <summary>
        /// Analyse an image and find the center point of a circular hole.
        /// </summary>
        /// <param name="radius">The radius of the circular matrix.</param>
        /// <param name="minThreshold">Pixel values lower than this will be ignored.</param>
        /// <param name="maxThreshold">Pixel values over this will be ignored.</param>
        /// <param name="centerX">The center x co-ordinate of the hole.</param>
        /// <param name="centerY">The center y co-ordinate of the hole.</param>
        /// <param name="highestAverageValue">The highest of all the average values of all the matrices.</param>
        /// <returns>The number of points found.</returns>
        private int FindHoleCenter(int radius, int minThreshold, int maxThreshold, out int centerX, out int centerY, out double highestAverageValue)
        {
            double count = 0, sumX = 0, sumY = 0;

            centerX = centerY = 0;
            highestAverageValue = 0.0;

            double val;
            int x=0, y=0, offset = 0;
            // Uses the same bounds as CalculateAverages, so only averaged pixels are examined.
            for (y = radius - 1; y < height - radius; y++)
            {
                for (x = radius - 1; x < width - radius; x++)
                {
                    offset = y * width + x;   // for average buffer, 1 BYPE PER PIXEL, NO STRIDE
                    if (offset < width * height)
                        val = pixelAverageBuffer[offset];
                    else
                        val = 0.0;

                    // Both bounds are inclusive. Pixels whose average falls in the band are
                    // treated as part of the hole.
                    if (val >= minThreshold && val <= maxThreshold)                  
                    {
                        ++count;
                        sumX += x;
                        sumY += y;
                        if (val > highestAverageValue)
                            highestAverageValue = val;
                    }

                }
            }

            // With no matching pixel, the centre is reported as (0, 0). Callers should test the
            // return value.
            if (count > 0)
            {
                    centerX = (int)(sumX / count);
                    centerY = (int)(sumY / count);
                   
            }
            else
            {
                centerX = 0;
                centerY = 0;
            }
            return (int)count;
        }



        /// <summary>
        /// Locate the center of a circular hole in an image.
        /// </summary>
        /// <param name="b">The image to analyze.</param>
        /// <param name="approxRadius">The approximate radius of the hole.  This gets used in the circular matrix when scanning the image.</param>
        /// <param name="minPixelValue">Ignore adjacent pixels lower than this value.</param>
        /// <param name="maxPixelValue">Ignore adjacent pixels higher than this value.</param>
        /// <param name="x">The center x co-ordinate of the hole.</param>
        /// <param name="y">The center y co-ordinate of the hole.</param>
        /// <param name="highestAverageValue">The highest of all the average values of all the matrices.</param>
        /// <returns>The number of points found.</returns>
        public int LocateHoleInImage(Bitmap b, int approxRadius, int minPixelValue, int maxPixelValue, out int x, out int y,out double highestAverageValue)
        {
            x = y = 0;
            highestAverageValue = 0.0;
 

            Initialize(b);

            // Averages must be computed before thresholds are derived, because the search below
            // reads them.
            CalculateAverages(approxRadius);


            // determine adjacent pixel intensity values automatically using the histogram
            if (minPixelValue == -1 || maxPixelValue == -1)
            {
                int oldMin, oldMax;
                oldMin = minPixelValue;
                oldMax = maxPixelValue;
                FindThresholds(ref minPixelValue, ref maxPixelValue);

                int pixelsBelowOrOnMax, pixelsBelowOrOnMin;
                // The thresholds from FindThresholds are used as histogram indices, so they must
                // lie between 0 and 255.
                pixelsBelowOrOnMax = histogramData[maxPixelValue];
                pixelsBelowOrOnMin = histogramData[minPixelValue];

                if (oldMin == -1 && oldMax != -1)
                {
                    // Worked example: max 100 with 20% of the pixels counted at 100 gives min =
                    // 100 - 20 = 80.
                    minPixelValue = (int)(maxPixelValue - ((float)maxPixelValue * pixelsBelowOrOnMax / (width * height)));
                }
                else if (oldMin != -1 && oldMax == -1)
                {
                    // Worked example: min 50 with 10% of the pixels counted at 50 gives max = 50 +
                    // 5 = 55. When both inputs are -1, the FindThresholds results are used
                    // unchanged.
                    maxPixelValue = (int)(minPixelValue + ((float)minPixelValue * pixelsBelowOrOnMin / (width * height)));
                }
            }

            return FindHoleCenter(approxRadius, minPixelValue, maxPixelValue, out x, out y,out highestAverageValue);
        }
    }
}
