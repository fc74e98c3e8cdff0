using System;
using System.IO;
using Xunit;

namespace BraraVik.Tests
{
    public class LogTests
    {
        /// <summary>
        /// The day's file of writeLog: the test makes the logName folder, as a deploying application would.
        /// </summary>
        public static string DayLogPath()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".txt");
        }

        [Fact]
        public void J34_WriteLogMsg_AppendsToTheDayFile()
        {
            string path = DayLogPath();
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
