/*
 * Gathers the project objects that a space-type partial update must send: the project name, space
 * types, assembly types, assembly link types and the major software version entry. It also tracks
 * whether any of these are pending. A single instance, built on first use of the type, seeds
 * HasPendingChanges from one scan through PartialTransferHelper without raising PropertyChanged.
 * After that only the setter changes the flag, and it notifies listeners using the name held in
 * PENDINGCHANGESPROPERTYNAME.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    /// <summary>
    /// Validator responsible for partial update for space types
    /// </summary>
    public class SpaceTypePartialUpdateObjectTypeProvider : IPartialUpdateObjectTypeProvider, INotifyPropertyChanged
    {

        /// <summary>
        /// Static initialization runs the constructor's scan; PENDINGCHANGESPROPERTYNAME is a
        /// const, so it is available even though it is declared further down.
        /// </summary>
        private static SpaceTypePartialUpdateObjectTypeProvider instance = new SpaceTypePartialUpdateObjectTypeProvider();

        /// <summary>
        /// responsible to have only one instance
        /// </summary>
        public static SpaceTypePartialUpdateObjectTypeProvider Instance { get { return instance; } }

        /// <summary>
        /// Constructor
        /// </summary>
        private SpaceTypePartialUpdateObjectTypeProvider()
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
                // Only a change of value updates the field and raises PropertyChanged; assigning
                // the current value does nothing.
                if (this.hasPendingChanges != value)
                {
                    this.hasPendingChanges = value;
                    if (PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(PENDINGCHANGESPROPERTYNAME));
                    }
                }
            }
        }


        public System.Collections.Generic.IEnumerable<Belridor.Gulliver.Infrastructure.DomainObjectFramework.ICompilerProcessor> ListOfRegisteredCompilers
        {
            // Returns null, not an empty sequence, so callers that enumerate it must check for
            // null first.
            get { return null; }
        }

        /// <summary>
        /// Get list of object type
        /// </summary>
        private List<ObjectType> ListOfObjectType
        {
            get
            {
                // A new list is built on each read, and its order sets how objects are grouped in
                // the transfer list.
                return new List<ObjectType>() { ObjectType.OE_PROJECTNAME, ObjectType.OE_SPACETYPE, ObjectType.OE_ASSEMBLYLINKTYPE, ObjectType.OE_ASSEMBLYTYPE, ObjectType.SOFTWARE_MAJOR_VERSION };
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
                // Example: two changed space types and one changed assembly type give a three-item
                // list, with the space types first.
                domainObjects.AddRange(PartialTransferHelper.GetObjectsNeedingTransferForType(type, PartialTransferHelper.IsSingleSubSystemProject()));
            }

            return domainObjects;
        }



        /// <summary>
        /// Event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Must equal the property's name so that listeners matching on the name see the change.
        /// </summary>
        private const string PENDINGCHANGESPROPERTYNAME = "HasPendingChanges";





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
                // Returns true at the first type with a pending object, and false only after all
                // five types report none.
                if (PartialTransferHelper.GetObjectsNeedingTransferForType(type, PartialTransferHelper.IsSingleSubSystemProject()).Any())
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }
        #endregion


        #endregion
    }
}
