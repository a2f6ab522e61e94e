/*
 * Unit tests for shared foundation code: the project's own UT classes, log routing by severity,
 * time and 2D geometry arithmetic, object and byte pools, and storage round trips through a file.
 * A recording log consumer keeps only messages tagged "#rec#", so other log traffic during the run
 * does not affect the severity list. A small Collectable subclass counts its Collect and Restore
 * calls, making each pool step visible.
 */
using System.Collections.Generic;
using Shared;
using Shared.Pool;
using Xunit;

namespace Client.Tests
{
	public class FoundationTests
	{
		/// <summary>
		/// Keeps only tagged messages, under a lock since logging may come from any thread; AddRef
		/// and Release do nothing.
		/// </summary>
		private sealed class Recorder : Log.ILogConsumer
		{
			public readonly List<KeyValuePair<Log.Severity, string>> Messages = new List<KeyValuePair<Log.Severity, string>>();
			public readonly List<string[]> Stacks = new List<string[]>();
			public bool IsOptional { get { return true; } }
			public void Message(string text, Log.Severity severity, string[] stack)
			{
				if (!text.Contains("#rec#"))
					return;
				lock (Messages)
				{
					Messages.Add(new KeyValuePair<Log.Severity, string>(severity, text));
					Stacks.Add(stack);
				}
			}
			public void AddRef() { }
			public void Release() { }
		}

		/// <summary>
		/// Counts lifecycle calls, so tests can see when the pool collects or restores it.
		/// </summary>
		private sealed class Item : Collectable
		{
			public int Collected, Restored;
			protected override void Collect() { Collected++; }
			protected override void Restore() { Restored++; }
		}

		[Fact]
		public void ProjectUnitTestsPass()
		{
			// Passes only when the runner reports no failures for ExtremumUT.
			Assert.Empty(UT.UTRunner.Run(typeof(ExtremumUT)));
		}

		[Fact]
		public void LogRoutesEachSeverityAndFormats()
		{
			var recorder = new Recorder();
			Log.AddConsumer(recorder, true);
			Log.d("#rec# d {0}", 1);
			Log.i("#rec# i");
			Log.w("#rec# w");
			Log.e("#rec# e {0}{1}", "a", 2);
			// An exception is reported at Error severity as "text: message".
			Log.wtf("#rec# wtf", new System.InvalidOperationException("boom"));
			// A failed assertion logs an Error whose text starts with the formatted message;
			// StartsWith allows anything added after it.
			DBG.Diagnostics.Assert(false, "#rec# assert {0}", 7);
			Assert.True(Log.IsActive);
			Assert.Equal(new[] { Log.Severity.Debug, Log.Severity.Info, Log.Severity.Warning, Log.Severity.Error, Log.Severity.Error, Log.Severity.Error },
				recorder.Messages.ConvertAll(m => m.Key));
			Assert.Equal("#rec# d 1", recorder.Messages[0].Value);
			Assert.Equal("#rec# e a2", recorder.Messages[3].Value);
			Assert.Equal("#rec# wtf: boom", recorder.Messages[4].Value);
			Assert.StartsWith("#rec# assert 7", recorder.Messages[5].Value);
		}

		[Fact]
		public void TimeArithmetic()
		{
			// Start is 1500 ms and length 250 ms: 1500 + 250 = 1750, and start minus end is -250.
			Time start = Time.FromMiliseconds(1500);
			DeltaTime length = DeltaTime.FromSeconds(0.25);
			Assert.Equal(250, length.MilliSeconds);
			Assert.Equal(1750, (start + length).MilliSeconds);
			Assert.Equal(-250, (start - (start + length)).MilliSeconds);
			// A span built from start and end, from length and end, or from start and length must
			// be equal.
			var span = new TimeSpan(start, start + length);
			Assert.Equal(span, new TimeSpan(length, start + length));
			Assert.Equal(span, new TimeSpan(start, length));
			Assert.Equal(1750, span.End.MilliSeconds);
			// (1625 - 1500) / 250 = 0.5.
			Assert.Equal(0.5, (Time.FromMiliseconds(1625) - start) / length);
			Assert.Equal(start, Time.Min(start, Time.Infinity));
			Assert.True(DeltaTime.OneSec > length && DeltaTime.Zero < length);
			Assert.Equal(System.DateTime.UnixEpoch.AddSeconds(90), UnixTime.UnixTimeToDateTime(90));
			Assert.Equal(90, UnixTime.DateTimeToUnixTime(System.DateTime.UnixEpoch.AddSeconds(90)));
		}

