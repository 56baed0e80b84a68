/*
 * Keeps the selection definitions of one IntegrationCommandSet and builds new ones already
 * parented to it. Every factory calls IntegrationCommandPropertySelectionDefinition.Create with
 * OwnerOfTheList as the parent, then appends the item or inserts it at an index. It returns the
 * new item for the caller to fill in its number and conversion.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects
{
    class IntegrationCommandPropertySelectionDefinitionList : DomainObjectListBase<IntegrationCommandPropertySelectionDefinition, IntegrationCommandSet>
    {
        #region Constructors

        public IntegrationCommandPropertySelectionDefinitionList(IntegrationCommandSet parent, string listName)
            : base(parent, listName)
        {
            // Localized base name from which the names of unnamed new items are generated.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Micellaneous_NewObject);
        }

        #endregion

        #region Overridden methods

        public override void Fetch()
        {
        }

        public override IntegrationCommandPropertySelectionDefinition AddNew()
        {
            // Takes a generated name from GetNextObjectName; creation happens before the item is
            // added at the end.
            IntegrationCommandPropertySelectionDefinition newObject = IntegrationCommandPropertySelectionDefinition.Create(this.GetNextObjectName(3), OwnerOfTheList);
            this.Add(newObject);
            return newObject;
        }

        public override IntegrationCommandPropertySelectionDefinition InsertNew(int index)
        {
            // Same generated naming as AddNew, but the item is placed at index.
            IntegrationCommandPropertySelectionDefinition newObject = IntegrationCommandPropertySelectionDefinition.Create(this.GetNextObjectName(3), OwnerOfTheList);
            this.Insert(index, newObject);
            return newObject;
        }

        public override IntegrationCommandPropertySelectionDefinition AddNew(string name)
        {
            // Uses the caller's name as given instead of a generated one.
            IntegrationCommandPropertySelectionDefinition newObject = IntegrationCommandPropertySelectionDefinition.Create(name, OwnerOfTheList);
            this.Add(newObject);
            return newObject;
        }

        public override IntegrationCommandPropertySelectionDefinition InsertNew(int index, string name)
        {
            // Places the named item at index rather than appending it.
            IntegrationCommandPropertySelectionDefinition newObject = IntegrationCommandPropertySelectionDefinition.Create(name, OwnerOfTheList);
            this.Insert(index, newObject);
            return newObject;
        }

        #endregion
    }
}
