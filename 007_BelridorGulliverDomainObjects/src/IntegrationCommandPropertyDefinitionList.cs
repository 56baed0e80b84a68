/*
 * Holds the property definitions of one IntegrationCommandSet and creates new ones already
 * parented to that set. Each factory method calls IntegrationCommandPropertyDefinition.Create with
 * OwnerOfTheList as the parent, then either appends the result or inserts it at a position. It
 * returns the new object so the caller can set its number, size and conversion.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects
{
    class IntegrationCommandPropertyDefinitionList : DomainObjectListBase<IntegrationCommandPropertyDefinition, IntegrationCommandSet>
    {
        #region Constructors

        public IntegrationCommandPropertyDefinitionList(IntegrationCommandSet parent, string listName)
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

        public override IntegrationCommandPropertyDefinition AddNew()
        {
            // Unnamed items get a generated name from GetNextObjectName; the object is created
            // before it joins the list.
            IntegrationCommandPropertyDefinition newObject = IntegrationCommandPropertyDefinition.Create(this.GetNextObjectName(3), OwnerOfTheList);
            this.Add(newObject);
            return newObject;
        }

        public override IntegrationCommandPropertyDefinition InsertNew(int index)
        {
            IntegrationCommandPropertyDefinition newObject = IntegrationCommandPropertyDefinition.Create(this.GetNextObjectName(3), OwnerOfTheList);
            this.Insert(index, newObject);
            return newObject;
        }

        /// <summary>
        /// Uses the caller's name unchanged instead of generating one.
        /// </summary>
        public override IntegrationCommandPropertyDefinition AddNew(string name)
        {
            IntegrationCommandPropertyDefinition newObject = IntegrationCommandPropertyDefinition.Create(name, OwnerOfTheList);
            this.Add(newObject);
            return newObject;
        }

        /// <summary>
        /// Caller's name is used as given, and the item goes at index rather than at the end.
        /// </summary>
        public override IntegrationCommandPropertyDefinition InsertNew(int index, string name)
        {
            IntegrationCommandPropertyDefinition newObject = IntegrationCommandPropertyDefinition.Create(name, OwnerOfTheList);
            this.Insert(index, newObject);
            return newObject;
        }

        #endregion
    }
}
