/*
 * Diagram item for the setup kit attached to an ESN or ESN programming interface, built from the
 * device that owns the control link; the owner sets ConnectionOwnerWireIndex after construction.
 */
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OnelineESNSetupKit : OneLineItem, IOnelineESNSetupKit
    {
        private int connectionOwnerWireIndex;

        public OnelineESNSetupKit(OneLineItemType oneLineItemType, DomainDeviceBase setupKit, IOneLineItem parent) : base(oneLineItemType, parent)
        {
            ID = setupKit.Id;
            DisplayName = setupKit.DisplayName;
            AreaName = AreaNameField(setupKit);
            ModelNumber = setupKit.ModelInfo.BelridorModelNumberBase;
            ModelAppearanceValue = setupKit.ModelInfo.ModelAppearanceEnumerationValue;

            // Area fields are filled only when the device sits under an Area; otherwise AreaId and
            // AreaMultiplier stay 0 and AreaLabel stays null.
            if (setupKit.GetAncestorObject(ObjectType.Area) is Area area)
            {
                AreaId = area.Id;
                AreaMultiplier = area.MultiplierCount;
                AreaLabel = area.Path.FullPathWithoutRootArea.ToString();
            }
        }

        public string AreaName { get; private set; }
        public int AreaMultiplier { get; protected set; }
        public uint AreaId { get; protected set; }
        public string AreaLabel { get; protected set; }
        public IReadOnlyCollection<LinkType> LinkTypes { get; protected set; }

        /// <summary>
        /// Set by the owning item, not by the constructor; OneLineESN gives it the same value as
        /// ConnectedToLoadWire.
        /// </summary>
        public int ConnectionOwnerWireIndex { get => connectionOwnerWireIndex; set => connectionOwnerWireIndex = value; }
    }
}
