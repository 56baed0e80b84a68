/*
 * Builds a programming jack entry whose model comes from the project's programming jack type. When
 * the parent is a room-typical item, it copies that item's area id, multiplier and label and takes
 * the link's type as its only link type. Otherwise its link types are empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineProgrammingJack : OneLineDevice
    {
        public OneLineProgrammingJack(OneLineItemType itemType, int positionOnLink, DevicePositionOnLink devicePositionOnLink, bool isPowerSupply, bool isAssignedToPowerSupply, IOneLineLink link, IOneLineItem parent)
            : base(itemType, positionOnLink, devicePositionOnLink, isPowerSupply, isAssignedToPowerSupply, link)
        {
            // The jack type of the current project selects the jack info that supplies the
            // appearance and base model number.
            var belridorModelType = Project.Fetch().GetProgrammingJackType();
            var programmingModelInfo = ProgrammingJackInfo.GetProgrammingJackInfo(belridorModelType);

            this.ModelAppearanceValue = programmingModelInfo.ModelInfo.ModelAppearanceEnumerationValue;
            this.ModelNumber = programmingModelInfo.ModelInfo.BelridorModelNumberBase;

            var areabase = parent as IOneLineRoomTypicalItem;
            IList<LinkType> types = new List<LinkType>();
            if (areabase != null)
            {
                this.AreaId = areabase.AreaId;
                this.AreaMultiplier = areabase.AreaMultiplier;
                this.AreaLabel = areabase.AreaLabel;
                // The link must be non-null whenever the parent is a room-typical item.
                types.Add(link.LinkType);
            }

            this.LinkTypes = new ReadOnlyCollection<LinkType>(types);
        }
    }
}
