/*
 * Appends text messages to one log file per day, kept in a folder named by the logName application
 * setting under the application's base directory. It also reports the calling method's name and
 * source file from the stack trace. If writing to the day's file fails, the message goes to a file
 * with the same date and a random suffix. The folder name is read once, when the class is first
 * used.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;


namespace BraraVik
{
    /// <summary>
    /// 记录日志类
    /// </summary>
    public static class writeLog
    {

        public static void writeLogMsg(string errContent)
        {
            // Paths are joined with backslashes: the base directory, then the logName folder, then
            // the day's file.
            string directoryPath = AppDomain.CurrentDomain.BaseDirectory + LogName + "\\";

            // The file name is the current local date in yyyyMMdd form plus .txt, so a new file
            // starts each day.
            string logName = string.Format("{0:yyyyMMdd}", DateTime.Now);
            string filePath = directoryPath + logName + ".txt";

            StreamWriter sr;
            try
            {
                // Both branches append one line; the second one first creates the folder and an
                // empty file.
                if (System.IO.File.Exists(filePath))
                {
                    sr = System.IO.File.AppendText(filePath);
                    sr.WriteLine(errContent);
                    sr.Close();
                }
                else
                {
                    Directory.CreateDirectory(directoryPath);
                    FileStream fs = System.IO.File.Open(filePath, FileMode.OpenOrCreate);
                    fs.Close();

                    sr = System.IO.File.AppendText(filePath);
                    sr.WriteLine(errContent);
                    sr.Close();
                }
            }
            catch (Exception)
            {
                // The fallback writes to the same folder with a random suffix from 1 to 999; it
                // has no handler of its own, so a failure here propagates to the caller.
                string directoryPath2 = AppDomain.CurrentDomain.BaseDirectory + LogName + "\\";

                string logName2 = string.Format("{0:yyyyMMdd}", DateTime.Now);
                string filePath2 = directoryPath2 + logName2 + "_" + new Random().Next(1, 1000) + ".txt";

                if (System.IO.File.Exists(filePath2))
                {
                    sr = System.IO.File.AppendText(filePath2);
                    sr.WriteLine(errContent);
                    sr.Close();
                }
                else
                {
                    FileStream fs = System.IO.File.Open(filePath2, FileMode.OpenOrCreate);
                    fs.Close();

                    sr = System.IO.File.AppendText(filePath2);
                    sr.WriteLine(errContent);
                    sr.Close();
                }
            }
        }







        /// <summary>
        /// 获取当前执行的方法名
        /// </summary>
        /// <returns></returns>
        public static string GetMethodName()
        {
            try
            {
                StackTrace ss = new StackTrace(true);
                // Frame 0 is this method, so frame 1 is its caller; passing true to StackTrace
                // asks for file information, which GetMethodLocateFileName needs.
                return ss.GetFrame(1).GetMethod().Name.ToString();

            }
            catch (Exception ex)
            {
                //1. write err in local log file
                writeLogMsg(string.Format("时间：{0}； 文件路径：{1}； 方法名称：{2}； 错误信息：{3}；", string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now), writeLog.GetMethodLocateFileName(), writeLog.GetMethodName(), ex.ToString()));
                return "";
            }
        }

        /// <summary>
        /// 获取当前执行的方法位于哪个文件
        /// </summary>
        /// <returns></returns>
        public static string GetMethodLocateFileName()
        {
            try
            {
                StackTrace ss = new StackTrace(true);
                // GetFileName returns null when no debug symbols are available for the caller's
                // assembly.
                return ss.GetFrame(1).GetFileName();
            }
            catch (Exception ex)
            {
                //1. write err in local log file
                writeLogMsg(string.Format("时间：{0}； 文件路径：{1}； 方法名称：{2}； 错误信息：{3}；", string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now), writeLog.GetMethodLocateFileName(), writeLog.GetMethodName(), ex));
                return "";
            }
        }



        /// <summary>
        /// This is read once during type initialisation; a missing logName key makes ToString
        /// throw, so the first use of writeLog fails with a TypeInitializationException.
        /// </summary>
        private static string LogName = System.Configuration.ConfigurationManager.AppSettings["logName"].ToString();
    }
}
