// Stand-in for Syncfusion.Drawing.SizeF: a size in PDF points.
namespace Syncfusion.Drawing
{
    public struct SizeF
    {
        internal SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; }
        internal float Height { get; }
    }
}
