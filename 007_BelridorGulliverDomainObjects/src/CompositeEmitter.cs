/*
 * Represents the combined light output of a LinearSmartLamp as a cached domain object. It is
 * loaded from the project database, linked to a Zone and a CompositeEmitterController, and written
 * back through a visitor. Fetch and the bulk loader share FetchInternal. It skips objects pending
 * deletion, returns a cached instance if one exists, and otherwise builds one from a reader row or
 * a stored-procedure query. InitializeFromDatabase fills fields directly with events suppressed,
 * wraps the zone and controller ids in lazy references, marks the object old and adds it to the
 * cache. Association links change through the callbacks handed to the association framework: the
 * setters raise change events and mark the object dirty, while the loaders do not.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
   {
   /// <summary>
   /// Implements IZonable and three association interfaces. The zone and controller associations
   /// work, while the members tied to a ZonableControllerBase throw NotSupportedException.
   /// </summary>
   public class CompositeEmitter : DomainControlBase, IZonable,
                                   IAssociationObject<IZonable, Zone>,
                                   IAssociationObject<IZonable, ZonableControllerBase>,
                                   IAssociationObject<CompositeEmitter, CompositeEmitterController>
      {
      /// <summary>
      /// Null until a zone is loaded or set. When built from the database it holds only the id, and
      /// reading Value resolves the Zone through Zone.Fetch.
      /// </summary>
      private ReferenceLazyLoad<UInt32, ObjectType, Zone> associatedZone = null;
      private ReferenceLazyLoad<UInt32, ObjectType, CompositeEmitterController> associatedCompositeEmitterController = null;
         
      private UInt16?   outputNumberOnLink = null;

      /// <summary>
      /// Used only by FetchInternal before InitializeFromDatabase fills the fields, so it sets just
      /// the object type.
      /// </summary>
      private CompositeEmitter()
         {
         this.ObjectType = ObjectType.CompositeEmitter;
         }

      /// <summary>
      /// Used by Create for a new, unsaved emitter under the given lamp.
      /// </summary>
      private CompositeEmitter(String name, LinearSmartLamp parent) : base(ObjectType.CompositeEmitter, name, parent)
         {
         }

      /// <summary>
      /// Always throws NotSupportedException.
      /// </summary>
      public ZonableControllerBase ZonableControllerAssignedTo => throw new NotSupportedException();

      #region Properties

      public Zone AssociatedZone
         {
         // Returns null when no lazy reference exists; otherwise reading Value can fetch the Zone
         // from the database on first access.
         get 
            {
            if (this.associatedZone != null)
               {
               return this.associatedZone.Value;
               }
            return null;
            }
         // Writes through the existing lazy reference if there is one, otherwise wraps the given
         // object, null included, in a new one. It raises no events; dirty tracking comes from
         // SetAssociatedZone.
         private set
            {
            if (this.associatedZone != null)
               {
               this.associatedZone.Value = value;
               }
            else
               {
               this.associatedZone = new ReferenceLazyLoad<UInt32, ObjectType, Zone>(value);
               }
            }
         }

      /// <summary>
      /// Same lazy pattern as AssociatedZone, resolved through CompositeEmitterController.Fetch.
      /// </summary>
      internal  CompositeEmitterController CompositeEmitterController
         {
         get
            {
            if (this.associatedCompositeEmitterController != null)
               {
               return this.associatedCompositeEmitterController.Value;
               }
            return null;
            }
         private set
            {
            if (this.associatedCompositeEmitterController != null)
               {
               this.associatedCompositeEmitterController.Value = value;
               }
            else
               {
               this.associatedCompositeEmitterController = new ReferenceLazyLoad<UInt32, ObjectType, CompositeEmitterController>(value);
               }
            }
         }

      public UInt16? OuputNumberOnLink
         {
         get
            {
            return this.outputNumberOnLink;
            }
         // Only a real change raises the event and marks the object dirty. Setting 3 when the
         // value is already 3 leaves a loaded object clean.
         internal set
            {
            if (this.outputNumberOnLink != value)
               {
               this.outputNumberOnLink = value;
               this.RaisePropertyChangeAndMarkDirty("OuputNumberOnLink");
               }
            }
         }

      #endregion //Properties

      #region Construction and Fetching

      internal static CompositeEmitter Create(String name, LinearSmartLamp parent)
         {
         return new CompositeEmitter(name, parent);
         }
      
      /// <summary>
      /// Reads the id column from the current row and lets FetchInternal decide whether to reuse
      /// the cached object or initialize a new one from that row.
      /// </summary>
      internal static CompositeEmitter CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
         {
         return FetchInternal(CompositeEmitter.GetCompositeEmitterIdFromReader(reader), reader);
         }

      public static CompositeEmitter Fetch(UInt32 id)
         {
         return FetchInternal(id, null);
         }

      /// <summary>
      /// Ids registered with DeleteManager return null even if the object is still cached. On a
      /// cache miss a supplied reader row is used directly, otherwise DBFetch queries by id; either
      /// way the result goes through ValidateAndReturn.
      /// </summary>
      private static CompositeEmitter FetchInternal(UInt32 id, IBelridorDataReader reader)
         {
         if (DeleteManager.IsContained(ObjectType.CompositeEmitter, id))
            return null;
         CompositeEmitter returnEnt = Cache.GetCache().Get(ObjectType.CompositeEmitter, id) as CompositeEmitter;
         if (returnEnt == null)
            {
            returnEnt = new CompositeEmitter();
            if (reader == null)
               returnEnt.DBFetch(id);
            else
               returnEnt.InitializeFromDatabase(reader);
            }
         return DomainObjectBase.ValidateAndReturn(returnEnt);
         }

      /// <summary>
      /// If the query returns no row, the object is left uninitialized and is not added to the
      /// cache.
      /// </summary>
      private void DBFetch(UInt32 id)
         {
         using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_CompositeEmitter"))
            {
            provider.Add("@CompositeEmitterID", id);
            IBelridorDataReader reader = provider.ExecuteReader();
            if (reader.Read())
               {
               this.InitializeFromDatabase(reader);
               }
            }
         }

      /// <summary>
      /// Walks every row of every result set. Rows whose id is already cached return the cached
      /// object and are not reloaded from the row. A null reader throws
      /// BelridorInvalidArgumentException.
      /// </summary>
      public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
         {
         if (reader == null)
            throw new BelridorInvalidArgumentException(I18NStringKey.CannotBeNull, "reader");
         do
            {
            while (reader.Read())
               {
               CompositeEmitter.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
               }
            } while (reader.NextResult());
         }

      #endregion //Construction and Fetching

      #region IZonable Implementation

      private Zone GetAssociatedZone()
         {
         return this.AssociatedZone;
         }

      /// <summary>
      /// Deleting the zonable deletes the parent lamp, not just this emitter.
      /// </summary>
      public void DeleteZonable()
         {
         this.BelridorParent.Delete();
         }

      public string ZonableName => this.BelridorParent.Name;

      /// <summary>
      /// Setter callback for the zone association. It compares first so an unchanged zone raises
      /// nothing; otherwise it changes the link and marks the object dirty.
      /// </summary>
      private void SetAssociatedZone(Zone newZone)
         {
         if (this.AssociatedZone != newZone)
            {
            this.AssociatedZone = newZone;
            RaisePropertyChangeAndMarkDirty("AssociatedZone");
            }
         }

      /// <summary>
      /// Loader callback that sets the zone with no event and no dirty marking.
      /// </summary>
      private void LoadAssociatedZone(Zone newZone)
         {
         this.AssociatedZone = newZone;
         }

      /// <summary>
      /// The unassign delegate is chosen when this runs. It is bound to the zone associated at that
      /// moment, or is NullUnassignDelegate when there is none, and a later zone change does not
      /// rebind it.
      /// </summary>
      void IAssociationObject<IZonable, Zone>.SetAssociationCallback(AssociationCallbackMethods<IZonable, Zone> callbackMethods)
         {
         callbackMethods.SetCallbackMethods(GetAssociatedZone,
                                            SetAssociatedZone,
                                            this.AssociatedZone != null ? this.AssociatedZone.UnassignZonable : callbackMethods.NullUnassignDelegate,
                                            LoadAssociatedZone);
         }

      private CompositeEmitterController GetAssociatedCompositeEmitterController()
         {
         return this.CompositeEmitterController;
         }

      private void SetAssociatedCompositeEmitterController(CompositeEmitterController newCompositeEmitterController)
         {
         if (this.CompositeEmitterController != newCompositeEmitterController)
            {
            this.CompositeEmitterController = newCompositeEmitterController;
            // The property name raised matches the CompositeEmitterControllerId field that
            // WriteProperties writes.
            RaisePropertyChangeAndMarkDirty("CompositeEmitterControllerId");
            }
         }

      private void LoadAssociatedCompositeEmitterController(CompositeEmitterController newCompositeEmitterController)
         {
         this.CompositeEmitterController = newCompositeEmitterController;
         }

      /// <summary>
      /// Same four-callback pattern as the zone association, with the current controller's
      /// UnassignItemInternal as the unassign delegate.
      /// </summary>
      void IAssociationObject<CompositeEmitter, CompositeEmitterController>.SetAssociationCallback(AssociationCallbackMethods<CompositeEmitter, CompositeEmitterController> callbackMethods)
         {
         callbackMethods.SetCallbackMethods(GetAssociatedCompositeEmitterController,
                                            SetAssociatedCompositeEmitterController,
                                            this.CompositeEmitterController != null ? this.CompositeEmitterController.UnassignItemInternal : callbackMethods.NullUnassignDelegate,
                                            LoadAssociatedCompositeEmitterController);
         }

      /// <summary>
      /// Always throws NotSupportedException.
      /// </summary>
      public EmergencyModeType EmergencyModeType => throw new NotSupportedException();

      #endregion //IZonable Implementation

      /// <summary>
      /// Assigns backing fields rather than properties with events suppressed, so loading raises no
      /// change notifications. The caller's SuppressEvent value is saved and restored afterwards.
      /// </summary>
      protected override void InitializeFromDatabase(IBelridorDataReader reader)
         {
         Boolean isSuppressEvent = this.SuppressEvent;
         this.SuppressEvent = true;
         this.id = GetCompositeEmitterIdFromReader(reader);

         this.name = reader.GetNotNullString("Name");
         // The parent is held lazily by id and resolved through LinearSmartLamp.Fetch when first
         // needed.
         this.SetParent(new ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), LinearSmartLamp.Fetch));
         this.sortOrder = (Int32)reader.GetInt32("SortOrder");
         this.SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
         this.templateID = reader.GetUInt32("TemplateID");
         this.templateUsedID = reader.GetUInt32("TemplateUsedID");
         this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
         this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

         var associatedZoneId = reader.GetUInt32("AssociatedZoneID");
         UInt32? associatedCompositeEmitterControllerID = reader.GetNotNullUInt32("CompositeEmitterControllerId");
         this.outputNumberOnLink = reader.GetUInt16("OutputNumberOnLink");
         
         // Lazy references are created only for ids that are present; with no id the field stays
         // null and the matching property getter returns null.
         if (associatedZoneId.HasValue == true)
            {
            this.associatedZone = new ReferenceLazyLoad<UInt32, ObjectType, Zone>(associatedZoneId, Zone.Fetch);
            }
         if (associatedCompositeEmitterControllerID.HasValue == true)
            {
            this.associatedCompositeEmitterController = new ReferenceLazyLoad<UInt32, ObjectType, CompositeEmitterController>(associatedCompositeEmitterControllerID, CompositeEmitterController.Fetch);
            }
         // Marks the loaded state as old before caching, so FetchInternal returns this same
         // instance on later calls.
         MarkOld();
         this.SuppressEvent = isSuppressEvent;
         Cache.GetCache().Add(this);
         }
      public override Boolean CanBeDeletedExternally()
         {
         //You cannot externally delete a fixture-related composite emitter
         return false;
         }

      /// <summary>
      /// Base deletion runs first. The zone link is then cleared through SetAssociatedZone, which
      /// raises the change and marks the object dirty.
      /// </summary>
      protected override void DeleteInternal()
         {
         base.DeleteInternal();
         //break any associations
         if (this.AssociatedZone != null)
            {
            this.SetAssociatedZone(null);
            }
         }

      protected override void DeleteDescendants()
         {
         //no descendants
         }

      /// <summary>
      /// The Id is always written; a deleted emitter writes nothing else.
      /// </summary>
      internal override void WriteProperties(IWriter visitor)
         {
         visitor.Write("Id", this.Id);

         if (IsDeleted == false)
            {
            visitor.Write("IntegrationId", this.IntegrationId);
            visitor.Write("Name", this.Name);
            visitor.Write("ParentId", this.BelridorParent.Id);
            visitor.Write("SortOrder", this.SortOrder);
            visitor.Write("WhereUsedId", this.GetWhereUsedId());
            visitor.Write("TemplateID", this.TemplateID);
            visitor.Write("TemplateUsedID", this.TemplateUsedID);
            visitor.Write("TemplateReferenceID", this.TemplateReferenceID);
            visitor.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            // A missing zone is written as a null id.
            visitor.Write("AssociatedZoneId", this.AssociatedZone == null ? (UInt32?)null : AssociatedZone.Id);
            visitor.Write("CompositeEmitterControllerId", this.CompositeEmitterController.Id);
            visitor.Write("OutputNumberOnLink", this.outputNumberOnLink.HasValue ? outputNumberOnLink : ((UInt16)UInt16.MaxValue)); // Convert null to 65535 before writing.
            }
         }

      /// <summary>
      /// The column value is a nullable UInt32, so the cast throws InvalidOperationException when
      /// the id is null.
      /// </summary>
      private static uint GetCompositeEmitterIdFromReader(IBelridorDataReader reader)
         {
         return (uint)(reader.GetUInt32("CompositeEmitterID"));
         }

      /// <summary>
      /// Returns a one-element list holding the parent lamp's assigned fixture.
      /// </summary>
      public IEnumerable<Fixture> GetAssociatedFixtures()
         {
         return new List<Fixture> { (BelridorParent as LinearSmartLamp).AssignedFixture };
         }

      /// <summary>
      /// Always returns false.
      /// </summary>
      public bool CanAutoZone()
      {
         return false;
      }

      /// <summary>
      /// This public method implements the IZonable-to-ZonableControllerBase association and always
      /// throws NotSupportedException.
      /// </summary>
      public void SetAssociationCallback(AssociationCallbackMethods<IZonable, ZonableControllerBase> callbackMethods)
      {
         throw new NotSupportedException();
      }
   }
   }
