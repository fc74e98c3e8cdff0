using System;
using System.IO;
using Xunit;

namespace BraraVik.Tests
{
    /// <summary>
    /// The tests that write or read the logName folder run one at a time.
    /// </summary>
    [Collection("DayLogs")]
    public class LogTests
    {
        /// <summary>
        /// The day's file of writeLog, in the logName folder of App.config.
        /// </summary>
        public static string DayLogPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DayLogs", DateTime.Now.ToString("yyyyMMdd") + ".txt");
        }

        [Fact]
        public void J34_WriteLogMsg_AppendsToTheDayFile()
        {
            string path = DayLogPath();
            // writeLog makes the folder when there is none.
            if (Directory.Exists(Path.GetDirectoryName(path)))
                Directory.Delete(Path.GetDirectoryName(path), true);
            string first = "first " + Guid.NewGuid();
            string second = "second " + Guid.NewGuid();

            writeLog.writeLogMsg(first);
            writeLog.writeLogMsg(second);

            string text = System.IO.File.ReadAllText(path);
            Assert.True(text.IndexOf(first) >= 0 && text.IndexOf(first) < text.IndexOf(second));
            Assert.Equal("J34_WriteLogMsg_AppendsToTheDayFile", writeLog.GetMethodName());
            Assert.EndsWith("LogTests.cs", writeLog.GetMethodLocateFileName());
        }
    }
}
