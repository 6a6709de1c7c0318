using System;


namespace VideoControl
{
        /// <summary>
        /// Autofocusl line of pixels.
        /// </summary>
        public class AFLine
        {
        /// <summary>
        /// X0 start position of the line.
        /// </summary>
        public int x0 = 0;
         /// <summary>
        /// Y0 start position of the line.
        /// </summary>
        public int y0 = 0;
        /// <summary>
        /// Flag set it the line has been used for autofocus value.
        /// </summary>
        public bool Used = false;
         /// <summary>
         /// Auto focus value.
         /// </summary>
        public float AFValue = 0.0f;
        /// <summary>
        /// Browdness valud.
        /// </summary>
        public int Brightness = 0;
        /// <summary>
        /// Array of bytes that contain greyscale intensity values.
        /// </summary>
        public byte[] Line = null;

        }
}
