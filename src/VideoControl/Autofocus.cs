using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using FileManager;

namespace VideoControl
{
    /// <summary>
    /// A class for doing autofocus analysis.
    /// </summary>
    public class Autofocus
    {
        /// <summary>
        /// The image to do the autofocus analysis on.
        /// </summary>
        Bitmap afbmp;
        /// <summary>
        /// A flag set if the Initialize() method is successful.
        /// </summary>
        bool bInit = false;
        /// <summary>
        /// Cumulative autfocus value.
        /// </summary>
        double totValAF = 0.0;
        /// <summary>
        /// Cumulative brightness value.
        /// </summary>
        double totValBR = 0.0;
        /// <summary>
        /// The number of samples in grey scale intensity that were compared to get the autofocus value.
        /// </summary>
        int numSamples = 0;

        /// <summary>
        /// An Autofocus matrix that defines what horizontal and vertical lines to use to get
        /// autofocus value.
        /// </summary>
        public AutofocusMatrix matrix = new AutofocusMatrix();

        /// <summary>
        /// Default constructor
        /// </summary>
        public Autofocus()
        {
        }


        /// <summary>
        /// Parse the autofocus matrix configuration file and create the horizontal and vertical lines.
        /// </summary>
        public void Initialize(int width, int height)
        {
            bInit = false;
            string filePath = "focusconfig.xml";

            // The file name has no directory, so it is looked up in the process's current working
            // directory. FileMode.Open throws if it does not exist, and that happens before the
            // try block, so the caller gets the raw IO exception rather than the formatted
            // message.
            FileStream f = new FileStream(filePath, System.IO.FileMode.Open);
            XmlSerializer xs;

            focusSerializer deserializedFocus;


            // Any failure while deserializing closes the stream and is replaced by one generic
            // exception naming the file. The original exception detail is not kept.
            try
            {
                xs = new XmlSerializer(typeof(focusSerializer));

                deserializedFocus = (focusSerializer)xs.Deserialize(f);
                f.Close();
            }
            catch
            {
                f.Close();
                throw new Exception(String.Format("{0}: Problem reading XML file [{1}].","Autofocus",filePath));
            }

            // Values from the XML replace the defaults even if the checks below then reject the
            // area. In that case bInit stays false, so FindAFBrightness returns false without
            // sampling.
            matrix.areaX0 = deserializedFocus.AFareaX0;
            matrix.areaY0 = deserializedFocus.AFareaY0;
            matrix.areaWidth = deserializedFocus.AFareaWidth;
            matrix.areaHeight = deserializedFocus.AFareaHeight;
            matrix.skiplines = deserializedFocus.AFskiplines;
            matrix.AcceptableMin = deserializedFocus.AFacceptMin;

            // check if the focus area is outside the video window area
 
            if (width < matrix.areaX0 + matrix.areaWidth ||
               height < matrix.areaY0 + matrix.areaHeight)
                return;

            // Focus areas narrower or shorter than 200 pixels are rejected, leaving bInit false.
            if (matrix.areaWidth < 200 ||
               matrix.areaHeight < 200)
                 return;

            // calculate the number of rows to iterate through horizontal lines
            matrix.rows = 1 + ((matrix.areaHeight - 1) / matrix.skiplines);

            // calculate the number of rows to iterate through vertical lines
            matrix.cols = 1 + ((matrix.areaWidth - 1) / matrix.skiplines);

            // Worked example: a height of 200 with skiplines 10 gives rows = 1 + 199/10 = 20. A
            // skiplines of zero throws DivideByZeroException on the lines just above this check.
            if (matrix.rows < 2 || matrix.cols < 2)
                return;

            // create the horizontal lines
            matrix.LinesHoriz = new AFLine[matrix.rows];
            for (int i = 0; i < matrix.rows; i++)
            {
                if (matrix.LinesHoriz[i] == null)
                    matrix.LinesHoriz[i] = new AFLine();

                matrix.LinesHoriz[i].x0 = matrix.areaX0;
                matrix.LinesHoriz[i].y0 = matrix.areaY0 + (i * matrix.skiplines);
                matrix.LinesHoriz[i].Line = new byte[matrix.areaWidth];
            }

            // create the vertical lines
            matrix.LinesVert = new AFLine[matrix.cols];
            for (int i = 0; i < matrix.cols; i++)
            {
                if (matrix.LinesVert[i] == null)
                    matrix.LinesVert[i] = new AFLine();

                matrix.LinesVert[i].x0 = matrix.areaX0 + (i * matrix.skiplines);
                matrix.LinesVert[i].y0 = matrix.areaY0;
                matrix.LinesVert[i].Line = new byte[matrix.areaHeight];
            }
                                   
            // Only reached when every check passes. FindAFBrightness relies on this flag to know
            // the line arrays exist and match the area size.
            bInit = true;
        }


        /// <summary>
        /// Find the autofocus and brightness values of the bitmap.
        /// </summary>
        /// <param name="bmp">The captured image.</param>
        /// <param name="afValue">The autofocus value.</param>
        /// <param name="brValue">The brightness value.</param>
        /// <returns>True if the values were calculated.</returns>
        public bool FindAFBrightness(Bitmap bmp, out float afValue,out float brValue)
        {
 
            afValue = brValue = 0.0f;
            if(!bInit)
                return(false);

            // The bitmap is only referenced, not copied, and it is locked while GetGreyLines runs.
            afbmp = bmp;
            GetGreyLines();
            ProcessLines(out afValue,out brValue);
            return (true);
        }

