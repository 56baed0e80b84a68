/*
 * Presents a remote switch leg controller. It exposes the controller it is assigned to as a model
 * view and its owning device as the parent view. When the domain object changes its assignment,
 * the change is raised again under the model view property name so bindings refresh.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class RemoteSwitchLegControllerModelView : DomainObjectModelViewBase, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>
    {
        #region properties

        internal RemoteSwitchLegController RemoteSwitchLegController
        {
            get
            {
                return ( RemoteSwitchLegController )DomainObject;
            }
        }

        public SwitchLegControllerModelView SwitchLegControllerModelViewAssignedTo
        {
            get
            {
                // Returns null when the controller is unassigned, rather than asking the cache for
                // a view of a null object.
                if( RemoteSwitchLegController.SwitchLegControllerAssignedTo != null )
                {
                    return ( SwitchLegControllerModelView )ModelViewCache.GetModelView( RemoteSwitchLegController.SwitchLegControllerAssignedTo, typeof( SwitchLegControllerModelView ) );
                }
                else
                {
                    return null;
                }
            }
        }

        public DeviceModelViewBase DeviceModelView
        {
            get
            {
                // The cast throws if the parent is not a device model view.
                return ( DeviceModelViewBase )ParentModelView;
            }
        }

        #endregion

        #region events

        protected override void DomainObject_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            base.DomainObject_PropertyChanged( sender, e );

            // Every name first goes to the base handler, and only the assignment property is then
            // translated.
            switch( e.PropertyName )
            {
                case "SwitchLegControllerAssignedTo":
                    {
                        OnPropertyChanged( "SwitchLegControllerModelViewAssignedTo" );
                        break;
                    }

                default:
                    break;
            }
        }

        #endregion
    }
}
