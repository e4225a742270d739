// Stands in for Emgu.CV's Mat and CvInvoke, which no registry here serves; each call is handed on to OpenCvSharp.
using System.Drawing;
using System.Linq;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;

namespace Emgu.CV
{
    /// <summary>
    /// Unlike Emgu's Mat, this one does not implement IDisposable, so callers cannot release the
    /// native image it wraps.
    /// </summary>
    public class Mat
    {
        internal OpenCvSharp.Mat Inner;

        public Mat()
        {
            Inner = new OpenCvSharp.Mat();
        }

        internal Mat(OpenCvSharp.Mat inner)
        {
            Inner = inner;
        }

        public bool IsEmpty
        {
            get { return Inner.Empty(); }
        }

        public int Rows
        {
            get { return Inner.Rows; }
        }
    }

    public static class CvInvoke
    {
        public static Mat Imread(string filename, ImreadModes loadType)
        {
            return new Mat(OpenCvSharp.Cv2.ImRead(filename, (OpenCvSharp.ImreadModes)loadType));
        }

        public static void CvtColor(Mat src, Mat dst, ColorConversion code)
        {
            OpenCvSharp.Cv2.CvtColor(src.Inner, dst.Inner, (OpenCvSharp.ColorConversionCodes)code);
        }

        public static void MedianBlur(Mat src, Mat dst, int ksize)
        {
            OpenCvSharp.Cv2.MedianBlur(src.Inner, dst.Inner, ksize);
        }

        public static double Threshold(Mat src, Mat dst, double threshold, double maxValue, ThresholdType thresholdType)
        {
            return OpenCvSharp.Cv2.Threshold(src.Inner, dst.Inner, threshold, maxValue, (OpenCvSharp.ThresholdTypes)thresholdType);
        }

        public static void Canny(Mat image, Mat edges, double threshold1, double threshold2, int apertureSize)
        {
            OpenCvSharp.Cv2.Canny(image.Inner, edges.Inner, threshold1, threshold2, apertureSize);
        }

        public static void FindContours(Mat image, VectorOfVectorOfPoint contours, Mat hierarchy, RetrType mode, ChainApproxMethod method)
        {
            OpenCvSharp.Mat[] found;
            OpenCvSharp.Cv2.FindContours(image.Inner, out found, hierarchy.Inner, (OpenCvSharp.RetrievalModes)mode, (OpenCvSharp.ContourApproximationModes)method);
            contours.Items = found.Select(c => new VectorOfPoint(c)).ToArray();
        }

        public static void DrawContours(Mat image, VectorOfVectorOfPoint contours, int contourIdx, MCvScalar color, int thickness)
        {
            OpenCvSharp.Cv2.DrawContours(image.Inner, contours.Items.Select(c => c.Inner), contourIdx, ToScalar(color), thickness);
        }

        public static double ContourArea(VectorOfPoint contour, bool oriented)
        {
            return OpenCvSharp.Cv2.ContourArea(contour.Inner, oriented);
        }

        public static RotatedRect FitEllipse(VectorOfPoint points)
        {
            // The fitted angle is dropped here, whereas Emgu's FitEllipse returns it in the
            // RotatedRect's Angle.
            OpenCvSharp.RotatedRect fit = OpenCvSharp.Cv2.FitEllipse(points.Inner);
            return new RotatedRect(new PointF(fit.Center.X, fit.Center.Y), new SizeF(fit.Size.Width, fit.Size.Height));
        }

        public static void Ellipse(Mat img, Point center, Size axes, double angle, double startAngle, double endAngle, MCvScalar color, int thickness)
        {
            OpenCvSharp.Cv2.Ellipse(img.Inner, new OpenCvSharp.Point(center.X, center.Y), new OpenCvSharp.Size(axes.Width, axes.Height), angle, startAngle, endAngle, ToScalar(color), thickness);
        }

        public static CircleF[] HoughCircles(Mat image, HoughType method, double dp, double minDist, double param1, double param2, int minRadius, int maxRadius)
        {
            return OpenCvSharp.Cv2.HoughCircles(image.Inner, (OpenCvSharp.HoughModes)method, dp, minDist, param1, param2, minRadius, maxRadius)
                .Select(c => new CircleF(new PointF(c.Center.X, c.Center.Y), c.Radius)).ToArray();
        }

        public static void Circle(Mat img, Point center, int radius, MCvScalar color, int thickness)
        {
            OpenCvSharp.Cv2.Circle(img.Inner, new OpenCvSharp.Point(center.X, center.Y), radius, ToScalar(color), thickness);
        }

        private static OpenCvSharp.Scalar ToScalar(MCvScalar color)
        {
            return new OpenCvSharp.Scalar(color.V0, color.V1, color.V2, color.V3);
        }
    }
}
