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
			string text = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + System.Configuration.ConfigurationSettings.AppSettings[TextCodec.DecodeBase64Unicode("")];
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			else
			{
				string[] files = Directory.GetFiles(text);
				string[] array = files;
				foreach (string path in array)
				{
					File.Delete(path);
				}
			}
			log4net.Config.XmlConfigurator.Configure();
			log4net.Appender.IAppender[] appenders = traceLog.Logger.Repository.GetAppenders();
			log4net.Appender.IAppender[] array2 = appenders;
			log4net.Appender.RollingFileAppender rollingFileAppender = default(log4net.Appender.RollingFileAppender);
			int num = 0;
			string str = default(string);
			for (; num < array2.Length; num++)
			{
				rollingFileAppender = (log4net.Appender.RollingFileAppender)array2[num];
				str = "";
				if (rollingFileAppender.Name == TextCodec.DecodeBase64Unicode("dAByAGEAYwBlAEEAcABwAGUAbgBkAGUAcgA="))
				{
					str = TextCodec.DecodeBase64Unicode("");
				}
				else if (rollingFileAppender.Name == TextCodec.DecodeBase64Unicode("ZQByAHIAbwByAEEAcABwAGUAbgBkAGUAcgA="))
				{
					str = TextCodec.DecodeBase64Unicode("");
				}
				else if (rollingFileAppender.Name == TextCodec.DecodeBase64Unicode("cQB1AGUAcgB5AEEAcABwAGUAbgBkAGUAcgA="))
				{
					str = TextCodec.DecodeBase64Unicode("");
				}
				rollingFileAppender.File = text + str;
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
