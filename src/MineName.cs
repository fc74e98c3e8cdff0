/*
 * Builds time-stamped names from the local clock using the invariant culture, so the slashes in
 * the directory format stay slashes. A name is 14 digits of time plus a shared Random value from 0
 * to 9999 appended without padding, so it runs from 15 to 18 characters.
 */
using System;

namespace BraraVik
{
    public class MineName
    {
        private static Random ran = new Random();

        public static string GetDateTimeName()
        {
            DateTime now = DateTime.Now;

            string name = now.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + ran.Next(10000);

            return name;
        }

        public static string GetDateTimePath()
        {
            DateTime now = DateTime.Now;

            string path = now.ToString("yyyy/MM/dd/" + "yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + ran.Next(10000);

            return path;
        }

        public static string GetDateTimeDir()
        {
            DateTime now = DateTime.Now;

            string dir = now.ToString("yyyy/MM/dd/", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            return dir;
        }
    }
}
