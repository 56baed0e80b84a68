/*
 * Chooses the block for a standalone power pack: either the pack block itself or a block carrying
 * a text reference to another page. The choice reads and updates two collections shared through
 * PageComposer. DeviceToPageMapping maps a pack ID to a page number, and PlacedDevices holds the
 * packs already placed. Because of this, the order in which items are composed decides which block
 * each one gets. The page number recorded comes from the model given to the constructor.
 * GetSubComponents ignores its own model and always returns an empty collection.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Text;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class StandalonePowerPackCompositionLogic : DeviceCompositionLogic
    {
        IDxfPageModel model;
        string powerPackForPartitionSensor = "PowerPackForPartitionSensor";
        string ecoIRToPage = "EcoIRToPage";
        string toReferenceString = "Page {###} for Multigang IR Controls";
        string seperaterBetweenNameAndArea = " - ";
        string onPage = " on Page ";

        public StandalonePowerPackCompositionLogic(IOneLineItem oneLineItem, IDxfPageModel model) : base(oneLineItem)
        {
            this.model = model;
        }

        public override System.Collections.ObjectModel.ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            var list = new List<ComponentLocation>();
            return list.AsReadOnly();
        }

        protected override string GetBaseComponentName()
        {
            // Default block, returned whenever the reference branch below is not taken.
            string baseName = powerPackForPartitionSensor;
            var standalonePowerPack = oneLineItem.GetObjectOfType<IOneLineStandalonePowerPack>();

            // The reference branch runs only when the pack ID already has a page but the pack is
            // not yet placed. Otherwise the pack is mapped to this page if unmapped and marked
            // placed. A later call for the same pack then takes the else branch again, changes
            // nothing, and returns the default block.
            if (PageComposer.DeviceToPageMapping.ContainsKey(standalonePowerPack.ID) && !PageComposer.PlacedDevices.Contains(standalonePowerPack))
            {
                PowerSupplyingDeviceDecorator powerSupplyDevice = oneLineItem as PowerSupplyingDeviceDecorator;

                //Not placed in the design, but is power supplying - render block @ref text with settings page number etc

                string referenceToPowerSupplyString = GetReferenceToPowerSupplyString(standalonePowerPack);

                // Registers the built reference string against the placeholder text
                // toReferenceString on the decorator.
                powerSupplyDevice.AddTextReplacement(toReferenceString, referenceToPowerSupplyString);

                baseName = ecoIRToPage;
            }
            else
            {
                if (!PageComposer.DeviceToPageMapping.ContainsKey(standalonePowerPack.ID))
                {
                    // The page number comes from the model stored in the constructor.
                    PageComposer.DeviceToPageMapping.Add(standalonePowerPack.ID, model.PageNumber);
                }
                if (!PageComposer.PlacedDevices.Contains(standalonePowerPack))
                {
                    PageComposer.PlacedDevices.Add(standalonePowerPack);
                }
            }

            return baseName;
        }

        private string GetReferenceToPowerSupplyString(IOneLineStandalonePowerPack powerSupply)
        {
            // Joins area name, " - ", display name, " on Page ", and the mapped page. For example,
            // area Lobby, name PP1 and page 4 give "Lobby - PP1 on Page 4". The indexer below
            // needs the ID to be in the mapping, which the calling branch has already checked.
            StringBuilder referenceString = new StringBuilder(powerSupply.AreaName);

            referenceString.Append(seperaterBetweenNameAndArea);
            referenceString.Append(powerSupply.DisplayName);
            referenceString.Append(onPage);
            referenceString.Append(PageComposer.DeviceToPageMapping[powerSupply.ID]);

            return referenceString.ToString();
        }
    }
}
