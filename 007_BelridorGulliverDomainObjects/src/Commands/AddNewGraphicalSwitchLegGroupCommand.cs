/*
 * Creates a switch-leg group symbol on a graphical sheet as an undoable command. The sheet's
 * AddNewGraphicalSwitchLegGroupChildInternal does all the creation from the area, fixture group,
 * shape data and optional existing switch-leg group. The command keeps only what that call
 * returns, so undo can delete it. The five-argument constructor chains to the four-argument one
 * and then sets the switch-leg group, which otherwise stays null and is passed on as null.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// Defines a command for creating a new graphical version of the <see cref="SwitchLegGroup"/> object and its corresponding <see cref="SwitchLeg"/> objects.
	/// </summary>
	public class AddNewGraphicalSwitchLegGroupCommand : CommandBase
	{
		private Area parentArea;
		private IShapeData shapeData;
		/// <summary>
		/// The graphical object returned by the last execution; null until ExecuteDo runs, and read
		/// by both AddedGraphicalObject and UndoDo.
		/// </summary>
		private GraphicalDomainObjectBase child;
		private FixtureGroup fixtureGroup;
		/// <summary>
		/// Optional existing switch-leg group; the four-argument constructor leaves it null.
		/// </summary>
		private SwitchLegGroup switchLegGroup;
		/// <summary>
		/// Constructs a new command object for creating a new graphical <see cref="SwitchLegGroup"/>.
		/// </summary>
		/// <param name="parent">The parent <see cref="GraphicalSheet"/> on which the new object will be placed.</param>
		/// <param name="shapeData">The <see cref="IShapeData"/> for the graphical object.</param>
		/// <param name="parentArea">The <see cref="Area"/> that will contain the new SwitchLegGroup object.</param>
		/// <param name="fixtureGroup">The <see cref="FixtureGroup"/> object to which the new object will be related.</param>
		public AddNewGraphicalSwitchLegGroupCommand(GraphicalSheet parent, IShapeData shapeData, Area parentArea, FixtureGroup fixtureGroup)
			: base(parent)
		{
			this.shapeData = shapeData;
			this.parentArea = parentArea;
			this.fixtureGroup = fixtureGroup;
		}

		/// <summary>
		/// Constructs a new command object for creating a new graphical <see cref="SwitchLegGroup"/>.
		/// </summary>
		/// <param name="parent">The parent <see cref="GraphicalSheet"/> on which the new object will be placed.</param>
		/// <param name="shapeData">The <see cref="IShapeData"/> for the graphical object.</param>
		/// <param name="parentArea">The <see cref="Area"/> that will contain the new SwitchLegGroup object.</param>
		/// <param name="fixtureGroup">The <see cref="FixtureGroup"/> object to which the new object will be related.</param>
		/// <param name="switchLegGroup">The <see cref="SwitchLegGroup"/> object to which the new object will be related.</param>
		public AddNewGraphicalSwitchLegGroupCommand(GraphicalSheet parent, IShapeData shapeData, Area parentArea, FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroup)
			: this(parent, shapeData, parentArea, fixtureGroup)
		{
			this.switchLegGroup = switchLegGroup;
		}

		/// <summary>
		/// Gets the parentArea.
		/// </summary>
		internal Area ParentArea
		{
			get { return parentArea; }
		}

		/// <summary>
		/// Gets the GraphicalDomainObject which is created.
		/// </summary>
		internal GraphicalDomainObjectBase AddedGraphicalObject
		{
			get
			{
				return child;
			}
		}

		/// <summary>
		/// Defines the actions that are taken when executed.
		/// </summary>
		protected override void ExecuteDo()
		{
			GraphicalSheet parent = (GraphicalSheet)Target;
			// Each execution overwrites child, so a redo after undo records the newly created
			// object rather than the deleted one.
			child = parent.AddNewGraphicalSwitchLegGroupChildInternal(parentArea, fixtureGroup, shapeData, switchLegGroup);
		}

		/// <summary>
		/// Defines the actions that are taken when undone.
		/// </summary>
		protected override void UndoDo()
		{
			// Deleting the graphical child is the whole undo. The area, fixture group and
			// switch-leg group references are kept, so a later execute can build the object again
			// from the same inputs.
			child.Delete();
		}

		/// <summary>
		/// Method to get the name of the command.
		/// </summary>
		/// <returns>The name of this command as a string.</returns>
		protected override string GetName()
		{
			return nameof(AddNewGraphicalSwitchLegGroupCommand);
		}

		/// <summary>
		/// Gets the parameters of the command.
		/// </summary>
		public override object[] CommandParameters
		{
			get
			{
				// Area and shape data are not part of the parameters; switchLegGroup is null
				// unless the five-argument constructor was used.
				return new object[] { this.Target, fixtureGroup, switchLegGroup };
			}
		}
	}
}
