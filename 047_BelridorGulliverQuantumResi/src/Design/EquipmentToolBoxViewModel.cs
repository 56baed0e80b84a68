/*
 * The toolbox of the define-equipment action: the device toolbox (ToolBoxViewModel) over the equipment action's
 * toolbox, which DesignToolApplicationContext shows as "EquipmentToolBoxView" in DefineEquipment.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class EquipmentToolBoxViewModel : ToolBoxViewModel
    {
        protected override DesignAction Action
        {
            get { return DesignAction.DefineEquipment; }
        }
    }
}
