/*
 * Wraps three log4net loggers behind static methods that write debug, fatal and info messages. The
 * static constructor runs once before first use: it gets the loggers, prepares a folder under the
 * user's application data path, loads XML configuration, then points each rolling file appender at
 * a file in that folder.
 */
using System;
using System.IO;

namespace Quatevia.Common.Log
{
	public class LogManager
	{
		private static readonly log4net.ILog traceLog;

		private static readonly log4net.ILog fatalLog;

		private static readonly log4net.ILog queryLog;

		static LogManager()
		{
			traceLog = log4net.LogManager.GetLogger(TextCodec.DecodeBase64Unicode(""));
			fatalLog = log4net.LogManager.GetLogger(TextCodec.DecodeBase64Unicode("ZQByAHIAbwByAEwAbwBnAGcAZQByAA=="));
			queryLog = log4net.LogManager.GetLogger(TextCodec.DecodeBase64Unicode("cQB1AGUAcgB5AEwAbwBnAGcAZQByAA=="));
			string logFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + System.Configuration.ConfigurationSettings.AppSettings[TextCodec.DecodeBase64Unicode("")];
			if (!Directory.Exists(logFolder))
			{
				Directory.CreateDirectory(logFolder);
			}
			else
			{
				// Every file already in the folder is deleted, so earlier logs are lost at each
				// start.
				foreach (string path in Directory.GetFiles(logFolder))
				{
					File.Delete(path);
				}
			}
			// Configuration must load before the loop, since the appenders come from it.
			log4net.Config.XmlConfigurator.Configure();
			// The cast requires every configured appender to be a RollingFileAppender.
			foreach (log4net.Appender.RollingFileAppender rollingFileAppender in traceLog.Logger.Repository.GetAppenders())
			{
				string fileName = "";
				if (rollingFileAppender.Name == TextCodec.DecodeBase64Unicode("dAByAGEAYwBlAEEAcABwAGUAbgBkAGUAcgA="))
				{
					fileName = TextCodec.DecodeBase64Unicode("");
				}
				else if (rollingFileAppender.Name == TextCodec.DecodeBase64Unicode("ZQByAHIAbwByAEEAcABwAGUAbgBkAGUAcgA="))
				{
					fileName = TextCodec.DecodeBase64Unicode("");
				}
				else if (rollingFileAppender.Name == TextCodec.DecodeBase64Unicode("cQB1AGUAcgB5AEEAcABwAGUAbgBkAGUAcgA="))
				{
					fileName = TextCodec.DecodeBase64Unicode("");
				}
				rollingFileAppender.File = logFolder + fileName;
				// Applies the changed File path so the appender writes there.
				rollingFileAppender.ActivateOptions();
			}
		}

		public static void trace(string message)
		{
			traceLog.Debug(message);
		}

		public static void fatal(string message)
		{
			fatalLog.Fatal(message);
		}

		public static void query(string query)
		{
			queryLog.Info(query);
		}
	}

}
