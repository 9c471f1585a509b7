// Stand-in for Syncfusion.Drawing.RectangleF: a rectangle in PDF points.
namespace Syncfusion.Drawing
{
    public struct RectangleF
    {
        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// These are internal and read-only here, unlike Syncfusion's public RectangleF properties.
        /// </summary>
        internal float X { get; }
        internal float Y { get; }
        internal float Width { get; }
        internal float Height { get; }
    }
}
