/*
 * Links one climate-control zone to the area that owns it, as a project domain object that is
 * loaded, cached, compiled, written and cloned with the rest of the project. New instances are
 * created under an area through Create. Existing ones are loaded through FetchInternal, which
 * skips objects pending deletion, reuses cached ones and otherwise fills a fresh object from a
 * reader or by id. The zone side is held in a lazily loaded reference that the association
 * framework reads and changes through the callbacks handed over in SetAssociationCallback. Each
 * instance listens to its parent's property changes, so a rename of the area is passed on to the
 * zone.
 */
using System.ComponentModel;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class HvacZoneAreaAssociation : ProjectDomainObjectBase, IAssociationObject<HvacZoneAreaAssociation, Zone>
    {        
        #region member variables
        /// <summary>
        /// Stays null until a zone is first set or loaded. Readers treat null as no zone, and
        /// WriteProperties writes it out as ZoneId 0.
        /// </summary>
        ReferenceLazyLoad<uint, ObjectType, Zone> associatedZone = null; 
        #endregion

        #region CTors
        /// <summary>
        /// Used only when loading from the database. The parent and the event listener are set up
        /// later by InitializeFromDatabase.
        /// </summary>
        private HvacZoneAreaAssociation()
        {
            ObjectType = ObjectType.HvacZoneAreaAssociation;
        }

        private HvacZoneAreaAssociation(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.HvacZoneAreaAssociation, name, belridorParent)
        {
            // Add the event listeners
            BelridorParent.PropertyChanged
                += new PropertyChangedEventHandler(BelridorParent_PropertyChanged);
        }
        #endregion

        #region Event handler methods
        /// <summary>
        /// Only a Name change on the parent is passed on, and only when a zone is assigned. The
        /// zone then raises HvacZoneAreaAssociationName and is marked dirty.
        /// </summary>
        private void BelridorParent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name" && this.AssociatedZone != null)
            {
                this.AssociatedZone.RaisePropertyChangeAndMarkDirty("HvacZoneAreaAssociationName");
            }
        }
        #endregion

        #region Factory methods
        private static HvacZoneAreaAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An object queued for deletion is never revived from the database or the cache, and
            // callers get null for it.
            if (DeleteManager.IsContained(ObjectType.HvacZoneAreaAssociation, id))
            {
                return null;
            }
            else
            {
                HvacZoneAreaAssociation association = Cache.GetCache().Get(ObjectType.HvacZoneAreaAssociation, id) as HvacZoneAreaAssociation;
                if (association == null)
                {
                    association = new HvacZoneAreaAssociation();
                    // With no reader, the row is loaded by id. Otherwise the reader's current row
                    // is used, so the caller must already have called Read.
                    if (reader == null)
                    {
                        association.DBFetch(id);
                    }
                    else
                    {
                        association.InitializeFromDatabase(reader);
                    }
                }
                return ValidateAndReturn<HvacZoneAreaAssociation>(association);
            }
        }

        internal static HvacZoneAreaAssociation Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new HvacZoneAreaAssociation(name, belridorParent);
        } 

        static internal HvacZoneAreaAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Takes the id from the current row. A null HvacZoneAreaAssociationId column makes
            // .Value throw InvalidOperationException.
            return FetchInternal(reader.GetUInt32("HvacZoneAreaAssociationId").Value, reader);
        }

        public static HvacZoneAreaAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        #endregion

        #region DB access methods
        protected void DBFetch(uint id)
        {
            using (IDBProvider helper = DataAccessManager.NewProjectProvider("sel_HvacZoneAreaAssociation"))
            {
                helper.Add("@InpHvacZoneAreaAssociationID", id);

                IBelridorDataReader reader = helper.ExecuteReader();

                // When no row matches the id, nothing is initialized and the object is not added
                // to the cache.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are filled, so assigning them during a load
            // raises no change notifications.
            SuppressEvent = true;
            //base class fetch
            id = reader.GetUInt32("HvacZoneAreaAssociationId").Value;
            uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedID);
            // The parent area is not loaded now. The reference calls Area.Fetch with ParentId when
            // it is first used.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetNotNullUInt32("ParentId"),
                new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(Area.Fetch)));
            // The name is not read from the row but built from the id; for example, id 42 gives
            // Default_42.
            name = "Default_" + id;
            sortOrder = reader.GetInt32("SortOrder").Value;

            #region load 1-1 object
            uint zoneId = reader.GetNotNullUInt32("HvacZoneId");
            // The zone is fetched eagerly here, but its association list is loaded only after this
            // object has been cached.
            Zone assignedZone = Zone.Fetch(zoneId); 
            #endregion

            MarkOld(); // forces state to go to Clean

            SuppressEvent = false;
            // Caching comes before the zone loads its associations. Any lookup of this id through
            // FetchInternal during that call therefore finds this instance instead of building a
            // second one.
            Cache.GetCache().Add(this);

            #region load 1-1 object
            if (assignedZone != null)
            {
                assignedZone.GetAssignedHvacZoneAreaAssociations();
            } 
            #endregion

            // Add the event listeners
            BelridorParent.PropertyChanged
                += new PropertyChangedEventHandler(BelridorParent_PropertyChanged);
        }
        #endregion

        protected override void DeleteDescendants()
        {
            //HvacZoneAreaAssociation has not child objects to delete
        }

        #region Compile
        /// <summary>
        /// Requires an assigned zone. The association is sent to the same processors as its zone,
        /// with the zone's first processor id passed separately. If the zone has no processors,
        /// only this object's id is registered.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            System.Collections.ObjectModel.ReadOnlyCollection<uint> processorsToTransferTo = AssociatedZone.ProcessorsToTransferToIds;
            if (processorsToTransferTo.Count > 0)
            {
                ObjectToProcessorMap.Add(this, processorsToTransferTo, processorsToTransferTo.First());
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        } 
        #endregion

        #region Write to database
        internal override void WriteProperties(IWriter writer)
        {
            // required actions
            writer.Write("Id", this.Id);

            // A deleted object writes only its Id, and every other column is skipped.
            if (IsDeleted)
            {
                return;
            }

            //optional members
            writer.Write("WhereUsedId", GetWhereUsedId());
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

            writer.Write("ObjectType", (ushort)ObjectType);
            writer.Write("ParentId", BelridorParent.Id);
            writer.Write("ParentType", (ushort)(BelridorParent.ObjectType));
            writer.Write("SortOrder", SortOrder);

            // 1-1 objects
            if (associatedZone != null && associatedZone.Value != null)
            {
                writer.Write("ZoneId", associatedZone.Value.Id);
            }
            else
            {
                writer.Write("ZoneId", 0u);// 0 serves as the NullUint32 equivalent for the dB procedure
            }
        }
        #endregion

        #region Static functions
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.DomainObjectIsNull, new object[] { "reader" });
            }
            // Walks every result set the reader holds, not just the first. The created objects are
            // not returned, so the call is used for its side effect of loading each row's object
            // into the cache.
            do
            {
                while ((reader.Read()))
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion

        #region CloneInternal
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            HvacZoneAreaAssociation clone = null;
            // Only an Area parent gets a new association, created under that area. The
            // original-to-clone pair is recorded in the clipboard cache.
            if (parent is Area)
            {
                clone = ((Area)parent).AddNewHvacZoneAreaAssociation();
                // The above function will create a new instance of the ProjectDomainObjectBase with Unchanged DB
                ClipboardContext.Instance.Cache.Add(this, clone);
            }
            // The clone is assigned to the original's zone, so copied associations point at the
            // same zone as their source.
            if (clone != null && AssociatedZone != null)
            {
                AssociatedZone.AssignItemInternal(clone);
            }
            return clone;
        }
        #endregion
        #region IAssociationObject<HvacZoneAreaAssociation,Zone> Members

        void IAssociationObject<HvacZoneAreaAssociation, Zone>.SetAssociationCallback(AssociationCallbackMethods<HvacZoneAreaAssociation, Zone> callbackMethods)
        {
            // The unassign delegate is bound to whichever zone is assigned when this runs. With no
            // zone, the framework's null delegate is used instead.
            callbackMethods.SetCallbackMethods(
                new AssociationBase<HvacZoneAreaAssociation, Zone>.GetAssignedObjectMethod(GetAssociatedZone),
                new AssociationBase<HvacZoneAreaAssociation, Zone>.SetAssignedObjectMethod(SetAssociatedZone),
                LazyLoadedAssociatedZone != null ? new AssociationBase<HvacZoneAreaAssociation, Zone>.UnassignObjectMethod(LazyLoadedAssociatedZone.UnAssignHvacZoneAreaAssociation) : callbackMethods.NullUnassignDelegate,
                new AssociationBase<HvacZoneAreaAssociation, Zone>.LoadAssignedObjectMethod(LoadAssociatedZone));
        }

        #region Associated Zone

        public Zone AssociatedZone
        {
            get
            {
                return LazyLoadedAssociatedZone;
            }
        }

        /// <summary>
        /// Wraps the lazy reference. Reading gives null when no reference exists yet. The first
        /// write creates a reference around the given zone, and later writes replace its value.
        /// </summary>
        private Zone LazyLoadedAssociatedZone
        {
            get
            {
                if (associatedZone != null)
                {
                    return associatedZone.Value;
                }
                return null;
            }
            set
            {
                if (associatedZone != null)
                {
                    associatedZone.Value = value;
                }
                else
                {
                    associatedZone = new ReferenceLazyLoad<uint, ObjectType, Zone>(value);
                }
            }
        }

        private Zone GetAssociatedZone()
        {
            return LazyLoadedAssociatedZone;
        }

        private void SetAssociatedZone(Zone newZone)
        {
            // Only a real change raises AssociatedZone and marks this object dirty. Setting the
            // same zone again does nothing.
            if (LazyLoadedAssociatedZone != newZone)
            {
                LazyLoadedAssociatedZone = newZone;
                RaisePropertyChangeAndMarkDirty("AssociatedZone");
            }
        }

        /// <summary>
        /// This method will be used to load the from database for an existing assignment
        /// during import an existing file from disk, or when crossloading data from database.
        /// This method should not do anything apart from setting the private member variable
        /// for the local zone.
        /// The private member variable must default to null.
        /// </summary>
        /// <param name="newZone"></param>
        private void LoadAssociatedZone(Zone newZone)
        {
            LazyLoadedAssociatedZone = newZone;
        }
        #endregion

        #region AssociatedArea
        /// <summary>
        /// Null when the parent is not an Area.
        /// </summary>
        public Area AssociatedArea
        {
            get
            {
                return BelridorParent as Area;
            }
        }
        #endregion
        #endregion
    }
}
