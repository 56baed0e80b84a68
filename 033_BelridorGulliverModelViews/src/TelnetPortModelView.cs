/*
 * Exposes a telnet port's credentials, its permissions packed into the UInt16
 * AllowTweakBuildPermission, and its links to areas. Permission getters read the packed value and
 * pick one flag per group, while setters go through UpdateTelnetPortPermissions, which keeps the
 * bits a resetter mask allows and ORs in the new value. Area links are added on the domain
 * TelnetPort and read back through a lazily built association collection, which IsAreaAssociated
 * scans so that AssociateTelnetPortWithAllAreas links each leaf area only once.
 */
using System;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class TelnetPortModelView : DomainObjectModelViewBase, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>, IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>, IParentModelViewType<ProcessorModelView, Processor>
    {
        internal TelnetPort TelnetPort
        {
            get
            {
                return (TelnetPort)this.DomainObject;
            }
        }

        public String UserName
        {
            get
            {
                return this.TelnetPort.UserName;
            }
            set
            {
                this.TelnetPort.UserName = value;
            }
        }

        public String Password
        {
            get
            {
                return this.TelnetPort.Password;
            }
            set
            {
                this.TelnetPort.Password = value;
            }
        }

        /// <summary>
        /// Reads the stored UInt16 afresh on every access and casts it to the flags enum, so each
        /// getter sees the latest written value.
        /// </summary>
        private TelnetPortPermissionType CurrentTelnetPortPermission
        {
            get
            {
                TelnetPortPermissionType portPermission = (TelnetPortPermissionType)this.TelnetPort.AllowTweakBuildPermission;
                return portPermission;
            }
        }

        /// <summary>
        /// The getter reports BuildButton, TweakButton or None; the setter replaces bits using the
        /// KeypadResetter mask.
        /// </summary>
        public TelnetPortPermissionType ButtonPermission
        {
            get
            {
                TelnetPortPermissionType portPermission = GetKeypadButtonPermissions();
                return portPermission;
            }

            set
            {
                UpdateTelnetPortPermissions(value, TelnetPortPermissionType.KeypadResetter);
            }
        }

        public TelnetPortPermissionType TimeClockPermission
        {
            get
            {
                TelnetPortPermissionType portPermission = GetTimeclockPermissions();
                return portPermission;
            }

            set
            {
                UpdateTelnetPortPermissions(value, TelnetPortPermissionType.TimeclockResetter);
            }
        }

        public TelnetPortPermissionType HvacPermission
        {
            get
            {
                TelnetPortPermissionType portPermission = this.CurrentTelnetPortPermission & ~TelnetPortPermissionType.HvacResetter;
                return portPermission;
            }

            // Writes through the HvacResetter mask, so only bits present in that mask survive from
            // the current value before the new value is ORed in.
            set
            {
                UpdateTelnetPortPermissions(value, TelnetPortPermissionType.HvacResetter);
            }
        }

        public Boolean IsDefaultTelnetPort
        {
            get { return this.TelnetPort.IsDefaultTelentPort; }
        }
        /// <summary>
        /// Built on first access and reused afterwards, wrapping the port's
        /// ObservableChildTelnetPortAreaAssociations with this view as parent.
        /// </summary>
        private TelnetPortAreaAssociationModelViewCollection telnetPortAreaAssociationModelViewCollection;
        public TelnetPortAreaAssociationModelViewCollection TelnetPortAreaAssociationModelViewCollection
        {
            get
            {
                if (this.telnetPortAreaAssociationModelViewCollection == null)
                {
                    this.telnetPortAreaAssociationModelViewCollection = new TelnetPortAreaAssociationModelViewCollection(this.TelnetPort.ObservableChildTelnetPortAreaAssociations, this);
                }

                return this.telnetPortAreaAssociationModelViewCollection;
            }
        }

        /// <summary>
        /// Passes the area's domain object to the port with no duplicate check; callers that need
        /// one use IsAreaAssociated first.
        /// </summary>
        public void AddNewTelnetPortAreaAssociation(AreaModelView areaModelView)
        {
            this.TelnetPort.AddNewTelnetPortAreaAssociation(areaModelView.Area);
        }

        /// <summary>
        /// Linear scan comparing each AreaAssociatedTo with == against the given view; an
        /// association with no area yields null and so matches only a null argument.
        /// </summary>
        public Boolean IsAreaAssociated(AreaModelView areaModelView)
        {
            foreach (TelnetPortAreaAssociationModelView telnetPortAreaAssociationModelView in this.TelnetPortAreaAssociationModelViewCollection)
            {
                if (telnetPortAreaAssociationModelView.AreaAssociatedTo == areaModelView)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks the area tree depth first from the children of rootAreaModelView: unlinked leaves
        /// get an association and non-leaf areas are recursed into, while the root itself is never
        /// linked. Example: children A (leaf, already linked) and B (holding leaves C and D) add
        /// links for C and D only.
        /// </summary>
        public void AssociateTelnetPortWithAllAreas(AreaModelView rootAreaModelView)
        {
            foreach (AreaModelView areaModelView in rootAreaModelView.AreaModelViewCollection)
            {
                if (areaModelView.IsLeaf)
                {
                    if (!this.IsAreaAssociated(areaModelView))
                    {
                        this.AddNewTelnetPortAreaAssociation(areaModelView);
                    }
                }
                else
                {
                    this.AssociateTelnetPortWithAllAreas(areaModelView);
                }
            }
        }

        /// <summary>
        /// Update the Telnet Port Permissions.
        /// </summary>
        /// <param name="newPermissionValue">The new permission state.</param>
        /// <param name="permissionResetter">The permission resetter for the current Permission.</param>
        private void UpdateTelnetPortPermissions(TelnetPortPermissionType newPermissionValue, TelnetPortPermissionType permissionResetter)
        {
            // The resetter acts as a keep-mask. With illustrative bits, current 1011, resetter
            // 1100 and new value 0001 give 1011 & 1100 = 1000, then 1000 | 0001 = 1001 is stored.
            TelnetPortPermissionType resultVal = this.CurrentTelnetPortPermission & permissionResetter;
            this.TelnetPort.AllowTweakBuildPermission = (UInt16)(resultVal | newPermissionValue);
        }

        #region private functions
        /// <summary>
        /// Get the corresponding keypad button permission.
        /// </summary>
        /// <returns>The keypad button permission</returns>
        private TelnetPortPermissionType GetKeypadButtonPermissions()
        {
            TelnetPortPermissionType permissionType = TelnetPortPermissionType.None;
            // Build is tested before Tweak, so when both are set BuildButton is reported; the
            // equality test needs every bit of the flag present.
            if ((this.CurrentTelnetPortPermission & TelnetPortPermissionType.BuildButton) == TelnetPortPermissionType.BuildButton)
            {
                permissionType = TelnetPortPermissionType.BuildButton;
            }
            else if ((this.CurrentTelnetPortPermission & TelnetPortPermissionType.TweakButton) == TelnetPortPermissionType.TweakButton)
            {
                permissionType = TelnetPortPermissionType.TweakButton;
            }

            return permissionType;
        }

        /// <summary>
        /// Get the corresponding Timeclock button permission.
        /// </summary>
        /// <returns>The Timeclock button permission</returns>
        private TelnetPortPermissionType GetTimeclockPermissions()
        {
            TelnetPortPermissionType permissionType = TelnetPortPermissionType.None;
            // Same precedence as the keypad check: BuildTimeClock wins over TweakTimeClock, and
            // None results when neither is fully set.
            if ((this.CurrentTelnetPortPermission & TelnetPortPermissionType.BuildTimeClock) == TelnetPortPermissionType.BuildTimeClock)
            {
                permissionType = TelnetPortPermissionType.BuildTimeClock;
            }
            else if ((this.CurrentTelnetPortPermission & TelnetPortPermissionType.TweakTimeClock) == TelnetPortPermissionType.TweakTimeClock)
            {
                permissionType = TelnetPortPermissionType.TweakTimeClock;
            }

            return permissionType;
        }
        #endregion
    }
}
