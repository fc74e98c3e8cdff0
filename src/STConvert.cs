/*
 * Converts text between simplified and traditional Chinese characters by calling the Visual Basic
 * Strings.StrConv function and returning its result.
 */
using Microsoft.VisualBasic;

namespace BraraVik
{
    public static class STConvert
    {
        public static string ConvertToTraditional(string str)
        {
            string res = Strings.StrConv(str, VbStrConv.TraditionalChinese, 1);
            return res;
        }

        public static string ConvertToSimplified(string str)
        {
            string res = Strings.StrConv(str, VbStrConv.SimplifiedChinese, 1);
            return res;
        }
    }
}
