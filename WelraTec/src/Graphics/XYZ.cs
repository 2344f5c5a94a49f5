namespace WelraTec.Graphics
{
    /// <summary>
    /// Point with three coordinates; InRegion reads only X and Y.
    /// </summary>
    public class XYZ
    {
        /// <summary>
        /// x坐标
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// y坐标
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// z坐标
        /// </summary>
        public double Z { get; set; }
    }
}
