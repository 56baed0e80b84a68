/*
 * Extends the fixture writer for LED classic fixtures. It keeps the map built by the fixture base
 * class and appends three IDs, keyed for the LedClassicFixture table.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters { public class LedClassicFixtureSQLiteDataWriter : FixtureSQLiteDataWriter {


		/// <summary>
		/// Only the instance field is declared here. The lock used in Instance must be a static
		/// member reached through the base class, because Instance is static.
		/// </summary>
		private static LedClassicFixtureSQLiteDataWriter instance;


	/// <summary>
	/// Singleton instance
	/// </summary>
	public static LedClassicFixtureSQLiteDataWriter Instance
	{
		get
		{
			if (instance == null)
			{
				lock(objectLock)
				{
					if (instance == null)
					{
						instance = new LedClassicFixtureSQLiteDataWriter();
					}
				}
			}
			return instance;
		}
	}

	public override SQLiteDBInfo.SQLiteTables SQLiteTable
	{
		get { return SQLiteDBInfo.SQLiteTables.LedClassicFixture; }
	}

	protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
	{
		// Builds on the base map first, so the three column names added below must differ from the
		// base's, or Add throws.
		Dictionary<string, object> dataDictionary = base.GetDataDictionary(dataObject);

		LedClassicFixtureData data = dataObject as LedClassicFixtureData;
		if (data != null)
		{										
			// Each column takes the Processor-suffixed property, for example LedFixtureInfoId is
			// filled from LedFixtureInfoIdProcessor.
			dataDictionary.Add(LedClassicFixtureTableColumns.LedFixtureInfoId.ToString(), data.LedFixtureInfoIdProcessor);
			dataDictionary.Add(LedClassicFixtureTableColumns.ChassisFinishId.ToString(), data.ChassisFinishIdProcessor);
			dataDictionary.Add(LedClassicFixtureTableColumns.ShellFinishId.ToString(), data.ShellFinishIdProcessor);
		}

		return dataDictionary;
	}

	}
}
