/*
 * Presents a receptacle control station device. It resolves the device's associated switch leg
 * into a model view through the model view cache and keeps the result after the first non-null
 * lookup.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class ReceptacleControlStationDeviceModelView : ControlStationDeviceModelView
    {
        #region members

        /// <summary>
        /// Null until AssignedSwitchLegModelView is first read. Nothing in this class clears it, so
        /// it keeps the first non-null view for the life of this object.
        /// </summary>
        private SwitchLegModelView assignedSwitchLegModelView;

        #endregion
        #region methods

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }       
        #endregion

        #region properties

        internal ReceptacleControlStationDevice ReceptacleControlStationDevice
        {
            get
            {
                return ( ReceptacleControlStationDevice )DomainObject;
            }
        }

        public SwitchLegModelView AssignedSwitchLegModelView
        {
            get
            {
                // A null lookup leaves the field null, so the cache is queried again on the next
                // read.
                if( assignedSwitchLegModelView == null )
                {
                    assignedSwitchLegModelView = ModelViewCache.GetModelView<SwitchLegModelView>( ReceptacleControlStationDevice.AssociatedSwitchLeg );
                }

                return assignedSwitchLegModelView;
            }
        }

        #endregion
    }
}
