/*
 * Holds the PropertyConversion children of one IntegrationCommandSet and creates new ones. Each
 * Add or Insert method builds an AlgorithmPropertyConversion or a LookupTableConversion through
 * Create, passing the list's owner as the parent. It then appends the new entry or places it at
 * the given index. Overloads without a name take one from GetNextObjectName(3); the others use the
 * caller's name unchanged, with no duplicate check in this class.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal class PropertyConversionList : DomainObjectListBase<PropertyConversion, IntegrationCommandSet>
    {
        public PropertyConversionList(IntegrationCommandSet parent, string listName) : base(parent, listName)
        {

            // Sets the localized base used for default item names, read once when the list is
            // constructed.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommandConversionChildDefaultName);

        }

        /// <summary>
        /// Empty, so fetching this list loads nothing here; entries come in through the Add and
        /// Insert methods below.
        /// </summary>
        public override void Fetch()
        {

        }

        #region PropertyConversion Add/Insert Methods

        /// <summary>
        /// Create and add a new Algorithm Property Conversion to this collection.
        /// </summary>
        public AlgorithmPropertyConversion AddNewAlgorithmPropertyConversion()
        {
            // The name comes from GetNextObjectName with argument 3, and Create receives the
            // command set that owns this list, so the new entry's parent matches the list it
            // joins.
            AlgorithmPropertyConversion pConversion = AlgorithmPropertyConversion.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            this.Add(pConversion);
            return pConversion;
        }

        /// <summary>
        /// Create and insert a new Algorithm Property Conversion into this collection.
        /// </summary>
        public AlgorithmPropertyConversion InsertNewAlgorithmPropertyConversion(int index)
        {
            AlgorithmPropertyConversion pConversion = AlgorithmPropertyConversion.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            // Placed at the given index instead of being appended; any range check on index is
            // left to Insert.
            this.Insert(index, pConversion);
            return pConversion;
        }

        /// <summary>
        /// Create and add a new Algorithm Property Conversion to this collection.
        /// </summary>
        public AlgorithmPropertyConversion AddNewAlgorithmPropertyConversion(string name)
        {
            // Uses the given name as it is; nothing here checks it for null, empty text or
            // duplicates.
            AlgorithmPropertyConversion pConversion = AlgorithmPropertyConversion.Create(name, this.OwnerOfTheList);
            this.Add(pConversion);
            return pConversion;
        }

        /// <summary>
        /// Create and insert a new Algorithm Property Conversion into this collection.
        /// </summary>
        public AlgorithmPropertyConversion InsertNewAlgorithmPropertyConversion(int index, string name)
        {
            AlgorithmPropertyConversion pConversion = AlgorithmPropertyConversion.Create(name, this.OwnerOfTheList);
            this.Insert(index, pConversion);
            return pConversion;
        }

        /// <summary>
        /// Create and add a new Lookup Table Conversion to this collection.
        /// </summary>
        public LookupTableConversion AddNewLookupTableConversion()
        {
            // Same steps as AddNewAlgorithmPropertyConversion, creating a LookupTableConversion
            // with a generated name.
            LookupTableConversion pConversion = LookupTableConversion.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            this.Add(pConversion);
            return pConversion;
        }

        /// <summary>
        /// Create and insert a new Lookup Table Conversion into this collection.
        /// </summary>
        public LookupTableConversion InsertNewLookupTableConversion(int index)
        {
            LookupTableConversion pConversion = LookupTableConversion.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            // Inserted at index instead of appended, with a generated name.
            this.Insert(index, pConversion);
            return pConversion;
        }

        /// <summary>
        /// Create and add a new Lookup Table Conversion to this collection.
        /// </summary>
        public LookupTableConversion AddNewLookupTableConversion(string name)
        {
            // Caller-supplied name, unchecked, appended at the end.
            LookupTableConversion pConversion = LookupTableConversion.Create(name, this.OwnerOfTheList);
            this.Add(pConversion);
            return pConversion;
        }

        /// <summary>
        /// Create and insert a new Lookup Table Conversion into this collection.
        /// </summary>
        public LookupTableConversion InsertNewLookupTableConversion(int index, string name)
        {
            // Caller-supplied name, unchecked, placed at index.
            LookupTableConversion pConversion = LookupTableConversion.Create(name, this.OwnerOfTheList);
            this.Insert(index, pConversion);
            return pConversion;
        }
        #endregion
    }
}
