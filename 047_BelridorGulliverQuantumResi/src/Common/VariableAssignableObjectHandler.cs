/*
 * Does for variable items what the time clock handler does for time clocks. It returns a new list
 * of a variable's display parameter values as its level values. For a preset, it sets each
 * variable model view's link to the preset assignment that holds it.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Class which provide handler implementation of the Variable Assignment Object source
    /// </summary>
    public class VariableAssignableObjectHandler : AssignableObjectTypeHandlerBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VariableAssignableObjectHandler"/> class.
		/// </summary>
        public VariableAssignableObjectHandler() : base(AssignObjectType.Variable) { }

		/// <summary>
		/// Gets the level value collection.
		/// </summary>
		/// <param name="assignableObjectModelView">The assignable object model view.</param>
		/// <returns>The level value collection for the assignable object </returns>
		protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
		{
			ICollection<ParameterValueDisplayObject> levelValueCollection = null;

			// Model views of any other type get null rather than an empty list.
			if (assignableObjectModelView is VariableModelView)
			{
				// The values are copied into a fresh list on every call.
				levelValueCollection = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
			}

			return levelValueCollection;
		}

		/// <summary>
		/// Updates the preset assignment for selected preset internal.
		/// </summary>
		/// <param name="presetModelView">The preset model view.</param>
		protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
		{
			foreach (PresetAssignmentModelView presetAssignmentModelView in presetModelView.PresetAssignmentModelViewCollection)
			{
				VariableModelView variableModelView = presetAssignmentModelView.AssignableObjectModelView as VariableModelView;

				// Assignments holding other item types are skipped; if one variable appears in
				// several assignments, the last one visited keeps the link.
				if (variableModelView != null)
				{
					variableModelView.AssociatedPresetAssignmentModelView = presetAssignmentModelView;
				}
			}
		}
	}
}
