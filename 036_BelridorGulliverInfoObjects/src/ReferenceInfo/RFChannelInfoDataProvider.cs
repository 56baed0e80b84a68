/*
 * Answers questions about RF channels for the currently selected installation country: which
 * channels belong to a frequency band, their priority order, which are preferred, and the default
 * channel for a band. All answers filter one list of rows loaded lazily from a single query for
 * selectedCountry. SelectedLocationChanged drops that list when the country changes, and the next
 * query reloads it. GetProvider returns whatever instance the replaceable static resolver
 * supplies, and a fixed table built in the constructor maps Clear Connect Type X channel numbers
 * to colour info ids.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Provides the RF channel info based on the frequency, country and measurement units.
    /// This also provides the details on whether the channel is Preferred or not based on the location
    /// And default channel info
    /// </summary>
    public class RFChannelInfoDataProvider : IRFChannelInfoDataProvider
    {
        /// <summary>
        /// Returned by GetDefaultRFChannelForFrequencyType when no channel matches.
        /// </summary>
        const byte InvalidChannelNumber = 0xFF;

        private IList<LocationBasedChannelData> channelDataList;

        /// <summary>
        /// Country id passed to the channel query; change it only through SelectedLocationChanged
        /// so the cached list is dropped with it.
        /// </summary>
        private uint selectedCountry;

        private IDictionary<byte, uint> ccxChannelToColorInfoMap;

        #region [Singleton]

        /// <summary>
        /// Settable, so replacing the resolver changes what GetProvider returns for every later
        /// caller.
        /// </summary>
        public static IRFChannelInfoDataProviderResolver RFChannelInfoDataProviderResolver { get; set; } = new SingletonRFChannelInfoDataProviderResolver();

        public static IRFChannelInfoDataProvider GetProvider()
        {
            return RFChannelInfoDataProviderResolver.ResolveRFChannelInfoDataProvider();
        }

        #endregion //[Singleton]

        #region [Constructors]

        /// <summary> Constructor </summary>
        internal RFChannelInfoDataProvider()
        {
            InitializeCCXChannelToColorInfoMap();
        }

        #endregion [Constructors]

        #region [Private Properties]

        /// <summary>
        /// Gets the channel list for available frequencies
        /// </summary>
        private IList<LocationBasedChannelData> ChannelData
        {
            get
            {
                // Loaded once per country; Clear or a country change sets the list back to null.
                if (channelDataList == null)
                {
                    channelDataList = new List<LocationBasedChannelData>();
                    using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("Sel_FrequencyTypeToChannelInfo", true))
                    {
                        provider.Add("@LocationCountryId", selectedCountry);
                        IBelridorDataReader reader = provider.ExecuteReader();

                        while (reader.Read())
                        {
                            RFFrequencyType frequencyType = (RFFrequencyType)reader.GetNotNullInt32("FREQTYPE");
                            ChannelInfo channelInfo = ChannelInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            short priority = reader.GetNotNullInt16("Priority");
                            bool isPreferred = reader.GetBool("IsPreferred");
                            channelDataList.Add(new LocationBasedChannelData(frequencyType, channelInfo, priority, isPreferred));
                        }
                    }
                }
                return channelDataList;
            }
        }

        #endregion //[Private Properties]

        #region [IRFChannelInfoDataProvider]

        /// <summary> Provides the RF channel info </summary>        
        public IEnumerable<ChannelInfo> GetRFChannels(RFFrequencyType frequency)
        {
            // The requested type is expanded into the types it contains. Channels are taken per
            // type in priority order and appended type by type, so priority order holds within a
            // type but not across the whole result.
            List<ChannelInfo> channelInfos = new List<ChannelInfo>();
            List<RFFrequencyType> frequencyValues = frequency.GetAllContainedRFFrequencyTypes();
            foreach (var frequencyValue in frequencyValues)
            {
                channelInfos.AddRange(ChannelData
                    .Where(data => data.RFFrequencyType == frequencyValue)
                    .OrderBy(data => data.Priority)
                    .Select(d => d.ChannelInfo));
            }
            // Distinct drops a channel met again under a later type, using ChannelInfo's equality.
            return channelInfos.Distinct();
        }

        /// <summary> Selected location change handling </summary>
        /// <param name="locationCountryId">New Location country name</param>
        public void SelectedLocationChanged(uint locationCountryId)
        {
            // Setting the same country again keeps the loaded list.
            if (this.selectedCountry != locationCountryId)
            {
                this.selectedCountry = locationCountryId;
                Clear();
            }
        }

        /// <summary> Fetch Clear connect channel info </summary>
        public IEnumerable<ChannelInfo> GetAllClearConnectChannels()
        {
            // Returns every channel whose type is not a Type X mesh frequency, by priority. The
            // query is deferred but bound to the list loaded at call time, so a later Clear does
            // not change an enumerable already returned.
            return GetClearConnectTypeAChannel()
                .OrderBy(data => data.Priority).Select(data => data.ChannelInfo);
        }

        /// <summary> Fetch clear connect type A channel data </summary>
        private IEnumerable<LocationBasedChannelData> GetClearConnectTypeAChannel()
        {
            return ChannelData.Where(data => !data.RFFrequencyType.IsClearConnectTypeXMeshFrequency());
        }

        /// <summary> Fetch clear connect type X channel info </summary>
        public IEnumerable<ChannelInfo> GetClearConnectTypeXChannels()
        {
            // ToList gives the caller a snapshot taken at call time.
            return ChannelData.Where(data => data.RFFrequencyType.IsClearConnectTypeXMeshFrequency())
                .OrderBy(data => data.Priority).Select(data => data.ChannelInfo).ToList();
        }

        /// <summary> Fetch channel info </summary>
        public IEnumerable<ChannelInfo> GetRFChannelsForFrequencyMask(RFFrequencyType frequencValue)
        {
            List<LocationBasedChannelData> channelDatas = new List<LocationBasedChannelData>();
            // Every defined enum value whose bits all lie inside the mask is included, combined
            // members too: for a mask made of two single-bit members, rows of either member, and
            // of a member equal to both combined, are gathered. The final OrderBy is stable, so
            // rows with equal priority keep the order in which their types were met.
            foreach (RFFrequencyType frequency in Enum.GetValues(typeof(RFFrequencyType)))
            {
                if ((frequency & frequencValue) == frequency)
                {
                    channelDatas.AddRange(ChannelData.Where(data => data.RFFrequencyType == frequency));
                }
            }

            return channelDatas.OrderBy(data => data.Priority).Select(data => data.ChannelInfo);
        }

        /// <summary> Fetch preferred clear connect channel data </summary>
        public IEnumerable<ChannelInfo> GetPreferredClearConnectTypeXChannels()
        {
            return ChannelData
                .Where(data => data.RFFrequencyType.IsClearConnectTypeXMeshFrequency() && data.IsPreferredByCurrentLocation)
                .OrderBy(data => data.Priority).Select(data => data.ChannelInfo).ToList();
        }

        /// <summary> Fetch clear connect type x channel color Info id</summary>
        public uint GetClearConnectTypeXChannelColorInfoId(byte channel)
        {
            // Throws KeyNotFoundException for a channel number not in the map, which holds only 11
            // to 26.
            return ccxChannelToColorInfoMap[channel];
        }

        /// <summary> Initialize CCX channel color map </summary>
        private void InitializeCCXChannelToColorInfoMap()
        {
            // The null check means the table is built once per provider instance.
            if (ccxChannelToColorInfoMap == null)
            {
                ccxChannelToColorInfoMap = new Dictionary<byte, uint>
                {
                    {20, 4}, 
                    {25, 1},
                    {11, 2},
                    {12, 5},
                    {13, 6},
                    {14, 7},
                    {15, 16},
                    {16, 8},
                    {17, 9},
                    {18, 10},
                    {19, 11},
                    {21, 12},
                    {22, 13},
                    {23, 14},
                    {24, 3},
                    {26, 15},
                };
            }
        }

        public bool IsPreferredClearConnectTypeXChannel(byte channel)
        {
            // Only the first Type X row for the channel is consulted, so its preferred flag
            // decides; a channel with no Type X row is not preferred.
            LocationBasedChannelData channelInfo = ChannelData.FirstOrDefault(d => d.ChannelInfo.Channel == channel && d.RFFrequencyType.IsClearConnectTypeXMeshFrequency());
            return channelInfo != null && channelInfo.IsPreferredByCurrentLocation;
        }

        /// <summary> Fetch default channel info </summary>
        public byte GetDefaultRFChannelForFrequencyType(RFFrequencyType frequencyType)
        {
            LocationBasedChannelData channelData = null;
            // None gives InvalidChannelNumber without touching the database.
            if (frequencyType!= RFFrequencyType.None)
            {
                // Type X bands only consider channels preferred for the current country; other
                // bands take any channel. Either way the type must match exactly, not as a mask,
                // and the lowest Priority wins.
                if (frequencyType.IsClearConnectTypeXMeshFrequency())
                {
                    channelData = ChannelData
                        .Where(d => d.RFFrequencyType == frequencyType && d.IsPreferredByCurrentLocation)
                        .OrderBy(d => d.Priority)
                        .FirstOrDefault();
                }
                else
                {
                    channelData = ChannelData
                        .Where(d => d.RFFrequencyType == frequencyType)
                        .OrderBy(d => d.Priority)
                        .FirstOrDefault();
                }
            }
            // No matching row, or None, yields InvalidChannelNumber.
            if (channelData == null)
                return InvalidChannelNumber;

            return channelData.ChannelInfo.Channel;
        }

        /// <summary> Clears the channel cache </summary>
        public void Clear()
        {
            channelDataList = null;
        }

        #endregion // [IRFChannelInfoDataProvider]
    }

    /// <summary>
    /// One row of the channel query: the frequency type, the channel, its priority for ordering
    /// (lower comes first) and whether the selected country prefers it. Immutable after
    /// construction.
    /// </summary>
    class LocationBasedChannelData
    {
        internal RFFrequencyType RFFrequencyType { get; private set; }
        internal ChannelInfo ChannelInfo { get; private set; }
        internal short Priority { get; private set; }
        internal bool IsPreferredByCurrentLocation { get; private set; }

        internal LocationBasedChannelData(RFFrequencyType rfFrequency, ChannelInfo channelInfo, short priority, bool isPreferredByCurrentLocation)
        {
            RFFrequencyType = rfFrequency;
            ChannelInfo = channelInfo;
            Priority = priority;
            IsPreferredByCurrentLocation = isPreferredByCurrentLocation;
        }
    }
}
