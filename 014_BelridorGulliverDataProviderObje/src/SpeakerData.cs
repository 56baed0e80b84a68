/*
 * Exposes a speaker's component number, its communications master device ID and its speaker
 * setting for transfer. DeviceComponentNumber and CommMasterComponentNumber both read the same
 * ComponentNumber, so they always match, whereas SwitchLegControllerData computes the two numbers
 * separately.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Contains data for a Speaker
    /// </summary>
    public class SpeakerData : DataObjectBase
    {
        #region Constructor

        private Speaker speaker;

        public SpeakerData(IDomainObject domainObject)
            : base(domainObject)
        {
            // Left null if the domain object is not a Speaker, and every property then throws
            // NullReferenceException.
            speaker = domainObject as Speaker;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Converts the ComponentNumber property    
        /// </summary>
        public long DeviceComponentNumber => speaker.ComponentNumber;

        /// <summary>
        /// Converts the ComponentNumber property    
        /// </summary>
        public long CommMasterComponentNumber => speaker.ComponentNumber;

        /// <summary>
        /// Converts the CommunicationsMasterDevice property    
        /// </summary>
        public long CommMasterDeviceID => GetDefaultID(speaker.CommunicationsMasterDevice);

        /// <summary>
        /// Converts the SpeakerSetting property    
        /// </summary>
        public long SpeakerSetting => (uint)speaker.SpeakerSetting;

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Cleared only on explicit disposal; properties read after this throw.
                    speaker = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
