/*
 * Holds the ordered conversion stages of an AlgorithmPropertyConversion. Its Fetch loads nothing.
 * Each add or insert creates a stage through ConversionStage.Create with this list's owner as
 * parent. The stage gets either the caller's name or the next default name, built from the
 * localized base name with number length 3.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents ConversionStage list.
    /// </summary>
    internal class ConversionStageList : DomainObjectListBase<ConversionStage, AlgorithmPropertyConversion>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversionStageList"/> class.
        /// </summary>
        /// <param name="parent">The parent AlgorithmPropertyConversion.</param>
        /// <param name="listName">The list name.</param>
        public ConversionStageList(AlgorithmPropertyConversion parent, string listName) : base(parent, listName)
        {
            // Sets the base for default stage names from localized strings at construction.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultNameConversionStage);
        }


        #endregion

        #region IBelridorDataProvider Members

        /// <summary>
        /// Fetches. Nothing is fetched by this list.
        /// </summary>
        public override void Fetch()
        {
        }


        #endregion

        

        #region IDomainObjectListBase Members

        /// <summary>
        /// This method creates ConversionStage of default name.
        /// </summary>
        /// <returns>New ConversionStage object with Default name.</returns>
        public override ConversionStage AddNew()
        {
            
            // Default-named stages use number length 3, the same as the generic control station
            // default.
            ConversionStage instance = ConversionStage.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            base.Add(instance);
            return instance;
        }

        /// <summary>
        /// This method inserts ConversionStage object with default name at the given index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>New ConversionStage object with Default name.</returns>
        public override ConversionStage InsertNew(int index)
        {
            // Same as AddNew, but places the stage at index, which must be valid for Insert.
            ConversionStage instance = ConversionStage.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            Insert(index, instance);
            return instance;
        }

        /// <summary>
        /// This method creates a new ConversionStage and adds it to the end of the collection.
        /// </summary>
        /// <param name="name">Initial name</param>
        /// <returns>New ConversionStage object</returns>
        public override ConversionStage AddNew(string name)
        {
            // The caller's name is used unchanged, with no default numbering.
            ConversionStage instance = ConversionStage.Create(name, OwnerOfTheList);
            base.Add(instance);
            return instance;
        }

        /// <summary>
        /// This method creates a new ConversionStage and insert it at the given index in the collection.
        /// </summary>
        /// <param name="index">The index to insert at</param>
        /// <param name="name">Initial name</param>
        /// <returns>New ConversionStage object</returns>
        public override ConversionStage InsertNew(int index, string name)
        {
            // Same as AddNew(string), but places the stage at index.
            ConversionStage instance = ConversionStage.Create(name, OwnerOfTheList);
            Insert(index, instance);
            return instance;
        }

        #endregion



    }
}
