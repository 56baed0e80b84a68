/*
 * Gives the base handler the selectable level values of a time clock item and, for a preset,
 * points each time clock model view back to the preset assignment that holds it. The protected
 * constructor lets a subclass reuse both overrides under another assignable object type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
	public class TimeClockAssignableObjectHandler : AssignableObjectTypeHandlerBase
	{
		public TimeClockAssignableObjectHandler() : base(AssignObjectType.TimeClock) { }

		protected TimeClockAssignableObjectHandler(AssignObjectType assignObjectType) : base(assignObjectType) { }

		protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
		{
			ICollection<ParameterValueDisplayObject> levelValueCollection = null;

			// Any other model view type yields null rather than an empty list, so callers must
			// expect null.
			if (assignableObjectModelView is TimeClockModelView)
			{
				levelValueCollection = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
			}

			return levelValueCollection;
		}

		protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
		{
			foreach (PresetAssignmentModelView presetAssignmentModelView in presetModelView.PresetAssignmentModelViewCollection)
			{
				TimeClockModelView timeClockModelview = presetAssignmentModelView.AssignableObjectModelView as TimeClockModelView;

				// Assignments holding other item types are skipped.
				if (timeClockModelview != null)
				{
					timeClockModelview.AssociatedPresetAssignmentModelView = presetAssignmentModelView;
				}
			}
		}
	}
}
