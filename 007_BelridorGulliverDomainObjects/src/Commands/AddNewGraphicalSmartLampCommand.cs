/*
 * Places a smart lamp on a graphical sheet as an undoable command: it creates the lamp in its
 * parent area, then gives the lamp's first graphical object the supplied shape data. One
 * constructor ties the lamp to an existing fixture and chroma zone. The other leaves the fixture
 * null, so execution falls back to the load type's default smart-lamp fixture type. ExecuteDo
 * records the graphical object it configured in AddedGraphicalObject, and UndoDo deletes that
 * object, so undo must follow an execution that found one.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// Defines a command for creating a new graphical version of the <see cref="SmartLamp"/> object.
	/// </summary>
	public class AddNewGraphicalSmartLampCommand : CommandBase
	{
		private readonly IShapeData shapeData;

		/// <summary>
		/// Returns the chroma zone's name, or an empty string when no chroma zone was given, which
		/// is always so for the load-type constructor.
		/// </summary>
		internal string ChildName
		{
			get
			{
				var graphicalChildName = string.Empty;

				if (ChromaZone != null)
				{
					graphicalChildName = ChromaZone.Name;
				}
				return graphicalChildName;
			}
		}

		internal Area ParentArea { get; private set; }

		internal ChromaZone ChromaZone { get; private set; }

		internal Fixture Fixture { get; private set; }

		internal LoadType LoadType { get; private set; }

		internal GraphicalDomainObjectBase AddedGraphicalObject { get; private set; }

		/// <summary>
		/// Constructs a new command object for creating a new graphical <see cref="SmartLamp"/>.
		/// </summary>
		/// <param name="parent">The parent <see cref="GraphicalSheet"/> on which the new object will be placed.</param>
		/// <param name="shapeData">The <see cref="IShapeData"/> for the graphical object.</param>
		/// <param name="parentArea">The <see cref="Area"/> that will contain the new SmartLamp object.</param>
		/// <param name="fixture">The <see cref="Fixture"/> object to which the new object will be related.</param>
		/// <param name="chromaZone">The <see cref="ChromaZone"/> of the device.</param>
		public AddNewGraphicalSmartLampCommand(GraphicalSheet parent, IShapeData shapeData, Area parentArea, Fixture fixture, ChromaZone chromaZone)
			: base(parent)
		{
			this.shapeData = shapeData;
			this.ParentArea = parentArea;
			this.Fixture = fixture;
			this.ChromaZone = chromaZone;
		}

		/// <summary>
		/// Constructs a new command object for creating a smart lamp and a graphical object.
		/// </summary>
		/// <param name="parent">The parent <see cref="GraphicalSheet"/> on which the new object will be placed.</param>
		/// <param name="shapeData">The <see cref="IShapeData"/> for the graphical object.</param>
		/// <param name="parentArea">The <see cref="Area"/> that will contain the new SmartLamp object.</param>
		/// <param name="loadType">The <see cref="LoadType"/> of default fixture to be assigned.</param>
		public AddNewGraphicalSmartLampCommand(GraphicalSheet parent, IShapeData shapeData, Area parentArea, LoadType loadType)
			: base(parent)
		{
			this.shapeData = shapeData;
			this.ParentArea = parentArea;
			this.LoadType = loadType;
		}

		/// <summary>
		/// Defines the actions that are taken when executed.
		/// </summary>
		protected override void ExecuteDo()
		{
			var parent = (GraphicalSheet)Target;
			SmartLamp smartLamp = null;
			// Only the fixture constructor sets Fixture, so a null fixture means the load-type
			// constructor was used and LoadType holds the value to build from.
			if (Fixture != null)
			{
				smartLamp = ParentArea.AddNewSmartLamp(Fixture, ChromaZone, parent);
			}
			else
			{
				var fixtureType = LoadType.DefaultSmartLampFixtureType();
				// This path passes null where the fixture path passes the sheet, and gives the
				// load type in place of a chroma zone.
				smartLamp = ParentArea.AddNewSmartLamp(fixtureType, LoadType, null);
			}

			// Only the first assigned graphical object receives the drawing data; if the new lamp
			// has none, nothing is configured and AddedGraphicalObject stays null.
			var firstGraphicalObject = smartLamp.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault();
			if (firstGraphicalObject != null)
			{
				firstGraphicalObject.SetProperty("DrawingData", shapeData);

				AddedGraphicalObject = firstGraphicalObject;

				// With an existing fixture, the fixture is told its floor assignment count changed
				// and the method returns early, so RecalculateFixtureCount runs only on the
				// default-fixture path.
				if (Fixture != null)
				{
					Fixture.RaisePropertyChangeAndMarkDirty("FixtureAssignmentsCountOnFloors");
					return;
				}
				smartLamp.RecalculateFixtureCount();
			}
		}

		/// <summary>
		/// Defines the actions that are taken when undone.
		/// </summary>
		protected override void UndoDo()
		{
			AddedGraphicalObject.Delete();
		}

		/// <summary>
		/// Method to get the name of the command.
		/// </summary>
		/// <returns>The name of this command as a string.</returns>
		protected override string GetName()
		{
			return nameof(AddNewGraphicalSmartLampCommand);
		}

		/// <summary>
		/// Gets the parameters of the command.
		/// </summary>
		public override object[] CommandParameters
		{
			get
			{
				// Load type and shape data are not listed, so for the load-type constructor the
				// fixture and chroma zone entries are both null.
				return new object[] { this.Target, Fixture, ChromaZone };
			}
		}
	}
}
