/*
 * Builds synthetic 24-bit test frames from a function of x and y that gives each pixel's grey
 * value, and tests whether a point lies in a disc.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Tests
{
    /// <summary>
    /// Makes 24-bit colour test bitmaps whose three channels hold one grey value per pixel.
    /// </summary>
    static class Frames
    {
        public static Bitmap Grey(int width, int height, Func<int, int, int> grey)
        {
            Bitmap b = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            BitmapData map = b.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, b.PixelFormat);
            // Each row takes map.Stride bytes, which can be more than width * 3 because bitmap
            // rows are padded to a multiple of 4 bytes. For example, width 201 needs 603 bytes but
            // has a stride of 604, and the padding byte stays zero.
            byte[] bytes = new byte[map.Stride * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    for (int c = 0; c < 3; c++)
                        bytes[y * map.Stride + x * 3 + c] = (byte)grey(x, y);
            Marshal.Copy(bytes, 0, map.Scan0, bytes.Length);
            b.UnlockBits(map);
            return b;
        }

        public static bool InDisc(int x, int y, int cx, int cy, int r)
        {
            // Compares squared distances, so no square root is needed and points on the edge count
            // as inside.
            return (x - cx) * (x - cx) + (y - cy) * (y - cy) <= r * r;
        }
    }
}
