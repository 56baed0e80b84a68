/*
 * Exposes a preset's guest-presence-detection flag as 0 or 1, its type as a number, and its Xid.
 * Each value is read from the preset that the constructor casts once.
 */
using System;

using Belridor.Gulliver.DomainObjects;



namespace Belridor.Gulliver.DataProviderObjects
{
    public class PresetData : DataObjectBase
    {
        private Preset preset;
        public PresetData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            preset = domainObject as Preset;
        }

        public Int64 AffectedByGuestPresenceDetection
        {
            get
            {
                return Convert.ToUInt32(preset.IsGPDPreset);
            }
        }

        public Int64 PresetType
        {
            get
            {
                // The preset type is cast to Int32 and widened, so its underlying numeric value is
                // what gets sent.
                return (Int32)preset.PresetType;
            }
        }

        public string Xid
        {
            get
            {
                return preset.Xid;
            }
        }

        /// <summary>
        /// Only an explicit dispose clears the reference, and only while isDisposed is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    preset = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
