/*
 * Gathers the project objects that a timeclock verification settings partial update must send,
 * drawn from four object types, and tracks whether any are pending. The single instance seeds
 * HasPendingChanges from one scan when the type is first used, without raising PropertyChanged.
 * Unlike the other providers, it exposes CheckIfTheSystemHasPendingChanges, which rescans and can
 * raise the flag through the notifying setter. Its own scan method stays private.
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
    public class TimeclockVerificationSettingsPartialUpdateObjectTypeProvider : IPartialUpdateObjectTypeProvider, INotifyPropertyChanged
    {

        /// <summary>
        /// The constructor's scan runs here, once, when the type is initialized.
        /// </summary>
        private static TimeclockVerificationSettingsPartialUpdateObjectTypeProvider instance = new TimeclockVerificationSettingsPartialUpdateObjectTypeProvider();

        /// <summary>
        /// responsible to have only one instance
        /// </summary>
        public static TimeclockVerificationSettingsPartialUpdateObjectTypeProvider Instance { get { return instance; } }

        /// <summary>
        /// Constructor
        /// </summary>
        private TimeclockVerificationSettingsPartialUpdateObjectTypeProvider()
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
                // Equal values are ignored, so assigning the same value again raises no event.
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
                // Only these four types are checked, so edits to other kinds of object never make
                // this provider report pending changes.
                return new List<ObjectType>() { ObjectType.OE_PROJECTNAME, ObjectType.OE_ASSEMBLYLINKTYPE, ObjectType.OE_TIMECLOCKVERIFICATIONSETTINGS, ObjectType.SOFTWARE_MAJOR_VERSION };
            }
        }

        /// <summary>
        /// Checks for pending changes and sets HasPendingChanges when there are any.
        /// </summary>
        /// <returns>True if the system has pending changes</returns>
        public bool CheckIfTheSystemHasPendingChanges()
        {
            // Rescans on every call, but the result can only set the flag, never clear it: if the
            // scan finds nothing while HasPendingChanges is already true, the flag stays true even
            // though false is returned. Example: a first call finds a pending setting, so the flag
            // goes true and listeners are told; after the transfer, a second call returns false
            // and leaves the flag unchanged.
            bool hasPendingChange = LoadAndCheckIfTheSystemHasPendingChanges();
            if (hasPendingChange)
                HasPendingChanges = true;

            return hasPendingChange;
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
                // Objects are appended type by type in list order, starting with the project name.
                domainObjects.AddRange(PartialTransferHelper.GetObjectsNeedingTransferForType(type, PartialTransferHelper.IsSingleSubSystemProject()));
            }

            return domainObjects;
        }



        #region LAP


        /// <summary>
        /// Check if the system has pending changes.
        /// </summary>
        /// <returns> returns true if has pending changes</returns>
        private bool LoadAndCheckIfTheSystemHasPendingChanges()
        {
            List<IDomainObject> list = new List<IDomainObject>();
            bool flag = false;
            foreach (ObjectType type in ListOfObjectType)
            {

                // Stops at the first type with pending objects, so at most four helper queries are
                // made.
                if (PartialTransferHelper.GetObjectsNeedingTransferForType(type, PartialTransferHelper.IsSingleSubSystemProject()).Any())
                {
                    flag = true;
                    break;
                }

            }

            return flag;
        }
        #endregion


        /// <summary>
        /// Event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;



        public System.Collections.Generic.IEnumerable<Belridor.Gulliver.Infrastructure.DomainObjectFramework.ICompilerProcessor> ListOfRegisteredCompilers
        {
            // Always returns null, so callers must check for null before enumerating.
            get { return null; }
        }




        #endregion
    }
}
