/*
 * Extends the fixture writer for LED fixtures. It keeps the map from the fixture base class and
 * appends ten columns for the LedFixture table. Eight are filled from Processor-suffixed type and
 * info IDs, and two from the GUI-suffixed beam and lamp wattage IDs.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters { public class LedFixtureSQLiteDataWriter : FixtureSQLiteDataWriter {


		/// <summary>
		/// The lock used by Instance is not declared here, and because Instance is static, it must
		/// be a static member reached through the base class.
		/// </summary>
		private static LedFixtureSQLiteDataWriter instance;


	/// <summary>
	/// Singleton instance
	/// </summary>
	public static LedFixtureSQLiteDataWriter Instance
	{
		get
		{
			if (instance == null)
			{
				lock(objectLock)
				{
					if (instance == null)
					{
						instance = new LedFixtureSQLiteDataWriter();
					}
				}
			}
			return instance;
		}
	}

	public override SQLiteDBInfo.SQLiteTables SQLiteTable
	{
		get { return SQLiteDBInfo.SQLiteTables.LedFixture; }
	}

	protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
	{
		// Starts from the base map, so a column added below that repeats a base column name makes
		// Add throw.
		Dictionary<string, object> dataDictionary = base.GetDataDictionary(dataObject);

		// An argument that is not LedFixtureData returns the base map untouched.
		LedFixtureData data = dataObject as LedFixtureData;
		if (data != null)
		{
			dataDictionary.Add(LedFixtureTableColumns.ColorTempTypeId.ToString(), data.ColorTempTypeIdProcessor);
			dataDictionary.Add(LedFixtureTableColumns.HangingOptionTypeId.ToString(), data.HangingOptionTypeIdProcessor);
			dataDictionary.Add(LedFixtureTableColumns.CeilingThicknessTypeId.ToString(), data.CeilingThicknessTypeIdProcessor);
			dataDictionary.Add(LedFixtureTableColumns.ColorTypeId.ToString(), data.ColorTypeIdProcessor);
			dataDictionary.Add(LedFixtureTableColumns.LensTypeId.ToString(), data.LensTypeIdProcessor);
			dataDictionary.Add(LedFixtureTableColumns.OptionsTypeId.ToString(), data.OptionsTypeIdProcessor);
			dataDictionary.Add(LedFixtureTableColumns.LedFixtureInfoId.ToString(), data.LedFixtureInfoIdProcessor);
			dataDictionary.Add(LedFixtureTableColumns.ControlMethodInfoId.ToString(), data.ControlMethodInfoIdProcessor);
			// The last two columns use the GUI-suffixed properties, and here the column and
			// property names match, unlike the eight columns above.
			dataDictionary.Add(LedFixtureTableColumns.BeamIdGUI.ToString(), data.BeamIdGUI);
			dataDictionary.Add(LedFixtureTableColumns.LedFixtureLampWattageIdGUI.ToString(), data.LedFixtureLampWattageIdGUI);
		}

		return dataDictionary;
	}

	}
}
