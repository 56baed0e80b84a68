/*
 * Builds AssignMoveLoadView from the given AssignMoveLoadViewModel through the base composer and
 * registers UnassignWirelessSensorViewComposer as a popup named UnassignWirelessSensorView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AssignMoveLoadViewComposer : CompositeViewComposer<AssignMoveLoadView>
    {
        public AssignMoveLoadViewComposer(AssignMoveLoadViewModel assignMoveLoadViewModel)
            : base(assignMoveLoadViewModel)
        {           
            this.RegisterViewAsPopUp<UnassignWirelessSensorViewComposer>("UnassignWirelessSensorView");
        }
    }
}
