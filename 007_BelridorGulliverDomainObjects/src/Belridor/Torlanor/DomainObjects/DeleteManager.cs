/*
 * Cascades a deletion to every descendant of a project item and records each affected item in a
 * process-wide registry so no item is handled twice. Callers clear AllDescendantsDeleted before
 * calling UpdateDeletedList. UpdateDeletedList then loads the descendants from the database,
 * registers all of them and deletes each cached one that is still live. The static flags report
 * what the last call found. RestoreState puts back a saved registry and saved flags together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    static class DeleteManager
    {
        /// <summary>
        /// Maps an object type to the set of IDs already registered for it; each inner key and its
        /// value are the same ID.
        /// </summary>
        public static Dictionary<ObjectType, Dictionary<uint, uint>> dictionary = new Dictionary<ObjectType, Dictionary<uint, uint>>();

        private static bool allDescendantsDeleted = true;
        public static bool AllDescendantsDeleted
        {
            get { return allDescendantsDeleted; }
            // The setter ANDs the new value into the flag, so a single false sticks. For example,
            // true & false gives false, and a later set to true still leaves false until
            // UpdateDeletedList resets the field directly.
            set { allDescendantsDeleted &= value; }
        }

        private static bool alreadyIsContained;
        public static bool AlreadyIsContained
        {
            get { return alreadyIsContained; }
            set { alreadyIsContained = value; }
        }
        private static bool allDescendantsNotAlreadyDeleted;
        public static bool AllDescendantsNotAlreadyDeleted
        {
            get { return allDescendantsNotAlreadyDeleted; }
            set { allDescendantsNotAlreadyDeleted = value; }
        }

        private static int numberOfDeletedDescendants;
        public static int NumberOfDeletedDescendants
        {
            get{ return numberOfDeletedDescendants; }
            set{ numberOfDeletedDescendants = value; }
        }


        public static void UpdateDeletedList(IDomainObject deletedObject)
        {
            ObjectType desType;
            uint desId;

            // An item already in the registry is not processed again; only AlreadyIsContained is
            // set.
            if(!IsContained(deletedObject.ObjectType, deletedObject.Id))
            {
                AlreadyIsContained = false;
                // The cascade runs only when some caller has cleared AllDescendantsDeleted;
                // otherwise the call just reports AllDescendantsNotAlreadyDeleted.
                if(!allDescendantsDeleted)
                {
                    AllDescendantsNotAlreadyDeleted = false;
                    ReadOnlyCollection<DeletedChildInfo> deletedList = GetDeletedList(deletedObject.Id, deletedObject.ObjectType);

                    NumberOfDeletedDescendants = deletedList.Count;
                    // Every descendant is registered before any of them is deleted, so any
                    // IsContained check made while the deletions below run already sees the whole
                    // subtree.
                    for(int i = 0; i < deletedList.Count; i++)
                    {
                        desId = deletedList[i].ChildId;
                        desType = deletedList[i].ChildObjectType;

                        if(!dictionary.ContainsKey(desType))
                        {
                            dictionary.Add(desType, new Dictionary<uint, uint>());
                        }
                        if(!dictionary[desType].ContainsKey(desId))
                        {
                            dictionary[desType].Add(desId, desId);
                        }
                    }
                    for(int i = 0; i < deletedList.Count; i++)
                    {
                        desId = deletedList[i].ChildId;
                        desType = deletedList[i].ChildObjectType;
                        ProjectDomainObjectBase descendant = (ProjectDomainObjectBase)Cache.GetCache().Get(desType, desId);

                        // Descendants that are not in the cache, or are already deleted, are
                        // skipped.
                        if(descendant != null && !descendant.IsDeleted)
                        {
                            descendant.Delete(false);
                        }
                    }
                    // Written to the field directly because the AND setter could never turn the
                    // flag back to true.
                    allDescendantsDeleted = true;
                }
                else
                { 
                    AllDescendantsNotAlreadyDeleted = true;
                }
            }
            else 
            { 
                AlreadyIsContained = true;
            }
            
        }

        private static ReadOnlyCollection<DeletedChildInfo> GetDeletedList(uint id, ObjectType objectType)
        {
            List<DeletedChildInfo> deletedList = new List<DeletedChildInfo>();

            // The sel_DescendantsInObject procedure returns the descendants of the given item by
            // ID and type.
            using(IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DescendantsInObject"))
            {
                provider.Add("@ObjectID", new uint?(id));
                provider.Add("@ObjectType", new ushort?((ushort)objectType));
                IBelridorDataReader reader = provider.ExecuteReader();

                List<uint> deletedIds = new List<uint>();
                while(reader.Read())
                {
                    DeletedChildInfo descendant = new DeletedChildInfo(reader.GetUInt32("DescendantID").Value, (ObjectType)reader.GetUInt16("ObjectType").Value);
                    ProjectDomainObjectBase descendantInCache = (ProjectDomainObjectBase)Cache.GetCache().Get(descendant.ChildObjectType, descendant.ChildId);
                    // A row is kept if its item is not cached, has no parent, is a direct child of
                    // the root, or has a parent kept earlier. For example, with root 10: child 20
                    // (parent 10) is kept, then 30 (parent 20) is kept because 20 is already in
                    // deletedIds, while a cached item whose parent is 99 is dropped. A grandchild
                    // that comes before its parent in the results is dropped.
                    if(descendantInCache == null || descendantInCache.BelridorParent == null || id == descendantInCache.BelridorParent.Id || deletedIds.Contains(descendantInCache.BelridorParent.Id))
                    {
                        deletedIds.Add(descendant.ChildId);
                        deletedList.Add(descendant);
                    }
                }
            }
            return deletedList.AsReadOnly();
        }

        public static bool IsContained(ObjectType descendantType, uint descendantId)
        {
            // Returns false unless the type has an inner dictionary that holds this ID.
            if((dictionary.Count > 0) && (dictionary.ContainsKey(descendantType)) && (dictionary[descendantType].ContainsKey(descendantId)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsContained(ObjectType[] descendantTypes, uint descendantId)
        {
            // Returns true as soon as the ID is registered under any one of the given types; an
            // empty array gives false.
            foreach(ObjectType descType in descendantTypes)
            {

                if(IsContained(descType, descendantId))
                    return true;

            }
            return false;
        }
        public static bool IsContained(IDomainObject obj)
        {
            if(obj == null) return false;
            
            bool result=false;
            result = IsContained(obj.ObjectType, obj.Id);
            return result;
        }
        /// <summary>
        /// Empties the registry only; the four flags keep their current values.
        /// </summary>
        public static void Clear()
        {
            dictionary.Clear();
        }

        internal static void RestoreState(Dictionary<ObjectType, Dictionary<uint, uint>> savedDictionary, bool savedAllDescendantsDeleted,
            bool savedAlreadyIsContained, bool savedAllDescendantsNotAlreadyDeleted, int savedNumberOfDeletedDescendants)
        {
            // The saved dictionary is put in place by reference, and the flag fields are written
            // directly, bypassing the AND rule of AllDescendantsDeleted.
            dictionary = savedDictionary;
            allDescendantsDeleted = savedAllDescendantsDeleted;
            alreadyIsContained = savedAlreadyIsContained;
            allDescendantsNotAlreadyDeleted = savedAllDescendantsNotAlreadyDeleted;
            numberOfDeletedDescendants = savedNumberOfDeletedDescendants;
        }
    }
}
