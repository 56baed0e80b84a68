/*
 * Holds the conditional states owned by one programming model. Fetch replaces the owner with the
 * programming model fetched by the owner's id, then queries the states stored for that model and
 * adds each one, reusing cached instances. AddNew builds a state under the next generated name and
 * adds it to the list.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using C = Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ConditionalStateList : DomainObjectListBase<ConditionalState, ProjectDomainObjectBase>
    {
        public ConditionalStateList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // New items are named from the localized conditional-state base name.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(C.CONDITIONALSTATE);
        }
        public override void Fetch()
        {
            if (OwnerOfTheList == null)
                throw new BelridorException(C.OWNER_OF_LIST_NULL);

            uint parentProgrammingModelId = OwnerOfTheList.Id;

            // The owner is replaced by the fetched programming model before the query runs, so the
            // IsNew check below sees the fetched object.
            OwnerOfTheList = ProgrammingModel.Fetch(parentProgrammingModelId);

            FetchConditionalStateList(parentProgrammingModelId);
        }

        private void FetchConditionalStateList(uint parentProgrammingModelId)
        {
            // A new owner has no stored rows, so no query is made.
            if (OwnerOfTheList.IsNew) return;

            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ConditionalStatesInPrgMdl"))
            {
                dbProvider.Add("@ParentProgrammingModelId", parentProgrammingModelId);
                IBelridorDataReader _dataReader = dbProvider.ExecuteReader();

                while (_dataReader.Read())
                {
                    ConditionalState conditionalState = ConditionalState.CreateNewIfNotInCacheElseReturnCachedVersion(_dataReader);
                    Add(conditionalState);
                }
            }
        }

        public ConditionalState AddNew(VariableState variableState, ObjectType programmingModelObjectType)
        {
            var conditionalState = ConditionalState.Create(GetNextObjectName(3), OwnerOfTheList, variableState, programmingModelObjectType);
            Add(conditionalState);
            return conditionalState;
        }
    }
}
