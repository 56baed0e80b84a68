/*
 * Handles preset assignment of third-party devices whose enclosure type is ControlThirdPartyDevice
 * and which are flagged assignable. Level choices come from the device's own display parameters,
 * while areas get an empty list. When a preset is selected, each matching assignment raises its
 * ancestor area's active count by one and is linked back to its device. Removing a leaf area
 * lowers the count by the area's assignable device total and then removes the assignment of each
 * matching device directly in that area.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Device filtering uses the same three-part test throughout: a ThirdPartyDeviceModelView,
    /// enclosure type ControlThirdPartyDevice, and IsAssignableThirdPartyDevice set, except that
    /// the level lookup skips the assignable flag.
    /// </summary>
    public class ControlThirdPartyDevicesAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlThirdPartyDevicesAssignableObjectHandler"/> class.
        /// </summary>
        public ControlThirdPartyDevicesAssignableObjectHandler() : base(AssignObjectType.ControlThirdPartyDevices)
        {
        }
        #endregion
        #region Method
        /// <summary>
        /// This will provide the leveling values for Third Party devices.
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <returns></returns>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ICollection<ParameterValueDisplayObject> listParameter = null;
            // Anything that is not a control third-party device gets null rather than an empty
            // list.
            if (assignableObjectModelView is ThirdPartyDeviceModelView thirdPartyDeviceModelView)
            {
                if (thirdPartyDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ControlThirdPartyDevice)
                {
                    // Wrapping the display values in a new List gives the caller its own
                    // collection to hold.
                    listParameter = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
                }
            }
            return listParameter;
        }
        /// <summary>
        /// This will provide the leveling values for Third Party device. 
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <returns></returns>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView assignableObjectModelView)
        {
            // Areas offer no level choices for third-party devices, and the method returns an
            // empty list instead of null.
            return new List<ParameterValueDisplayObject>();
        }
        /// <summary>
        /// Get list of assignable object in leaf area.
        /// </summary>
        /// <param name="assignableObjectModelViewBase"></param>
        /// <param name="listOfAssignableObject"></param>
        protected override void GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, ICollection<AssignableObjectModelViewBase> listOfAssignableObject)
        {
            if (assignableObjectModelViewBase is AreaModelView areaModelView)
            {
                // Only the area's own DeviceModelViewCollection is scanned, and matching devices
                // are appended to the list the caller passed in.
                foreach (var item in areaModelView.DeviceModelViewCollection)
                {
                    if (item is ThirdPartyDeviceModelView thirdPartyDeviceModelView && thirdPartyDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ControlThirdPartyDevice && thirdPartyDeviceModelView.IsAssignableThirdPartyDevice)
                    {
                        listOfAssignableObject.Add(item);
                    }
                }
            }
        }
        /// <summary>
        /// Removes preset assignment for leaf area.
        /// </summary>
        /// <param name="assignableObjectModelViewBase"></param>
        /// <param name="presetModelView"></param>
        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            if (assignableObjectModelViewBase is AreaModelView areaModelView)
            {
                // The area's active count falls by its assignable control third-party device total
                // before the individual assignments are removed.
                areaModelView.UpdateTheActiveAssignableObjectCount(-areaModelView.DescendantAssignableControlThirdPartyDeviceCount, AssignObjectType.ControlThirdPartyDevices);
                // Select is lazy, so ToList is what forces RemovePresetAssignment to run for each
                // matching device; the true values it collects are discarded.
                areaModelView.DeviceModelViewCollection.Where(assignableObjectModelView => assignableObjectModelView is ThirdPartyDeviceModelView thirdPartyDeviceModelView && thirdPartyDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ControlThirdPartyDevice && thirdPartyDeviceModelView.IsAssignableThirdPartyDevice).Select((assignableObjectModelView) =>
                {
                    presetModelView.RemovePresetAssignment(assignableObjectModelView);
                    return true;
                }).ToList();
            }
        }
        /// <summary>
        /// This will make associated with preset.
        /// </summary>
        /// <param name="presetModelView"></param>
        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (var item in presetModelView.PresetAssignmentModelViewCollection)
            {
                // Assignments for other object types in the preset are skipped.
                if (item.AssignableObjectModelView is ThirdPartyDeviceModelView thirdPartyDeviceModelView)
                {
                    if (thirdPartyDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ControlThirdPartyDevice && thirdPartyDeviceModelView.IsAssignableThirdPartyDevice)
                    {
                        // Each matching assignment adds one to its ancestor area's count and links
                        // the device to its assignment; for example, three assigned devices under
                        // one area raise that area's count by 3.
                        var area = thirdPartyDeviceModelView.GetAncestorObject(ObjectType.Area) as AreaModelView;
                        area.UpdateTheActiveAssignableObjectCount(1, item.AssignableObjectType);
                        thirdPartyDeviceModelView.AssociatedPresetAssignmentModelView = item;
                    }
                }
            }
        }
        #endregion
    }
}
