using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using CommonTypesParms;



namespace ImageProcessing
{
    public class AutoLocateIR
    {
        // width and height of the image we are analyzing
        int width = 0;
        int height = 0;
        // stride is the number of pixel rows in bytes.  Each row may be padded so it may make the stride
        // longer than width * height
        int stride = 0;

        // true if the images is grescale (if false then the image is color
        bool greyscale = false;

        // size of the blur matrix
        int blurCell = 0;

        // buffer for blurred images
        double[] pixelAverageBuffer = null;

        // init a timer for profiling
        TestTimer ts = new TestTimer();

        /// <summary>
        /// Constructor
        /// </summary>
        public AutoLocateIR()
        {
        }



        /// <summary>
        /// Initialize the width, height and offset.
        /// </summary>
        /// <param name="imageB">The image to analyze.</param>
        private void Initialize(Bitmap imageB)
        {
            // This caches the size of the latest image. Blur and search loops use these values,
            // not the bitmap.
            width = imageB.Width;
            height = imageB.Height;

            if (imageB.PixelFormat == PixelFormat.Format16bppGrayScale)
                greyscale = true;
            else
                greyscale = false;

            
            // agorithm for Stride taken from MSDN C# library.
            int mod;
            if (greyscale == false)  // color
                mod = (int)Math.Ceiling((double)width * 3 / 4);
            else
                mod = (int)Math.Ceiling((double)width / 4); // greyscale

            // Worked example for colour: width 10 gives ceil(10*3/4) = 8, so stride is 32. This
            // value is only stored. The pixel loops use map.Stride.
            stride = mod * 4;

            // One double per pixel with no row padding, indexed as y * width + x.
            pixelAverageBuffer = new double[width * height];

        }



        /// <summary>
        /// Box-averages a square of blurCellSize by blurCellSize pixels around each interior pixel
        /// into pixelAverageBuffer. Border pixels, and pixels skipped below, keep their earlier
        /// buffer value.
        /// </summary>
        private void ImageBlurCalculations(Bitmap b, int blurCellSize)
        {
            if (blurCellSize < 1)
                return;

            IntPtr ptr;


            // Worked example: a cell size of 5 gives a half-width of 2. An even size such as 4
            // rounds down to 1, giving a 3x3 window, and the sum is divided by its 9 pixels.
            blurCell = (blurCellSize - 1) / 2;
            int count, offset, x, y, dx, dy, sum, bufferIndex;
            int bytesPerPixel = 3; // 3 is 24 bit color and 4 is 32 bit color
            count = offset = x = y = dx = dy = sum =  bufferIndex = 0;

            BitmapData map = b.LockBits(new Rectangle(0, 0, width, height),
                                 ImageLockMode.ReadOnly,
                                 b.PixelFormat);
            ptr = map.Scan0;

            if (Image.GetPixelFormatSize(b.PixelFormat) == 32)
                bytesPerPixel = 4;


            for (y = blurCell; y < height - blurCell; y++)
            {
                for (x = blurCell; x < width - blurCell; x++)
                {
                    // When blurring is active, pixels whose own channels sum to zero are left
                    // unaveraged, which saves work on black background.
                    if (blurCell > 0) // then skip blurred pixels that are balck
                    {
                        if (!greyscale)
                        {
                            offset = y * map.Stride + x * bytesPerPixel;
                            count = Marshal.ReadByte(ptr, offset);
                            count = count + Marshal.ReadByte(ptr, offset + 1);
                             count = count + Marshal.ReadByte(ptr, offset + 2);
                            // For colour, the sum is of the pixel's three colour bytes.
                            if (count == 0)
                             continue;
                        }
                        else // greyscale
                        {
                            offset = y * map.Stride + x;
                            if (Marshal.ReadByte(ptr, offset) == 0)
                             continue;
                        }
                    }


                    sum = 0;
                    for (dy = -blurCell; dy <= blurCell; dy++)
                    {
                        for (dx = -blurCell; dx <= blurCell; dx++)
                        {
                            if (!greyscale)
                            {
                                offset = (y + dy) * map.Stride + (x + dx) * bytesPerPixel;

                                sum = sum + Marshal.ReadByte(ptr, offset);
                                sum = sum + Marshal.ReadByte(ptr, offset + 1);
                                sum = sum + Marshal.ReadByte(ptr, offset + 2);
                            }
                            else // greyscale
                            {
                                offset = (y + dy) * map.Stride + x + dx;
                                sum = sum + Marshal.ReadByte(ptr, offset);

                            }
                        }
                    }

                    bufferIndex = y * width + x;
                    if (bufferIndex < width * height)
                        pixelAverageBuffer[bufferIndex] = sum / ((2 * blurCell + 1) * (2 * blurCell + 1));

                }
            }

            b.UnlockBits(map);


        }


        /// <summary>
        /// Analyse an image and find the center point of a laser spot.
        /// </summary>
        /// <param name="threshold">Used to thresh pixels that are less bright than this value.</param>
        /// <param name="centerX">The center x co-ordinate of the laser spot.</param>
        /// <param name="centerY">The center y co-ordinate of the laser spot.</param>
        /// <param name="highestAverageValue">The highest of all the average values of all the matrices.</param>
        /// <returns>The number of points found.</returns>
        private int FindLaserCenter(double threshold, out int centerX, out int centerY, out double highestAverageValue)
        {
            
             // Centroid search over the blurred buffer. Every pixel strictly above the threshold
             // gets equal weight, not weighted by brightness.
             double sumX = 0, sumY = 0;
            int count = 0;

            centerX = centerY = 0;
            highestAverageValue = 0.0;

            double val;
            int x=0, y=0, offset = 0;
            for (y = blurCell; y < height - blurCell; y++)
            {
                for (x = blurCell; x < width - blurCell; x++)
                {
                    offset = y * width + x;   // for average buffer, 1 BYPE PER PIXEL, NO STRIDE
                    if (offset < width * height)
                        val = pixelAverageBuffer[offset];
                    else
                        val = 0.0;

                    if (val > threshold)
                    {
                        ++count;
                        sumX += x;
                        sumY += y;
                        if (val > highestAverageValue)
                            highestAverageValue = val;
                    }

                }
            }

            // With no pixel above the threshold, the centre is reported as (0, 0). Callers must
            // check the returned count, not the coordinates.
            if (count > 0)
            {
                    // The cast truncates toward zero, so a mean of 12.9 becomes 12.
                    centerX = (int) (sumX / count);
                    centerY = (int) (sumY / count);
                   
             
            }
            else
            {
                centerX = 0;
                centerY = 0;
            }

            return count;
        }


        /// <summary>
        /// Locate the center of a laser spot in an image.
        /// </summary>
        /// <param name="b">The image to analyze.</param>
        /// <param name="blurCellSize">The size of the square blur matrix.</param>
        /// <param name="threshold">Used to thresh pixels that are less bright than this value.</param>
        /// <param name="x">The center x co-ordinate of the laser spot.</param>
        /// <param name="y">The center y co-ordinate of the laser spot.</param>
        /// <param name="highestAverageValue">The highest of all the average values of all the matrices.</param>
        /// <returns>The number of points found.</returns>
        public int LocateLaserInImage(Bitmap b, int blurCellSize, double threshold, out int x, out int y, out double highestAverageValue)
        {
            Initialize(b);
            ImageBlurCalculations(b, blurCellSize);
            return FindLaserCenter(threshold, out x, out y, out highestAverageValue);
        }
    }
}
