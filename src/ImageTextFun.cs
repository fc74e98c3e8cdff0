/*
 * Renders a line of text into a PNG written to the caller's stream. Fonts, brushes and string
 * formats are cached forever in static dictionaries keyed by model settings. DrawTextImage holds
 * one global lock while it fetches the cached resources, measures the text on a shared 1x1
 * Graphics, and draws onto a bitmap padded by a margin taken from FontSize. The Get helpers are
 * called only inside that lock. Hover mode draws orange copies of the text offset in four
 * directions, forming a halo behind the main text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace BraraVik
{
    public class ImageTextFun
    {
        private static Dictionary<string, StringFormat> DictStringFormat = new Dictionary<string, StringFormat>();
        private static Dictionary<string, Font> DictFont = new Dictionary<string, Font>();
        private static Dictionary<string, Brush> DictBrush = new Dictionary<string, Brush>();

        /// <summary>
        /// Dictionary and GDI+ objects are not thread-safe, so the caches and TestGraphics are
        /// touched only while this lock is held.
        /// </summary>
        private static object lockRoot = new object();
        private static Graphics _TestGraphics = null;
        /// <summary>
        /// This is a lazily created 1x1 Graphics used only to measure text. It is shared and kept
        /// for the process lifetime, so use it only under lockRoot.
        /// </summary>
        public static Graphics TestGraphics
        {
            get
            {
                if (_TestGraphics == null)
                {
                    Bitmap bm = new Bitmap(1, 1);
                    _TestGraphics = Graphics.FromImage(bm);
                }
                return _TestGraphics;
            }
        }
        public static void DrawTextImage(ImageTextModel model, System.IO.Stream stream)
        {
            lock (lockRoot)
            {
                StringFormat sf = GetStringFormat(model);
                Font ft = GetFont(model);
                Brush br = GetBrush(model);
                Brush br2 = Brushes.Orange;


                var sm = TestGraphics.MeasureString(model.Text, ft, model.Layout, sf);

                // The measured size is rounded up, so a fractional width such as 99.2 becomes 100
                // and the last pixel column is not clipped.
                int fontHeight = (int)Math.Ceiling(sm.Height);
                int fontWidth = (int)Math.Ceiling(sm.Width);



                // Integer division: FontSize 12 gives a 2 px margin, and any FontSize below 5
                // gives none. The margin uses FontSize itself, while the font's em size is
                // FontSize * 8.
                int dis = model.FontSize / 5;



                Rectangle rec = new Rectangle(dis, dis, fontWidth, fontHeight);

                // The bitmap is the text size plus the margin on each side, e.g. 100x30 text with
                // dis 2 gives 104x34. A new Bitmap starts fully transparent.
                Bitmap bm = new Bitmap(fontWidth + dis * 2, fontHeight + dis * 2);
                Graphics g = Graphics.FromImage(bm);





                g.SmoothingMode = SmoothingMode.HighQuality;
                g.CompositingMode = CompositingMode.SourceOver;
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;



                // The four orange copies sit dis pixels up, right, down and left of the centre
                // rectangle. The main text is then drawn four times here and once more below; with
                // SourceOver each pass adds coverage at the anti-aliased edges.
                if (model.IsMouseOver)
                {
                    Rectangle recUp = new Rectangle(dis, 0, fontWidth, fontHeight);
                    Rectangle recRight = new Rectangle(dis * 2, dis, fontWidth, fontHeight);
                    Rectangle recDown = new Rectangle(dis, dis * 2, fontWidth, fontHeight);
                    Rectangle recLeft = new Rectangle(0, dis, fontWidth, fontHeight);

                    g.DrawString(model.Text, ft, br2, recUp, sf);
                    g.DrawString(model.Text, ft, br2, recLeft, sf);
                    g.DrawString(model.Text, ft, br2, recRight, sf);
                    g.DrawString(model.Text, ft, br2, recDown, sf);
                    g.DrawString(model.Text, ft, br, rec, sf);
                    g.DrawString(model.Text, ft, br, rec, sf);
                    g.DrawString(model.Text, ft, br, rec, sf);
                    g.DrawString(model.Text, ft, br, rec, sf);

                }



                g.DrawString(model.Text, ft, br, rec, sf);
                // PNG keeps the transparent background around the glyphs.
                bm.Save(stream, ImageFormat.Png);


                // Only this call's Graphics and Bitmap are disposed; the font, brush and format
                // stay in the caches for reuse.
                g.Dispose();
                bm.Dispose();
            }
        }

        private static Brush GetBrush(ImageTextModel model)
        {
            // The key joins the hover flag and the colour text, so one colour gets separate cache
            // entries for hover and normal, with the same brush colour.
            string key = model.IsMouseOver.ToString() + model.Color;
            if (DictBrush.ContainsKey(key))
            {
                return DictBrush[key];
            }

            // Color is expected as six hex digits RRGGBB, and the "ff" prefix makes alpha opaque:
            // "336699" becomes 0xFF336699. Non-hex text throws FormatException.
            int c = int.Parse("ff" + model.Color, System.Globalization.NumberStyles.AllowHexSpecifier);
            Color cc = Color.FromArgb(c);
            Brush bb = new SolidBrush(cc);

            DictBrush[key] = bb;

            return bb;
        }

        private static Font GetFont(ImageTextModel model)
        {
            // The key holds all four inputs that affect the Font, so equal settings share one
            // instance.
            string key = "i" + model.Italic + "b" + model.Bold + "f" + model.FontFamily + "s" + model.FontSize;

            if (DictFont.ContainsKey(key))
            {
                return DictFont[key];
            }

            var style = FontStyle.Regular;

            // Only the value 1 turns on italic or bold; any other value leaves that style off.
            if (model.Italic == 1)
            {
                style |= FontStyle.Italic;
            }

            if (model.Bold == 1)
            {
                style |= FontStyle.Bold;
            }
            // This constructor measures in points, so FontSize 3 becomes a 24 pt font.
            Font myFont = new Font(model.FontFamily, model.FontSize * 8, style);

            DictFont[key] = myFont;

            return myFont;
        }

        private static StringFormat GetStringFormat(ImageTextModel model)
        {
            string align = model.Align;
            if (DictStringFormat.ContainsKey(align))
            {
                return DictStringFormat[align];
            }

            StringFormat strFormat = new StringFormat();
            // Align sets horizontal placement inside the layout rectangle. An unknown value keeps
            // the default Near alignment but is still cached under its own key; a null Align
            // throws ArgumentNullException at the ContainsKey call above.
            switch (align)
            {
                case "0":
                    strFormat.Alignment = StringAlignment.Near;
                    break;
                case "1":
                    strFormat.Alignment = StringAlignment.Center;
                    break;
                case "2":
                    strFormat.Alignment = StringAlignment.Far;
                    break;
            }

            DictStringFormat.Add(align, strFormat);

            return strFormat;
        }


    }

}
