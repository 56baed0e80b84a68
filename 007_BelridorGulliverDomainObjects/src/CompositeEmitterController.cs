/*
 * Represents the controller of a LinearSmartLamp's composite emitter as a cached domain object
 * read from and written to the project database. Fetch and the bulk loader share FetchInternal. It
 * skips objects pending deletion, reuses cached instances, and otherwise loads from a reader row
 * or a stored procedure. The emitter link is not read with the controller's own row. It lives in
 * an Association created on first access, which fills itself through FetchAssignedEmitter, a
 * separate query keyed by this controller's id. Assign, load and unassign requests reach that
 * association through the ItemInternal methods, which accept only CompositeEmitter objects.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
   {
   public class CompositeEmitterController : ProjectDomainObjectBase
      {
      /// <summary>
      /// Null until AssignedCompositeEmitterRef is first read.
      /// </summary>
      private Association<CompositeEmitter, CompositeEmitterController> assignedCompositeEmitterRef;

      /// <summary>
      /// Used only on the load path, before InitializeFromDatabase fills the fields.
      /// </summary>
      private CompositeEmitterController()
          {
          this.ObjectType = ObjectType.CompositeEmitterController;
          }

      private CompositeEmitterController(String name, LinearSmartLamp belridorParent)
          : base(ObjectType.CompositeEmitterController, name, belridorParent)
          {
          }

      /// <summary>
      /// Assigned child SmartLampEmitter, if it exists
      /// </summary>  
      public CompositeEmitter AssignedCompositeEmitter { get { return this.AssignedCompositeEmitterRef.AssociationItem; } }

      /// <summary>
      /// Status of the SmartLampEmitter
      /// </summary>
      public Boolean AggregateEmitterState { get { return true; } }

      /// <summary>
      /// Creates a new, unsaved controller under the given lamp; it is not added to the cache here.
      /// </summary>
      internal static CompositeEmitterController Create(String name, LinearSmartLamp belridorParent)
         {
         return new CompositeEmitterController(name, belridorParent);
         }

      internal static CompositeEmitterController CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
         {
         return CompositeEmitterController.FetchInternal(CompositeEmitterController.GetCompositeEmitterControllerIdFromReader(reader), reader);
         }

      public static CompositeEmitterController Fetch(UInt32 id)
         {
         return FetchInternal(id, null);
         }

      /// <summary>
      /// Returns null for ids registered with DeleteManager and a cached instance if one exists.
      /// Otherwise it builds a new object from the reader row, or through DBFetch when there is no
      /// reader.
      /// </summary>
      private static CompositeEmitterController FetchInternal(UInt32 id, IBelridorDataReader reader)
         {
         if (DeleteManager.IsContained(ObjectType.CompositeEmitterController, id))
            return null;
         CompositeEmitterController returnEnt = Cache.GetCache().Get(ObjectType.CompositeEmitterController, id) as CompositeEmitterController;
         if (returnEnt == null)
            {
            returnEnt = new CompositeEmitterController();
            if (reader == null)
               returnEnt.DBFetch(id);
            else
               returnEnt.InitializeFromDatabase(reader);
            }
         return DomainObjectBase.ValidateAndReturn(returnEnt);
         }

      /// <summary>
      /// A missing row leaves the object uninitialized and uncached.
      /// </summary>
      private void DBFetch(UInt32 id)
         {
         using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_CompositeEmitterController"))
            {
            provider.Add("@CompositeEmitterControllerID", id);
            IBelridorDataReader reader = provider.ExecuteReader();
            if (reader.Read())
               {
               this.InitializeFromDatabase(reader);
               }
            }
         }

      /// <summary>
      /// Reads every row in every result set, and ids already cached keep their cached object. A
      /// null reader throws BelridorInvalidArgumentException.
      /// </summary>
      public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
         {
         if (reader == null)
            throw new BelridorInvalidArgumentException(I18NStringKey.CannotBeNull, "reader");
         do
            {
            while (reader.Read())
               {
               CompositeEmitterController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
               }
            } while (reader.NextResult());
         }

      //------------------------------------------------------
      // CompositeEmitter association management 
      //------------------------------------------------------
      private Association<CompositeEmitter, CompositeEmitterController> AssignedCompositeEmitterRef
         {
         // Creating the association on first access defers the emitter query until the link is
         // actually asked for.
         get
            {
            //lazy load the association object
            if (this.assignedCompositeEmitterRef == null)
               {
               this.CreateAssignedCompositeEmitter();
               }
            return this.assignedCompositeEmitterRef;
            }
         }

      private void CreateAssignedCompositeEmitter()
         {
         // Passes this controller, the property name and FetchAssignedEmitter, the callback the
         // association uses to fill itself.
         this.assignedCompositeEmitterRef = new Association<CompositeEmitter, CompositeEmitterController>(this, "AssignedCompositeEmitter", this.FetchAssignedEmitter);
         }

      private void FetchAssignedEmitter()
         {
         // A new controller has no stored rows, so nothing is queried and the association stays
         // empty.
         if (IsNew == false)
            {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_CompositeEmitterForCEC"))
               {
               provider.Add("@InpCompositeEmitterControllerID", this.Id);
               IBelridorDataReader reader = provider.ExecuteReader();
               if (reader.Read())
                  {
                  // GetUInt32 yields a nullable value; a null emitter id leaves the association
                  // empty.
                  if (reader.GetUInt32("CompositeEmitterID") != null)
                     {
                     // Fetch returns null for an emitter pending deletion, and then nothing is
                     // loaded.
                     CompositeEmitter emitter = CompositeEmitter.Fetch((uint)reader.GetUInt32("CompositeEmitterID"));
                     if (emitter != null)
                        {
                        // Uses LoadItem, the same association call as LoadItemInternal, rather
                        // than AssignItem.
                        this.assignedCompositeEmitterRef.LoadItem(emitter);
                        }
                     }
                  }
               }
            }
         }

      /// <summary>
      /// Only a CompositeEmitter can be assigned. Any other object type throws
      /// BelridorInvalidArgumentException with the InvalidBelridorParent key and this type's name.
      /// </summary>
      internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
         {
         if (itemToAssign.ObjectType == ObjectType.CompositeEmitter)
            {
            CompositeEmitter emitter = (CompositeEmitter)itemToAssign;
            this.AssignedCompositeEmitterRef.AssignItem(emitter);
            return;
            }
         else
            {
            throw new BelridorInvalidArgumentException(I18NStringKey.InvalidBelridorParent, typeof(CompositeEmitterController).ToString());
            }
         }

      /// <summary>
      /// Same type check as AssignItemInternal, but goes through LoadItem on the association.
      /// </summary>
      internal virtual void LoadItemInternal(ProjectDomainObjectBase itemToAssign)
         {
         if (itemToAssign.ObjectType == ObjectType.CompositeEmitter)
            {
            this.AssignedCompositeEmitterRef.LoadItem((CompositeEmitter)itemToAssign);
            return;
            }
         else
            {
            throw new BelridorInvalidArgumentException(I18NStringKey.InvalidBelridorParent, typeof(CompositeEmitterController).ToString());
            }
         }

      /// <summary>
      /// Removes the given emitter from the association; any other object type throws.
      /// </summary>
      internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
         {
         if (itemToUnassign.ObjectType == ObjectType.CompositeEmitter)
            {
            CompositeEmitter emitter = (CompositeEmitter)itemToUnassign;
            this.AssignedCompositeEmitterRef.UnassignItem(emitter);
            return;
            }
         else
            {
            throw new BelridorInvalidArgumentException(I18NStringKey.InvalidBelridorParent, typeof(CompositeEmitterController).ToString());
            }
         }

      /// <summary>
      /// A deleted controller writes only its Id, and the emitter link is never written from this
      /// side.
      /// </summary>
      internal override void WriteProperties(IWriter visitor)
         {
         visitor.Write("Id", this.Id);

         if (IsDeleted == false)
            {
            visitor.Write("Name", this.Name);
            visitor.Write("ParentId", this.BelridorParent.Id);
            visitor.Write("SortOrder", this.SortOrder);
            visitor.Write("WhereUsedId", this.GetWhereUsedId());
            visitor.Write("TemplateID", this.TemplateID);
            visitor.Write("TemplateUsedID", this.TemplateUsedID);
            visitor.Write("TemplateReferenceID", this.TemplateReferenceID);
            visitor.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            // AggregateEmitterState always returns true, so true is always written.
            visitor.Write("AggregateEmitterState", this.AggregateEmitterState);
            }
         }

      /// <summary>
      /// Reads only the controller's own columns; the emitter link is resolved later through the
      /// association. Events are suppressed during the assignments and the caller's setting is
      /// restored at the end.
      /// </summary>
      protected override void InitializeFromDatabase(IBelridorDataReader reader)
         {
         Boolean isSuppressEvent = this.SuppressEvent;
         this.SuppressEvent = true;
         this.id = GetCompositeEmitterControllerIdFromReader(reader);

         this.name = reader.GetNotNullString("Name");
         this.sortOrder = (Int32)reader.GetInt32("SortOrder");
         this.SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
         this.templateID = reader.GetUInt32("TemplateID");
         this.templateUsedID = reader.GetUInt32("TemplateUsedID");
         this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
         this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
         this.SetParent(new ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), LinearSmartLamp.Fetch));
         // The object is marked old and cached before events are re-enabled.
         MarkOld();
         Cache.GetCache().Add(this);
         this.SuppressEvent = isSuppressEvent;
         }

      /// <summary>
      /// Casting the nullable column value throws InvalidOperationException when the id is null.
      /// </summary>
      private static uint GetCompositeEmitterControllerIdFromReader(IBelridorDataReader reader)
         {
         return (uint)(reader.GetUInt32("CompositeEmitterControllerID"));
         }

      public override Boolean CanBeDeletedExternally()
         {
         //You cannot externally delete a fixture-related Composite Emitter Controller
         return false;
         }

      protected override void DeleteDescendants()
         {
         //no child stuff
         }
      }
   }
