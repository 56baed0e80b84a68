/*
 * Contract for a zone controller model view that raises property-change notifications and exposes
 * ballast, lamp and nullable level readings, its device and parent, and at most one assigned
 * DaliEmergencyTestGroupModelView. Assign pairs with UnAssign and Activate with Deactivate, and
 * the status refresh takes a cancellation token.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews.Interfaces
{
    public interface IZonableControllerModelView : IDomainObjectModelView, INotifyPropertyChanged
    {
        BallastStatusEnum BallastStatus { get; }
        LampStatusEnum LampStatus { get; }
        ushort? LightLevel { get; }
        ushort? CurrentLevel { get; }
        DaliEmergencyTestGroupModelView DaliEmergencyTestGroupAssignedTo { get; }
        DeviceModelViewBase DeviceModelView { get; }
        DomainObjectModelViewBase ParentModelView { get; }
        void RefreshBallastAndLampStatus(System.Threading.CancellationToken cancellationToken);
        void ActivateRuntimeDO();
        void DeactivateRuntimeDO();
        void AssignControllerToDaliGroup(DaliEmergencyTestGroupModelView daliEmergencyTestGroupModelView);
        void UnAssignControllerFromDaliGroup();
    }
}
