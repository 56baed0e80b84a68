/*
 * Exposes an available option as the ID of its optional model info and its IsAuto setting. Both
 * are read from the wrapped AvailableOption on each access, through the base class's GetDefaultID
 * and GetDefaultValue.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A wrapper around AvailableOption that only exposes the specific properties needed for data provider.
    /// </summary>
    public class AvailableOptionData : DataObjectBase
    {
        #region Private Data Members

        private AvailableOption availableOption;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct a AvailableOptionData around passed available option object
        /// </summary>
        /// <param name="domainObject">the available option object to wrap</param>
        public AvailableOptionData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The as cast leaves the field null if the object is not an AvailableOption.
            availableOption = domainObject as AvailableOption;
        }
        #endregion


        #region Public Methods and Properties

        /// <summary>
        /// Gets the available option ID.
        /// </summary>
        /// <value>
        /// The available option ID.
        /// </value>
        public long AvailableOptionID
        {
            // The option's AvailableOptionalModelInfo reference is reported as its ID, not the
            // option's own ID.
            get { return GetDefaultID(availableOption.AvailableOptionalModelInfo); }
        }

        /// <summary>
        /// Gets the is auto.
        /// </summary>
        /// <value>
        /// The is auto.
        /// </value>
        public long IsAuto
        {
            // IsAuto goes through GetDefaultValue and is returned as long, unlike the boolean
            // flags elsewhere that use Convert.ToUInt32.
            get { return GetDefaultValue(availableOption.IsAuto); }
        }

        #endregion

        #region IDisposable Overrides
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> if we want to dispose managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // After this, reading either property dereferences a null field.
                    availableOption = null;
                }
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
