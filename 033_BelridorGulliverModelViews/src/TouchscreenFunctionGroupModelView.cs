/*
 * Wraps a TouchscreenFunctionGroup domain object, which is one lighting, shade or climate feature
 * on a touchscreen, for binding. Its parent is either a device-level or an area-level touchscreen
 * user interface. The keypad and zone page collections are created on first access around the
 * domain object's observable lists. The Add methods ask the domain object to create an item and
 * then look up that item's model view in the matching collection. Zone eligibility is read from
 * the area assigned to an area parent, and HVAC zones are taken from the Domain ancestor.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;


namespace Belridor.Gulliver.ModelViews
{
    #region TouchscreenFunctionGroup Model View
    /// <summary>
    /// Declares both interface types as possible parents, so one group type serves both global and
    /// per-area features.
    /// </summary>
    public class TouchscreenFunctionGroupModelView : DomainObjectModelViewBase,
        IParentModelViewType<TouchscreenDeviceUserInterfaceModelView, TouchscreenDeviceUserInterface>,
        IParentModelViewType<TouchscreenAreaUserInterfaceModelView, TouchscreenAreaUserInterface>
    {
        #region Bindable Properties
        #region Private Fields
        private TouchScreenKeypadUserInterfaceModelViewCollection _TouchscreenKeypadUserInterfaceModelViewCollection;
        private TouchScreenZoneUserInterfaceModelViewCollection _TouchscreenZoneUserInterfaceModelViewCollection;
        private DynamicKeypadLoadControlModelView _DynamicKeypadLoadControlModelView;
        #endregion

        #region Public Properties
        /// <summary>
        /// Property for accessing the associated domain object
        /// </summary>
        internal TouchscreenFunctionGroup TouchscreenFunctionGroup
        {
            // Casts the base DomainObject, which throws if it is not a TouchscreenFunctionGroup.
            get { return (TouchscreenFunctionGroup)DomainObject; }
        }

        /// <summary>
        /// True only under an area interface, and then only for Lighting when the area has lights
        /// or for Shade when it has shades. Climate groups and device-level groups always give
        /// false.
        /// </summary>
        public bool CanAddZonesOrShades
        {
            get
            {
                bool returnValue = false;
                if (ParentModelView is TouchscreenAreaUserInterfaceModelView)
                {
                    AreaModelView areaModelView = ((TouchscreenAreaUserInterfaceModelView)ParentModelView).AreaAssignedTo;
                    switch ( FunctionGroupType )
                    {
                        case TouchscreenFunctionGroupType.Lighting:
                            returnValue = areaModelView.HasLights;
                            break;
                        case TouchscreenFunctionGroupType.Shades:
                            returnValue = areaModelView.HasShades;
                            break;
                        default:
                            returnValue = false;
                            break;
                    }
                }
                return returnValue;
            }
        }

        
        /// <summary>
        /// Propety to set and get include Zones or Shades
        /// </summary>
        public bool IncludeZoneOrShades
        {
            get
            {
                // Straight pass-through to the domain object. No change notification is raised in
                // this class.
                return TouchscreenFunctionGroup.IncludeZoneOrShades;
            }
            set
            {
                TouchscreenFunctionGroup.IncludeZoneOrShades = value;
            }
        }

        /// <summary>
        /// Propety to get function group Type (Lighting or Shade)
        /// </summary>
        public TouchscreenFunctionGroupType FunctionGroupType
        {
            get
            {
                return TouchscreenFunctionGroup.FunctionGroupType;
            }
        }

        /// <summary>
        /// Propety to get function group text (Lighting or Shades)
        /// </summary>
        public String FunctionGroupText
        {
            get{
                return TouchscreenFunctionGroup.FunctionGroupText;
            }
        }

        /// <summary>
        /// ModelViewCollection of TouchScreenKeypadUserInterface objects.
        /// </summary>
        public TouchScreenKeypadUserInterfaceModelViewCollection TouchScreenKeypadUserInterfaceModelViewCollection
        {
            get
            {
                // Built once and then reused, wrapping the domain object's observable list with
                // this view as parent.
                if (_TouchscreenKeypadUserInterfaceModelViewCollection == null)
                {
                    _TouchscreenKeypadUserInterfaceModelViewCollection = new TouchScreenKeypadUserInterfaceModelViewCollection(TouchscreenFunctionGroup.ObservableTouchscreenKeypadUserInterfaces, this);
                }
                return _TouchscreenKeypadUserInterfaceModelViewCollection;
            }
        }

        /// <summary>
        /// ModelViewCollection of TouchScreenZoneUserInterface objects.
        /// </summary>
        public TouchScreenZoneUserInterfaceModelViewCollection TouchScreenZoneUserInterfaceModelViewCollection
        {
            get
            {
                if (_TouchscreenZoneUserInterfaceModelViewCollection == null)
                {
                    _TouchscreenZoneUserInterfaceModelViewCollection = new TouchScreenZoneUserInterfaceModelViewCollection(TouchscreenFunctionGroup.ObservableTouchscreenZoneUserInterfaces, this);
                }
                return _TouchscreenZoneUserInterfaceModelViewCollection;
            }
        }

        /// <summary>
        /// Singular Object of TouchScreen Load Control.
        /// </summary>
        public DynamicKeypadLoadControlModelView DynamicKeypadLoadControlModelView
        {
            get
            {
                if (_DynamicKeypadLoadControlModelView == null)
                {
                    // Only the three listed types get a load control view. Any other type leaves
                    // the field null, so every read returns null and runs the switch again.
                    switch (FunctionGroupType)
                    {
                        case TouchscreenFunctionGroupType.Lighting:
                        case TouchscreenFunctionGroupType.Shades:
                        case TouchscreenFunctionGroupType.Climate:
                            this._DynamicKeypadLoadControlModelView = new DynamicKeypadLoadControlModelView(this);
                            break;
                        default:
                            break;
                    }
                }
                return _DynamicKeypadLoadControlModelView;
            }
        }
        #endregion
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds new TouchscreenKeypadUserInterface to this function group and updates the model view collection.
        /// </summary>
        /// <param name="touchScreenKeypadInfo"></param>
        /// <returns></returns>
        public TouchscreenKeypadUserInterfaceModelView AddNewTouchscreenKeypadUserInterface(TouchscreenKeypadInfo touchScreenKeypadInfo)
        {
            // The domain object creates the page from the given layout info, and GetModelView maps
            // the new domain object to its view in the collection.
            return TouchScreenKeypadUserInterfaceModelViewCollection.GetModelView(TouchscreenFunctionGroup.AddNewTouchscreenKeypadUserInterface(touchScreenKeypadInfo));
        }

     

        /// <summary>
        /// Adds new TouchscreenKeypadUserInterface for the compatible keypad to this function group and updates the model view collection.
        /// </summary>
        /// <param name="physicalKeypad"></param>
        /// <returns></returns>
        public TouchscreenKeypadUserInterfaceModelView AddCompatibleTouchscreenKeypadUserInterface(ControlStationDeviceModelView physicalKeypad)
        {
            // Unwraps the physical keypad to its ControlStationDevice. The domain object then
            // chooses a layout compatible with that device.
            ControlStationDevice controlStationDevice = (ControlStationDevice)physicalKeypad.DomainObject;
            TouchscreenKeypadUserInterface touchscreenKeypadUserInterface = TouchscreenFunctionGroup.AddNewCompatibleTouchscreenKeypadUserInterface(controlStationDevice);
            return TouchScreenKeypadUserInterfaceModelViewCollection.GetModelView(touchscreenKeypadUserInterface);
        }

        /// <summary>
        /// Adds new TouchscreenZoneUserInterface to this function group and updates the model view collection.
        /// </summary>
        /// <param name="associatedObject">AssignableObjectModelViewBase object that defines the associated ZoneUserInterfaceObject</param>
        /// <returns>Added TouchScreenZoneUserInterfaceModelView</returns>
        public TouchScreenZoneUserInterfaceModelView AddNewTouchscreenZoneUserInterface(AssignableObjectModelViewBase associatedObject)
        {
            // Unwraps the assignable object to its domain object and casts it to
            // ProjectDomainObjectBase before passing it to the domain layer.
            return TouchScreenZoneUserInterfaceModelViewCollection.GetModelView(TouchscreenFunctionGroup.AddNewTouchscreenZoneUserInterface((ProjectDomainObjectBase)associatedObject.AssignableObject));
        }

        internal void CreateTouchZoneForHVAC()
        {
            // HVAC zones come from the Domain ancestor rather than the parent area, so every HVAC
            // zone in the project gets one zone page, in collection order.
            DomainModelView domainModelView = (DomainModelView)GetAncestorObject(ObjectType.Domain);

            foreach(ZoneModelView hvacZone in domainModelView.AllHVACZoneModelViewCollection)
            {
                AddNewTouchscreenZoneUserInterface(hvacZone);
            }
        }


        #endregion
    }
    #endregion
}
