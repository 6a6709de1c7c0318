namespace VideoControl
{
        /// <summary>
        /// A class that defines how to divide a frame into rows and columns for autofocus analysis.
        /// </summary>
        public class AutofocusMatrix
        {

        /// <summary>
        /// X co-ordinate of where a line defining the focus area of the image starts.
        /// </summary>
        public int areaX0 = 100;

        /// <summary>
        /// Y co-ordinate of where a line defining the focus area of the image starts.
        /// </summary>
        public int areaY0 = 200;
        /// <summary>
        /// The width of the line defining the focus area if the image.
        /// </summary>
        public int areaWidth = 100;

        /// <summary>
        /// The height of the line defining the focus area if the image.
        /// </summary>
        public int areaHeight = 200;

        /// <summary>
        /// The number of lines to skip when building horizontal and vertical lines.
        /// </summary>
        public int skiplines = 10;

        /// <summary>
        /// If the autofocus value of an image is beneath this value then continue to look for another image.
        /// </summary>
        public float AcceptableMin = 2.0f;


        /// <summary>
        /// The total number of horizontal lines that will be in the focus area.
        /// </summary>
        public int rows = 0;

         /// <summary>
        /// The total number of vertical lines that will be in the focus area.
        /// </summary>
        public int cols = 0;

        // an array of horizontal lines
        /// <summary>
        ///  An array of horizontal lines for focus analysis.
        /// </summary>
        public AFLine[] LinesHoriz = null;

        // an array of vertical lines
        /// <summary>
        /// An array of vertical lines for focus analysis.
        /// </summary>
        public AFLine[] LinesVert = null;

      }
    
}
