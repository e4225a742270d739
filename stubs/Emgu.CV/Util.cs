// Stands in for Emgu.CV's point vectors, which no registry here serves; they hold the contours that OpenCvSharp finds.
namespace Emgu.CV.Util
{
    public class VectorOfPoint
    {
        internal OpenCvSharp.Mat Inner;

        internal VectorOfPoint(OpenCvSharp.Mat inner)
        {
            Inner = inner;
        }
    }

    public class VectorOfVectorOfPoint
    {
        internal VectorOfPoint[] Items = new VectorOfPoint[0];

        public int Size
        {
            get { return Items.Length; }
        }

        public VectorOfPoint this[int index]
        {
            get { return Items[index]; }
        }
    }
}
