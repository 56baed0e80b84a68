/*
 * One RF channel of the reference data (ReferenceInfoObjectType.ChannelInfo): its id and channel
 * number. RFChannelInfoDataProvider and ControlStationDeviceInfo build it from the rows they read, and
 * each channel id is built once and shared through ReferenceInfoObjectCache. Declared nowhere in the
 * first commit; written from its callers.
 */
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ChannelInfo : ReferenceInfoObjectBase
    {
        private byte channel;

        private ChannelInfo() : base(ReferenceInfoObjectType.ChannelInfo)
        {
        }

        public byte Channel
        {
            get { return channel; }
        }

        /// <summary>
        /// The channel's frequency as the reference row gives it (text; 007's Project and 047's equipment view order
        /// the channels by it, parsed with the invariant culture); null where the row has no such column.
        /// </summary>
        public string Frequency { get; private set; }

        /// <summary>
        /// The channel number as text, as the channel lists of 007, 030 and 047 show and compare it.
        /// </summary>
        public string RFChannelString => channel.ToString(System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// How many times a device blinks to show this channel (047's activation tree shows it with the exit
        /// instructions); null where the row has no such column or value.
        /// </summary>
        public short? NumberOfBlinks { get; private set; }

        internal static ChannelInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            ChannelInfo channelInfo = (ChannelInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.ChannelInfo, reader.GetNotNullUInt32("ChannelInfoID"));
            if (channelInfo is null)
            {
                channelInfo = new ChannelInfo();
                channelInfo.InitializeFromDatabase(reader);
                ReferenceInfoObjectCache.GetCache().Cache.Add(channelInfo);
            }

            return channelInfo;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ChannelInfoID");
            channel = reader.GetByte("Channel");
            Frequency = reader.GetStringIfFieldNameExists("Frequency");
            NumberOfBlinks = reader.ColumnExists("NumberOfBlinks") ? reader.GetInt16("NumberOfBlinks") : null;
        }
    }
}
