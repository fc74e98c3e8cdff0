using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BraraVik.Drawing;
using Xunit;

namespace BraraVik.Tests
{
    public class DrawingTests
    {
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

        static Bitmap DrawText(ImageTextModel model)
        {
            var stream = new MemoryStream();
            ImageTextFun.DrawTextImage(model, stream);
            stream.Position = 0;
            Assert.Equal(0x89, stream.ReadByte()); // PNG signature
            stream.Position = 0;
            return new Bitmap(stream);
        }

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
            SizeF measured;
            using (var g = Graphics.FromImage(new Bitmap(1, 1)))
            using (var font = new Font("DejaVu Sans", 80))
                measured = g.MeasureString("Hi", font, new SizeF(600, 300), new StringFormat());
            int dis = 10 / 5;

            using (Bitmap plain = DrawText(TextModel(false)))
            using (Bitmap hover = DrawText(TextModel(true)))
            {
                Assert.Equal((int)Math.Ceiling(measured.Width) + dis * 2, plain.Width);
                Assert.Equal((int)Math.Ceiling(measured.Height) + dis * 2, plain.Height);
                Assert.Equal(plain.Size, hover.Size);

                Func<Color, bool> isModelColour = c => c.A == 255 && c.R == 0x33 && c.G == 0x66 && c.B == 0x99;
                Func<Color, bool> isOrange = c => c.A == 255 && c.R == 255 && c.G == 165 && c.B == 0;
                Assert.True(HasPixel(plain, isModelColour));
                Assert.False(HasPixel(plain, isOrange));
                Assert.True(HasPixel(hover, isModelColour));
                Assert.True(HasPixel(hover, isOrange));
            }
        }

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "BraraVik.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static MemoryStream WhitePicture(int width, int height)
        {
            var stream = new MemoryStream();
            using (var bmp = new Bitmap(width, height))
            {
                using (var g = Graphics.FromImage(bmp))
                    g.Clear(Color.White);
                bmp.Save(stream, ImageFormat.Png);
            }
            stream.Position = 0;
            return stream;
        }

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
            string dir = TempDir();
            string saved = Path.Combine(dir, "signed.jpg");

            ImageHelper.AddImageSignPic(WhitePicture(200, 200), saved, RedPicture(dir, 20),
                ImageHelper.WatermarkPosition.RightBottom, comprssStatus, 90, 10);

            using (var bmp = new Bitmap(saved))
            {
                // 200 * .99 - 20 = 178: the mark covers 178..197 on both axes.
                Assert.True(IsRed(bmp.GetPixel(188, 188)));
                Assert.True(IsWhite(bmp.GetPixel(10, 10)));
                Assert.True(IsWhite(bmp.GetPixel(188, 10)));
                Assert.True(IsWhite(bmp.GetPixel(10, 188)));
                Assert.True(IsWhite(bmp.GetPixel(100, 100)));
            }
        }

        [Fact]
        public void J18_AddImageSignPic_NoneOrLargeMark_SavesThePictureUnchanged()
        {
            string dir = TempDir();
            string none = Path.Combine(dir, "none.png");
            string large = Path.Combine(dir, "large.png");

            ImageHelper.AddImageSignPic(WhitePicture(50, 50), none, RedPicture(dir, 20),
                ImageHelper.WatermarkPosition.None, 0, 90, 10);
            ImageHelper.AddImageSignPic(WhitePicture(50, 50), large, RedPicture(dir, 60),
                ImageHelper.WatermarkPosition.Center, 0, 90, 10);

            foreach (string path in new[] { none, large })
                using (var bmp = new Bitmap(path))
                    Assert.False(HasPixel(bmp, c => !IsWhite(c)));
        }

        [Fact]
        public void J18_AddImageSignText_Center()
        {
            string dir = TempDir();
            string saved = Path.Combine(dir, "text.png");

            ImageHelper.AddImageSignText(WhitePicture(200, 200), saved, "WWW",
                ImageHelper.WatermarkPosition.Center, 0, 90, "DejaVu Sans", 30);

            using (var bmp = new Bitmap(saved))
            {
                bool centreChanged = false;
                for (int y = 90; y < 110; y++)
                    for (int x = 80; x < 120; x++)
                        centreChanged |= !IsWhite(bmp.GetPixel(x, y));
                Assert.True(centreChanged);
                Assert.True(IsWhite(bmp.GetPixel(5, 5)));
                Assert.True(IsWhite(bmp.GetPixel(195, 195)));
            }
        }
    }
}
