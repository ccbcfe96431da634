using System;
using System.IO;

namespace tests.wt1c
{
	/// <summary>A scratch working directory for one test, removed afterwards.</summary>
	public class Scratch : IDisposable
	{
		public string dir, oldDir;

		public Scratch()
		{
			oldDir = Environment.CurrentDirectory;
			dir = Path.Combine(Path.GetTempPath(), "wt1c" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = oldDir;
			try { Directory.Delete(dir, true); } catch { }
		}
	}
}
