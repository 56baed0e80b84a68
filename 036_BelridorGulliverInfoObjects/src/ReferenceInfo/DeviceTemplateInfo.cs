/*
 * Pairs a model info id with its channel types, turning the raw channel number into a ChannelTypes
 * value.
 */
using System;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public struct DeviceTemplateInfo
    {
        public UInt32 ModelInfoID;
        public Belridor.Gulliver.Infrastructure.myBelridorService.ChannelTypes Channels;
        public DeviceTemplateInfo(UInt32 modelInfoID, UInt32 channels)
        {
            ModelInfoID = modelInfoID;
            // Parsing the number's text keeps any value, named or not.
            Channels = (ChannelTypes)Enum.Parse(typeof(ChannelTypes), channels.ToString());
        }
    }
}
