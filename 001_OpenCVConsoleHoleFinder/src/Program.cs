/*
 * Locates a round hole in a fixed bitmap and writes its center X, Y and radius as three lines to a
 * text file. Main loads the image and first calls holecheck, which thresholds the blurred
 * grayscale image, finds outer contours and accepts those that are large and round enough. Only
 * when holecheck accepts nothing does Main fall back to a Hough circle search on the blurred
 * grayscale image. In that fallback, exactly two circles writes -1 on all three lines, any other
 * non-zero count writes the largest circle, and zero circles writes nothing.
 */
using System;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;

namespace OpenCVConsoleHoleFinder
{
    class Program
    {

        /// <summary>
        /// Returns the count of accepted contours, including any past the tenth that were not
        /// stored. A zero result leaves the file untouched; otherwise the first accepted center and
        /// radius are written.
        /// </summary>
        private static int holecheck(Mat src, int thres, int c, int area)
        {
            Mat src_gray = new Mat();
            CvInvoke.CvtColor(src, src_gray, Emgu.CV.CvEnum.ColorConversion.Bgr2Gray);
            CvInvoke.MedianBlur(src_gray, src_gray, 25);
            // The fixed threshold makes the image pure 0/255, so Canny with its low limits traces
            // only the outlines between the two levels.
            CvInvoke.Threshold(src_gray, src_gray, thres, 255, ThresholdType.Binary);
            CvInvoke.Canny(src_gray, src_gray, 10, 50, 3);
            Emgu.CV.Util.VectorOfVectorOfPoint contours = new VectorOfVectorOfPoint();
            Mat hierarchy = new Mat();
            // External retrieval keeps only outermost contours, so an outline nested inside
            // another is not listed.
            CvInvoke.FindContours(src_gray, contours, hierarchy, Emgu.CV.CvEnum.RetrType.External, Emgu.CV.CvEnum.ChainApproxMethod.ChainApproxSimple);
            CvInvoke.DrawContours(src_gray, contours, 0, new Bgr(255, 0, 0).MCvScalar, 2);

            // Candidate storage holds at most ten entries; index grows by one per accepted
            // contour, and candidates beyond the tenth are counted but not stored.
            PointF[] check = new PointF[10];
            PointF lastCenter = new PointF();
            int[] checkr = new int[10];
            int index = 0;
            for (int i = 0; i < contours.Size; i++)
            {
                double contourArea = CvInvoke.ContourArea(contours[i], false);

                // Main passes 20000, so smaller outlines are ignored.
                if (contourArea >= area)
                {
                    CvInvoke.DrawContours(src_gray, contours, 0, new Bgr(0, 255, 0).MCvScalar, 2);
                    RotatedRect rotatedRect = CvInvoke.FitEllipse(contours[i]);

                    // With Width 150.7 and Height 200, r becomes (int)150.7 / 2 = 75.
                    int r = 1;
                    // The radius is half the shorter ellipse axis.
                    if (rotatedRect.Size.Width <= rotatedRect.Size.Height)
                    {
                        r = ((int)rotatedRect.Size.Width) / 2;
                    }
                    if (rotatedRect.Size.Width > rotatedRect.Size.Height)
                    {
                        r = ((int)rotatedRect.Size.Height) / 2;
                    }
                    // Centers whose X+Y sums differ by less than 10 count as the same hole and are
                    // skipped. For example, a last center of (100,200) against a new one at
                    // (105,198) gives 300-303 = -3, so it is skipped. Because lastCenter starts at
                    // (0,0), a first center with X+Y under 10 is skipped too.
                    if (lastCenter.X + lastCenter.Y - rotatedRect.Center.X - rotatedRect.Center.Y < 10
                        && lastCenter.X + lastCenter.Y - rotatedRect.Center.X - rotatedRect.Center.Y > -10) { }
                    else
                    {
                        lastCenter = rotatedRect.Center;
                        // Roundness test: for r = 100 the area must reach about 31400/1.3 ≈ 24154.
                        if (contourArea >= 3.14 * r * r / 1.3)
                        {
                            // Rejects fits whose radius reaches half the image height.
                            if (r < src.Rows / 2)
                            {
                                if (index < check.Length)
                                {
                                    check[index] = rotatedRect.Center;
                                    checkr[index] = r;
                                }
                                index++;
                                CvInvoke.Ellipse(src_gray, new Point((int)rotatedRect.Center.X, (int)rotatedRect.Center.Y), new Size(r, r), 0, 360, 0, new Bgr(0, 0, 255).MCvScalar, 2);

                            }
                        }
                    }

                }
            }


            if (index == 0) { return index; }

            // Only the first stored candidate is written, replacing any earlier file content.
            System.IO.File.WriteAllLines(@"C:\IsoPro\holeInfo.txt", 
                new[]{ 
                string.Format("{0}", check[0].X), 
                string.Format("{0}", check[0].Y), 
                string.Format("{0}", checkr[0]) });
            
            return index;
        }

        static void Main(string[] args)
        {
            // Runs once with i = 1, which is passed to holecheck as c.
            for (int i = 1; i <= 1; i++)
            {
                String name = @"C:\IsoPro\fidBmp.bmp";

                Mat src = CvInvoke.Imread(name, ImreadModes.Color);
                if (src.IsEmpty)
                {
                    return;
                }

                bool check = true;

                if (holecheck(src, 65, i, 20000) == 0 ) // Mask Hole Check Function
                {

                    Mat gray = new Mat();
                    CvInvoke.CvtColor(src, gray, Emgu.CV.CvEnum.ColorConversion.Bgr2Gray);
                    CvInvoke.MedianBlur(gray, gray, 25);

                    CircleF[] circles = CvInvoke.HoughCircles(
                        gray, HoughType.Gradient, 2d, 100, 200, 100, 0, 0);


                    // Two circles means no single hole, and it leads to the -1 output below.
                    if (circles.Length == 2)
                    {
                        check = false;
                    }
                    else
                    {
                        // Starting at -1 ensures the first circle is always taken. The strict
                        // comparison keeps the earlier circle on equal radii.
                        double chki = -1;
                        PointF chkP = new PointF();
                        for (int j = 0; j < circles.Length; j++)
                        {
                            CircleF circle = circles[j];
                            PointF center = circle.Center;
                            double r = circle.Radius;

                            if (chki < r)
                            {
                                chki = r;
                                chkP = center;
                            }
                            CvInvoke.Circle(src, new Point((int)chkP.X, (int)chkP.Y), 1, new Bgr(0, 100, 100).MCvScalar, 3);
                            CvInvoke.Circle(src, new Point((int)chkP.X, (int)chkP.Y), (int)chki, new Bgr(255, 0, 255).MCvScalar, 3);

                            // The file is rewritten on every pass, so it ends holding the largest
                            // radius among all circles.
                            System.IO.File.WriteAllLines(@"C:\IsoPro\holeInfo.txt", 
                                new[]{ 
                                string.Format("{0}", chkP.X), 
                                string.Format("{0}", chkP.Y), 
                                string.Format("{0}", chki) });
                        }
                    }


                    // check turns false only in the two-circle branch.
                    if (check == false)
                    {
                        System.IO.File.WriteAllLines(@"C:\IsoPro\holeInfo.txt", 
                            new[]{ 
                                string.Format("{0}", -1), 
                                string.Format("{0}", -1), 
                                string.Format("{0}", -1) });
                    }
                }
            }

        }
    }
}
