/*
 * Handles preset assignment of single-channel DMX integration zones. Level choices come from an
 * existing preset assignment when there is one, and otherwise from the DMX1ChannelIntegration
 * GoToDMXColorLevel defaults, which areas always receive. Fade is enabled for this type. Selected
 * level and fade are reported for areas only when they are common across the selection, with null
 * marking a varying value, and leaf area removal lowers the active count before base processing.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;
namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// The assignableObjectTypeHandler for DMX 1 channel zone. 
    /// </summary>
    public class DMX1ChannelIntegrationAssignableObjectHandler : ZoneAssignObjectTypeHandler
    {

        /// <summary>
        /// Initializes a new instance of the DMX1ChannelIntegrationAssignableObjectHandler class.
        /// </summary>
        public DMX1ChannelIntegrationAssignableObjectHandler() : base(AssignObjectType.DMX1ChannelIntegration) { }

        /// <summary>
        /// This will provide the leveling values for DMX light channel.
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <returns></returns>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ICollection<ParameterValueDisplayObject> listOfLevelParameter = null;
            // An assigned zone reuses its assignment's LevelParameterCollection so the list
            // matches what that assignment already holds.
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                listOfLevelParameter = assignableObjectModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection;
            }
            else
            {
                listOfLevelParameter = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.DMX1ChannelIntegration, AssignmentCommandType.GoToDMXColorLevel);
            }
            return listOfLevelParameter;
        }

        /// <summary>
        /// This will provide the leveling values for DMX channels when any area is selected.
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <returns></returns>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
        {
            // Areas always get the GoToDMXColorLevel defaults, regardless of any assignments beneath
            // them.
            return AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.DMX1ChannelIntegration, AssignmentCommandType.GoToDMXColorLevel);
        }

        /// <summary>
        /// This will provide the selected level value when DMX channel is leaf in case of multiple selection
        /// with available common level value.
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <returns></returns>
        protected override ParameterValueDisplayObject GetSelectedLevelValueForAreaInternal(AreaModelView assignableObjectModelView)
        {
            // The level is reported only if at least one DMX integration zone below is active and
            // all selected areas share the level; otherwise null is returned.
            if (assignableObjectModelView.DescendantActiveDMXIntegrationZoneObjectCount != 0 && !assignableObjectModelView.IsVaryingLevelValue)
            {
                return assignableObjectModelView.LevelValue;
            }
            return null;
        }

        /// <summary>
        /// this will set the level value for DMX when it is leaf
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <param name="value"></param>
        protected override void SetSelectedLevelValueForAreaInternal(AreaModelView areaModelView, object value)
        {
            // The value is routed through the shared area update as a LevelParameter.
            UpdateParameterValueForArea(areaModelView, value, AssignmentCommandParameterType.LevelParameter);
        }

        /// <summary>
        /// Gets a value indicating whether get fade is enabled for assign object type.
        /// </summary>
        public override bool IsFadeEnabledForAssignObjectType { get { return true; } }

        /// <summary>
        /// This will provide the fade time value for DMX assign object type.  
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <returns></returns>
        protected override int? GetFadeValueForAreaInternal(AreaModelView areaModelView)
        {
            // Null marks a fade that differs across the selected areas; otherwise the common
            // FadeValue is returned.
            if (areaModelView.IsVaryingFadeValue)
            {
                return null;
            }
            return areaModelView.FadeValue;
        }

        /// <summary>
        /// Removes preset assignment for leaf area.
        /// </summary>
        /// <param name="assignableObjectModelViewBase"></param>
        /// <param name="presetModelView"></param>
        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            if (assignableObjectModelViewBase is AreaModelView areaModel)
            {
                // The count falls by every descendant DMX integration zone before base processing
                // of the leaf area runs; for example, 5 zones lower it by 5.
                areaModel.UpdateTheActiveAssignableObjectCount(-areaModel.DescendantAllDMXIntegrationZones.Count, AssignObjectType.DMX1ChannelIntegration);
                base.RemovePresetAssignmentForLeafAreaInternal(areaModel, presetModelView);
            }
        }
    }
}
