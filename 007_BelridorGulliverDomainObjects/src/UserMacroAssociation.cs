/*
 * Represents one link between a user and a macro preset; it is rebuilt from database rows through
 * the shared cache and written out for transfer. FetchInternal returns null for ids held by
 * DeleteManager, then returns the cached instance or builds one from a row. InitializeFromDatabase
 * attaches the user as a lazily loaded parent, copies the preset's name and asks the preset for
 * its associations. The preset link is a lazy reference managed through LazyLoadedMacroAssignedTo
 * and the association callbacks. Deleting the last association of a preset deletes the preset too.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain object that keeps track of user and macro association.
    /// </summary>
    public class UserMacroAssociation : DomainControlBase, IAssociationObject<UserMacroAssociation, Preset>
    {
        /// <summary>
        /// Null until a preset is loaded or assigned; reads go through LazyLoadedMacroAssignedTo,
        /// which returns null in that case.
        /// </summary>
        ReferenceLazyLoad<uint, ObjectType, Preset> macroPreset;

        private const string DefaultUserMacroAssociationName = "UserMacroAssociation";
        /// <summary>
        /// Several of these names serve both as reader column names in InitializeFromDatabase and
        /// as keys in WriteProperties, so renaming one changes both sides.
        /// </summary>
        private const string IdPropertyName = "Id";
        private const string ObjectTypePropertyName = "ObjectType";
        private const string DesignRevisionPropertyName = "DesignRevision";
        private const string DatabaseRevisionPropertyName = "DatabaseRevision";
        private const string ParentIdPropertyName = "ParentID";
        private const string ParentTypePropertyName = "ParentType";
        private const string SortOrderPropertyName = "SortOrder";
        private const string NeedsTransferPropertyName = "NeedsTransfer";
        private const string MacroAssgndPropertyName = "MacroAssignedToID";

        /// <summary>
        /// Private default constructor so create method should be used to create a UserMacroAssociation.
        /// </summary>
        private UserMacroAssociation()
        {
            ObjectType = ObjectType.UserMacroAssociation;
        }

        /// <summary>
        /// Macro Preset.
        /// </summary>
        public Preset MacroPreset
        {
            get
            {
                // Read-only from outside; the preset changes through SetPropertyInternal or the
                // association callbacks.
                return LazyLoadedMacroAssignedTo;
            }
        }

        /// <summary>
        /// Returns the macro preset from lazy reference. Otherwise, creates a new lazyreference.
        /// </summary>
        private Preset LazyLoadedMacroAssignedTo
        {
            get
            {
                if (macroPreset != null)
                {
                    return macroPreset.Value;
                }
                else
                {
                    return null;
                }
            }
            set
            { //Invokes Fetch method of Preset as lazy reference is null the first time
                // The first assignment creates the lazy reference; later ones set Value on the
                // existing reference instead of replacing it, unlike SetPropertyInternal, which
                // always builds a new one.
                if (macroPreset == null)
                {
                    macroPreset = new ReferenceLazyLoad<uint, ObjectType, Preset>(value);
                }
                else
                {
                    macroPreset.Value = value;
                }
            }
        }

        /// <summary>
        /// Returns the name of the macro preset if there is one, else the stored name.
        /// </summary>
        public override string Name
        {
            get
            {
                // While a preset is linked, its current name is returned, so renaming the preset
                // renames the association; the stored name is used only when there is no preset.
                if (MacroPreset != null)
                {
                    return MacroPreset.Name;
                }
                return name;
            }

            set
            {
                // Setting goes through SetProperty and changes the stored name, yet the getter
                // keeps showing the preset's name while one is linked.
                SetProperty("Name", value);
            }
        }

        /// <summary>
        /// This function does the common fetch tasks, given a specifc factory for creating the object.
        /// </summary>
        static private UserMacroAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids that DeleteManager reports as contained give null before the cache is consulted,
            // so even a cached instance is not returned for them.
            if (DeleteManager.IsContained(ObjectType.UserMacroAssociation, id))
            {
                return null;
            }

            // The cache is checked first, then the row is read by id or taken from the given
            // reader; both cached and new instances pass through ValidateAndReturn.
            UserMacroAssociation userMacroAssociation = Cache.GetCache().Get(ObjectType.UserMacroAssociation, id) as UserMacroAssociation;
            if (userMacroAssociation == null)
            {
                userMacroAssociation = new UserMacroAssociation();
                if (reader == null)
                {
                    userMacroAssociation.DBFetch(id);
                }
                else
                {
                    userMacroAssociation.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(userMacroAssociation);
        }

        /// <summary>
        /// Create a new UserMacroAssociation based on the information given.
        /// </summary>
        /// <param name="macroPreset"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        internal static UserMacroAssociation Create(Preset macroPreset, User user)
        {
            UserMacroAssociation macroAssociation = new UserMacroAssociation();
            return macroAssociation;
        }

        /// <summary>
        /// This method returns an object from the cache based on the information given.
        /// The information is found in the BelridorDataReader.
        /// <para>If no object can be found in the cache which meets these requirements an 
        /// object is created from the database with the information in the reader.</para>
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        static internal UserMacroAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetUserMacroAssociationIdFromReader(reader), reader);
        }


        /// <summary>
        /// This function allows or the fetching of the user macro association given the id from the database, 
        /// or if the the objects are in the cache, they can be returned from the cache.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static UserMacroAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetUserMacroAssociationIdFromReader(IBelridorDataReader reader)
        {
            // Value is read without a null check, so the row must hold a non-null
            // UserMacroAssociationID.
            return reader.GetUInt32("UserMacroAssociationID").Value;
        }

        /// <summary>
        /// This function fetches the data for the user macro association from the database and populates it into the instance.
        /// </summary>
        /// <param name="id"></param>
        protected void DBFetch(uint id)
        {
            // The query takes the association id and only its first row is used; with no row the
            // object stays unfilled.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_UserMacroAssociation"))
            {
                //Add the required parameters
                dbProvider.Add("@InpUserMacroAssnId", (uint?)id);
                //Execute
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                //Iterate through
                if (reader.Read())
                {
                    //Populate the values from the reader into the instance
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// This function populates the instance from the values in the given reader.
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            //Supress Events
            this.SuppressEvent = true;

            //Load property values from the database reader given. Use GetXXX methods if they are not defaults
            //nullable of type
            id = GetUserMacroAssociationIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            SetWhereUsed(whereUsedId);

            // The parent user is kept as an id with User.Fetch as loader, and unlike
            // UserAreaAssociation, nothing here reads it, so the user is not loaded during
            // initialization.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("UserID"), User.Fetch));
            databaseRevision = reader.GetNotNullUInt16(DatabaseRevisionPropertyName);
            sortOrder = reader.GetNotNullInt32(SortOrderPropertyName);
            // NeedsTransfer is taken from the row; WriteProperties writes it even for deleted
            // objects.
            needsTransfer = reader.GetBool(NeedsTransferPropertyName);

            // The object is marked old and cached before the preset is fetched, so a lookup of
            // this id while the preset gathers its associations finds this instance instead of
            // creating another.
            MarkOld();

            //Add this object to the cache. This has to be done before AddToListOfInstancesPerParent call.
            Cache.GetCache().Add(this);

            //get the macro preset
            Preset macroPreset = Preset.Fetch(reader.GetUInt32(MacroAssgndPropertyName).Value); 

            //If the macro is not yet deleted or null
            if (macroPreset != null && !macroPreset.IsDeleted)
            {
                // The name is copied only from a preset that exists and is not deleted. The local
                // macroPreset hides the field of the same name, so the field is left as it was.
                name = macroPreset.Name; //Update name to the macro pset name
                macroPreset.GetUserMacroAssociationsForThisPreset();
            }
            
            // The second MarkOld leaves the object marked old once the preset work is done, and
            // only then are events switched back on.
            MarkOld();
            SuppressEvent = false;
        }

        /// <summary>
        /// Delete the UserMacroAsscoiation and the corresponding macro preset.
        /// </summary>
        protected override void DeleteInternal()
        {
            // The preset is deleted along with this association only when this is its sole
            // association, a count of 1; with two or more, only this association goes.
            if (MacroPreset != null && MacroPreset.GetUserMacroAssociationsForThisPreset().Count == 1)
            {
                // Kept in a local variable because unassigning clears the link, after which
                // MacroPreset no longer returns the preset.
                Preset macroPresetDeleted = MacroPreset;
                //Nullify the MacroPreset reference
                MacroPreset.UnassignItemInternal(this);
                //Delete the preset with this userMacroAssociation. Deleting UserMacroAsscoiation will cause exception.
                macroPresetDeleted.Delete();
            }
            // The base delete always runs, whether or not the preset was deleted first.
            base.DeleteInternal();
        }
        
        /// <summary>
        /// This object has no children to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// This function sets the property based on the propertyName and the propertyValue given. This function doesnt check for authorized users. 
        /// It makes the authorization checks using the propertyName and delegates the authorized call to SetPropertyInternal on DomainObjectBase.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue;

            // Only MacroPreset is handled here, always by building a new lazy reference, and no
            // business-rule prevalidation runs first. The returned old value is the previous lazy
            // reference.
            if (propertyName == "MacroPreset")
            {
                oldValue = macroPreset;
                macroPreset = new ReferenceLazyLoad<uint, ObjectType, Preset>((Preset)propertyValue);
            }
            else
            {
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return oldValue;
        }

        /// <summary>
        /// Adds this object's id to the ObjectToProcessorMap.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Only the id is registered, with no processor list or master, unlike
            // UserAreaAssociation, which maps through its area.
            ObjectToProcessorMap.Add(Id);
        }

        ///<inheritdoc/>
        internal override void WriteProperties(IWriter writer)
        {
            // Deleted objects write only Id and NeedsTransfer; live ones add the where-used, type,
            // parent, preset and revision fields in between, with ObjectType and ParentType
            // written as ushort values.
            writer.Write(IdPropertyName, Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write(ObjectTypePropertyName, (ushort)(ObjectType));
                writer.Write(ParentIdPropertyName, BelridorParent.Id);
                writer.Write(ParentTypePropertyName, (ushort)(BelridorParent.ObjectType));
                // A live object must have a preset, since its Id is read here without a null
                // check.
                writer.Write(MacroAssgndPropertyName, MacroPreset.Id);//pass the macro preset ID
                ushort designRevision = 1;//Write the constant value Project ReadOnly Flag
                writer.Write(DesignRevisionPropertyName, designRevision);
                writer.Write(DatabaseRevisionPropertyName, this.DatabaseRevision);
                writer.Write(SortOrderPropertyName, SortOrder);
            }

            writer.Write(NeedsTransferPropertyName, NeedsTransfer);
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Walks every result set and every row, creating or reusing cached associations; ids
            // held by DeleteManager come back from FetchInternal as null.
            do
            {
                while (reader.Read())
                {
                    //Creating a new UserMacroAssociation loads all its data and is stored in the cache. This is a compromise for the sake of giving
                    //multi-level undo/redo.
                    UserMacroAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Sets up the association callbacks for this object.
        /// </summary>
        /// <param name="callbackMethods"></param>
        public void SetAssociationCallback(AssociationCallbackMethods<UserMacroAssociation, Preset> callbackMethods)
        {
            // The unassign delegate is bound to the preset linked when this runs, or is
            // NullUnassignDelegate when none is, and it does not follow later changes.
            callbackMethods.SetCallbackMethods(new AssociationBase<UserMacroAssociation, Preset>.GetAssignedObjectMethod(GetAssociatedMacro),
                                                 new AssociationBase<UserMacroAssociation, Preset>.SetAssignedObjectMethod(SetAssociatedMacro),
                                                 (LazyLoadedMacroAssignedTo != null) ? new AssociationBase<UserMacroAssociation, Preset>.UnassignObjectMethod(this.LazyLoadedMacroAssignedTo.UnassignItemInternal) : callbackMethods.NullUnassignDelegate,
                                                 new AssociationBase<UserMacroAssociation, Preset>.LoadAssignedObjectMethod(LoadAssociatedMacro));
        }

        private Preset GetAssociatedMacro()
        {
            return MacroPreset;
        }

        private void LoadAssociatedMacro(Preset macroPreset)
        {
            // Sets the preset without raising a property change or marking the object dirty,
            // unlike SetAssociatedMacro, which does both.
            if (LazyLoadedMacroAssignedTo != macroPreset)
            {
                LazyLoadedMacroAssignedTo = macroPreset;
            }
        }

        private void SetAssociatedMacro(Preset macroAssociatedTo)
        {
            // The comparison is by reference, so assigning the current preset again does nothing.
            if (LazyLoadedMacroAssignedTo != macroAssociatedTo)
            {
                LazyLoadedMacroAssignedTo = macroAssociatedTo;
                RaisePropertyChangeAndMarkDirty("MacroPreset");
            }
        }
    }
}
