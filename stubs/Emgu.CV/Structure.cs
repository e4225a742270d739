// Stands in for Emgu.CV's structures, which no registry here serves; CvInvoke hands them on to OpenCvSharp.
using System.Drawing;

namespace Emgu.CV.Structure
{
    public struct MCvScalar
    {
        public double V0;
        public double V1;
        public double V2;
        public double V3;

        public MCvScalar(double v0, double v1, double v2)
        {
            V0 = v0;
            V1 = v1;
            V2 = v2;
            V3 = 0;
        }
    }

    public struct Bgr
    {
        public Bgr(double blue, double green, double red)
        {
            MCvScalar = new MCvScalar(blue, green, red);
        }

        public MCvScalar MCvScalar { get; }
    }

    /// <summary>
    /// Unlike Emgu's RotatedRect, this has no Angle field, so fitted ellipses lose their rotation.
    /// </summary>
    public struct RotatedRect
    {
        public PointF Center;
        public SizeF Size;

        public RotatedRect(PointF center, SizeF size)
        {
            Center = center;
            Size = size;
        }
    }

    public struct CircleF
    {
        public CircleF(PointF center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        public PointF Center { get; }

        public float Radius { get; }
    }
}
