/*
 * Maps the text after a file name's last dot to an image MIME type, ignoring case, and falls back
 * to image/jpeg for any extension it does not list.
 */
using System;

namespace BraraVik.File
{
    /// <summary>
    /// 获取http上传的文件类型
    /// </summary>
    public static class FileContentType
    {
        public static string GetContentTypeFromFilename(string filename)
        {
            // With no dot, LastIndexOf gives -1, so the whole name is used as the extension;
            // "a.b.PNG" yields "PNG", which maps to image/png.
            string extention = filename.Substring(filename.LastIndexOf(".") + 1);

            string type = "image/jpeg";
            switch (extention.ToLower())
            {
                case "jpg": type = "image/jpeg"; break;
                case "jpeg": type = "image/jpeg"; break;
                case "tif": type = "image/tiff"; break;
                case "png": type = "image/png"; break;
                case "gif": type = "image/gif"; break;
                default: type = "image/jpeg"; break;
            }
            return type;
        }
    }
}