        /// <summary>
        /// Get the autofocus value and brightness value.  The higher the autofocus value the sharper the image
        /// is.  For example a line of pixels that traveses from black to white.  The autofocus values are
        /// calculated by taking the difference between one given pixel and the next thene squaring to difference,
        /// and adding them up (hence the SUM).
        /// </summary>
        /// <param name="afValue">The autofocus value.</param>
        /// <param name="brValue">The brightness value.</param>
        public void ProcessLines(out float afValue, out float brValue)
        {
            afValue = brValue = 0.0f;


            int i, j, s, y;
            float diff = 0.0f;
            float diff2 = 0.0f;
            totValAF = totValBR = 0.0;
            numSamples = 0;

            // Brightness sums every sample. Sharpness only uses neighbouring pairs, so each line
            // contributes width - 1 differences.
            for (i = 0; i < matrix.rows; i++)
            {
                totValBR += matrix.LinesHoriz[i].Line[0];

                for (s = 1; s < matrix.areaWidth; s++)
                {
                    totValBR += matrix.LinesHoriz[i].Line[s];
                    diff = matrix.LinesHoriz[i].Line[s] - matrix.LinesHoriz[i].Line[s - 1];
                    // Equal neighbours are skipped, so flat regions do not dilute the average. A
                    // blurry image with few changes can still score high if those few steps are
                    // steep.
                    if (diff != 0)
                    {
                        diff2 = diff * diff;
                        totValAF += diff2;
                        numSamples++;
                    }
                }
            }

            for (j = 0; j < matrix.cols; j++)
            {
                totValBR += matrix.LinesVert[j].Line[0];

                for (y = 1; y < matrix.areaHeight; y++)
                {
                    totValBR += matrix.LinesVert[j].Line[y];
                    diff = matrix.LinesVert[j].Line[y] - matrix.LinesVert[j].Line[y - 1];
                    if (diff != 0)
                    {
                        diff2 = diff * diff;
                        totValAF += diff2;
                        numSamples++;
                    }
                }
            }

            // A perfectly uniform frame has no differing neighbours, so it scores zero instead of
            // dividing by zero.
            if (numSamples == 0)
                totValAF = 0.0;
            else
                totValAF = totValAF / numSamples;

            // This is the RMS of the non-zero steps. For example, steps of 3 and 4 give
            // sqrt((9+16)/2), which is about 3.54, in grey levels.
            afValue = (float)System.Math.Sqrt(totValAF);

            // The divisor is the total count of sampled pixels on all horizontal and vertical
            // lines. The result is the mean grey level, 0 to 255.
            brValue = (float)(totValBR / ((matrix.rows * matrix.areaWidth) + (matrix.cols * matrix.areaHeight)));


        }


        /// <summary>
        /// Populate the LinesHoriz and LinesVert arrays with greyscale values of the pixels in the
        /// captured image.
        /// </summary>
        public void GetGreyLines()
        {
            int i, j, p, val, rr, gg, bb;

            // Format32bppRgb makes GDI+ hand back 4 bytes per pixel whatever the source format,
            // which the fixed 4-byte offsets below depend on. The offsets use Width * 4 rather
            // than map.Stride; these are equal for 32-bit rows.
            BitmapData map = afbmp.LockBits(new Rectangle(0, 0, afbmp.Width, afbmp.Height),
                                             ImageLockMode.ReadWrite,
                                             System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            // Get the address of the first line.
            IntPtr ptr = map.Scan0;

           // Read errors are swallowed here, so lines keep whatever values they held before. The
           // method still reaches UnlockBits.
           try{

            // loop through all the rows
            for (j = 0; j < matrix.rows; j++)
            {
                // find the position of the bitmap in memory using the y co-ordinate
                p = 4 * ((matrix.areaY0 + (j * matrix.skiplines)) * afbmp.Width + matrix.areaX0);
                for (i = 0; i < matrix.areaWidth; i++)
                {
                    // get the rgb intensity values
                    // The byte order in memory is B, G, R.
                    bb = Marshal.ReadByte(ptr, p);
                    gg = Marshal.ReadByte(ptr, p + 1);
                    rr = Marshal.ReadByte(ptr, p + 2);

                    // convert to grey scale and assign value to the array of intensity values
                    val = (rr + gg + bb) / 3;
                    matrix.LinesHoriz[j].Line[i] = (byte)val;

                    // move to the next pixel
                    p += 4;
                }
                
            }

            // Moving down one image row advances one full row of 4-byte pixels.
            int step = afbmp.Width * 4;

            for (i = 0; i < matrix.cols; i++)
            {
                p = 4 * (matrix.areaY0 * afbmp.Width + matrix.areaX0 + (i * matrix.skiplines));
                for (j = 0; j < matrix.areaHeight; j++)
                {
                    // get the rgb intensity values
                    bb = Marshal.ReadByte(ptr, p);
                    gg = Marshal.ReadByte(ptr, p + 1);
                    rr = Marshal.ReadByte(ptr, p + 2);

                    // convert to grey scale and assign value to the array of intensity values
                    val = (rr + gg + bb) / 3;
                    matrix.LinesVert[i].Line[j] = (byte)val;

                    // move to the next pixel
                    p += step;
                }
            }
           }
            catch(Exception){
            }
            
            // The bitmap must be unlocked on every path, or later use of it fails.
            afbmp.UnlockBits(map);

        }



    }
}
