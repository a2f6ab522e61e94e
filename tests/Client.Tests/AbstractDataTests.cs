/*
 * Saves a data set holding an int, a string and a colour value, registered by name, to a temporary
 * file, loads it back and checks that each value survives; it also checks that a failed parse
 * leaves a value unchanged.
 */
using AbstractData;
using Xunit;

namespace Client.Tests
{
	public class AbstractDataTests
	{
		public sealed class Settings : DataSet
		{
			public readonly IntValue Count = new IntValue(1);
			public readonly StringValue Name = new StringValue("none");
			public readonly Color32Value Tint = new Color32Value();

			public Settings()
			{
				RegistrateData("Count", Count);
				RegistrateData("Name", Name);
				RegistrateData("Tint", Tint);
			}
		}

		[Fact]
		public void DataSetRoundTripsThroughXml()
		{
			var settings = new Settings();
			settings.Count.Data = 42;
			// The angle brackets check that markup characters come back unaltered.
			settings.Name.Data = "a <b>";
			settings.Tint.Data = new Shared.Color32(0xFF8000C0);
			string path = System.IO.Path.GetTempFileName();
			Assert.True(Helper.SaveDataSet(path, settings));

			var loaded = Helper.LoadDataSet<Settings>(path);
			Assert.Equal(42, loaded.Count.Data);
			Assert.Equal("a <b>", loaded.Name.Data);
			Assert.Equal(0xFF8000C0u, loaded.Tint.Data.AsUInt32());
			// Text that is not a number makes the parse return false, and the loaded 42 stays.
			Assert.False(loaded.Count.Deserialze("x"));
			Assert.Equal(42, loaded.Count.Data);
		}
	}
}
