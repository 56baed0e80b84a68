/*
 * Wraps one zone page entry of a function group, which may be linked to a lighting zone, an HVAC
 * zone or load group, or a shade group. The linked model views are resolved through ModelViewCache
 * from the associated object's type on every read. When the entry is deleted, it clears
 * CurrentTouchScreenZone on whichever zone or shade group it was linked to. It also adds a Where
 * Programmed node unless its parent group is Climate.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;


namespace Belridor.Gulliver.ModelViews
{
    #region TouchScreenZoneUserInterface Model View
    public class TouchScreenZoneUserInterfaceModelView : DomainObjectModelViewBase,
        IParentModelViewType<TouchscreenFunctionGroupModelView, TouchscreenFunctionGroup>
    {
        #region Bindable Properties

        #region Public Properties
        /// <summary>
        /// Property for accessing the associated domain object
        /// </summary>
        private TouchscreenZoneUserInterface TouchScreenZoneUserInterface
        {
            get { return (TouchscreenZoneUserInterface)DomainObject; }
        }

        /// <summary>
        /// Propety to get the associated DisplayZoneName
        /// </summary>
        public string DisplayZoneName 
        {
            get
            {
                return TouchScreenZoneUserInterface.DisplayZoneName;
            }
            set
            {
                // Writes to the domain object only when the name actually changes.
                if (TouchScreenZoneUserInterface.DisplayZoneName != value)
                {
                    TouchScreenZoneUserInterface.DisplayZoneName = value;
                }
            }
        }

        /// <summary>
        /// Returns the ZoneModelView associated with this Touchscreen User Interface, or null if there is no associated Zone
        /// </summary>
        public ZoneModelView AssociatedZone
        {
            get
            {
                ZoneModelView zmv = null;
                // Zone maps to ZoneModelView, while HVACZone and HVACLoadGroup both map to
                // HVACZoneModelView. Any other type, or no associated object, gives null.
                if (TouchScreenZoneUserInterface.AssociatedObject != null)
                {
                    if (TouchScreenZoneUserInterface.AssociatedObject.ObjectType == ObjectType.Zone)
                    {
                        zmv = ModelViewCache.GetModelView<ZoneModelView>(TouchScreenZoneUserInterface.AssociatedObject);                       
                    }
                    else if ((TouchScreenZoneUserInterface.AssociatedObject.ObjectType == ObjectType.HVACZone) ||
                        (TouchScreenZoneUserInterface.AssociatedObject.ObjectType == ObjectType.HvacLoadGroup))
                    {
                        zmv = ModelViewCache.GetModelView<HVACZoneModelView>(TouchScreenZoneUserInterface.AssociatedObject);
                    }

                }

                return zmv;
            }
        }

        /// <summary>
        /// Returns the associated ShadeGroupModelView, or null if there is no associated Shade Group
        /// </summary>
        public ShadeGroupModelView AssociatedShadeGroup
        {
            get
            {
                ShadeGroupModelView szmv = null;
                // Only a ShadeGroup link yields a view, so a zone-linked entry returns null here.
                if ((TouchScreenZoneUserInterface.AssociatedObject != null) && (TouchScreenZoneUserInterface.AssociatedObject.ObjectType == ObjectType.ShadeGroup))
                {
                    szmv = ModelViewCache.GetModelView<ShadeGroupModelView>(TouchScreenZoneUserInterface.AssociatedObject);
                }

                return szmv;
            }
        }
        #endregion

        #endregion
        #region Methods
        public override void OnPropertyChanged(string propertyName)
        {
            // The base notification runs first, so listeners see IsDeleted before the
            // back-references are cleared.
            base.OnPropertyChanged(propertyName);
            if (propertyName == "IsDeleted")
            {
                // The two lookups need different object types, so at most one of them is non-null
                // and the else-if order does not matter.
                if (AssociatedZone != null)
                {
                    AssociatedZone.CurrentTouchScreenZone = null;
                }
                else if (AssociatedShadeGroup != null)
                {
                    AssociatedShadeGroup.CurrentTouchScreenZone = null;
                }
            }
        }
        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {

            // Climate entries add no node. The parent must be a TouchscreenFunctionGroupModelView,
            // or the cast throws.
            if (((TouchscreenFunctionGroupModelView)ParentModelView).FunctionGroupType == TouchscreenFunctionGroupType.Climate)
            {
                return;
            }


            // The parameter is replaced by a new child node. Its label reads Shade when the entry
            // is linked to a shade group and Lighting otherwise, so a zone-linked entry shows
            // Lighting.
            treeNode = treeNode.AddChildNode();
            treeNode.DisplayText = this.AssociatedShadeGroup != null ? VisualIdManager.GetManager().GetString(I18NStringKey.TouchscreenFunctionGroupShade) : VisualIdManager.GetManager().GetString(I18NStringKey.TouchscreenFunctionGroupLighting);
        }
        #endregion
    }
    #endregion
}
