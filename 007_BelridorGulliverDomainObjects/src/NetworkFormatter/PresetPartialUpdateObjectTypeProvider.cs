/*
 * Collects the project objects that a preset partial update must send, by asking
 * PartialTransferHelper for pending objects of each of six fixed object types, and tracks whether
 * any such objects exist. A single shared instance is built when the type is first used. Its
 * constructor runs the same per-type scan once to seed HasPendingChanges, without raising
 * PropertyChanged. After that the flag changes only through its setter, which notifies listeners,
 * so code that alters project state must set the flag to keep it current.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    /// <summary>
    /// Validator responsible for partial update for presets
    /// </summary>
    public class PresetPartialUpdateObjectTypeProvider : IPartialUpdateObjectTypeProvider, INotifyPropertyChanged
    {

        /// <summary>
        /// The static initializer runs the private constructor, so the first access to Instance
        /// triggers a full pending-change scan and captures project state at that moment.
        /// </summary>
        private static PresetPartialUpdateObjectTypeProvider instance = new PresetPartialUpdateObjectTypeProvider();

        /// <summary>
        /// responsible to have only one instance
        /// </summary>
        public static PresetPartialUpdateObjectTypeProvider Instance { get { return instance; } }

        /// <summary>
        /// Constructor
        /// </summary>
        private PresetPartialUpdateObjectTypeProvider()
        {
            this.hasPendingChanges = LoadAndCheckIfTheSystemHasPendingChanges();
        }

        #region IPartialUpdateObjectTypeProvider Members

        /// <summary>
        /// Get list of object type
        /// </summary>
        private List<ObjectType> ListOfObjectType
        {
            get
            {
                // A fresh list is built on every read, so callers cannot change the set, and this
                // order sets the order of the returned objects.
                return new List<ObjectType>() { ObjectType.OE_PROJECTNAME, ObjectType.OE_KEYPAD, ObjectType.OE_STATIONDEVICE, ObjectType.OE_STATIONMODULE, ObjectType.OE_KEYPADMODULE, ObjectType.SOFTWARE_MAJOR_VERSION };
            }
        }  

        /// <summary>
        /// Get all domain objects for which network transfer is required
        /// </summary>
        /// <returns>Return IEnumerable of IDomainObject</returns>
        public System.Collections.Generic.IEnumerable<IDomainObject> GetAllDomainObjectsThatNeedTransfer()
        {
            List<IDomainObject> domainObjects = new List<IDomainObject>();

            // Example: if only keypads and station modules have pending objects, the result holds
            // the keypads first, then the station modules, and nothing is merged across types.
            foreach (ObjectType type in ListOfObjectType)
            {
                domainObjects.AddRange(PartialTransferHelper.GetObjectsNeedingTransferForType(type, PartialTransferHelper.IsSingleSubSystemProject()));
            }

            return domainObjects;
        }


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
                // Equal values are ignored, so setting true twice raises the event only once.
                if (this.hasPendingChanges != value)
                {
                    this.hasPendingChanges = value;
                    if (PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(PendingChangesPropertyName));
                    }
                }
            }
        }


        /// <summary>
        /// Property name for Has peding network transfer changes
        /// </summary>
        private const string PendingChangesPropertyName = "HasPendingChanges";
        /// <summary>
        /// Event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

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
                // Any() lets the scan stop at the first type with a pending object; for example,
                // if the project name itself is pending, none of the other five types are queried.
                if (PartialTransferHelper.GetObjectsNeedingTransferForType(type, PartialTransferHelper.IsSingleSubSystemProject()).Any())
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }

        #endregion


        public System.Collections.Generic.IEnumerable<Belridor.Gulliver.Infrastructure.DomainObjectFramework.ICompilerProcessor> ListOfRegisteredCompilers
        {
            // Always returns null rather than an empty sequence, so callers must check for null
            // before enumerating.
            get { return null; }
        }




        #endregion
    }
}
