/*
 * Resizes bitmaps into thumbnails, computes fitted sizes, builds a bitmap from a comma-separated
 * list of hex pixels, and stamps a picture or text watermark onto an image read from a stream
 * before writing it to a file. The two CreateThumbnail overloads keep the aspect ratio by scaling
 * the limiting side and drawing the source onto a new canvas. MakeThumbnail instead picks both a
 * canvas size and a source rectangle according to a ResizeMode. Both watermark methods follow one
 * flow: load the image, copy an indexed picture to a drawable bitmap, place the mark by a position
 * name with a one-percent margin, draw it, then save in the original format or as JPEG at a
 * clamped quality. The methods share no state; DrawImgWithPixelPoint reports failures through
 * writeLog, and SaveAsJPEG finds its encoder through GetCodecInfo.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;


namespace BraraVik.Drawing
{
    /// <summary>
    /// 图片类
    /// </summary>
    public class ImageHelper
    {
        /// <summary>
        /// 按宽度和高度生成缩略图，原始图大小小于指定大小时缩略图将直接设定为原图
        /// </summary>
        /// <param name="originalBmp">原始图</param>
        /// <param name="desiredWidth">缩略图宽度</param>
        /// <param name="desiredHeight">缩略图高度</param>
        /// <returns>缩略图</returns>
        public Bitmap CreateThumbnail(Bitmap originalBmp, int desiredWidth, int desiredHeight)
        {
            //定义将要生产的缩略图大小
            if (originalBmp.Width <= desiredWidth && originalBmp.Height <= desiredHeight)
            {
                // When the source already fits within both limits, the caller gets back the very
                // Bitmap it passed in, not a copy, so disposing the result also disposes the
                // original.
                return originalBmp;
            }
            int thumbWidth;
            int thumbHeight;

            //保持缩略图横竖比例不变,以免图片变形。
            if (desiredWidth * originalBmp.Height < desiredHeight * originalBmp.Width)
            {
                // The test above checks desiredWidth/desiredHeight < width/height by
                // cross-multiplying, so here the source is relatively wider than the box and width
                // is the limiting side. Example: 800x400 into 200x200 gives 200*400 = 80000 <
                // 200*800 = 160000, so the thumbnail is 200 wide and round(400*200/800) = 100
                // high.
                thumbWidth = desiredWidth;
                // Decimal arithmetic keeps the fraction until rounding; Math.Round on a decimal
                // rounds halves to the even neighbour, so 2.5 becomes 2.
                thumbHeight = (int)Math.Round(((decimal)originalBmp.Height * (decimal)desiredWidth / (decimal)originalBmp.Width));
            }
            else
            {
                // Otherwise height limits, which also covers an exact aspect match. Example:
                // 400x800 into 200x200 gives 200 high and round(400*200/800) = 100 wide.
                thumbHeight = desiredHeight;
                thumbWidth = (int)Math.Round((decimal)originalBmp.Width * (decimal)desiredHeight / (decimal)originalBmp.Height);
            }
            
            //创建缩略图画布
            Bitmap thumbnailBmp = new Bitmap(thumbWidth, thumbHeight);

            // The canvas is filled white before drawing, so transparent parts of the source come
            // out white instead of keeping the new bitmap's transparent background.
            using (Graphics graphic = Graphics.FromImage(thumbnailBmp))
            {
                //设置高质量插值法
                graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
                //用白色清空
                graphic.FillRectangle(Brushes.White, 0, 0, thumbWidth, thumbHeight);
                //绘制缩略图
                graphic.DrawImage(originalBmp, 0, 0, thumbWidth, thumbHeight);
                // Returning inside the using block still disposes the Graphics, while the new
                // bitmap stays alive and belongs to the caller.
                return thumbnailBmp;
            }
            
        }

        /// <summary>
        /// 按宽度生成缩略图，原始图大小小于指定大小时缩略图宽度将直接设定为原图宽度，高度等比例
        /// </summary>
        /// <param name="originalBmp">原始图</param>
        /// <param name="desiredWidth">缩略图宽度</param>
        /// <returns>缩略图</returns>
        public Bitmap CreateThumbnail(Bitmap originalBmp, int desiredWidth)
        {
            //定义将要生产的缩略图大小宽度
            if (originalBmp.Width <= desiredWidth)
            {
                // As in the two-limit overload, a source no wider than desiredWidth comes back as
                // the same instance, whatever its height.
                return originalBmp;
            }
            //保持缩略图横竖比例不变
            int thumbWidth = desiredWidth;
            // Only width is constrained, so height follows the aspect ratio with no upper limit.
            // Example: 1000x750 with desiredWidth 400 gives round(750*400/1000) = 300.
            int thumbHeight = (int)Math.Round(((decimal)originalBmp.Height * (decimal)desiredWidth / (decimal)originalBmp.Width));
            //创建缩略图画布
            Bitmap thumbnailBmp = new Bitmap(thumbWidth, thumbHeight);

            using (Graphics graphic = Graphics.FromImage(thumbnailBmp))
            {
                //设置高质量插值法
                graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
                //用白色清空
                graphic.FillRectangle(Brushes.White, 0, 0, thumbWidth, thumbHeight);
                //绘制缩略图
                graphic.DrawImage(originalBmp, 0, 0, thumbWidth, thumbHeight);
                // The caller owns the returned bitmap, which on this path is separate from
                // originalBmp.
                return thumbnailBmp;
            }
        }



        /// <summary>
        /// Matches an extension given without its leading dot, ignoring case; ".jpg" with the dot,
        /// or any unlisted extension, falls to the default and yields Png. A null argument throws
        /// NullReferenceException from ToLower.
        /// </summary>
        public static ImageFormat GetImageFormatByFileExt(string fileext)
        {
            switch (fileext.ToLower())
            {
                case "jpg":
                case "jpeg":
                    return ImageFormat.Jpeg;
                case "png":
                    return ImageFormat.Png;
                case "gif":
                    return ImageFormat.Gif;
                case "bmp":
                    return ImageFormat.Bmp;
                case "tif":
                case "tiff":
                    return ImageFormat.Tiff;
                default:
                    return ImageFormat.Png;
            }
        }

        /// <summary>
        /// Scans the installed GDI+ encoders for an exact MIME type match and returns the first
        /// one, or null when no encoder has that type.
        /// </summary>
        private static ImageCodecInfo GetCodecInfo(string mimeType)
        {
            ImageCodecInfo[] CodecInfo = ImageCodecInfo.GetImageEncoders();

            foreach (ImageCodecInfo ici in CodecInfo)
                if (ici.MimeType == mimeType) return ici;
            return null;
        }

        /// <summary>
        /// Bitmap保存质量可调的jpg
        /// </summary>
        /// <param name="bmp">Bitmap实例,仅对Jpeg和Png有效</param>
        /// <param name="FileName">要保存到的文件名</param>
        /// <param name="Qty">Jpeg图片保存质量100最高</param>
        public static void SaveAsJPEG(Bitmap bmp, string FileName, int Qty)
        {
            EncoderParameter p;
            EncoderParameters ps;
            ps = new EncoderParameters(1);

            // Qty is passed as a long on the Encoder.Quality parameter with no range check; the
            // JPEG encoder reads it on a 0 to 100 scale.
            p = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Qty);
            ps.Param[0] = p;

            // The JPEG encoder is used whatever extension FileName carries, so the file content is
            // JPEG even if the name ends in .png.
            bmp.Save(FileName, GetCodecInfo("image/jpeg"), ps);

        }

        public static Image MakeThumbnail(Stream inputSteam, int width, int height, ResizeMode mode)
        {

            // The decoded image is disposed at the end, but the stream itself is left open for the
            // caller.
            Image originalImage = Image.FromStream(inputSteam);
            // towidth and toheight describe the output canvas, while tox, toy, owidth and oheight
            // describe the source rectangle stretched onto it. They start as the full source
            // mapped to exactly width by height.
            int towidth = width;
            int toheight = height;
            int tox = 0, toy = 0, owidth = originalImage.Width, oheight = originalImage.Height;
            // The mode is matched by its enum name. None, or any value without a case here, keeps
            // the defaults and acts like Solid, stretching the whole source to width by height
            // regardless of aspect.
            switch (Enum.GetName(typeof(ResizeMode), mode))
            {
                case "Solid": break;
                // Liquid fits the whole source inside the box and shrinks the canvas on the side
                // that has spare room. Example: 800x400 into 200x200 has ratio 2 > 1, so the
                // canvas becomes 200 by 200*400/800 = 100.
                case "Liquid":
                    if ((double)originalImage.Width / (double)originalImage.Height > (double)towidth / (double)toheight)
                    {
                        toheight = towidth * originalImage.Height / originalImage.Width;
                    }
                    else
                    {
                        towidth = toheight * originalImage.Width / originalImage.Height;
                    }
                    break;
                // Width keeps the requested width and derives height with integer division, which
                // truncates: 1000x750 at width 300 gives 750*300/1000 = 225.
                case "Width":
                    toheight = originalImage.Height * width / originalImage.Width;
                    break;
                case "Height":
                    // Height mirrors Width: 750x1000 at height 300 gives a width of 750*300/1000 =
                    // 225.
                    towidth = originalImage.Width * height / originalImage.Height;
                    break;
                // Cut fills the whole canvas by cropping a centred part of the source that has the
                // canvas aspect. Example: 800x400 into 200x200 has ratio 2, which is not below 1,
                // so the else branch sets owidth = 400*200/200 = 400 and tox = (800-400)/2 = 200,
                // and the square (200,0,400,400) is scaled down to 200x200.
                case "Cut":
                    if ((double)originalImage.Width / (double)originalImage.Height < (double)towidth / (double)toheight)
                    {
                        oheight = owidth * toheight / towidth;
                        tox = 0;
                        toy = (originalImage.Height - oheight) / 2;
                    }
                    else
                    {
                        owidth = oheight * towidth / toheight;
                        toy = 0;
                        tox = (originalImage.Width - owidth) / 2;
                    }
                    break;
                case "Part":
                    if ((double)originalImage.Width / (double)originalImage.Height > (double)towidth / (double)toheight)
                    {
                        owidth = towidth; oheight = owidth * originalImage.Height / originalImage.Width;
                        tox = 0; toy = (toheight - oheight) / 2;
                    }
                    else
                    {
                        oheight = toheight; owidth = oheight * originalImage.Width / originalImage.Height;
                        toy = 0; tox = (towidth - owidth) / 2;
                    }
                    break;
                // Contain keeps the canvas at width by height and enlarges the source rectangle
                // past the picture on the short side. Example: 800x400 into 200x200 gives oheight
                // = 800*200/200 = 800 and toy = (400-800)/2 = -200, so the rectangle reaches 200
                // pixels above and below the picture.
                case "Contain":
                    if ((double)originalImage.Width / (double)originalImage.Height > (double)towidth / (double)toheight)
                    {
                        owidth = originalImage.Width;
                        oheight = owidth * toheight / towidth;
                        tox = 0;
                        toy = (originalImage.Height - oheight) / 2;
                    }
                    else
                    {
                        oheight = originalImage.Height;
                        owidth = oheight * towidth / toheight;
                        toy = 0;
                        tox = (originalImage.Width - owidth) / 2;
                    }
                    break;
            }

            // A new Bitmap defaults to a 32-bit ARGB format, and clearing it to Transparent leaves
            // any canvas area that the drawn source does not cover transparent.
            Image towork = new Bitmap(towidth, toheight);
            Graphics g = Graphics.FromImage(towork);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.Clear(Color.Transparent);

            // DrawImage scales the chosen source rectangle, measured in pixels, onto the whole
            // canvas; this is where each mode's numbers take effect.
            g.DrawImage(originalImage, new Rectangle(0, 0, towidth, toheight),
                                                new Rectangle(tox, toy, owidth, oheight),
                                                 GraphicsUnit.Pixel);
            // The Graphics and the decoded source are released here; the returned image belongs to
            // the caller.
            g.Dispose();
            originalImage.Dispose();
            return towork;
        }

        /// <summary>
        /// MakeThumbnail switches on these names through Enum.GetName; None has no case there and
        /// falls back to the Solid stretch.
        /// </summary>
        public enum ResizeMode
        {
            Solid,
            Liquid,
            Width,
            Height,
            Cut,
            Part,
            Contain,
            None
        }

        /// <summary>
        /// 水印方位：0=左上，1=正上，2=右上，3=左中，4=居中，5=右中，6=左下，7=正下，8=右下
        /// </summary>
        public enum WatermarkPosition
        {
            LeftTop,
            MiddleTop,
            RightTop,
            LeftMiddle,
            Center,
            RightMiddle,
            LeftBottom,
            MiddleBottom,
            RightBottom,
            /// <summary>
            /// The watermark methods take a System.Enum and compare its ToString() with these
            /// names, so any enum whose member names match also works. None makes AddImageSignPic
            /// skip drawing, but AddImageSignText still draws its text at (0,0).
            /// </summary>
            None
        }

        /// <summary>
        /// 根据源文件的尺寸以及设定的缩略图的尺寸确定拉伸后的尺寸
        /// </summary>
        public static PicSize AdjustSize(int spcWidth, int spcHeight, int orgWidth, int orgHeight)
        {
            // Scales orgWidth by orgHeight to fit spcWidth by spcHeight without enlarging it.
            // floatX and floatY say how many times each side exceeds its limit, and the larger one
            // decides which side is pinned to its limit.
            PicSize returnValue;
            returnValue = new PicSize();

            // A picture that already fits on both sides keeps its own size.
            if (orgWidth <= spcWidth && orgHeight <= spcHeight)
            {
                returnValue.Width = orgWidth;
                returnValue.Height = orgHeight;
            }
            else
            {
                float floatX = (float)orgWidth / (float)spcWidth;
                float floatY = (float)orgHeight / (float)spcHeight;

                if (floatX > floatY)
                {
                    // Example: limit 200x100 and picture 800x200 give floatX 4 and floatY 2, so
                    // width is 200 and height round(200/4) = 50.
                    returnValue.Width = spcWidth;
                    returnValue.Height = (int)(floatX >= 1 ? Math.Round(orgHeight / floatX) : Math.Round(orgHeight * floatX));
                }
                else if (floatX < floatY)
                {
                    // Example: limit 200x100 and picture 300x400 give floatX 1.5 and floatY 4, so
                    // height is 100 and width round(300/4) = 75.
                    returnValue.Height = spcHeight;
                    returnValue.Width = (int)(floatY >= 1 ? Math.Round(orgWidth / floatY) : Math.Round(orgWidth * floatY));
                }
                else
                {
                    // Equal ratios mean the picture has the limit's aspect, so the limit itself is
                    // returned.
                    returnValue.Width = spcWidth;
                    returnValue.Height = spcHeight;
                }
            } return returnValue;
        }

        /// <summary>
        /// 根据rbg字符串生产图片
        /// </summary>
        /// <param name="rgb_array">图片Rgb字符串</param>
        /// <param name="width">生成图片宽度(像素)</param>
        /// <param name="height">生成图片高度(像素)</param>
        /// <param name="saveUrl">生成图片保存路径</param>
        /// <param name="fileName">文件名</param>
        /// <returns></returns>
        public static string DrawImgWithPixelPoint(string rgb_array,int width,int height, string saveUrl, string fileName)
        {
            // Each comma-separated entry is parsed as a hexadecimal integer, and Color.FromArgb
            // reads its top byte as alpha, so a six-digit value gives a pixel with alpha 0.
            try
            {
                Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                string[] bmparr = rgb_array.Split(',');
                int j = bmparr.Length - 1;
                for (int y = bmp.Height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        // The index is j - (y*width + width - x), where j is the last index. With
                        // n entries, row y reads entries n-1-(y+1)*width through n-2-y*width. The
                        // list therefore runs from the bottom row to the top, each row left to
                        // right, and its last entry is never read, so it needs at least
                        // width*height+1 entries. Example: width 2, height 2 and 5 entries: the
                        // bottom row reads entries 0 and 1, the top row reads 2 and 3, and entry 4
                        // is skipped.
                        int rgb = Convert.ToInt32(bmparr[(j)-(y * width + (bmp.Width - x))], 16);
                        System.Drawing.Color c = System.Drawing.Color.FromArgb(rgb);
                        bmp.SetPixel(x, y, c);
                    }
                }
                // The folder is created if missing. saveUrl is joined to fileName by plain
                // concatenation, so it must end with a path separator for the file to land inside
                // it.
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(saveUrl);
                if (!dir.Exists)
                {
                    dir.Create();
                }
                // The image is encoded as JPEG whatever extension fileName has.
                bmp.Save(saveUrl + fileName, ImageFormat.Jpeg);
                bmp.Dispose();
            }
            catch (Exception ex)
            {
                //1. write err in local log file
                writeLog.writeLogMsg(string.Format("时间：{0}； 文件路径：{1}； 方法名称：{2}； 错误信息：{3}；", string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now), writeLog.GetMethodLocateFileName(), writeLog.GetMethodName(), ex));
                // Any failure, such as a non-hex entry, too few entries or an I/O error, is
                // written to the log and reported to the caller as null.
                return null;
            }
            // On success the caller receives the same concatenated path that was written.
            return saveUrl + fileName;
        }



        /// <summary>
        /// 为图片添加图片签名
        /// </summary>
        /// <param name="strSaveFilePath">要保存的图片地址</param>
        /// <param name="strWatermrkFilePath">水印图片地址</param>
        /// <param name="watermarkPosition">水印加入的方位：0=左上，1=正上，2=右上，3=左中，4=居中，5=右中，6=左下，7=正下，8右下</param>
        /// <param name="comprssStatus">图片质量是否压缩；1为压缩,0为正常质量地保存图片</param>
        /// <param name="compressQuality">图片压缩质量</param>
        /// <param name="watermarkTransparency">水印透明度</param>
        public static void AddImageSignPic(Stream inputSteam, string strSaveFilePath, string strWatermrkFilePath, System.Enum watermarkPosition, int comprssStatus, int compressQuality, int watermarkTransparency)
        {
            // The stream is read but not closed here; the caller keeps ownership of it.
            System.Drawing.Image img = System.Drawing.Image.FromStream(inputSteam);
            // The format comes from the freshly decoded image, before any indexed copy below, so
            // an uncompressed save keeps the original file format.
            ImageFormat format = img.RawFormat;

           
            // A position named None skips the watermark, but the picture is still saved below with
            // the chosen compression.
            if (watermarkPosition.ToString() != "None")
            {
                // No Graphics draws on an indexed picture such as a GIF: it is drawn on as a copy.
                if ((img.PixelFormat & PixelFormat.Indexed) != 0)
                    using (System.Drawing.Image indexed = img) img = new Bitmap(indexed);

                Graphics g = Graphics.FromImage(img);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // The watermark is loaded from a file path; it is drawn only if it is smaller than
                // the picture on both sides.
                System.Drawing.Image watermark = new System.Drawing.Bitmap(strWatermrkFilePath);

                // A watermark as high or as wide as the picture is not drawn. The picture is saved
                // unchanged in its original format and the method returns early, ignoring the
                // compression settings.
                if (watermark.Height >= img.Height || watermark.Width >= img.Width)
                {
                    img.Save(strSaveFilePath, format);
                    g.Dispose();
                    watermark.Dispose();
                    img.Dispose();
                    return;
                 }

                ImageAttributes imageAttributes = new ImageAttributes();
                ColorMap colorMap = new ColorMap();

                // Opaque pure green pixels in the watermark are remapped to fully transparent
                // ones, so a watermark can use that colour as a see-through background.
                colorMap.OldColor = Color.FromArgb(255, 0, 255, 0);
                colorMap.NewColor = Color.FromArgb(0, 0, 0, 0);
                ColorMap[] remapTable = { colorMap };

                imageAttributes.SetRemapTable(remapTable, ColorAdjustType.Bitmap);


                // A watermarkTransparency of 1 to 10 maps to an alpha factor of 0.1 to 1.0, so 3
                // gives 0.3; any other value uses 0.5.
                float transparency = 0.5f;
                if (watermarkTransparency >= 1 && watermarkTransparency <= 10)
                {
                    transparency = (watermarkTransparency / 10.0f);
                }


                // The matrix is the identity except for the alpha entry, so colours pass through
                // unchanged and only opacity is multiplied by transparency.
                float[][] colorMatrixElements = {
							new float[] {1.0f,  0.0f,  0.0f,  0.0f, 0.0f},
							new float[] {0.0f,  1.0f,  0.0f,  0.0f, 0.0f},
							new float[] {0.0f,  0.0f,  1.0f,  0.0f, 0.0f},
							new float[] {0.0f,  0.0f,  0.0f,  transparency, 0.0f},
							new float[] {0.0f,  0.0f,  0.0f,  0.0f, 1.0f}
						};

                ColorMatrix wmColorMatrix = new ColorMatrix(colorMatrixElements);

                imageAttributes.SetColorMatrix(wmColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);


                // Positions keep a one-percent margin from the edges and centre on the middle.
                // Example: a 1000x800 picture and a 200x100 watermark put RightBottom at (990-200,
                // 792-100) = (790, 692) and Center at (500-100, 400-50) = (400, 350).
                int xpos = 0;
                int ypos = 0;

                switch (watermarkPosition.ToString())
                {
                    case "None":
                        break;
                    case "LeftTop":
                        xpos = (int)(img.Width * (float).01);
                        ypos = (int)(img.Height * (float).01);
                        break;
                    case "MiddleTop":
                        xpos = (int)((img.Width * (float).50) - (watermark.Width / 2));
                        ypos = (int)(img.Height * (float).01);
                        break;
                    case "RightTop":
                        xpos = (int)((img.Width * (float).99) - (watermark.Width));
                        ypos = (int)(img.Height * (float).01);
                        break;
                    case "LeftMiddle":
                        xpos = (int)(img.Width * (float).01);
                        ypos = (int)((img.Height * (float).50) - (watermark.Height / 2));
                        break;
                    case "Center":
                        xpos = (int)((img.Width * (float).50) - (watermark.Width / 2));
                        ypos = (int)((img.Height * (float).50) - (watermark.Height / 2));
                        break;
                    case "RightMiddle":
                        xpos = (int)((img.Width * (float).99) - (watermark.Width));
                        ypos = (int)((img.Height * (float).50) - (watermark.Height / 2));
                        break;
                    case "LeftBottom":
                        xpos = (int)(img.Width * (float).01);
                        ypos = (int)((img.Height * (float).99) - watermark.Height);
                        break;
                    case "MiddleBottom":
                        xpos = (int)((img.Width * (float).50) - (watermark.Width / 2));
                        ypos = (int)((img.Height * (float).99) - watermark.Height);
                        break;
                    case "RightBottom":
                        xpos = (int)((img.Width * (float).99) - (watermark.Width));
                        ypos = (int)((img.Height * (float).99) - watermark.Height);
                        break;

                }

                // The whole watermark is drawn at its natural size, passing through the green
                // remap and the alpha matrix set on imageAttributes.
                g.DrawImage(watermark,
                    new Rectangle(xpos, ypos, watermark.Width, watermark.Height),
                    0, 0,
                    watermark.Width,
                    watermark.Height,
                    GraphicsUnit.Pixel,
                    imageAttributes);

                g.Dispose();
                watermark.Dispose();
                imageAttributes.Dispose();
            }
            // The first encoder whose MIME type contains "jpeg" is used for the compressed save;
            // ici stays null if none is installed.
            ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();


            ImageCodecInfo ici = null;
            foreach (ImageCodecInfo ii in info)
            {
                if (ii.MimeType.IndexOf("jpeg") > -1)
                {
                    ici = ii;
                    break;
                }
            }

            // Only the value 1 selects compression; any other value writes the picture in its
            // original format. Compressed output is JPEG whatever extension strSaveFilePath has.
            if (comprssStatus == 1)//生成的图片质量压缩
            {
                System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();

                long[] qy = new long[1];
                // A quality outside 0 to 100 falls back to 80; 0 itself is accepted.
                if (compressQuality < 0 || compressQuality > 100)
                {
                    compressQuality = 80;
                }
                qy[0] = compressQuality;//设置压缩的比例1-100

                System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy); 
                ep.Param[0] = eParam;
                // Without a JPEG encoder, the compressed branch writes no file.
                if (ici != null)
                    img.Save(strSaveFilePath, ici, ep);
            }
            else //生成的图片质量不压缩
            {
                img.Save(strSaveFilePath, format);
            }
            // Only the image is disposed; the input stream stays with the caller.
            img.Dispose();
        }



        /// <summary>
        /// 为图片添加文字
        /// </summary>
        /// <param name="strSaveFilePath">要保存的图片地址</param>
        /// <param name="strWatermarkText">水印文字</param>
        /// <param name="watermarkPosition">水印加入的方位：0=左上，1=正上，2=右上，3=左中，4=居中，5=右中，6=左下，7=正下，8右下</param>
        /// <param name="comprssStatus">图片质量是否压缩；1为压缩,0为正常质量地保存图片</param>
        /// <param name="compressQuality">图片压缩质量</param>
        /// <param name="fontName">文字字体</param>
        /// <param name="fontSize">文字大小</param>
        public static void AddImageSignText(System.IO.Stream inputSteam, string strSaveFilePath, string strWatermarkText, System.Enum watermarkPosition, int comprssStatus, int compressQuality, string fontName, int fontSize)
        {


            System.Drawing.Image img = System.Drawing.Image.FromStream(inputSteam);
            // As in AddImageSignPic, the format is captured before any indexed copy, so an
            // uncompressed save keeps the original file type.
            ImageFormat format = img.RawFormat;

            // Null or empty text skips drawing, but the picture is still saved below with the
            // chosen compression.
            if (!String.IsNullOrEmpty(strWatermarkText))
            {
                // No Graphics draws on an indexed picture such as a GIF: it is drawn on as a copy.
                if ((img.PixelFormat & PixelFormat.Indexed) != 0)
                    using (System.Drawing.Image indexed = img) img = new Bitmap(indexed);

                Graphics g = Graphics.FromImage(img);
                // fontName must equal an installed family name exactly, including case; otherwise
                // a fixed fallback family name is used.
                System.Drawing.Text.InstalledFontCollection font = new System.Drawing.Text.InstalledFontCollection();
                bool isExistFontName = false;

                foreach (var v in font.Families)
                {
                    if (fontName == v.Name)
                    {
                        isExistFontName = true;
                        break;
                    }
                }
                if (!isExistFontName)
                    fontName = "宋体";

                // Sizes below 8 or above 100 reset to 12. The font is built in pixel units, so the
                // text height does not depend on the image's resolution.
                if (fontSize < 8 || fontSize > 100)//检测字体文字是否合法
                {
                    fontSize = 12;
                }
                System.Drawing.Font drawFont = new System.Drawing.Font(fontName, (float)fontSize, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                // The measured text box drives placement: centred positions subtract half its
                // width or height, and right or bottom positions subtract all of it.
                System.Drawing.SizeF crSize = g.MeasureString(strWatermarkText, drawFont);
                float xpos = 0;
                float ypos = 0;

                // The positions use the same one-percent margins as the picture watermark but stay
                // as floats; None leaves the text at (0,0), and the text is still drawn.
                switch (watermarkPosition.ToString())
                {
                    case "None":
                        break;
                    case "LeftTop":
                        xpos = ((float)img.Width) * (float).01;
                        ypos = (float)img.Height * (float).01;
                        break;
                    case "MiddleTop":
                        xpos = ((float)img.Width * (float).50) - (crSize.Width / 2);
                        ypos = (float)img.Height * (float).01;
                        break;
                    case "RightTop":
                        xpos = ((float)img.Width * (float).99) - (crSize.Width);
                        ypos = (float)img.Height * (float).01;
                        break;
                    case "LeftMiddle":
                        xpos = (float)img.Width * (float).01;
                        ypos = ((float)img.Height * (float).50) - (crSize.Height / 2);
                        break;
                    case "Center":
                        xpos = ((float)img.Width * (float).50) - (crSize.Width / 2);
                        ypos = ((float)img.Height * (float).50) - (crSize.Height / 2);
                        break;
                    case "RightMiddle":
                        xpos = ((float)img.Width * (float).99) - (crSize.Width);
                        ypos = ((float)img.Height * (float).50) - (crSize.Height / 2);
                        break;
                    case "LeftBottom":
                        xpos = (float)img.Width * (float).01;
                        ypos = ((float)img.Height * (float).99) - crSize.Height;
                        break;
                    case "MiddleBottom":
                        xpos = ((float)img.Width * (float).50) - (crSize.Width / 2);
                        ypos = ((float)img.Height * (float).99) - crSize.Height;
                        break;
                    case "RightBottom":
                        xpos = ((float)img.Width * (float).99) - (crSize.Width);
                        ypos = ((float)img.Height * (float).99) - crSize.Height;
                        break;
                }
                // A white copy one pixel right and down, with black drawn over it, gives the text
                // a light edge that keeps it readable on dark areas.
                g.DrawString(strWatermarkText, drawFont, System.Drawing.Brushes.White, xpos + 1, ypos + 1);
                g.DrawString(strWatermarkText, drawFont, System.Drawing.Brushes.Black, xpos, ypos);
                g.Dispose();
                drawFont.Dispose();
                font.Dispose();


            }


            // Encoder choice and saving work as in AddImageSignPic. The value 1 writes JPEG at a
            // quality from 0 to 100, defaulting to 80 when out of range, and nothing is written
            // when no JPEG encoder exists.
            System.Drawing.Imaging.ImageCodecInfo[] info = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            System.Drawing.Imaging.ImageCodecInfo ici = null;
            foreach (System.Drawing.Imaging.ImageCodecInfo ii in info)
            {
                if (ii.MimeType.IndexOf("jpeg") > -1)
                {
                    ici = ii;
                    break;
                }
            }

            if (comprssStatus == 1)//生成的图片质量压缩
            {
                System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();

                long[] qy = new long[1];
                if (compressQuality < 0 || compressQuality > 100)
                {
                    compressQuality = 80;
                }
                qy[0] = compressQuality;//设置压缩的比例1-100

                System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy); 
                ep.Param[0] = eParam;
                if (ici != null)
                    img.Save(strSaveFilePath, ici, ep);
            }
            else //生成的图片质量不压缩
            {
                // An uncompressed save reuses the format captured when the stream was decoded.
                img.Save(strSaveFilePath, format);
            }
            img.Dispose();
         }


        /// <summary>
        /// A plain pair of width and height, returned by AdjustSize.
        /// </summary>
        public struct PicSize
        {
            public int Width;
            public int Height;
        }


    }

}
