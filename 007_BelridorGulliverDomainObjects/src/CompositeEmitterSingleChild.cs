/*
 * Holds the single CompositeEmitter child of a LinearSmartLamp and fills it during construction.
 * Fetch runs only for a saved owner, querying emitters by the owner's id. Each row goes through
 * the cache-aware factory and into the base Set while the owner's list-changed events are
 * suppressed, then the old setting is restored. SetNew and ReplaceNew create a new emitter with
 * the default name through Set or Replace.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
   {
   internal class CompositeEmitterSingleChild : DomainObjectSingleChildBase<CompositeEmitter, LinearSmartLamp>
      {
      internal CompositeEmitterSingleChild(LinearSmartLamp belridorParent, string listName)
          : base(belridorParent, listName)
         {
         Fetch();
         }

      public override void Fetch()
         {
         Boolean oldValue = Owner.SuppressListChangedEvent;
         Owner.SuppressListChangedEvent = true;
         // A new owner has nothing stored, so no query runs.
         if (Owner.IsNew == false)
            {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_CompositeEmittersInParent"))
               {
               provider.Add("@ParentID", Owner.Id);
               IBelridorDataReader reader = provider.ExecuteReader();
               while (reader.Read())
                  {
                  // A cached id returns the existing emitter instead of rebuilding it from this
                  // row.
                  CompositeEmitter item = CompositeEmitter.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                  Set(item);
                  }
               }
            }
         Owner.SuppressListChangedEvent = oldValue;
         }

      internal CompositeEmitter SetNew()
         {
         CompositeEmitter newEmitter = CompositeEmitter.Create(this.DefaultName, Owner);
         Set(newEmitter);
         return newEmitter;
         }

      internal CompositeEmitter ReplaceNew()
      {
         CompositeEmitter newEmitter = CompositeEmitter.Create(this.DefaultName, Owner);
         Replace(newEmitter);
         return newEmitter;
      }
      }
   }
