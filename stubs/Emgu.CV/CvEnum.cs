// Stands in for Emgu.CV's enums, which no registry here serves; the values are OpenCV's, as OpenCvSharp takes them.
namespace Emgu.CV.CvEnum
{
    public enum ColorConversion
    {
        Bgr2Gray = 6
    }

    public enum ThresholdType
    {
        Binary = 0
    }

    public enum RetrType
    {
        External = 0
    }

    public enum ChainApproxMethod
    {
        ChainApproxSimple = 2
    }

    public enum ImreadModes
    {
        Color = 1
    }

    public enum HoughType
    {
        Gradient = 3
    }
}
