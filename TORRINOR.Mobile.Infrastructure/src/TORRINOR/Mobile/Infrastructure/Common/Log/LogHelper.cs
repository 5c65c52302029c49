/*
 * Static facade over NLog with one global logger. Init must run first: it replaces the whole NLog
 * configuration with a single target and sets the fields every level method reads, so logging
 * before Init fails on a null logger. Each level method echoes to the console when debug mode is
 * on, then forwards to the global logger. GetLogMessages and RemoveLogs reach the target directly
 * when it implements ILogStoreTarget.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace TORRINOR.Mobile.Infrastructure.Common.Log
{
    public static class LogHelper
    {
        #region Public methods



        public static void Init(Target target, bool debug = false)
        {
            Target = target;
            IsDebug = debug;
            var config = new LoggingConfiguration();

            // The target is registered under the name DB, whatever its actual type.
            config.AddTarget("DB", Target);

            // Only Info and above reach the target, so Trace and Debug messages show on the
            // console in debug mode but are never stored.
            config.LoggingRules.Add(new LoggingRule("*", LogLevel.Info, Target));
            NLog.LogManager.Configuration = config;

            GlobalLogger = NLog.LogManager.GetLogger("Global");
        }

        /// <summary>
        /// Example: Call("Orders", "Save", "id=5") logs "[Orders.Save] id=5" at Info level; with no
        /// additional info the message ends in a space.
        /// </summary>
        public static void Call(string className, string methodName, string additionalInfo = null)
        {
            Info($"[{className}.{methodName}] {additionalInfo}");
        }

        public static void Trace(string message)
        {
            if (IsDebug)
            {
                Console.WriteLine("[Trace] " + message);
            }

            GlobalLogger.Trace(message);
        }

        public static void Debug(string message)
        {
            if (IsDebug)
            {
                Console.WriteLine("[Debug] " + message);
            }

            GlobalLogger.Debug(message);
        }

        public static void Info(string message)
        {
            if (IsDebug)
            {
                Console.WriteLine("[Info] " + message);
            }

            GlobalLogger.Info(message);
        }

        public static void Warn(string message)
        {
            if (IsDebug)
            {
                Console.WriteLine("[Warn] " + message);
            }

            GlobalLogger.Warn(message);
        }

        public static void Error(string message)
        {
            if (IsDebug)
            {
                Console.WriteLine("[Error] " + message);
            }

            GlobalLogger.Error(message);
        }

        /// <summary>
        /// The console gets the full inner-exception chain from ExceptionToString, while NLog
        /// receives the exception object itself.
        /// </summary>
        public static void Warn(Exception ex)
        {
            if (IsDebug)
            {
                Console.WriteLine("[Warn] " + ExceptionToString(ex));
            }

            GlobalLogger.Warn(ex);
        }

        public static void Error(Exception ex)
        {
            if (IsDebug)
            {
                Console.WriteLine("[Error] " + ExceptionToString(ex));
            }

            GlobalLogger.Error(ex);
        }

        public static void Fatal(Exception ex)
        {
            if (IsDebug)
            {
                Console.WriteLine("[Fatal] " + ExceptionToString(ex));
            }

            GlobalLogger.Fatal(ex);
        }


        /// <summary>
        /// Returns an empty string when the target cannot store logs, which includes any call
        /// before Init.
        /// </summary>
        public static string GetLogMessages()
        {
            var target = Target as ILogStoreTarget;
            if (target != null)
            {
                return target.GetLogMessages();
            }

            return string.Empty;
        }

        /// <summary>
        /// Does nothing unless the target implements ILogStoreTarget.
        /// </summary>
        public static void RemoveLogs()
        {
            var target = Target as ILogStoreTarget;
            target?.RemoveLogs();
        }


        #endregion


        #region Private methods

        /// <summary>
        /// Assigned by Init; the level methods use GlobalLogger without a null check.
        /// </summary>
        private static Logger GlobalLogger;
        private static Target Target;
        private static bool IsDebug;

        /// <summary>
        /// Writes the type name, message and stack trace of the exception, then of each inner
        /// exception, outermost first. The argument must not be null.
        /// </summary>
        public static string ExceptionToString(Exception ex)
        {
            var builder = new StringBuilder();
            builder.AppendLine(string.Format("Exception: {0}, {1}", ex.GetType().Name, ex.Message));
            builder.AppendLine(ex.StackTrace);
            while (ex.InnerException != null)
            {
                builder.AppendLine(string.Format("InnerException: {0}, {1}", ex.InnerException.GetType().Name, ex.InnerException.Message));
                builder.AppendLine(ex.InnerException.StackTrace);
                ex = ex.InnerException;
            }

            return builder.ToString();
        }

        #endregion
    }
}
