namespace WelraTec.Graphics
{
    /// <summary>
    /// Two-dimensional point.
    /// </summary>
    public class XY
    {
        /// <summary>
        /// x坐标
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// y坐标
        /// </summary>
        public double Y { get; set; }
    }
}
