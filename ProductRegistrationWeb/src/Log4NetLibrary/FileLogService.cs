/*
 * Each instance writes through log4net's logger for its type. The constructor first sets up that
 * type's assembly repository, once, inside a lock shared by all instances. Info then passes
 * messages straight to that logger.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository;

namespace Log4NetLibrary
{
    /// <summary>
    /// Logs through log4net's logger for the given type. When nothing has configured log4net
    /// before, the first instance sends its repository to Log\ProductRegistrationWeb.log beside the
    /// assembly.
    /// </summary>
    public class FileLogService : ILogService
    {
        private static readonly object configLock = new object();
        private readonly ILog logger;

        public FileLogService(Type type)
        {
            // The lock makes the check and the setup one step; without it, two instances built at
            // once could both find the repository unconfigured and attach two appenders, so every
            // line would be written twice.
            lock (configLock)
            {
                ILoggerRepository repository = LogManager.GetRepository(type.Assembly);
                if (!repository.Configured)
                {
                    PatternLayout layout = new PatternLayout("%date %-5level %logger - %message%newline");
                    // log4net layouts and appenders only apply their set properties once
                    // ActivateOptions is called, so this comes after all setters.
                    layout.ActivateOptions();
                    FileAppender appender = new FileAppender();
                    appender.File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "ProductRegistrationWeb.log");
                    appender.AppendToFile = true;
                    appender.Layout = layout;
                    appender.ActivateOptions();
                    // This attaches the appender and marks the repository configured, so later
                    // instances skip the whole block.
                    BasicConfigurator.Configure(repository, appender);
                }
            }
            logger = LogManager.GetLogger(type);
        }

        public void Info(string message)
        {
            logger.Info(message);
        }
    }
}
