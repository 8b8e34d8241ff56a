/*
 * Runs one library job chosen by the first argument, reports it on standard output and returns 0,
 * or returns 1 after printing any exception to standard error. Each verb reads its paths or text
 * from fixed argument positions. A missing argument therefore throws IndexOutOfRangeException, and
 * that is caught and reported like any other failure.
 */
using System;
using QUATEVIA.API.PP.Commun.Utils;
using QUATEVIA.API.PP.UTILS;
using Quatevia.Common.Log;
using Quatevia.LEDDA.Common;

namespace Example
{
	/// <summary>
	/// Calls the libraries' jobs, one verb each, with paths and text from the arguments.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			try
			{
				// One ZipManager serves whichever zip verb runs; each run of the program starts
				// with a fresh one.
				ZipManager zip = new ZipManager();
				switch (args[0])
				{
					case "log":
						LogManager.trace(args[1]);
						LogManager.fatal(args[1]);
						LogManager.query(args[1]);
						Console.WriteLine("Logged trace, fatal and query entries: " + args[1]);
						break;
					case "ledda":
						try
						{
							// The exception is thrown and caught here, so this verb still exits
							// with 0. With three or more arguments, the third is used both as the
							// inner exception's message and as the third constructor argument.
							throw args.Length > 2 ? new LeddaException(args[1], new Exception(args[2]), args[2]) : new LeddaException(args[1]);
						}
						catch (LeddaException ex)
						{
							Console.WriteLine("Caught LeddaException: " + ex.Message);
						}
						break;
					case "zipfolder":
						zip.FolderToZip = args[1];
						zip.ZipFileName = args[2];
						zip.ZipFolder();
						Console.WriteLine("Zipped folder " + args[1] + " into " + args[2]);
						break;
					case "zip":
						zip.ZipFileName = args[1];
						// Every argument from index 2 on is queued, so "zip out.zip" with no
						// further arguments queues nothing.
						for (int i = 2; i < args.Length; i++)
							zip.AddFileToZip(args[i]);
						zip.Zip();
						zip.EmptyLOF();
						// For example, "zip out.zip a b" reports 2 files.
						Console.WriteLine("Zipped " + (args.Length - 2) + " file(s) into " + args[1]);
						break;
					case "unzip":
						zip.ZipFileName = args[1];
						zip.OutputFolder = args[2];
						zip.Unzip();
						Console.WriteLine("Unzipped " + args[1] + " into " + args[2]);
						break;
					case "sec-create":
						new EchSec().CreateFicSec(args[1], args[2]);
						Console.WriteLine("Created SEC file " + args[1]);
						break;
					case "sec-extract":
						// A fourth argument selects the three-argument overload, which the tests
						// call with a scratch folder that must be left empty.
						if (args.Length > 3)
							new EchSec().ExtractFicSec(args[1], args[2], args[3]);
						else
							new EchSec().ExtractFicSec(args[1], args[2]);
						Console.WriteLine("Extracted SEC file " + args[1] + " into " + args[2]);
						break;
					default:
						// Throwing here sends an unknown verb through the catch below, so it exits
						// with 1.
						throw new ArgumentException("Unknown verb: " + args[0]);
				}
				return 0;
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("Error: " + ex.GetType().Name + ": " + ex.Message);
				return 1;
			}
		}
	}
}
