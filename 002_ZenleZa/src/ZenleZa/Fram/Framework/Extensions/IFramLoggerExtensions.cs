/*
 * Adds level-specific logging helpers on IFramLogger that fold optional log fields into the
 * message text. It also adds an exception helper that records the real error message as a field
 * and logs at error level.
 */
using Framework;
using ZenleZa.Fram.Framework.Logging;
using System;

namespace ZenleZa.Fram.Framework.Extensions
{
    public static class IFramLoggerExtensions
    {
        /// <summary>
        /// Without fields the description is logged as is; with them it becomes, for example, "Save
        /// failed - id=5, error_message=Timeout".
        /// </summary>
        public static void WriteLog(this IFramLogger logger, FramLogLevel level, string description, ILogFields fields)
        {
            if (fields == null)
            {
                logger.WriteLog(level, description);
            }
            else
            {
                logger.WriteLog(level, description + " - " + fields.Aggregated);
            }
        }
        
        public static void WriteLogDebug(this IFramLogger logger, string description, ILogFields fields = null)
        {
            logger.WriteLog(FramLogLevel.fllDebug, description, fields);
        }
        
        public static void WriteLogInfo(this IFramLogger logger, string description, ILogFields fields = null)
        {
            logger.WriteLog(FramLogLevel.fllInfo, description, fields);
        }
    
        public static void WriteLogWarning(this IFramLogger logger, string description, ILogFields fields = null)
        {
            logger.WriteLog(FramLogLevel.fllWarning, description, fields);
        }
    
        public static void WriteLogError(this IFramLogger logger, string description, ILogFields fields = null)
        {
            logger.WriteLog(FramLogLevel.fllError, description, fields);
        }

        /// <summary>
        /// When the caller passes a fields object, error_message is added to that object itself.
        /// For a LogFields set that already holds error_message, the add throws on the duplicate
        /// key.
        /// </summary>
        public static void WriteLogException(this IFramLogger logger, Exception exception, string description, ILogFields fields = null)
        {
            if (fields == null)
            {
                fields = LogFields.Add("error_message", exception.GetRealMessage());
            }
            else
            {
                fields = fields.Add("error_message", exception.GetRealMessage());
            }
            logger.WriteLogError(description, fields);
        }
    }
}
