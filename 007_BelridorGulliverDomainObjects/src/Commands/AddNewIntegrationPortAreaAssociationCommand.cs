/*
 * Creates an association between an integration port and an area as an undoable command. The
 * target is cast to IntegrationPort at execution. The port's internal add method is called with or
 * without a child name, depending on whether a name was supplied. The created association is kept
 * so undo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>Defines a command for creating a new <see cref="IntegrationPortAreaAssociation"/>.</summary>
	internal class AddNewIntegrationPortAreaAssociationCommand : CommandBase
	{
		#region Data Members

		/// <summary>
		/// Starts null and is set only by ExecuteDo; undo deletes it only once it is set.
		/// </summary>
		private IntegrationPortAreaAssociation child = null;
		/// <summary>
		/// Empty when the two-argument constructor is used.
		/// </summary>
		private string childName;
		/// <summary>
		/// Typed as the general project object base rather than Area, so any such object reaches
		/// the port's add method.
		/// </summary>
		private ProjectDomainObjectBase associatedArea;
		#endregion

		#region Properties
		/// <summary>
		/// Get the string value of child name
		/// </summary>
		internal string ChildName
		{
			get
			{
				return childName;
			}
		}

		/// <summary>
		/// Gets the area associated with the new object.
		/// </summary>
		internal ProjectDomainObjectBase AssociatedArea
		{
			get
			{
				return associatedArea;
			}
		}
		#endregion

		#region Construction

		/// <summary>Constructs a new command object for creating a new <see cref="IntegrationPortAreaAssociation"/>.</summary>
		/// <param name="parent">Parent <see cref="DomainObjectBase"/>.</param>
		/// <param name="childName">The string value of a childname that should be assigned for the <see cref="IntegrationPortAreaAssociation"/>.</param>
		/// <param name="associatedArea">The <see cref="ProjectDomainObjectBase"/> which should be associated with the new object.</param>
		public AddNewIntegrationPortAreaAssociationCommand(DomainObjectBase parent, string childName, ProjectDomainObjectBase associatedArea) : base(parent)
		{
			this.childName = childName;
			this.associatedArea = associatedArea;
		}
		/// <summary>
		/// Constructs a new command object for creating a new <see cref="IntegrationPortAreaAssociation"/>.
		/// </summary>
		/// <param name="parent">Parent <see cref="DomainObjectBase"/>.</param>
		/// <param name="associatedArea">The <see cref="ProjectDomainObjectBase"/> which should be associated with the new object.</param>
		public AddNewIntegrationPortAreaAssociationCommand(DomainObjectBase parent, ProjectDomainObjectBase associatedArea)
			: this(parent, string.Empty, associatedArea)
		{

		}
		#endregion


		#region CommandBase Implementation
		/// <summary>Defines the action that are taken when executing a command.</summary>
		protected override void ExecuteDo()
		{
			// Null and empty names both take the overload without a name; for example, the
			// two-argument constructor passes an empty string and lands in the else branch.
			if (childName != null && childName != string.Empty)
			{
				child = ((IntegrationPort)Target).AddNewIntegrationPortAreaAssociationInternal(childName, associatedArea);
			}
			else
			{
				child = ((IntegrationPort)Target).AddNewIntegrationPortAreaAssociationInternal(associatedArea);
			}
		}

		/// <summary>
		/// Defines the action that are taken when undoing a command.
		/// </summary>
		protected override void UndoDo()
		{
			// The null-conditional call makes an undo before any execution do nothing.
			child?.Delete();
		}

		/// <summary>
		/// Returns the object name.
		/// </summary>
		protected override string GetName()
		{
			return nameof(AddNewIntegrationPortAreaAssociationCommand);
		}
		#endregion
	}
}
