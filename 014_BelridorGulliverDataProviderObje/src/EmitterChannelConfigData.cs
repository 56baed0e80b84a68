/*
 * Exposes an emitter channel configuration's channel type as a long, its CCT mixing strategy as
 * the enum itself, and its Xid, all read straight from the wrapped configuration.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class EmitterChannelConfigData : DataObjectBase
    {
        private EmitterChannelConfig EmitterChannelConfig;

        public EmitterChannelConfigData(IDomainObject domainObject)
            : base(domainObject)
        {
            EmitterChannelConfig = (EmitterChannelConfig)domainObject;
        }

        /// <summary>
        /// Returns the ChannelConfigType of the EmitterChannelConfig
        /// </summary>
        public long ChannelConfigType
        {
            get
            {
                // Cast through int, so the export gets the enum's underlying number.
                return (int)this.EmitterChannelConfig.ChannelConfigType;
            }
        }

        /// <summary>
        /// Returns the CctMixingStrategy of the EmitterChannelConfig
        /// </summary>
        public CctMixingStrategy CctMixingStrategy
        {
            get
            {
                // Returned as the typed enum, not as a number, unlike ChannelConfigType above.
                return this.EmitterChannelConfig.CctMixingStrategy;
            }
        }

        public string Xid
        {
            get
            {
                return EmitterChannelConfig.Xid;
            }
        }
    }
}
