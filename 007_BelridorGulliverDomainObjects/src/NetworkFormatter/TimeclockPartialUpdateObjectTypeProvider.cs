/*
 * Gathers the project objects that a timeclock partial update must send, by querying
 * PartialTransferHelper for each of nineteen object types covering the project name, enclosures,
 * keypads, spaces, DMX, mounting and processors. It also tracks whether any objects are pending.
 * As in the other providers, a single instance is created on first use, and its constructor seeds
 * HasPendingChanges from one scan without raising PropertyChanged; later changes go through the
 * notifying setter. IsProjectSummaryTransitionNeeded works separately and reads the whole
 * domain-object cache instead of the transfer helper.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    /// <summary>
    /// Validator responsible for partial update for TimeClock
    /// </summary>
    public class TimeclockPartialUpdateObjectTypeProvider : IPartialUpdateObjectTypeProvider, INotifyPropertyChanged
    {

        /// <summary>
        /// Creating the instance here runs the pending-change scan once, when the type is
        /// initialized.
        /// </summary>
        private static TimeclockPartialUpdateObjectTypeProvider instance = new TimeclockPartialUpdateObjectTypeProvider();

        /// <summary>
        /// responsible to have only one instance
        /// </summary>
        public static TimeclockPartialUpdateObjectTypeProvider Instance { get { return instance; } }

        /// <summary>
        /// Constructor
        /// </summary>
        private TimeclockPartialUpdateObjectTypeProvider()
        {
            this.hasPendingChanges = LoadAndCheckIfTheSystemHasPendingChanges();
        }

        #region IPartialUpdateObjectTypeProvider Members

        /// <summary>
        /// Property to indicate if and peding changes with respect to Network is there in the system
        /// </summary>
        private bool hasPendingChanges;
        public bool HasPendingChanges
        {
            get
            {
                return this.hasPendingChanges;
            }
            set
            {
                // Only a real change updates the field and notifies; the literal name must match
                // the property so that listeners recognize it.
                if (this.hasPendingChanges != value)
                {
                    this.hasPendingChanges = value;
                    if (PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs("HasPendingChanges"));
                    }
                }
            }
        }

        /// <summary>
        /// Get list of object type
        /// </summary>
        private List<ObjectType> ListOfObjectType
        {
            get
            {
                // Rebuilt on every read; this order fixes how the transferred objects are grouped
                // in GetAllDomainObjectsThatNeedTransfer.
                return new List<ObjectType>() { ObjectType.OE_PROJECTNAME, ObjectType.OE_ENCLOSURE, ObjectType.OE_KEYROLLMODE, ObjectType.OE_BUTTONROLLMODE, ObjectType.OE_KEYCONFIGURATION, ObjectType.OE_TIMECLOCKMODE, ObjectType.OE_CLEANUP, ObjectType.OE_MOUNTING, ObjectType.OE_MOUNTINGCONFIGURATION, ObjectType.OE_SPACE, ObjectType.OE_DMX, ObjectType.OE_KEYPAD, ObjectType.OE_STATIONDEVICE, ObjectType.OE_STATIONMODULE, ObjectType.OE_KEYPADMODULE, ObjectType.OE_KETRAHOSTENCLOSURE, ObjectType.OE_KETRASLAVEENCLOSURE, ObjectType.OE_KETRAPROCESSOR, ObjectType.SOFTWARE_MAJOR_VERSION };
            }
        }

        /// <summary>
        /// Get all domain objects for which network transfer is required
        /// </summary>
        /// <returns>Return IEnumerable of IDomainObject</returns>
        public System.Collections.Generic.IEnumerable<IDomainObject> GetAllDomainObjectsThatNeedTransfer()
        {
            List<IDomainObject> domainObjects = new List<IDomainObject>();

            foreach (ObjectType type in ListOfObjectType)
            {
                // With nineteen types, the helper is called nineteen times, and each call also
                // re-evaluates IsSingleSubSystemProject.
                domainObjects.AddRange(PartialTransferHelper.GetObjectsNeedingTransferForType(type, PartialTransferHelper.IsSingleSubSystemProject()));
            }

            return domainObjects;
        }




        #region LAP


        /// <summary>
        /// Check if the system has pending changes.
        /// </summary>
        /// <returns> returns true if has pending changes</returns>
        internal bool LoadAndCheckIfTheSystemHasPendingChanges()
        {
            List<IDomainObject> list = new List<IDomainObject>();
            bool flag = false;
            foreach (ObjectType type in ListOfObjectType)
            {
                // Stops at the first type with pending objects; when nothing is pending, all
                // nineteen types are queried before false is returned.
                if (PartialTransferHelper.GetObjectsNeedingTransferForType(type, PartialTransferHelper.IsSingleSubSystemProject()).Any())
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }
        #endregion

        public bool IsProjectSummaryTransitionNeeded()
        {
            bool status = false;
            var allObjects = CacheManager.GetAllDomainObjects();
            // The foreach casts every cached object to DomainObjectBase, so the cache must hold
            // only that type or the loop throws InvalidCastException.
            foreach (DomainObjectBase domainObject in allObjects)
            {
                if (domainObject.ObjectType == ObjectType.OE_ENCLOSURE || domainObject.ObjectType == ObjectType.OE_SPACE)
                {
                    // Only added or removed enclosures and spaces count, so an enclosure that is
                    // merely edited leaves the result false. Example: one new space among fifty
                    // unchanged objects returns true as soon as that space is reached.
                    if (domainObject.IsNew || domainObject.IsDeleted)
                    {
                        status = true;
                        break;
                    }
                }
            }
            return status;

        }


        /// <summary>
        /// Event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public System.Collections.Generic.IEnumerable<Belridor.Gulliver.Infrastructure.DomainObjectFramework.ICompilerProcessor> ListOfRegisteredCompilers
        {
            // Returns null rather than an empty sequence, so callers must check for null before
            // enumerating.
            get { return null; }
        }

        #endregion
    }
}
