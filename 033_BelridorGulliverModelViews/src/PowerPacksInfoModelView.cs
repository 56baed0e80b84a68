/*
 * Describes one power supply option for selection lists by pairing an optional model info with a
 * supply type. When the type is PowerSupply, the display name is the model number base looked up
 * from the option's model info. For any other type, it is the enum's display string.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    public class PowerPacksInfoModelView : ModelViewBase
    {
        public AvailableOptionalModelInfo PowerSupply { get; private set; }

        public PowerSupplyType PowerSupplyType { get; private set; }

        public string DisplayName
        {
            get { return PowerSupplyType == PowerSupplyType.PowerSupply ? 
                         ModelInfoController.GetController().GetModelInfo(PowerSupply.AvailableOptionalModelInfoId).BelridorModelNumberBase : 
                         BelridorEnum.GetValueString(PowerSupplyType); }
        }

        /// <summary>
        /// Leaves PowerSupply null and PowerSupplyType at the enum's default value.
        /// </summary>
        public PowerPacksInfoModelView()
        {
            base.InitializeMyself();
        }

        /// <summary>
        /// Both values are set only here, because the property setters are private.
        /// </summary>
        public PowerPacksInfoModelView(AvailableOptionalModelInfo availableOptionalModelInfo, PowerSupplyType powerSupplyType)
        {
            base.InitializeMyself();
            this.PowerSupply = availableOptionalModelInfo;
            this.PowerSupplyType = powerSupplyType;
        }
    }
}
