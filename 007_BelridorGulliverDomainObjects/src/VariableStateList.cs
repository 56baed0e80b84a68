/*
 * Holds the ordered states of one variable. Fetch treats the owner as a variable, re-fetches it
 * through Variable.Fetch by its id, and then reads that variable's state rows. Each row is
 * resolved through the VariableState cache. The owner's list-change notifications are switched off
 * while the rows are added. The creation methods build states bound to the owner and add or insert
 * them without touching the database.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class VariableStateList : DomainObjectListBase<VariableState, ProjectDomainObjectBase>
    {
        public VariableStateList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // Localized base name that GetNextObjectName builds on when AddNew() and
            // InsertNew(int) invent a name for a new state.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VARIABLESTATE_DEFAULT_NAME);
        }

        /// <summary>
        /// If the owner exist for a variable state list Fetch calls individual Ownertype's FetchVariableStateList()
        /// </summary>
        public override void Fetch()
        {
            // Fetch cannot work without an owner, because the owner's id selects the rows to load.
            if (OwnerOfTheList == null)
            {

                throw new BelridorException(I18NStringKey.UNLOAD_DCATS_MUST_BE_LOGGED_TO_BACKUP_RESTORE_UNLOAD_FEATURE);
            }

            // The id is captured before the owner is replaced, and the same id is then used for
            // the row query.
            uint parentSystemId = OwnerOfTheList.Id;
            // The owner is always re-fetched as a Variable, whatever its current type, so this
            // list expects to belong to a variable.
            OwnerOfTheList = Variable.Fetch(parentSystemId);
            FetchVariableStateList(parentSystemId, OwnerOfTheList.ObjectType);
        }

        /// <summary>
        /// Fetches the variable state list.
        /// </summary>
        /// <param name="parentSystemId">The parent system id.</param>
        /// <param name="parentObjectType">Type of the parent object.</param>
        private void FetchVariableStateList(uint parentSystemId, ObjectType parentObjectType)
        {
            // An owner that is still new has no stored states, so the query is skipped and
            // notifications are left untouched.
            if (!OwnerOfTheList.IsNew)
            {
                // Notifications stay off while rows are added so that the owner does not react to
                // each single add. Afterwards they are set to false rather than to any earlier
                // value.
                OwnerOfTheList.SuppressListChangedEvent = true;

                using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoreProceduresNames.SelectVariableStatesInVariable))
                {
                    provider.Add("@InpParentID", parentSystemId);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        // A state already loaded elsewhere comes back from the cache as the same
                        // instance.
                        VariableState variableState = VariableState.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(variableState);
                    }
                }

                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        /// <summary>
        /// Adds a new VariableState to the list and returns it
        /// if OwnerOfTheList is not null else return default value
        /// </summary>
        /// <returns></returns>
        public override VariableState AddNew()
        {
            // The name comes from GetNextObjectName, which builds on DefaultItemBaseName. The
            // state exists in memory only, with nothing written here.
            VariableState newVariableState = VariableState.Create(GetNextObjectName(3), OwnerOfTheList);
            base.Add(newVariableState);
            return newVariableState;
        }
        /// <summary>
        /// Inserts a new VariableState at specified index to the list and returns it
        /// if OwnerOfTheList is not null else return default value.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public override VariableState InsertNew(int index)
        {
            // Same naming as AddNew(), but the state is placed at the given index instead of at
            // the end.
            VariableState newVariableState = VariableState.Create(GetNextObjectName(3), OwnerOfTheList);
            base.Insert(index, newVariableState);
            return newVariableState;
        }

        /// <summary>
        /// Adds a new VariableState with the specified name to the list and returns it
        /// if OwnerOfTheList is not null else return default value
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public override VariableState AddNew(string name)
        {
            // The caller's name is used unchanged. The unique-name rule registered by
            // VariableState is not invoked by this method.
            VariableState newVariableState = VariableState.Create(name, OwnerOfTheList);
            base.Add(newVariableState);
            return newVariableState;
        }
        /// <summary>
        /// Inserts a new VariableState at the specified index, with specified name to the list and returns it
        /// if OwnerOfTheList is not null else return default value.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="name">The name.</param>
        public override VariableState InsertNew(int index, string name)
        {
            // Uses the caller's name as given and places the state at the index, shifting later
            // states down.
            VariableState newVariableState = VariableState.Create(name, OwnerOfTheList);
            base.Insert(index, newVariableState);
            return newVariableState;
        }

    }
}
