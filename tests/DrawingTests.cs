/*
 * Checks the image helpers by building pictures in memory or in fresh temporary folders and then
 * reading back sizes, formats and pixel colours. It covers text pictures, picture and text
 * watermarks, thumbnails and resize modes, size fitting, format lookup, JPEG saving and drawing
 * pictures from pixel strings. Small helpers make white sources, red marks and colour predicates
 * that the tests share.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using BraraVik.Drawing;
using Xunit;

namespace BraraVik.Tests
{
    /// <summary>
    /// The shared collection name with LogTests keeps the bad-value test, which reads the day's log
    /// file, from running while that file is deleted or written.
    /// </summary>
    [Collection("DayLogs")]
    public class DrawingTests
    {
        /// <summary>
        /// Only IsMouseOver differs between the two models, so the outputs can be compared for size
        /// and for the orange outline.
        /// </summary>
        static ImageTextModel TextModel(bool isMouseOver)
        {
            return new ImageTextModel
            {
                Text = "Hi",
                Layout = new SizeF(600, 300),
                FontSize = 10,
                FontFamily = "DejaVu Sans",
                Color = "336699",
                Align = "0",
                IsMouseOver = isMouseOver
            };
        }

        /// <summary>
        /// Rewinds twice: once to read the first byte and once so that Bitmap decodes the output
        /// from its start.
        /// </summary>
        static Bitmap DrawText(ImageTextModel model)
        {
            var stream = new MemoryStream();
            ImageTextFun.DrawTextImage(model, stream);
            stream.Position = 0;
            Assert.Equal(0x89, stream.ReadByte()); // PNG signature
            stream.Position = 0;
            return new Bitmap(stream);
        }

        /// <summary>
        /// Scans row by row and stops at the first pixel the predicate accepts; false means that no
        /// pixel matched.
        /// </summary>
        static bool HasPixel(Bitmap bmp, Func<Color, bool> test)
        {
            for (int y = 0; y < bmp.Height; y++)
                for (int x = 0; x < bmp.Width; x++)
                    if (test(bmp.GetPixel(x, y)))
                        return true;
            return false;
        }

        [Fact]
        public void J19_DrawTextImage_SizeAndColours()
        {
            // Measures "Hi" at size 80 in the same 600 by 300 layout, the size the test expects
            // DrawTextImage to use for FontSize 10.
            SizeF measured;
            using (var g = Graphics.FromImage(new Bitmap(1, 1)))
            using (var font = new Font("DejaVu Sans", 80))
                measured = g.MeasureString("Hi", font, new SizeF(600, 300), new StringFormat());
            // The margin on each side is FontSize / 5 in integer division, here 2, so the expected
            // width is the rounded-up measured width plus 4.
            int dis = 10 / 5;

            using (Bitmap plain = DrawText(TextModel(false)))
            using (Bitmap hover = DrawText(TextModel(true)))
            {
                Assert.Equal((int)Math.Ceiling(measured.Width) + dis * 2, plain.Width);
                Assert.Equal((int)Math.Ceiling(measured.Height) + dis * 2, plain.Height);
                // The orange outline must not enlarge the picture.
                Assert.Equal(plain.Size, hover.Size);

                // The exact colour 0x336699 at full alpha comes from the model's Color string;
                // orange is (255,165,0).
                Func<Color, bool> isModelColour = c => c.A == 255 && c.R == 0x33 && c.G == 0x66 && c.B == 0x99;
                Func<Color, bool> isOrange = c => c.A == 255 && c.R == 255 && c.G == 165 && c.B == 0;
                // The plain picture has the model colour and no orange, while the hover picture
                // has both.
                Assert.True(HasPixel(plain, isModelColour));
                Assert.False(HasPixel(plain, isOrange));
                Assert.True(HasPixel(hover, isModelColour));
                Assert.True(HasPixel(hover, isOrange));
            }
        }

        /// <summary>
        /// Returns a rewound stream holding a white picture, PNG unless another format is given,
        /// ready to pass in as a source.
        /// </summary>
        static MemoryStream WhitePicture(int width, int height, ImageFormat format = null)
        {
            var stream = new MemoryStream();
            using (var bmp = new Bitmap(width, height))
            {
                using (var g = Graphics.FromImage(bmp))
                    g.Clear(Color.White);
                bmp.Save(stream, format ?? ImageFormat.Png);
            }
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// The file name carries the size, so two marks in one folder do not overwrite each other.
        /// </summary>
        static string RedPicture(string dir, int size)
        {
            string path = Path.Combine(dir, "mark" + size + ".png");
            using (var bmp = new Bitmap(size, size))
            {
                using (var g = Graphics.FromImage(bmp))
                    g.Clear(Color.Red);
                bmp.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// The thresholds are loose because JPEG output shifts colours slightly.
        /// </summary>
        static bool IsRed(Color c)
        {
            return c.R > 200 && c.G < 60 && c.B < 60;
        }

        static bool IsWhite(Color c)
        {
            return c.R > 240 && c.G > 240 && c.B > 240;
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void J18_AddImageSignPic_RightBottom(int comprssStatus)
        {
            string dir = FileTests.TempDir();
            string saved = Path.Combine(dir, "signed.jpg");

            // Both values of comprssStatus run the same checks, so the placement must not depend
            // on it.
            ImageHelper.AddImageSignPic(WhitePicture(200, 200), saved, RedPicture(dir, 20),
                ImageHelper.WatermarkPosition.RightBottom, comprssStatus, 90, 10);

            using (var bmp = new Bitmap(saved))
            {
                // 200 * .99 - 20 = 178: the mark covers 178..197 on both axes.
                Assert.True(IsRed(bmp.GetPixel(188, 188)));
                // The sample points in the other three corners and at the centre stay white, so
                // the mark is drawn just once.
                Assert.True(IsWhite(bmp.GetPixel(10, 10)));
                Assert.True(IsWhite(bmp.GetPixel(188, 10)));
                Assert.True(IsWhite(bmp.GetPixel(10, 188)));
                Assert.True(IsWhite(bmp.GetPixel(100, 100)));
            }
        }

        [Fact]
        public void J18_AddImageSignPic_NoneOrLargeMark_SavesThePictureUnchanged()
        {
            string dir = FileTests.TempDir();
            string none = Path.Combine(dir, "none.png");
            string large = Path.Combine(dir, "large.png");

            // With position None no mark is added, and a 60 pixel mark on a 50 pixel picture is
            // larger than the picture, so it is skipped too; both files must stay all white.
            ImageHelper.AddImageSignPic(WhitePicture(50, 50), none, RedPicture(dir, 20),
                ImageHelper.WatermarkPosition.None, 0, 90, 10);
            ImageHelper.AddImageSignPic(WhitePicture(50, 50), large, RedPicture(dir, 60),
                ImageHelper.WatermarkPosition.Center, 0, 90, 10);

            foreach (string path in new[] { none, large })
                using (var bmp = new Bitmap(path))
                    Assert.False(HasPixel(bmp, c => !IsWhite(c)));
        }

        [Fact]
        public void J18_Watermarks_OnAGif()
        {
            string dir = FileTests.TempDir();
            string pic = Path.Combine(dir, "signed.gif");
            string text = Path.Combine(dir, "text.gif");

            // GIF sources check that the output keeps the GIF format and that both kinds of
            // watermark draw on it.
            ImageHelper.AddImageSignPic(WhitePicture(200, 200, ImageFormat.Gif), pic, RedPicture(dir, 20),
                ImageHelper.WatermarkPosition.RightBottom, 0, 90, 10);
            ImageHelper.AddImageSignText(WhitePicture(200, 200, ImageFormat.Gif), text, "WWW",
                ImageHelper.WatermarkPosition.Center, 0, 90, "DejaVu Sans", 30);

            using (var bmp = new Bitmap(pic))
            {
                Assert.Equal(ImageFormat.Gif, bmp.RawFormat);
                Assert.True(IsRed(bmp.GetPixel(188, 188)));
            }
            using (var bmp = new Bitmap(text))
                Assert.True(HasPixel(bmp, c => !IsWhite(c)));
        }

        [Fact]
        public void J18_AddImageSignText_Center()
        {
            string dir = FileTests.TempDir();
            string saved = Path.Combine(dir, "text.png");

            ImageHelper.AddImageSignText(WhitePicture(200, 200), saved, "WWW",
                ImageHelper.WatermarkPosition.Center, 0, 90, "DejaVu Sans", 30);

            using (var bmp = new Bitmap(saved))
            {
                // Looks for any non-white pixel in a 40 by 20 box around (100,100), because the
                // exact glyph pixels depend on the font.
                bool centreChanged = false;
                for (int y = 90; y < 110; y++)
                    for (int x = 80; x < 120; x++)
                        centreChanged |= !IsWhite(bmp.GetPixel(x, y));
                Assert.True(centreChanged);
                // The corners stay white, so the text is not spread over the whole picture.
                Assert.True(IsWhite(bmp.GetPixel(5, 5)));
                Assert.True(IsWhite(bmp.GetPixel(195, 195)));
            }
        }

        [Fact]
        public void J16_CreateThumbnail_KeepsTheRatio()
        {
            var helper = new ImageHelper();
            using (var original = new Bitmap(400, 200))
            {
                // Fitting 400 by 200 into 100 by 100 gives 100 by 50, and fitting into 100 by 30
                // is limited by height, since 30/200 of 400 is 60. A box no smaller than the
                // picture returns the same instance, and the one-argument form bounds both sides
                // by 80, which gives 80 by 40.
                Assert.Equal(new Size(100, 50), helper.CreateThumbnail(original, 100, 100).Size);
                Assert.Equal(new Size(60, 30), helper.CreateThumbnail(original, 100, 30).Size);
                Assert.Same(original, helper.CreateThumbnail(original, 400, 300));
                Assert.Equal(new Size(80, 40), helper.CreateThumbnail(original, 80).Size);
                Assert.Same(original, helper.CreateThumbnail(original, 500));
            }
        }

        /// <summary>
        /// The source is 400 by 200 and the target is 100 by 100: Liquid and Width keep the ratio
        /// by width, Height keeps it by height and gives 200 by 100, and every other mode fills the
        /// target.
        /// </summary>
        [Theory]
        [InlineData(ImageHelper.ResizeMode.Solid, 100, 100)]
        [InlineData(ImageHelper.ResizeMode.Liquid, 100, 50)]
        [InlineData(ImageHelper.ResizeMode.Width, 100, 50)]
        [InlineData(ImageHelper.ResizeMode.Height, 200, 100)]
        [InlineData(ImageHelper.ResizeMode.Cut, 100, 100)]
        [InlineData(ImageHelper.ResizeMode.Part, 100, 100)]
        [InlineData(ImageHelper.ResizeMode.Contain, 100, 100)]
        [InlineData(ImageHelper.ResizeMode.None, 100, 100)]
        public void J16_MakeThumbnail_SizeOfEachMode(ImageHelper.ResizeMode mode, int width, int height)
        {
            using (Image thumb = ImageHelper.MakeThumbnail(WhitePicture(400, 200), 100, 100, mode))
                Assert.Equal(new Size(width, height), thumb.Size);
        }

        [Fact]
        public void J16_AdjustSizeFormatsAndJpeg()
        {
            // AdjustSize fits the last two sizes into the first two: 400 by 200 scales by 1/4 to
            // 100 by 50, and 100 by 400 scales to 25 by 100, while 40 by 20 already fits and is
            // kept.
            ImageHelper.PicSize wide = ImageHelper.AdjustSize(100, 100, 400, 200);
            ImageHelper.PicSize small = ImageHelper.AdjustSize(100, 100, 40, 20);
            ImageHelper.PicSize tall = ImageHelper.AdjustSize(100, 100, 100, 400);
            Assert.Equal(new[] { 100, 50 }, new[] { wide.Width, wide.Height });
            Assert.Equal(new[] { 40, 20 }, new[] { small.Width, small.Height });
            Assert.Equal(new[] { 25, 100 }, new[] { tall.Width, tall.Height });

            // Extensions match regardless of case, "tif" maps to TIFF, and an unknown extension
            // falls back to PNG.
            Assert.Equal(ImageFormat.Jpeg, ImageHelper.GetImageFormatByFileExt("JPEG"));
            Assert.Equal(ImageFormat.Tiff, ImageHelper.GetImageFormatByFileExt("tif"));
            Assert.Equal(ImageFormat.Png, ImageHelper.GetImageFormatByFileExt("xyz"));

            string path = Path.Combine(FileTests.TempDir(), "saved.jpg");
            using (var bmp = new Bitmap(30, 20))
                ImageHelper.SaveAsJPEG(bmp, path, 50);
            using (var saved = Image.FromFile(path))
            {
                Assert.Equal(ImageFormat.Jpeg, saved.RawFormat);
                Assert.Equal(new Size(30, 20), saved.Size);
            }
        }

        /// <summary>
        /// A tolerance of 40 per channel absorbs JPEG colour loss.
        /// </summary>
        static bool Near(Color c, int r, int g, int b)
        {
            return Math.Abs(c.R - r) < 40 && Math.Abs(c.G - g) < 40 && Math.Abs(c.B - b) < 40;
        }

        [Fact]
        public void J17_DrawImgWithPixelPoint_BottomRowFirst()
        {
            var values = new StringBuilder();
            // Builds 256 comma-terminated ARGB hex values for a 16 by 16 picture: the first 128
            // are red and the rest blue.
            for (int i = 0; i < 256; i++)
                values.Append(i < 128 ? "FFFF0000," : "FF0000FF,");
            // The returned path is the folder string joined straight to the file name, so the
            // folder needs its trailing separator.
            string dir = FileTests.TempDir() + Path.DirectorySeparatorChar;

            string saved = ImageHelper.DrawImgWithPixelPoint(values.ToString(), 16, 16, dir, "pixels.jpg");

            Assert.Equal(dir + "pixels.jpg", saved);
            using (var bmp = new Bitmap(saved))
            {
                // Row 12 is red and row 3 is blue, so the first 128 values, which make eight rows,
                // fill the bottom half.
                Assert.True(Near(bmp.GetPixel(8, 12), 255, 0, 0));
                Assert.True(Near(bmp.GetPixel(8, 3), 0, 0, 255));
            }
        }

        [Fact]
        public void J17_DrawImgWithPixelPoint_BadValueIsLogged()
        {
            string dir = FileTests.TempDir() + Path.DirectorySeparatorChar;
            string log = LogTests.DayLogPath();

            // An unparseable value leaves no file and writes a log entry that names the method.
            ImageHelper.DrawImgWithPixelPoint("zz,", 1, 1, dir, "bad.jpg");

            Assert.False(System.IO.File.Exists(dir + "bad.jpg"));
            Assert.Contains("DrawImgWithPixelPoint", System.IO.File.ReadAllText(log));
        }
    }
}
