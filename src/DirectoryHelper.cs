/*
 * Collects file paths by extension and creates folders. GetFiles splits a pattern list into
 * include and exclude entries. It runs the private recursive walker once for each include entry,
 * and the walker swallows IO errors per folder. Paths that contain any exclude text are then
 * dropped. The GetFilesByExt overloads put "*." before each entry, so callers list bare
 * extensions. CreateDir treats a path with an extension as a file path and creates that file's
 * parent folder instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BraraVik
{
    /// <summary>
    /// 文件夹操作类
    /// </summary>
    public class DirectoryHelper
    {
        /// <summary>
        /// 支持给定多种格式的扩展名
        /// *.jpg;*.png;*.gif
        /// </summary>
        public static string[] GetFiles(string dir, string searchPattern, bool includeSubFolder, string pre)
        {
            SearchOption searchOption = SearchOption.TopDirectoryOnly;
            if (includeSubFolder)
            {
                searchOption = SearchOption.AllDirectories;
            }
            List<string> files = new List<string>();
            List<string> searchList = new List<string>();
            List<string> filterList = new List<string>();

            // Comma, colon, pipe and semicolon all separate entries. For example, with the "*."
            // prefix, "jpg;png;-thumb" searches *.jpg and *.png and drops any path containing
            // "thumb".
            string[] exts = searchPattern.Split(',', ':', '|', ';');
            foreach (var item in exts)
            {
                if (item.StartsWith("-"))
                {
                    // The leading dash is removed. Matching is a case-sensitive substring test on
                    // the full path, not a wildcard pattern.
                    filterList.Add(item.Substring(1));
                }
                else
                {
                    searchList.Add(item);
                }
            }

            // Each include entry gets its own walk, so results are grouped by entry order, and a
            // file matched by two entries is added twice.
            foreach (var ext in searchList)
            {
                List<string> pathList = new List<string>();
                GetFiles(dir, pre, ext, pathList, searchOption);
                foreach (var item in pathList.ToArray())
                {
                    bool excluded = false;
                    foreach (var fltr in filterList)
                    {
                        if (item.Contains(fltr))
                        {
                            excluded = true;
                            break;
                        }
                    }

                    if (excluded)
                    {
                        continue;
                    }
                    files.Add(item);
                }
            }

            return files.ToArray();
        }

        private static void GetFiles(string dir, string pre, string ext, List<string> pathList, SearchOption searchOption)
        {
            try
            {
                // pre + ext forms the pattern, e.g. "*." + "jpg" = "*.jpg". This call looks only
                // in dir itself; the recursion below covers subfolders. A folder that cannot be
                // read (missing, access denied) adds nothing and the walk goes on.
                string[] filenames = Directory.GetFiles(dir, pre + ext);
                pathList.AddRange(filenames);
            }
            catch (Exception)
            {


            }


            if (searchOption == SearchOption.AllDirectories)
            {
                try
                {
                    // If listing the subfolders fails, none of them is searched. Errors inside a
                    // subfolder are caught by that recursive call, so its siblings are still
                    // visited.
                    string[] folders = Directory.GetDirectories(dir);
                    foreach (string folder in folders)
                    {
                        GetFiles(folder, pre, ext, pathList, searchOption);
                    }
                }
                catch (Exception)
                {

                }
            }
        }




        /// <summary>
        /// 获取指定目录中按扩展名筛选的文件的名称，可选包括子目录。
        /// </summary>
        /// <param name="dir">要搜索的目录的路径。</param>
        /// <param name="searchPattern">搜索字符串</param>
        /// <param name="includeSubFolder">是否包括子目录</param>
        public static string[] GetFilesByExt(string dir, string searchPattern, bool includeSubFolder)
        {
            string pre = "*.";
            // The top folder alone is searched when includeSubFolder is false.
            return GetFiles(dir, searchPattern, includeSubFolder, pre);
        }

        /// <summary>
        ///  获取指定目录中按扩展名筛选的文件的名称，包括子目录。
        /// </summary>
        /// <param name="dir">要搜索的目录的路径。</param>
        /// <param name="searchPattern">搜索字符串</param>
        public static string[] GetFilesByExt(string dir, string searchPattern)
        {
            bool includeSubFolder = true;
            // This overload always searches subfolders.
            string pre = "*.";
            return GetFiles(dir, searchPattern, includeSubFolder, pre);
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="dir">文件夹路径</param>
        public static void CreateDir(string dir)
        {
            //如果该路径指向的不是文件夹而是文件，那么直接检索文件夹的话，将随检索到文件一起抛错
            //此处先做一次判断
            //如果是合法的文件名，那么获取到的后缀结果将不为空
            if (string.IsNullOrEmpty(dir))
            {
                return;
            }

            // A dot in the last name makes the path count as a file, so a last folder name that
            // contains a dot is reduced to its parent folder.
            if (Path.HasExtension(dir)) //此处存在path是c:\d\cfg\notice_f3d77f82-b2ec-4af6-8f7a-4fe2f7758d98.zh-cn的情况，会导致无法识别
            {
                //将dir视为文件进行处理，取其所属的文件夹进行检索
                dir = Path.GetDirectoryName(dir);
            }

            //非文件夹，那么可能为空
            if (string.IsNullOrEmpty(dir))
            {
                // A bare file name such as "a.txt" has an empty directory name, so nothing is
                // created.
                return;
            }

            if (!Directory.Exists(dir))
            {
                // CreateDirectory also creates every missing parent folder.
                Directory.CreateDirectory(dir);
            }
        }
    }
}
