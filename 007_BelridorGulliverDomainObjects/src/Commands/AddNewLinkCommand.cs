/*
 * Adds a new link, described by a LinkInfo, to a root-area parent as an undoable command.
 * ExecuteDo casts the target to IRootAreaParent and calls AddNewLinkInternal, keeping the returned
 * link. UndoDo deletes that link, so undo relies on a prior execution.
 */
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// Defines a command for creating a new version of the <see cref="Link"/> object.
	/// </summary>
	internal class AddNewLinkCommand : CommandBase
	{
		#region Data Members
		private Link child;
		private LinkInfo linkInfo;
		#endregion Data Members

		#region Properties
		/// <summary>
		/// Gets the LinkInfo.
		/// </summary>
		internal LinkInfo LinkInfo
		{
			get
			{
				return linkInfo;
			}
		}
		#endregion
		#region Construction
		/// <summary>
		/// Construct a new AddNewLinkCommand.
		/// </summary>
		/// <param name="parent">Parent <see cref="ProjectDomainObjectBase"/> for this command.</param>
		internal AddNewLinkCommand(ProjectDomainObjectBase parent, LinkInfo linkInfo) : base(parent)
		{
			this.linkInfo = linkInfo;
		}
		#endregion Construction
		#region CommandBase Implementation
		/// <summary>
		/// Defines the actions that are taken when executing a command.
		/// </summary>
		protected override void ExecuteDo()
		{
			// Each execution overwrites child, so a redo records the newly created link.
			child = ((IRootAreaParent)Target).AddNewLinkInternal(linkInfo);
		}

		/// <summary>
		/// Defines the actions that are taken when undoing a command.
		/// </summary>
		protected override void UndoDo()
		{
			child.Delete();
		}

		/// <summary>
		/// Method to get the name of the command.
		/// </summary>
		/// <returns>The name of this command as a string.</returns>
		protected override string GetName()
		{
			return nameof(AddNewLinkCommand);
		}

		/// <summary>
		/// Gets the parameters of the command.
		/// </summary>
		public override object[] CommandParameters
		{
			get
			{
				// The link info is listed alongside the target because it alone decides what kind
				// of link is created.
				return new object[] { this.Target, linkInfo };
			}
		}
		#endregion CommandBase Implementation
	}
}
