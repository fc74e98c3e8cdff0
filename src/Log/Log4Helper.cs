using log4net;
using log4net.Config;

namespace BraraVik.Log
{
    /// <summary>
    /// Writes errors through log4net, which takes its settings from the log4net section of the
    /// calling application's config file.
    /// </summary>
    public static class Log4Helper
    {
        private static readonly ILog log = GetLog();

        private static ILog GetLog()
        {
            XmlConfigurator.Configure();
            return LogManager.GetLogger(typeof(Log4Helper));
        }

        public static void Error(string message)
        {
            log.Error(message);
        }

        public static void Error(string format, params object[] args)
        {
            log.ErrorFormat(format, args);
        }
    }
}
