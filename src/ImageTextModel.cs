using System.Drawing;

namespace BraraVik
{
    /// <summary>
    /// 文字图片模型，ImageTextFun.DrawTextImage 的参数
    /// </summary>
    public class ImageTextModel
    {
        public string Text { get; set; }

        /// <summary>
        /// 文字区域大小，MeasureString 按此区域测量文字
        /// </summary>
        public SizeF Layout { get; set; }

        public int FontSize { get; set; }

        public string FontFamily { get; set; }

        /// <summary>
        /// 颜色，六位十六进制 RRGGBB
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// 1为斜体
        /// </summary>
        public int Italic { get; set; }

        /// <summary>
        /// 1为粗体
        /// </summary>
        public int Bold { get; set; }

        /// <summary>
        /// 对齐："0"左，"1"居中，"2"右
        /// </summary>
        public string Align { get; set; }

        /// <summary>
        /// 鼠标悬停时文字带橙色描边
        /// </summary>
        public bool IsMouseOver { get; set; }
    }
}
