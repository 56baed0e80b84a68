/*
 * Flattens an emitter into export values: its integration id, its links to zone, controller,
 * composite emitter, gain group and channel configuration, and its level tuning. Links that must
 * always carry a number go through GetDefaultID. The composite emitter, gain group and channel
 * configuration links return null when absent. Stored levels (absolute minimum, high end, low end)
 * are converted by Utilities.CalculateProcessorLevel, while the physical ends are returned as
 * stored.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Object providing data for Emitter.
    /// </summary>
    public class EmitterData : DataObjectBase
    {
        private Emitter emitter;

        public EmitterData(IDomainObject domainObject)
            : base(domainObject)
        {
            emitter = (Emitter)domainObject;
        }

        /// <summary>
        /// Gets Integration Id.
        /// </summary>
        public long IntegrationID
        {
            get
            {
                return GetDefaultValue(emitter.IntegrationId);
            }
        }

        /// <summary>
        /// Gets ChromaZoneID.
        /// </summary>
        public long ChromaZoneID
        {
            get
            {
                // The zone link is exported under the ChromaZoneID name and is defaulted by
                // GetDefaultID when absent.
                return this.GetDefaultID(emitter.AssociatedZone);
            }
        }

        /// <summary>
        /// Gets OutputNumberOnLink.
        /// </summary>
        public long OutputNumberOnLink
        {
            get
            {
                return GetDefaultValue(emitter.OuputNumberOnLink);
            }
        }

        /// <summary>
        /// Gets EmitterControllerID.
        /// </summary>
        public long EmitterControllerID
        {
            get
            {
                return GetDefaultID(this.emitter.ZonableControllerAssignedTo);
            }
        }

        /// <summary>
        /// Gets the id of Associated Composite Emittter
        /// </summary>
        public long? CompositeEmitterID
        {
            get
            {
                // Returns null rather than a default id when the emitter belongs to no composite
                // emitter.
                if (null == this.emitter.AssociatedCompositeEmitter)
                {
                    return null;
                }
                return (long)this.emitter.AssociatedCompositeEmitter.Id;
            }
        }

        /// <summary>
        /// Gets GainGroupID.
        /// </summary>
        public long? GainGroupID
        {
            get
            {
                // A missing gain group gives null instead of a default id.
                if (null == emitter.GainGroupAssignedTo)
                {
                    return null;
                }
                return emitter.GainGroupAssignedTo.Id;
            }
        }

        /// <summary>
        /// Gets AbsoluteMinimumLevel.
        /// </summary>
        public long AbsoluteMinimumLevel
        {
            get
            {
                // The stored level is converted by Utilities.CalculateProcessorLevel, the same
                // conversion that HighEnd and LowEnd use, but the result is exposed here as long
                // rather than double.
                return Utilities.CalculateProcessorLevel(emitter.AbsoluteMinimumLevel);
            }
        }

        /// <summary>
        /// Gets Load type of emitter.
        /// </summary>
        public long LoadType
        {
            get 
            {
                return (int)emitter.LoadType;
            }
        }

		/// <summary>
		/// Gets HighEnd.
		/// </summary>
		public double HighEnd
		{
			get
			{
				// Uses the same conversion as AbsoluteMinimumLevel, exposed as double.
				return Utilities.CalculateProcessorLevel(emitter.HighEnd);
			}
		}

		/// <summary>
		/// Gets LowEnd.
		/// </summary>
		public double LowEnd
		{
			get
			{
				return Utilities.CalculateProcessorLevel(emitter.LowEnd);
			}
		}

        /// <summary>
        /// Gets physical highend of emitter.
        /// </summary>
        public long PhysicalHighEnd
        {
            get 
            {
                // Returned as stored, without the CalculateProcessorLevel conversion applied to
                // HighEnd and LowEnd.
                return emitter.PhysicalHighEnd;
            }
        }

        /// <summary>
        /// Gets physical low end of emitter.
        /// </summary>
        public long PhysicalLowEnd
        {
            get 
            {
                return emitter.PhysicalLowEnd;
            }
        }

        /// <summary>
        /// Gets boolean value indicating support for high-end and low-end.
        /// </summary>        
        public bool IsTuningSettingsSupported
        {
            get 
            {
                // Decided by the emitter's load type through LoadTypeDefaultValues, not by any
                // value set on this emitter.
                return LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(emitter.LoadType);
            }
        }

        /// <summary>
        ///  Gets EmitterChannelConfigID.
        /// </summary>
        public long? EmitterChannelConfigID
        {
            get
            {
                // The link is checked for null before Id is read, so a missing channel
                // configuration gives null instead of throwing.
                if (emitter.EmitterChannelConfigAssignedTo == null)
                {
                    return null;
                }

                return this.GetNullableValue(emitter.EmitterChannelConfigAssignedTo.Id);
            }
        }

        /// <summary>
        /// To get xid of the Emitter object
        /// </summary>
        public string Xid
        {
            get
            {
                return emitter.Xid;
            }
        }
    }
}
