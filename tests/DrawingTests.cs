using System;
using System.Drawing;
using System.IO;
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
    }
}
