/*
 * Extends the general fixture writer for shade fixtures, writing to the ShadeFixture table. It
 * first takes the map from FixtureSQLiteDataWriter.GetDataDictionary and then appends the
 * shade-specific columns. These cover jog, shade and fabric type, tube radius, fabric thickness,
 * speeds, size, communication type, window, drive, mount, top treatment and side channels. The
 * singleton reuses the parent's objectLock rather than declaring its own.
 */
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ShadeFixtureSQLiteDataWriter : FixtureSQLiteDataWriter
    {
        #region Private Members

        /// <summary>
        /// Declared in this class, so it holds only the shade writer and is distinct from any
        /// cached writer the parent keeps.
        /// </summary>
        private static ShadeFixtureSQLiteDataWriter instance;
        #endregion Private Members

        #region Public Methods
        /// <summary>
        /// new hides the inherited Instance. A call through ShadeFixtureSQLiteDataWriter.Instance
        /// returns this writer, while one through FixtureSQLiteDataWriter.Instance still resolves
        /// to the parent's property. Creation locks on FixtureSQLiteDataWriter.objectLock, so it
        /// contends with any parent code using that same lock.
        /// </summary>
        public new static ShadeFixtureSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (FixtureSQLiteDataWriter.objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ShadeFixtureSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Public Methods

        #region Public Members
        /// <summary>
        /// Replaces the inherited table choice with ShadeFixture.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.ShadeFixture;

        #endregion Public Members

        #region Protected Methods
        /// <summary>
        /// Base entries come first. If the argument is not a ShadeFixtureData, only what the
        /// fixture writer produced is returned. For a shade fixture, a shade column whose name
        /// matched a key the base had already added would make Add throw ArgumentException.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> valueDictionary = base.GetDataDictionary(dataObject);
            ShadeFixtureData shadeFixtureData = dataObject as ShadeFixtureData;
            if (shadeFixtureData != null)
            {
                // Keys are ShadeFixtureTableColumns member names; values go in as the record holds
                // them.
                valueDictionary.Add(ShadeFixtureTableColumns.JogTypeDistance.ToString(), shadeFixtureData.JogTypeDistance);
                valueDictionary.Add(ShadeFixtureTableColumns.ShadeType.ToString(), shadeFixtureData.ShadeType);
                valueDictionary.Add(ShadeFixtureTableColumns.FabricType.ToString(), shadeFixtureData.FabricType);
                valueDictionary.Add(ShadeFixtureTableColumns.TubeRadius.ToString(), shadeFixtureData.TubeRadius);
                valueDictionary.Add(ShadeFixtureTableColumns.FabricThickness.ToString(), shadeFixtureData.FabricThickness);
                valueDictionary.Add(ShadeFixtureTableColumns.DefaultSpeed.ToString(), shadeFixtureData.DefaultSpeed);
                valueDictionary.Add(ShadeFixtureTableColumns.CurrentSpeed.ToString(), shadeFixtureData.CurrentSpeed);
                valueDictionary.Add(ShadeFixtureTableColumns.Size.ToString(), shadeFixtureData.Size);
                valueDictionary.Add(ShadeFixtureTableColumns.ShadeJogTime.ToString(), shadeFixtureData.ShadeJogTime);
                valueDictionary.Add(ShadeFixtureTableColumns.JogDistance.ToString(), shadeFixtureData.JogDistance);
                valueDictionary.Add(ShadeFixtureTableColumns.ShadeCommunicationType.ToString(), shadeFixtureData.ShadeCommunicationType);
                valueDictionary.Add(ShadeFixtureTableColumns.WindowheightProcessor.ToString(), shadeFixtureData.WindowHeightProcessor);
                valueDictionary.Add(ShadeFixtureTableColumns.WindowwidthProcessor.ToString(), shadeFixtureData.WindowWidthProcessor);
                valueDictionary.Add(ShadeFixtureTableColumns.DrivetypeProcessor.ToString(), shadeFixtureData.DriveTypeProcessor);
                valueDictionary.Add(ShadeFixtureTableColumns.MountType.ToString(), shadeFixtureData.MountType);
                valueDictionary.Add(ShadeFixtureTableColumns.WindowcountProcessor.ToString(), shadeFixtureData.WindowCountProcessor);
                valueDictionary.Add(ShadeFixtureTableColumns.OtherShadeDetails.ToString(), shadeFixtureData.OtherShadeDetails);
                valueDictionary.Add(ShadeFixtureTableColumns.ToptreatmentProcessor.ToString(), shadeFixtureData.TopTreatmentProcessor);
                valueDictionary.Add(ShadeFixtureTableColumns.SidechannelsProcessor.ToString(), shadeFixtureData.SideChannelsProcessor);
            }
            return valueDictionary;
        }
        #endregion Protected Methods
    }
}
