/*
 * Stand-in for ComponentAce ZipForge, a commercial library that no registry serves here. It holds
 * only the members ZipManager calls and does the work through System.IO.Compression. It writes one
 * volume: CompressionLevel, Zip64Mode, SpanningMode and SpanningOptions are taken as set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using ComponentAce.Compression.Archiver;

namespace ComponentAce.Compression.Archiver
{
	public enum CompressionLevel { Normal }

	public enum Zip64Mode { Auto }

	public enum SpanningMode { Spanning }

	public enum StorePathMode { RelativePath, NoPath }

	public class ArchiverOptions
	{
		public StorePathMode StorePath { get; set; }
		public bool CreateDirs { get; set; } = true;
	}

	public class SpanningOptions
	{
		public bool AdvancedNaming { get; set; }
	}
}

namespace ComponentAce.Compression.ZipForge
{
	public class ZipForge : IDisposable
	{
		private FileStream stream;
		private ZipArchive archive;
		// Entry name and file path of the additions held between BeginUpdate and EndUpdate.
		private List<KeyValuePair<string, string>> pending;

		public string FileName { get; set; }
		public string BaseDir { get; set; }
		public Archiver.CompressionLevel CompressionLevel { get; set; }
		public Zip64Mode Zip64Mode { get; set; }
		public SpanningMode SpanningMode { get; set; }
		public ArchiverOptions Options { get; } = new ArchiverOptions();
		public SpanningOptions SpanningOptions { get; } = new SpanningOptions();

		public void OpenArchive()
		{
			OpenArchive(FileMode.OpenOrCreate);
		}

		public void OpenArchive(FileMode mode)
		{
			stream = new FileStream(FileName, mode, FileAccess.ReadWrite);
			archive = new ZipArchive(stream, ZipArchiveMode.Update);
		}

		public void AddFiles(string mask)
		{
			foreach (string path in Directory.GetFiles(BaseDir, mask))
			{
				string name = Options.StorePath == StorePathMode.NoPath ? Path.GetFileName(path) : path.Substring(BaseDir.Length).TrimStart('/', '\\');
				if (pending != null)
					pending.Add(new KeyValuePair<string, string>(name, path));
				else
					Write(name, path);
			}
		}

		private void Write(string name, string path)
		{
			using (Stream input = File.OpenRead(path))
			using (Stream output = archive.CreateEntry(name.Replace('\\', '/')).Open())
				input.CopyTo(output);
		}

		public void BeginUpdate()
		{
			pending = new List<KeyValuePair<string, string>>();
		}

		public void EndUpdate()
		{
			foreach (KeyValuePair<string, string> entry in pending)
				Write(entry.Key, entry.Value);
			pending = null;
		}

		public void CancelUpdate()
		{
			pending = null;
		}

		public void ExtractFiles(string mask)
		{
			foreach (ZipArchiveEntry entry in archive.Entries)
			{
				if (entry.Name.Length == 0 || !Matches(entry.Name, mask))
					continue;
				string target = Path.Combine(BaseDir, Options.CreateDirs ? entry.FullName : entry.Name);
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				using (Stream input = entry.Open())
				using (Stream output = File.Create(target))
					input.CopyTo(output);
			}
		}

		// File-name mask with * and ?, where *.* matches every name.
		private static bool Matches(string name, string mask)
		{
			string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(mask == "*.*" ? "*" : mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
			return System.Text.RegularExpressions.Regex.IsMatch(name, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}

		public void CloseArchive()
		{
			if (archive != null)
				archive.Dispose();
			if (stream != null)
				stream.Dispose();
			archive = null;
			stream = null;
			pending = null;
		}

		public void Dispose()
		{
			CloseArchive();
		}
	}
}
