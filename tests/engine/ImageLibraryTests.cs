using System;
using System.IO;
using System.Threading;
using engine;
using engine.ImageDB;
using Xunit;

namespace tests.engine
{
	/// <summary>The image library (ImageDatabase) behind the licence gate, in a scratch working directory.</summary>
	public class ImageLibraryTests : IDisposable
	{
		Scratch scratch = new Scratch();
		string dir;
		static readonly DateTime day = new DateTime(2026, 3, 1, 12, 0, 0);

		public ImageLibraryTests()
		{
			dir = scratch.dir;
			Scratch.Licensed(true);
		}

		public void Dispose()
		{
			Scratch.Licensed(false);
			scratch.Dispose();
		}

		string Picture(string name)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllText(path, name);
			return path;
		}

		/// <summary>bob: a (day 1), c (day 3); amy: b (day 2), d (day 4).</summary>
		ImageDatabase Library()
		{
			ImageDatabase db = new ImageDatabase();
			db.addImage(Picture("a.jpg"), "bob", day);
			db.addImage(Picture("b.JPEG"), "amy", day.AddDays(1));
			db.addImage(Picture("c.tif"), "bob", day.AddDays(2));
			db.addImage(Picture("d.jpg"), "amy", day.AddDays(3));
			return db;
		}

		static string Name(ImageDB_Entry e) { return e == null ? null : Path.GetFileName(e.filename); }

		[Fact]
		public void AddSaveAndLoadKeepTheEntriesInOrder()
		{
			ImageDatabase db = Library();
			db.addImage(Picture("notes.txt"), "bob");         // not a picture
			db.addImage(Path.Combine(dir, "gone.jpg"), "bob"); // no such file
			db.addImage(Path.Combine(dir, "a.jpg"), "amy");    // already there
			db.addTemporaryImage(Picture("t.jpg"));
			db.setupDBUpdate(Path.Combine(dir, "images.db"));
			db.addImage(Picture("e.jpg"), "amy", day.AddDays(4)); // a new entry saves the library

			ImageDatabase loaded = new ImageDatabase();
			loaded.loadDatabase(Path.Combine(dir, "images.db"));
			string names = "";
			int handle = -1;
			for (ImageDB_Entry e = loaded.getNext(ref handle); e != null; e = loaded.getNext(ref handle))
				names += Name(e) + ":" + e.owner + ":" + (e.uploadTime - day).Days + " ";
			Assert.Equal("a.jpg:bob:0 b.JPEG:amy:1 c.tif:bob:2 d.jpg:amy:3 e.jpg:amy:4 ", names);
		}

		[Fact]
		public void ASaveToAFullDiskLetsOtherThreadsIn()
		{
			ImageDatabase db = Library();
			Thread save = new Thread(delegate() { db.saveDatabase("/dev/full"); });
			save.Start();
			save.Join();
			ImageDB_Entry last = null;
			Thread browse = new Thread(delegate() { try { last = db.getLast(); } catch { } });
			browse.Start();
			browse.Join(5000);
			Assert.Equal("d.jpg", Name(last));
		}

		[Fact]
		public void BrowsingFollowsDateAndUserFiltersAndSkipsHidden()
		{
			ImageDatabase db = Library();
			string[] all = new string[0];
			string[] bob = new string[] { "bob" };
			int h = -1;
			Assert.Equal("d.jpg", Name(db.getLast(ref h, DateTime.MinValue, DateTime.MaxValue, all)));
			Assert.Equal(3, h);
			Assert.Equal("c.tif", Name(db.getLast(ref h, DateTime.MinValue, DateTime.MaxValue, bob)));
			Assert.Equal("b.JPEG", Name(db.getLast(ref h, DateTime.MinValue, day.AddDays(1), all)));

			h = -1;
			Assert.Equal("a.jpg", Name(db.getNext(ref h, false, DateTime.MinValue, DateTime.MaxValue, bob)));
			Assert.Equal("c.tif", Name(db.getNext(ref h, false, DateTime.MinValue, DateTime.MaxValue, bob)));
			Assert.Null(db.getNext(ref h, false, DateTime.MinValue, DateTime.MaxValue, bob));
			Assert.Equal(2, h);
			Assert.Equal("a.jpg", Name(db.getNext(ref h, true, DateTime.MinValue, DateTime.MaxValue, bob)));
			Assert.Equal("b.JPEG", Name(db.getNext(ref h, false, day.AddHours(1), day.AddDays(3), all)));

			h = -1;
			Assert.Equal("d.jpg", Name(db.getPrevious(ref h, false, DateTime.MinValue, DateTime.MaxValue, all)));
			Assert.Equal("b.JPEG", Name(db.getPrevious(ref h, false, DateTime.MinValue, DateTime.MaxValue, new string[] { "amy" })));
			Assert.Null(db.getPrevious(ref h, false, DateTime.MinValue, DateTime.MaxValue, new string[] { "amy" }));
			Assert.Equal("a.jpg", Name(db.getPrevious(ref h, false, DateTime.MinValue, day.AddDays(1), bob)));

			int c = 2;
			db.Hide(ref c);
			File.Delete(Path.Combine(dir, "d.jpg"));
			Assert.Equal("b.JPEG", Name(db.getLast()));
			h = 0;
			Assert.Null(db.getNext(ref h, false, DateTime.MinValue, DateTime.MaxValue, bob));
			db.Show(ref c);
			Assert.Equal("c.tif", Name(db.getLast()));
		}
	}
}
