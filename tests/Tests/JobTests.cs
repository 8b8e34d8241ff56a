/*
 * xUnit tests drive the same jobs as the example program, each against its own temporary folder
 * holding a/x.txt ("first") and b/y.txt ("second"). The log tests read every file under
 * ApplicationData/QuateviaExampleLog, so they expect LogManager to write there with DEBUG, FATAL
 * and INFO level tags. The zip and SEC tests round-trip these files and compare their contents.
 * The failure tests expect exact exception types.
 */
using System;
using System.IO;
using QUATEVIA.API.PP.Commun.Utils;
using QUATEVIA.API.PP.UTILS;
using Quatevia.Common.Log;
using Quatevia.LEDDA.Common;
using Xunit;

namespace Tests
{
	public class JobTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own GUID-named folder,
		/// and nothing deletes it afterwards.
		/// </summary>
		private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public JobTests()
		{
			Directory.CreateDirectory(Path.Combine(dir, "a"));
			Directory.CreateDirectory(Path.Combine(dir, "b"));
			File.WriteAllText(Path.Combine(dir, "a", "x.txt"), "first");
			File.WriteAllText(Path.Combine(dir, "b", "y.txt"), "second");
		}

		private string P(string name)
		{
			return Path.Combine(dir, name);
		}

		private static string Log()
		{
			string log = "";
			// The log files are concatenated, and FileShare.ReadWrite allows reading them while
			// the logger may still hold them open. If the folder does not exist, GetFiles throws.
			foreach (string path in Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/QuateviaExampleLog"))
				using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
					log += reader.ReadToEnd();
			return log;
		}

		[Fact]
		public void LogWritesTraceFatalAndQuery()
		{
			// A fresh GUID picks out this run's entries among everything earlier runs left in the
			// shared log.
			string text = Guid.NewGuid().ToString();
			LogManager.trace(text);
			LogManager.fatal(text);
			LogManager.query(text);
			string log = Log();
			// trace is expected under DEBUG and query under INFO.
			Assert.Contains("DEBUG " + text, log);
			Assert.Contains("FATAL " + text, log);
			Assert.Contains("INFO " + text, log);
		}

		[Fact]
		public void LeddaExceptionConstructorsWriteFatalEntries()
		{
			string message = Guid.NewGuid().ToString(), context = Guid.NewGuid().ToString(), alone = Guid.NewGuid().ToString();
			LeddaException ex = Assert.Throws<LeddaException>(new Action(() => { throw new LeddaException(message, new Exception("inner"), context); }));
			Assert.Equal(message, ex.Message);
			// This exception is only constructed, never thrown, yet its message must still appear
			// in the log, so the writing has to happen in the constructor.
			new LeddaException(alone);
			string log = Log();
			Assert.Contains(message, log);
			Assert.Contains(context, log);
			Assert.Contains(alone, log);
		}

		[Fact]
		public void ZipFolderThenUnzipIntoMissingFolder()
		{
			new ZipManager { FolderToZip = P("a"), ZipFileName = P("f.zip") }.ZipFolder();
			// out/deep does not exist yet, so Unzip has to create the missing folders.
			new ZipManager { ZipFileName = P("f.zip"), OutputFolder = P("out/deep") }.Unzip();
			Assert.Equal("first", File.ReadAllText(P("out/deep/x.txt")));
		}

		[Fact]
		public void ZipQueuedFilesFromTwoFoldersSideBySide()
		{
			ZipManager zip = new ZipManager { ZipFileName = P("z.zip") };
			zip.AddFileToZip(P("a/x.txt"));
			zip.AddFileToZip(P("b/y.txt"));
			zip.Zip();
			zip.EmptyLOF();
			new ZipManager { ZipFileName = P("z.zip"), OutputFolder = P("out") }.Unzip();
			// GetFiles does not recurse, so both files have to land directly in out rather than in
			// a and b subfolders.
			string[] names = Array.ConvertAll(Directory.GetFiles(P("out")), Path.GetFileName);
			Array.Sort(names);
			Assert.Equal(new[] { "x.txt", "y.txt" }, names);
			Assert.Equal("second", File.ReadAllText(P("out/y.txt")));
		}

		[Fact]
		public void ZipRejectsMissingNameFolderAndFiles()
		{
			// xUnit's Assert.Throws matches the exact type, so a missing name or folder must raise
			// plain Exception, not a subclass.
			Assert.Throws<Exception>(() => new ZipManager { FolderToZip = P("a") }.ZipFolder());
			Assert.Throws<Exception>(() => new ZipManager().Zip());
			Assert.Throws<Exception>(() => new ZipManager { ZipFileName = P("f.zip"), FolderToZip = P("none") }.ZipFolder());
			ZipManager zip = new ZipManager { ZipFileName = P("z.zip") };
			// A missing file is rejected when it is queued, and the checks below show a queued
			// file that was later deleted fails again at Zip.
			Assert.Throws<FileNotFoundException>(() => zip.AddFileToZip(P("none.txt")));
			zip.AddFileToZip(P("a/x.txt"));
			File.Delete(P("a/x.txt"));
			Assert.Throws<FileNotFoundException>(() => zip.Zip());
		}

		[Fact]
		public void SecCreateThenExtractWithBothOverloads()
		{
			EchSec sec = new EchSec();
			// Several files are passed as one string joined by semicolons.
			sec.CreateFicSec(P("s.sec"), P("a/x.txt") + ";" + P("b/y.txt"));
			sec.ExtractFicSec(P("s.sec"), P("out"));
			sec.ExtractFicSec(P("s.sec"), P("out2"), P("tmp"));
			Assert.Equal("first", File.ReadAllText(P("out/x.txt")));
			Assert.Equal("second", File.ReadAllText(P("out2/y.txt")));
			// GetFiles throws on a missing folder, so tmp must still exist after extraction and be
			// empty.
			Assert.Empty(Directory.GetFiles(P("tmp")));
		}

		[Fact]
		public void SecExtractRejectsChangedAndMissingFiles()
		{
			EchSec sec = new EchSec();
			sec.CreateFicSec(P("s.sec"), P("a/x.txt"));
			byte[] bytes = File.ReadAllBytes(P("s.sec"));
			// This flips the lowest bit of the sixth byte from the end; in a 100-byte file, that
			// is byte 94.
			bytes[bytes.Length - 6] ^= 1;
			File.WriteAllBytes(P("s.sec"), bytes);
			Assert.Throws<EchSecException>(() => sec.ExtractFicSec(P("s.sec"), P("out")));
			// A missing SEC file must also raise EchSecException, not FileNotFoundException.
			Assert.Throws<EchSecException>(() => sec.ExtractFicSec(P("none.sec"), P("out")));
		}
	}
}
