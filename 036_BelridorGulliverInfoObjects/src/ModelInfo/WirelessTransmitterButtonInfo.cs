/*
 * Turns one database row into a wireless transmitter button entry that links a button record to a
 * button position record. CreateNew builds the object, fills it from the reader and adds it to the
 * application-level model info cache. The two related records are held as ids inside
 * ReferenceLazyLoad wrappers, and the properties read them through Value.
 */
using System.Linq;
 using Belridor.PCDesigner.DatabaseAccessServices;
 using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents a WirelessTransmitterButton
    /// </summary>
    public class WirelessTransmitterButtonInfo
        : ModelInfoObjectBase
    {
        /// <summary>
        /// The private members
        /// </summary>
        ReferenceLazyLoad<uint, ModelInfoObjectType, ButtonInfo> buttonInfo;

        /// <summary>
        /// Each wrapper holds the id read from the row together with the Fetch method of the
        /// related type.
        /// </summary>
        ReferenceLazyLoad<uint, ModelInfoObjectType, ButtonPositionInfo> buttonPositionInfo;


        #region Constructors
        /// <summary>
        /// Private, so CreateNew is the only way to build an instance.
        /// </summary>
        private WirelessTransmitterButtonInfo()            
            : base(ModelInfoObjectType.WirelessTransmitterButtonInfo)
        {
        }
        #endregion  // Constructors



        #region Properties
        public ButtonInfo ButtonInfo
        {
            get { return this.buttonInfo.Value;}
        }
 
        public ButtonPositionInfo ButtonPositionInfo
        {
            get { return this.buttonPositionInfo.Value;}
        }
 
        #endregion  // Properties


        /// <summary>
        /// Creates a new instance of WirelessTransmitterButtonInfo, loads the data from
        /// disk and adds it to the in-memory cache.
        /// </summary>
        /// <param name="reader">A data reader positioned on the current row</param>
        /// <returns>A new WirelessTransmitterButtonInfo</returns>
        internal static WirelessTransmitterButtonInfo CreateNew(IBelridorDataReader reader)
        {
            // No cache lookup comes before the Add below, so each call builds a new object and
            // adds it to the cache.
            WirelessTransmitterButtonInfo newObject = new WirelessTransmitterButtonInfo();
            newObject.InitializeFromDatabase(reader);
            
            // Add the in-memory object to the App-Level Cache
            ModelInfoController.GetController().ModelInfoObjectCache.Add(newObject);

            // return the reference.
            return newObject;
        }
        

        /// <summary>
        /// Initializes the object from the database
        /// </summary>
        /// <param name="reader">A data reader positioned on the current row</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Only the two ids are read from the row here. The related ButtonInfo and
            // ButtonPositionInfo are reached later through the Value of each wrapper. GetUInt32 is
            // the nullable reader call, not GetNotNullUInt32.
            buttonInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ButtonInfo>(reader.GetUInt32("ButtonInfoID"), ButtonInfo.Fetch);
            buttonPositionInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ButtonPositionInfo>(reader.GetUInt32("ButtonPositionInfoID"), ButtonPositionInfo.Fetch);
        }
    }
}