		[Fact]
		public void VectorRectAndRotationMath()
		{
			var v = new Geom2d.Vector(3f, 4f);
			// A 3-4-5 triangle: magnitude 5, squared magnitude 25; Dot with (1,2) is 3 + 8 = 11.
			Assert.Equal(5f, v.Magnitude());
			Assert.Equal(25f, v.Magnitude2());
			Assert.Equal(1f, v.Normalized().Magnitude(), 5);
			// Normalizing zero stays zero instead of dividing by zero.
			Assert.Equal(Geom2d.Vector.Zero, Geom2d.Vector.Zero.Normalized());
			Assert.Equal(new Geom2d.Vector(1.5f, 2f), Geom2d.Vector.Lerp(Geom2d.Vector.Zero, v, 0.5f));
			Assert.Equal(11f, Geom2d.Vector.Dot(v, new Geom2d.Vector(1f, 2f)));

			// Corners given in any order are sorted, so Pt00 is (0,1) and Pt11 is (2,5).
			var r = new Geom2d.Rect(new Geom2d.Vector(2f, 5f), new Geom2d.Vector(0f, 1f));
			Assert.Equal(new Geom2d.Vector(0f, 1f), r.Pt00);
			Assert.Equal(new Geom2d.Vector(2f, 5f), r.Pt11);
			// Adding (-1,7) stretches to (-1,1)..(2,7): width 3, height 6.
			r.Union(new Geom2d.Vector(-1f, 7f));
			Assert.Equal(new Geom2d.Vector(-1f, 1f), r.pt00);
			Assert.Equal(3f, r.Width);
			Assert.Equal(6f, r.Height);
			var empty = Geom2d.Rect.Empty;
			// An empty rect grown by one point becomes that point, with zero width.
			empty.Union(new Geom2d.Vector(4f, 4f));
			Assert.Equal(0f, empty.Width);
			Assert.Equal(new Geom2d.Vector(4f, 4f), empty.Pt00);
			// Inflating by (0.5, 1) gives (-1.5, 0)..(2.5, 8).
			var grown = r.Inflate(0.5f, 1f);
			Assert.Equal(new Geom2d.Vector(-1.5f, 0f), grown.Pt00);
			Assert.Equal(new Geom2d.Vector(2.5f, 8f), grown.Pt11);

			// The direction is unit length: (0,2) becomes (0,1).
			var up = new Geom2d.Rotation(new Geom2d.Vector(0f, 2f));
			Assert.Equal(0f, up.Direction.x, 5);
			Assert.Equal(1f, up.Direction.y, 5);
		}

		[Fact]
		public void PoolReusesReleasedObjects()
		{
			// Allocate restores once and Release collects once. The next Allocate returns the same
			// object, restored a second time.
			var first = ObjectPool<Item>.Allocate();
			Assert.Equal(1, first.Restored);
			first.Release();
			Assert.Equal(1, first.Collected);
			var second = ObjectPool<Item>.Allocate();
			Assert.Same(first, second);
			Assert.Equal(2, second.Restored);
			// Free collects the object and nulls the caller's reference.
			ObjectPool<Item>.Free(ref second);
			Assert.Null(second);
			Assert.Equal(2, first.Collected);

			// An object never taken from the pool is still collected on Release.
			var unpooled = new Item();
			unpooled.Release();
			Assert.Equal(1, unpooled.Collected);
		}

		[Fact]
		public void ByteArrayGoesBackToThePoolOnLastRelease()
		{
			// Offset 1 and count 3 skip the leading 9, giving {1,2,3}.
			var bytes = ByteArray.Allocate(new byte[] { 9, 1, 2, 3 }, 1, 3);
			Assert.Equal(new byte[] { 1, 2, 3 }, bytes.DataCopy());
			byte[] buffer = bytes.Data;
			// AddRef then Release leaves one reference, so the buffer stays out of the pool and a
			// new allocation gets another array.
			bytes.AddRef();
			bytes.Release();
			Assert.NotSame(buffer, BytesPool.Allocate(3));
			// Dispose drops the last reference, and the next 3-byte allocation gets this same
			// buffer back.
			bytes.Dispose();
			Assert.Same(buffer, BytesPool.Allocate(3));
		}
	
		[Fact]
		public void StorageRoundTripsThroughAFile()
		{
			var root = new StorageFolder("root");
			root.AddItem(SerializationUtils.SerializeVector("pos", new Geom2d.Vector(1.5f, -2f)));
			// The angle brackets and ampersand check that the string survives the file's escaping.
			root.AddItem(new StorageString("name", "a <b> & c"));
			root.AddItem(new StorageInt("count", 42));
			var reader = new StorageItemReaderInt32();
			// A string item with a null value cannot be read as an int.
			Assert.False(reader.read(new StorageString("empty", null)));
			string path = System.IO.Path.GetTempFileName();
			Assert.True(CStorageSerializer.saveStorageToFile(path, root));

			var loaded = new StorageFolder();
			Assert.True(CStorageSerializer.loadFromFile(path, loaded, false, true));
			Assert.Equal(new Geom2d.Vector(1.5f, -2f), SerializationUtils.DeserializeVector(loaded.GetFolder("pos")));
			Assert.Equal("a <b> & c", loaded.GetItemAsString("name"));
			Assert.True(reader.read(loaded.Items.GetItem("count")));
			Assert.Equal(42, reader.value);
			// Loading a file that does not exist reports false.
			Assert.False(CStorageSerializer.loadFromFile(path + ".missing", new StorageFolder(), false, true));
		}
	}
}
