/*
 * Runs the built OpenCVConsoleHoleFinder under mono on images drawn per test and checks the
 * numbers it writes back. FindHole saves the drawing in a fresh folder, runs the program there and
 * parses the info file line by line, or gives null if the program wrote none.
 */
using System;
using System.IO;
using OpenCvSharp;
using Xunit;

namespace Tests
{
    public class HoleFinderTests
    {
        // On Linux the host's Windows paths are plain file names in the working folder.
        const string Bitmap = @"C:\IsoPro\fidBmp.bmp";
        const string HoleInfo = @"C:\IsoPro\holeInfo.txt";

        static double[] FindHole(int width, Action<Mat> draw)
        {
            string dir = Programs.NewFolder();
            if (draw != null)
            {
                // The image is 480 rows by width columns; the two-ring test widens it to 1000 so
                // that rings centred 500 apart, each reaching 160 out, stay separate.
                using (var image = new Mat(480, width, MatType.CV_8UC3, Scalar.Black))
                {
                    draw(image);
                    Cv2.ImWrite(Path.Combine(dir, Bitmap), image);
                }
            }
            // Mono asserts exit code 0, so even a run without a bitmap must end cleanly.
            Programs.Mono(Programs.Exe("001_OpenCVConsoleHoleFinder", "net48/linux-x64", "OpenCVConsoleHoleFinder.exe"), dir, false);
            string info = Path.Combine(dir, HoleInfo);
            return File.Exists(info) ? Array.ConvertAll(File.ReadAllLines(info), double.Parse) : null;
        }

        static void Ring(Mat image, int x, int y)
        {
            // A 20-pixel stroke spans radii 140 to 160, which is why the ring test allows 15
            // around 150.
            Cv2.Circle(image, new Point(x, y), 150, new Scalar(60, 60, 60), 20);
        }

        static void AssertHole(double[] hole, double x, double y, double radius, double tolerance)
        {
            Assert.Equal(3, hole.Length);
            Assert.InRange(hole[0], x - 3, x + 3);
            Assert.InRange(hole[1], y - 3, y + 3);
            Assert.InRange(hole[2], radius - tolerance, radius + tolerance);
        }

        [Fact]
        public void BrightDiscIsFoundByContours()
        {
            AssertHole(FindHole(640, image => Cv2.Circle(image, new Point(300, 250), 120, Scalar.White, -1)), 300, 250, 120, 4);
        }

        [Fact]
        public void DimRingFallsBackToHoughCircles()
        {
            AssertHole(FindHole(640, image => Ring(image, 320, 240)), 320, 240, 150, 15);
        }

        [Fact]
        public void TwoCirclesAreReportedAsMinusOnes()
        {
            Assert.Equal(new double[] { -1, -1, -1 }, FindHole(1000, image => { Ring(image, 250, 240); Ring(image, 750, 240); }));
        }

        [Fact]
        public void MissingBitmapWritesNothing()
        {
            Assert.Null(FindHole(640, null));
        }
    }
}
