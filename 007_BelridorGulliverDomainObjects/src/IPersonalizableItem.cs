using System;

using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    #region Interface - IPersonalizableItem

    /// <summary>
    /// An interface implemented by domain objects that could have personalizations.
    /// </summary>
    public interface IPersonalizableItem
    {

        #region Properties

        /// <summary>
        /// The personalization id
        /// </summary>
        Guid? PersonalizationId { get; set; }

        /// <summary>
        /// Does this item support engraving icons during xml import?
        /// Engraving engine has more control for import to better engrave, arrnage engravings
        /// </summary>
        bool SupportsEngravingIconsDuringImport { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Load the engraving data.
        /// </summary>
        /// <param name="engravingDataProvider"> The engraving ID provider. </param>
        /// <param name="imageFoundCallback"> The image found callback method for XML import </param>
        void LoadEngravingData(IEngravingDataProvider engravingDataProvider, Action<EngravingDownloadedData> imageFoundCallback);

        /// <summary>
        /// The engraving position that this engraving data is based on.
        /// </summary>
        /// <param name="engravingData"> The engraving data. </param>
        /// <returns> Definition. </returns>
        EngravingPosition GetEngravingPositionForEngravingData(EngravingDownloadedData engravingData);

        /// <summary>
        /// clear engraving
        /// </summary>
        void ClearEngraving();

        /// <summary>
        /// The engraving count for this device.
        /// </summary>
        int GetEngravableItemCount();

        #endregion Methods
    }

    #endregion Interface - IPersonalizableItem
}
