/*
 * Describes a touchscreen area user interface to the data provider by its component number, the ID
 * of its DimmingSystem ancestor, the area it is assigned to, its display name and its default
 * function group. References are turned into IDs through GetDefaultID, and the name goes through
 * GetDefaultValue, both from the base class. Each property reads the wrapped interface again when
 * it is accessed.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper around TouchscreenAreaUserInterface that only exposes the specific properties needed for data provider.
    /// </summary>
    public class AreaTouchScreenUserInterfaceData : DataObjectBase
    {
        #region Private Data Members

        private TouchscreenAreaUserInterface touchScreenAreaUserInterface;
        #endregion

        #region Constructors

        /// <summary>
        /// Construct a AreaTouchScreenUserInterfaceData around passed touchscreen area user interface object.
        /// </summary>
        /// <param name="domainObject">the touchscreen area user interface object to wrap</param>
        public AreaTouchScreenUserInterfaceData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The as cast leaves the field null if the object is not a
            // TouchscreenAreaUserInterface.
            touchScreenAreaUserInterface = domainObject as TouchscreenAreaUserInterface;
        }
        #endregion

        #region Public Methods and Properties
        /// <summary>
        /// Gets the device component number.
        /// </summary>
        /// <value>
        /// The device component number.
        /// </value>
        public long DeviceComponentNumber
        {
            get { return touchScreenAreaUserInterface.ComponentNumber; }
        }

        /// <summary>
        /// Returns the same ComponentNumber as DeviceComponentNumber, so the interface's own
        /// component number is reported both as the device component and as the comm-master
        /// component.
        /// </summary>
        public long CommMasterComponentNumber
        {
            get { return touchScreenAreaUserInterface.ComponentNumber; }
        }
        /// <summary>
        /// Gets the comm master device ID.
        /// </summary>
        /// <value>
        /// The comm master device ID.
        /// </value>
        public long CommMasterDeviceID
        {
            // Walks up to an ancestor of type DimmingSystem through GetAncestorObject and reports
            // that object's ID as the comm master device.
            get { return GetDefaultID(touchScreenAreaUserInterface.GetAncestorObject(ObjectType.DimmingSystem)); }
        }

        /// <summary>
        /// Gets area id which device located.
        /// </summary>
        /// <value>
        /// The area a signed to ID.
        /// </value>
        public long AreaAssignedToID
        {
            // The area the interface is assigned to is reduced to its ID.
            get { return GetDefaultID(touchScreenAreaUserInterface.AreaAssignedTo); }
        }

        /// <summary>
        /// Gets display area name.
        /// </summary>
        /// <value>
        /// The display area name.
        /// </value>
        public string AreaName
        {
            // Uses the interface's DisplayAreaName, not the Name of the assigned area.
            get { return GetDefaultValue(touchScreenAreaUserInterface.DisplayAreaName); }
        }

        /// <summary>
        /// Gets wake up function group ID.
        /// </summary>
        /// <value>
        /// The wake up function group ID.
        /// </value>
        public long WakeUpFunctionGroupID
        {
            // The wake-up group is the interface's DefaultFunctionGroup, reduced to its ID.
            get { return GetDefaultID(touchScreenAreaUserInterface.DefaultFunctionGroup); }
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
                    // Clears the reference so this wrapper no longer holds the interface object
                    // after disposal.
                    touchScreenAreaUserInterface = null;
                }
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
