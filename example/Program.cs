/*
 * Parses three arguments, reports the password's strength level, score and MD5 string, then writes
 * two pictures into the output folder: a JPEG thumbnail of the given picture and a PNG that draws
 * the password as text. The text picture is written to a FileStream that DrawTextImage fills, and
 * Main returns 0 once both files exist.
 */
using System;
using System.Drawing;
using System.IO;
using BraraVik;
using BraraVik.Drawing;
using BraraVik.Security;

namespace BraraVik.Example
{
    /// <summary>
    /// Usage: Example.exe password picture outputFolder
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Anything but exactly three arguments prints the usage line and exits with code 1
            // before any folder or file is touched.
            if (args.Length != 3)
            {
                Console.WriteLine("Usage: Example.exe password picture outputFolder");
                return 1;
            }
            string password = args[0], picture = args[1], output = args[2];
            // An existing folder is reused, and FileMode.Create below overwrites an earlier
            // text.png.
            Directory.CreateDirectory(output);

            Console.WriteLine("Password level: {0} (score {1})", PasswordStrength.GetPasswordLevel(password), PasswordStrength.GetPasswordScore(password));
            Console.WriteLine("MD5: {0}", Cryptography.GetMd5String(password));

            string thumbPath = Path.Combine(output, "thumbnail.jpg");
            using (var original = new Bitmap(picture))
            {
                // The thumbnail fits inside 120 by 120 with the ratio kept, as the tests show for
                // CreateThumbnail.
                Bitmap thumb = new ImageHelper().CreateThumbnail(original, 120, 120);
                ImageHelper.SaveAsJPEG(thumb, thumbPath, 90);
                Console.WriteLine("Thumbnail {0}x{1}: {2}", thumb.Width, thumb.Height, thumbPath);
            }

            string textPath = Path.Combine(output, "text.png");
            // The password itself becomes the drawn text, and IsMouseOver adds the orange outline
            // the tests look for.
            var model = new ImageTextModel
            {
                Text = password,
                Layout = new SizeF(800, 200),
                FontSize = 5,
                FontFamily = "DejaVu Sans",
                Color = "336699",
                Align = "0",
                IsMouseOver = true
            };
            using (var stream = new FileStream(textPath, FileMode.Create))
                ImageTextFun.DrawTextImage(model, stream);
            Console.WriteLine("Text picture: {0}", textPath);
            return 0;
        }
    }
}
