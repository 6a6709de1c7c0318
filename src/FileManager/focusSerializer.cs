namespace FileManager
{
    /// <summary>
    /// The autofocus settings read from focusconfig.xml.
    /// </summary>
    public class focusSerializer
    {
        /// <summary>
        /// X co-ordinate of where the focus area of the image starts.
        /// </summary>
        public int AFareaX0;
        /// <summary>
        /// Y co-ordinate of where the focus area of the image starts.
        /// </summary>
        public int AFareaY0;
        /// <summary>
        /// The width of the focus area.
        /// </summary>
        public int AFareaWidth;
        /// <summary>
        /// The height of the focus area.
        /// </summary>
        public int AFareaHeight;
        /// <summary>
        /// The number of lines to skip when building horizontal and vertical lines.
        /// </summary>
        public int AFskiplines;
        /// <summary>
        /// If the autofocus value of an image is beneath this value then continue to look for another image.
        /// </summary>
        public float AFacceptMin;
    }
}
