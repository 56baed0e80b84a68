/*
 * Keeps the sequences owned by one project object and builds new ones. Fetch reloads the owner by
 * its id and object type, then reads its sequences from the project database, reusing cached
 * instances. Every AddNew and InsertNew overload creates a sequence, either directly through
 * Sequence.Create or through CreateSequence, and then calls Add or Insert on this list. Names come
 * from the caller, from a localized security name, or from GetNextObjectName(3).
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class SequenceList : DomainObjectListBase<Sequence, ProjectDomainObjectBase>
    {
        #region Constructors

        public SequenceList(ProjectDomainObjectBase parent, string listName) : base(parent, listName)
        {
           
            // The base name is read from the localized strings once, when the list is built,
            // rather than for each new item.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SequenceList_DefaultItemBaseName);
        }

        #endregion

        public override void Fetch()
        {
            // The id is read before OwnerOfTheList is replaced, so every step below uses the id of
            // the owner the list started with.
            uint parentId = OwnerOfTheList.Id;

            // Only domain, processor and area owners are fetched again; any other type keeps the
            // current owner object but still has its sequences read.
            switch (OwnerOfTheList.ObjectType)
            {
                case ObjectType.Domain:
                    OwnerOfTheList = Domain.Fetch(parentId);
                    break;
                case ObjectType.Processor:
                    OwnerOfTheList = ProcessorSystem.Fetch(parentId);
                    break;
                case ObjectType.Area:
                    OwnerOfTheList = Area.Fetch(parentId);
                    break;
            }

            FetchSequenceList(parentId);
        }


        private void FetchSequenceList(uint parentId)
        {
            // A new owner has no rows in the database yet, so no query is run for it.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_SequencesInObject"))
                {
                    dataProvider.Add("@ObjectID", parentId);
                    IBelridorDataReader dataReader = dataProvider.ExecuteReader();
                    // Events on the owner are muted while rows are added one at a time, and are
                    // turned back on after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (dataReader.Read())
                    {
                        // A sequence that is already cached is reused instead of being built again
                        // from the row.
                        Sequence sequence = Sequence.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
#pragma warning disable S6966 // Awaitable method should be used
                        Add(sequence);
#pragma warning restore S6966 // Awaitable method should be used
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// The name depends on the type: a security-mode sequence gets the fixed localized security
        /// name, and any other type gets the next generated name.
        /// </summary>
        public Sequence AddNew(ObjectType objectType)
        {
            Sequence newSequence = CreateSequence(GetObjectName(objectType), OwnerOfTheList, objectType);
#pragma warning disable S6966 // Awaitable method should be used
            Add(newSequence);
#pragma warning restore S6966 // Awaitable method should be used
            return newSequence;
        }

        /// <summary>
        /// Unlike AddNew(ObjectType), this always uses a generated name, even for security-mode
        /// sequences.
        /// </summary>
        public Sequence InsertNew(int index, ObjectType objectType)
        {
            Sequence newSequence = CreateSequence(GetNextObjectName(3), OwnerOfTheList, objectType);
            Insert(index, newSequence);

            return newSequence;
        }

        public Sequence AddNew(string name, ObjectType objectType)
        {
            Sequence newSequence = CreateSequence(name, OwnerOfTheList, objectType);
#pragma warning disable S6966 // Awaitable method should be used
            Add(newSequence);
#pragma warning restore S6966 // Awaitable method should be used
            return newSequence;
        }

        /// <summary>
        /// Builds the sequence from its SequenceType, so it never goes through CreateSequence and
        /// never throws for an unknown ObjectType.
        /// </summary>
        public Sequence AddNew(SequenceType sequenceType)
        {
            Sequence newSequence = Sequence.Create(GetNextObjectName(3), sequenceType, OwnerOfTheList);

            Add(newSequence);

             return newSequence;
        }

        public Sequence AddNew(SequenceType sequenceType, LedLogicType ledLogicType)
        {
            // Only open-stop-close-stop sequences take an LED logic type; any other kind throws
            // before a name is generated or anything is added.
            if (sequenceType != SequenceType.OpenStopCloseStop)
            {
                throw new NotImplementedException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ArgumentException_OnlyAppliesTo_OpenStopCloseStop_SequencesType));
            }

            Sequence newSequence = Sequence.Create(GetNextObjectName(3), SequenceType.OpenStopCloseStop, OwnerOfTheList, ledLogicType);

            Add(newSequence);

            return newSequence;
        }

        public Sequence InsertNew(int index, string name, ObjectType objectType)
        {
            Sequence newSequence = CreateSequence(name, OwnerOfTheList, objectType);
            Insert(index, newSequence);

            return newSequence;
        }

        /// <summary>
        /// Only Sequence and SecurityModeSequence are accepted; any other object type throws, so
        /// the calling AddNew or InsertNew adds nothing.
        /// </summary>
        private Sequence CreateSequence(string name, ProjectDomainObjectBase ownerOfTheList, ObjectType objectType)
        {
            Sequence newSequence;

            switch (objectType)
            {
                case ObjectType.Sequence:
                    newSequence = Sequence.Create(name, ownerOfTheList);
                    break;
                case ObjectType.SecurityModeSequence:
                    newSequence = SecurityModeSequence.Create(name, ownerOfTheList);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentException_Invalid_ObjectType, objectType);
            }
            return newSequence;
        }

        private string GetObjectName(ObjectType objectType)
        {
            string name = string.Empty;

            if (objectType == ObjectType.SecurityModeSequence)
                name = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SequenceName_Security);
            else
                name = GetNextObjectName(3);

            return name;
        }
    }
}
