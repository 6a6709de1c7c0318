namespace ImageProcessing
{
    public partial class LocateHole
    {
        /// <summary>
        /// Fill histogramData with the number of greyscale pixels at or below each value, and set
        /// any threshold passed in as -1: min to the darkest value present, max to halfway between
        /// the darkest and the brightest values present.
        /// </summary>
        /// <param name="minThreshold">The lower threshold, or -1 to find it.</param>
        /// <param name="maxThreshold">The upper threshold, or -1 to find it.</param>
        private void FindThresholds(ref int minThreshold, ref int maxThreshold)
        {
            int x, y, i, val;
            int darkest = 255, brightest = 0;

            for (y = 0; y < height; y++)
            {
                for (x = 0; x < width; x++)
                {
                    val = pixelData[x, y];
                    histogramData[val]++;
                    if (val < darkest)
                        darkest = val;
                    if (val > brightest)
                        brightest = val;
                }
            }

            // make the histogram cumulative
            for (i = 1; i < histogramData.Length; i++)
                histogramData[i] += histogramData[i - 1];

            if (minThreshold == -1)
                minThreshold = darkest;
            if (maxThreshold == -1)
                maxThreshold = (darkest + brightest) / 2;
        }
    }
}
