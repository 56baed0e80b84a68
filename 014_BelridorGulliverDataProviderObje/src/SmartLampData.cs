/*
 * Supplies the processor addressing that SmartLampBaseData leaves at 0: the system address in the
 * domain, the controlling processor's address in that system, and the link number on that
 * processor. The link number is LinkNodeInfoNumber minus 1, so number 1 gives 0 and 2 gives 1. A
 * LinkNode with no LinkAssignedTo gives 0.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Contains data specific to a SmartLamp
    /// </summary>
    public class SmartLampData : SmartLampBaseData
    {
        #region Constructor

        private SmartLamp smartLamp;

        public SmartLampData(IDomainObject domainObject)
             : base(domainObject)
        {
            // The base constructor has already cast the same object to SmartLampBase. This as cast
            // is null for lamp types other than SmartLamp, and the three overrides then throw
            // NullReferenceException.
            smartLamp = domainObject as SmartLamp;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Converts the ControllingProcessor property
        /// </summary>
        public override long System => smartLamp.GetAddressOfSystemInDomainZeroBased();

        /// <summary>
        /// Converts the ControllingProcessor property
        /// </summary>
        public override long ProcessorNumberOnSystem => (uint)(smartLamp.ControllingProcessor != null ? (int)smartLamp.ControllingProcessor.AddressOfProcessorInSystemZeroBased : 0);

        /// <summary>
        /// Converts the LinkAssignedTo property
        /// </summary>
        public override long LinkNumberOnProc => (uint)(smartLamp.LinkNode.LinkAssignedTo != null ? (int)smartLamp.LinkNode.LinkAssignedTo.GetOwnerLinkNode().LinkNodeInfo.LinkNodeInfoNumber - 1 : 0);

        #endregion
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    smartLamp = null;
                }

                // Disposal continues in SmartLampBaseData, which clears its own lamp reference.
                base.Dispose(disposing);
            }
        }
        #endregion
    };
}
