/*
 * Holds the single CompositeEmitterController child of a LinearSmartLamp and loads it as soon as
 * it is constructed. Fetch queries controllers by the owner's id, routes each row through the
 * cache-aware factory and passes the result to the base Set. The owner's list-changed events stay
 * suppressed meanwhile, and the previous setting is restored afterwards. SetNew and ReplaceNew
 * create a fresh controller with the default name and store it through Set or Replace.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
   {
   internal class CompositeEmitterControllerSingleChild : DomainObjectSingleChildBase<CompositeEmitterController, LinearSmartLamp>
      {
      internal CompositeEmitterControllerSingleChild(LinearSmartLamp belridorParent, string listName)
          : base(belridorParent, listName)
         {
         Fetch();
         }

      public override void Fetch()
         {
         Boolean oldValue = Owner.SuppressListChangedEvent;
         Owner.SuppressListChangedEvent = true;
         // A new owner has no stored children, so no query runs.
         if (Owner.IsNew == false)
            {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_CompositeEmitterControllersInParent"))
               {
               provider.Add("@ParentID", Owner.Id);
               IBelridorDataReader reader = provider.ExecuteReader();
               while (reader.Read())
                  {
                  // An id already in the cache yields the cached controller rather than one
                  // reloaded from this row.
                  CompositeEmitterController item = CompositeEmitterController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                  Set(item);
                  }
               }
            }
         Owner.SuppressListChangedEvent = oldValue;
         }

      internal CompositeEmitterController SetNew()
         {
         CompositeEmitterController newController = CompositeEmitterController.Create(this.DefaultName, Owner);
         Set(newController);
         return newController;
         }

      internal CompositeEmitterController ReplaceNew()
         {
         CompositeEmitterController newComposite = CompositeEmitterController.Create(this.DefaultName, Owner);
         Replace(newComposite);
         return newComposite;
         }
      }
   }
