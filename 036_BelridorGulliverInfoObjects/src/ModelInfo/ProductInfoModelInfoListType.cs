/*
 * Names where a product information list is shown, using explicit values 0 to 3.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Defines display location of list of product information.
    /// </summary>
    public enum ProductInfoModelInfoListType
    {
        /// <summary>
        /// Indicates unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The attribute comes before the doc comment but still applies to the member, so
        /// FloorplanToolbox uses 230; Unknown has no text.
        /// </summary>
        [I18NInformation(230)]
        /// <summary>
        /// Indicates floorplan toolbox.
        /// </summary>
        FloorplanToolbox = 1,

        [I18NInformation(231)]
        /// <summary>
        /// Indicates enclosure toolbox.
        /// </summary>
        EnclosureToolbox = 2,

        [I18NInformation(10492)]
        /// <summary>
        /// Indicates Product master list.
        /// </summary>
        ProductMasterList = 3,
        // members named by 007, written here; numbers not in the first commit
        Servicing = 4,
        // members named by 047, written here; numbers not in the first commit
        EcoSystemDevices = 5
    }
}
