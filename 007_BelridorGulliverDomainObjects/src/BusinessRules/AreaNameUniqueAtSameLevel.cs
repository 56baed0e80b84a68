/*
 * Rejects an Area name that matches the name of another Area under the same parent, ignoring case
 * under the invariant culture. It can be built for a property or for a command type, and each has
 * its own ValidateRule overload. The property overload compares a new name value with the target's
 * siblings. The command overload switches on the command's runtime type and takes the name and
 * parent from the command or the target. It then compares that name with the parent's child Areas,
 * mostly through IsNameUniqueWhileAdding. Both overloads return true to allow the change and false
 * to block it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	/// <summary>
	///   A check is made to make sure that all the immediate child Areas of a parent Area have unique names.
	/// </summary>
	internal class AreaNameUniqueAtSameLevel : PreValidationBusinessRuleBase
	{
		#region Constructor, Factory Methods

		/// <summary>
		/// Constructor
		/// </summary>
		private AreaNameUniqueAtSameLevel (Type domainObjectType, 
			string propertyName, 
			I18NStringKey errorMessageStringKey)
			:base(domainObjectType, propertyName, errorMessageStringKey)
		{
			// Both constructors tag failures with the same error code, so a clash reports
			// identically whichever way the rule was created.
			this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.AREA_NAME_IS_UNIQUE_AT_SAME_LEVEL;
		}


		/// <summary>
		/// Constructor
		/// </summary>
		private AreaNameUniqueAtSameLevel (Type domainObjectType, 
			Type commandType,
			I18NStringKey errorMessageStringKey)
			:base(commandType, domainObjectType, errorMessageStringKey)
		{
			this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.AREA_NAME_IS_UNIQUE_AT_SAME_LEVEL;
		}

		/// <summary>
		/// Return an instance of this class.
		/// </summary>
		/// <param name="domainObjectType"></param>
		/// <param name="propertyName">Name of the property on which this
		/// rule has to execute.</param>
		/// <param name="errorMessageStringKey">I18N Resource string key for the error message</param>
		/// <returns>New instance</returns>
		public static AreaNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
		{
			// Builds the property-based form, which is checked by the ValidateRule overload that
			// receives the new property value.
			return new AreaNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
		}

		/// <summary>
		/// Return an instance of this class.
		/// </summary>
		/// <param name="domainObjectType"></param>
		/// <param name="commandType">Type of the command which can send this business rule chceck request.</param>
		/// <param name="errorMessageStringKey">I18N Resource string key for the error message</param>
		/// <returns>New instance</returns>
		public static AreaNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
		{
			// Builds the command-based form, which is checked by the ValidateRule overload that
			// receives the command.
			return new AreaNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
		}

		#endregion
		
		#region Overrides

		/// <summary>
		/// All the immediate child Areas of a parent Area should have unique names
		/// </summary>
		/// <param name="target">Target on which this rule is to be validated</param>
		/// <param name="propertyValue">New value of the property on which this rule is to be validated</param>
		/// <returns>
		///   <b>true</b> is <i>propertyValue</i> is a valid value of the property on the <i>target</i>,
		///   <b>false</b> otherwise.
		/// </returns>
		protected override bool ValidateRule(
			IDomainObject target, object propertyValue)
		{
			// The target is cast rather than tested, so this overload expects only Areas.
			Area area = (Area)target;
			// A root Area has no parent and therefore no siblings to clash with.
			if (area.IsRoot)
			{
				return true;
			}

			// The parent's child Areas include the target itself.
			foreach (Area parentArea in ((Area)area.BelridorParent).GetAreas())
			{
				// Skipping the target lets an Area be renamed to a different case of its own name,
				// e.g. "lobby" to "Lobby", without clashing with itself.
				if (area.Equals(parentArea))
				{
					continue;
				}

				// The new value is compared as given, without trimming; "Hall" against a sibling
				// named "HALL" compares as 0 and fails the rule.
				if (string.Compare(propertyValue.ToString(), parentArea.Name, true, I18NManager.InvariantCulture) == 0)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// All the immediate child Areas of a parent Area should have unique names
		/// </summary>
		/// <param name="target">Target on which this rule is to be validated</param>
		/// <param name="command">Command on which the rule has to execute</param>
		/// <returns>
		///   <b>true</b> if <i>command</i> can successfully be executed on the <i>target</i>,
		///   <b>false</b> otherwise.
		/// </returns>
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			// The target serves as the parent Area for the add and move checks below; the cast
			// yields null when the target is not an Area.
			Area parentArea = target as Area;
			string name = string.Empty;

			AddNewGraphicalSheetCommand addNewGraphicalSheetCommand = command as AddNewGraphicalSheetCommand;
			if (addNewGraphicalSheetCommand != null)
			{
				// A new graphical sheet is checked only when the product lacks advanced canvas
				// features; otherwise it always passes.
				if (!GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
				{
					Project project = (Project)target;
					// Here the target is a Project, and only a sheet with no associated domain
					// object is checked, against the children of the project's root Area.
					if (addNewGraphicalSheetCommand.AssociatedDomainObject == null && 
						!IsNameUniqueWhileAdding(project.GetRootArea(), addNewGraphicalSheetCommand.ChildName))
					{
						return false;
					}
				}

				return true;
			}
			
			if (command is AddNewChildCommand)
			{
				// The child name is trimmed first, so " Hall " clashes with an existing "hall".
				name = Utilities.TrimString(((AddNewChildCommand)command).ChildName);
				if (!IsNameUniqueWhileAdding(parentArea, name))
				{
					return false;
				}
				return true;
			}

			AddNewGraphicalObjectAndAssociatedDomainObjectCommand addNewGraphicalObjectAndAssociatedDomainObjectCommand =
				command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;

			if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
			{
				addNewGraphicalObjectAndAssociatedDomainObjectCommand =
					command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;
				// Only a new graphical object that creates an Area has its name checked, against
				// the parent named in the command rather than the target; other object types pass.
				if (addNewGraphicalObjectAndAssociatedDomainObjectCommand.ChildObjectType == ObjectType.Area)
				{
					name = addNewGraphicalObjectAndAssociatedDomainObjectCommand.ChildName;
					parentArea = (Area)addNewGraphicalObjectAndAssociatedDomainObjectCommand.ParentObject;
					if (!IsNameUniqueWhileAdding(parentArea, name))
					{
						return false;
					}
				}

				return true;
			}

			if (command is MoveBeforeOrAfterChildCommand)
			{
				MoveBeforeOrAfterChildCommand moveBeforeOrAfterChildCommand =
					(MoveBeforeOrAfterChildCommand)command;
				name = Utilities.TrimString(moveBeforeOrAfterChildCommand.Child.Name);

				// The moved child is skipped, so reordering it within the same parent does not
				// clash with its own name.
				foreach (Area moveChild in parentArea.GetAreas())
				{
					if (!moveChild.Equals(moveBeforeOrAfterChildCommand.Child) &&
						string.Compare(name, moveChild.Name, true, I18NManager.InvariantCulture) == 0)
					{
						return false;
					}
				}
				return true;
			}

			// Plain moves and graphical shape moves share one check below; any other command type
			// leaves child null and passes.
			DomainObjectBase child = null;
			if (command is MoveChildCommand)
			{
				child = ((MoveChildCommand)command).Child;
			}
			else if (command is MoveGraphicalShapeCommand)
			{
				child = ((MoveGraphicalShapeCommand)command).Child;
			}

			if (child != null)
			{
				name = Utilities.TrimString(child.Name);

				// The trimmed name is compared with the target Area's children, excluding the
				// child itself.
				foreach (Area moveChild in parentArea.GetAreas())
				{
					if (!moveChild.Equals(child) &&
						string.Compare(name, moveChild.Name, true, I18NManager.InvariantCulture) == 0)
					{
						return false;
					}
				}
			}
			return true;
		}

		#endregion
		
		#region Private methods

		/// <summary>
		/// Check if the Name of the child is unique when being added
		/// as a child of the <i>parent</i>
		/// </summary>
		/// <param name="parent">Parent Area</param>
		/// <param name="childName">Name of the Area which is to be added</param>
		/// <returns>
		///   Is the name of the Area <i>childName</i> unique amongst
		///   all the child Areas of the <i>parent</i>?
		/// </returns>
		private bool IsNameUniqueWhileAdding(Area parent, string childName)
		{
			// A parent with no child Areas always passes.
			foreach (Area parentArea in parent.GetAreas())
			{
				// A null child name never matches, so it always passes.
				if ((childName != null) && (string.Compare(childName, parentArea.Name, true, I18NManager.InvariantCulture) == 0))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Check if there is already an area with the same desired name in the 
		/// sheet where the area will be moved
		/// </summary>
		/// <param name="targetArea"></param>
		/// <returns></returns>
		private bool CheckUniqueNameIfOnAreaMoving(GraphicalArea targetArea)
		{
			bool isUniqueName = true;
			IList<GraphicalDomainObjectBase> areaList = new List<GraphicalDomainObjectBase>(targetArea.AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection);
			areaList.Remove(targetArea);

			if (areaList.Count > 0 && !areaList.Any(graphicalArea => (object)graphicalArea.DefaultParentFloor == (object)targetArea.DefaultParentFloor))
			{
				Area parentArea = areaList.First().DefaultParentFloor.AssociatedDomainObject;

				isUniqueName = IsNameUniqueWhileAdding(parentArea, targetArea.Name);
			}

			return isUniqueName;
		}

		#endregion		
	}
}
