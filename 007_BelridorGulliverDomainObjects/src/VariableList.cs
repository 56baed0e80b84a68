/*
 * Keeps the ordered list of variables that belong to a domain or processor system. Fetch first
 * re-reads the owner by its id and type, then loads that owner's variable rows. Each row is
 * resolved through the Variable cache, so a variable already in memory is reused rather than
 * duplicated. The four creation methods build variables bound to the current owner and add or
 * insert them, without querying or writing the database.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class VariableList : DomainObjectListBase<Variable, ProjectDomainObjectBase>
    {
        public VariableList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // Localized base name that GetNextObjectName builds on when AddNew() and
            // InsertNew(int) invent a name for a new variable.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VARIABLE_DEFAULT_NAME);
        }

        /// <summary>
        /// If the owner exist for a variable list Fetch calls individual Ownertype's FetchVariableList()
        /// </summary>
        public override void Fetch()
        {
            // Fetch cannot work without an owner, because the owner's id selects the rows to load.
            if (OwnerOfTheList == null)
            {

                throw new BelridorException(I18NStringKey.UNLOAD_DCATS_MUST_BE_LOGGED_TO_BACKUP_RESTORE_UNLOAD_FEATURE);
            }

            // The id is captured before the switch because OwnerOfTheList may be replaced by the
            // re-fetched instance. The same id then drives the row query.
            uint parentSystemId = OwnerOfTheList.Id;

            // Only domain and processor owners are re-fetched. Any other owner type is kept as it
            // is, and its variables are still loaded by the captured id.
            switch (OwnerOfTheList.ObjectType)
            {
                case ObjectType.Domain:
                    OwnerOfTheList = Domain.Fetch(parentSystemId);
                    break;

                case ObjectType.Processor:
                    OwnerOfTheList = ProcessorSystem.Fetch(parentSystemId);
                    break;

                default:
                    break;
            }

            FetchVariableList(parentSystemId);
        }

        /// <summary>
        /// Fetches the variable list.
        /// </summary>
        /// <param name="parentSystemId">The parent system id.</param>
        private void FetchVariableList(uint parentSystemId)
        {
            // An owner that is still new has no stored rows, so the query is skipped and the list
            // keeps only what it already holds.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoreProceduresNames.SelectVariablesInSystem))
                {
                    provider.Add("@SystemID", parentSystemId);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        // A variable already loaded elsewhere comes back from the cache as the
                        // same instance, so two lists that share it see the same object.
                        Variable variable = Variable.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(variable);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new Variable to the list and returns it
        /// if OwnerOfTheList is not null else return default value
        /// </summary>
        /// <returns></returns>
        public override Variable AddNew()
        {
            // The name comes from GetNextObjectName, which builds on DefaultItemBaseName. The
            // variable exists in memory only, and nothing is written to the database here.
            Variable newVariable = Variable.Create(GetNextObjectName(3), OwnerOfTheList);
            base.Add(newVariable);
            return newVariable;
        }
        /// <summary>
        /// Inserts a new Variable at specified index to the list and returns it
        /// if OwnerOfTheList is not null else return default value.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public override Variable InsertNew(int index)
        {
            // Same naming as AddNew(), but the variable is placed at the given index instead of at
            // the end.
            Variable newVariable = Variable.Create(GetNextObjectName(3), OwnerOfTheList);
            base.Insert(index, newVariable);
            return newVariable;
        }

        /// <summary>
        /// Adds a new Variable with the specified name to the list and returns it
        /// if OwnerOfTheList is not null else return default value
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public override Variable AddNew(string name)
        {
            // The caller's name is used unchanged. This method does no name check of its own.
            Variable newVariable = Variable.Create(name, OwnerOfTheList);
            base.Add(newVariable);
            return newVariable;
        }
        /// <summary>
        /// Inserts a new Variable at the specified index, with specified name to the list and returns it
        /// if OwnerOfTheList is not null else return default value.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="name">The name.</param>
        public override Variable InsertNew(int index, string name)
        {
            // Uses the caller's name as given and places the variable at the index, shifting later
            // items down.
            Variable newVariable = Variable.Create(name, OwnerOfTheList);
            base.Insert(index, newVariable);
            return newVariable;
        }

    }
}
