/*
 * Adds a linear smart lamp to an area and assigns its composite emitter to a zone, as a command.
 * The constructors fall into two families: one takes a smart-lamp fixture type and builds the lamp
 * with LoadType.None, and the other takes an existing fixture and an optional name. When no zone
 * is supplied, execution first creates a new chroma zone with an empty name in the area. The three
 * creation calls differ only in which overload of AddNewSmartLampBaseInternal they use, and each
 * result is cast to LinearSmartLamp.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// Defines a command for creating a new version of the <see cref="LinearSmartLamp"/> and its child objects.
	/// </summary>
	internal class AddNewLinearSmartLampCommand : CommandBase
	{
		#region Data Members
		/// <summary>
		/// Set only by the fixture-type constructors, and used only when fixture is null.
		/// </summary>
		private readonly SmartLampFixtureType oblaniaFixtureType;
		/// <summary>
		/// Set only by the fixture constructors; whether it is null selects the creation path in
		/// ExecuteDo.
		/// </summary>
		private readonly Fixture fixture;
		/// <summary>
		/// Optional target zone; null means a new chroma zone is created on each execution.
		/// </summary>
		private readonly Zone zone;
		/// <summary>
		/// Empty unless a name is given; the fixture-type path passes it through even when it is
		/// empty.
		/// </summary>
		private readonly string linearSmartLampName;
		#endregion

		#region Construction

		/// <summary>
		/// Constructs a new command object for creating a new <see cref="LinearSmartLamp"/>.
		/// </summary>
		/// <param name="parentArea">The <see cref="Area"/> under which the <see cref="LinearSmartLamp"/> is to be contained.</param>
		/// <param name="oblaniaFixtureType">The type of Oblania <see cref="Fixture"/> to be added by default.</param>
		internal AddNewLinearSmartLampCommand(Area parentArea, SmartLampFixtureType oblaniaFixtureType)
			: this(parentArea, oblaniaFixtureType, null)
		{
		}

		/// <summary>
		/// Constructs a new command object for creating a new <see cref="LinearSmartLamp"/>.
		/// </summary>
		/// <param name="parentArea">The <see cref="Area"/> under which the <see cref="LinearSmartLamp"/> is to be contained.</param>
		/// <param name="oblaniaFixtureType">The type of Oblania <see cref="Fixture"/> to be added by default.</param>
		/// <param name="zone">The <see cref="Zone"/> for which the <see cref="LinearSmartLamp"/> will be added.</param>
		internal AddNewLinearSmartLampCommand(Area parentArea, SmartLampFixtureType oblaniaFixtureType, Zone zone)
			: base(parentArea)
		{
			// The fixture-type constructors take no name, so the name is fixed to empty here.
			linearSmartLampName = string.Empty;
			this.oblaniaFixtureType = oblaniaFixtureType;
			this.zone = zone;
		}
		/// <summary>
		/// Constructs a new command object for creating a new <see cref="LinearSmartLamp"/>.
		/// </summary>
		/// <param name="parentArea">The <see cref="Area"/> under which the <see cref="LinearSmartLamp"/> will be added.</param>
		/// <param name="fixture">The <see cref="Fixture"/> object assigned to the new <see cref="LinearSmartLamp"/>.</param>
		internal AddNewLinearSmartLampCommand(Area parentArea, Fixture fixture)
			: this(parentArea, string.Empty, fixture)
		{
		}

		/// <summary>
		/// Constructs a new command object for creating a new <see cref="LinearSmartLamp"/>.
		/// </summary>
		/// <param name="parentArea">The <see cref="Area"/> under which the <see cref="LinearSmartLamp"/> will be added.</param>
		/// <param name="linearSmartLampName">A string indicating the specified name of the <see cref="LinearSmartLamp"/> to be added.</param>
		/// <param name="fixture">The <see cref="Fixture"/> object assigned to the new <see cref="LinearSmartLamp"/>.</param>
		internal AddNewLinearSmartLampCommand(Area parentArea, string linearSmartLampName, Fixture fixture)
			: this(parentArea, linearSmartLampName, fixture, null)
		{

		}
		/// <summary>
		/// Constructs a new command object for creating a new <see cref="LinearSmartLamp"/>.
		/// </summary>
		/// <param name="parentArea">The <see cref="Area"/> under which the <see cref="LinearSmartLamp"/> will be added.</param>
		/// <param name="linearSmartLampName">A string indicating the specified name of the <see cref="LinearSmartLamp"/> to be added.</param>
		/// <param name="fixture">The <see cref="Fixture"/> object assigned to the new <see cref="LinearSmartLamp"/>.</param>
		/// <param name="zone">The <see cref="Zone"/> for which the <see cref="LinearSmartLamp"/> will be added.</param>
		internal AddNewLinearSmartLampCommand(Area parentArea, string linearSmartLampName, Fixture fixture, Zone zone)
			: base(parentArea)
		{
			this.linearSmartLampName = linearSmartLampName;
			this.fixture = fixture;
			this.zone = zone;
		}
		#endregion

		#region CommandBase Implementation

		/// <summary>
		/// Defines the actions that are taken when execute.
		/// </summary>
		protected override void ExecuteDo()
		{

			//add the child
			Area parentArea = Target as Area;
			// A supplied zone is used as it is; otherwise the zone is created during execution and
			// becomes part of what the command builds.
			Zone zone = this.zone ?? parentArea.AddNewZone(ObjectType.ChromaZone, string.Empty);
			LinearSmartLamp addedLinearSmartLamp = null;
			if (fixture != null)
			{
				// An empty name selects the overload without a name, as the two-argument fixture
				// constructor does.
				if (!string.IsNullOrEmpty(linearSmartLampName))
				{
					addedLinearSmartLamp = (LinearSmartLamp)parentArea.AddNewSmartLampBaseInternal(
					ObjectType.LinearSmartLamp, linearSmartLampName, fixture);
				}
				else
				{
					addedLinearSmartLamp = (LinearSmartLamp)parentArea.AddNewSmartLampBaseInternal(
					ObjectType.LinearSmartLamp,fixture);
				}

			}
			else
			{
				// The fixture type goes with LoadType.None and a null last argument, and the name
				// may be empty here.
				addedLinearSmartLamp = (LinearSmartLamp)parentArea.AddNewSmartLampBaseInternal(
					ObjectType.LinearSmartLamp, linearSmartLampName, this.oblaniaFixtureType, LoadType.None, null);
			}

			// The lamp's composite emitter, not the lamp itself, is what joins the zone.
			zone.AssignZonable(addedLinearSmartLamp.CompositeEmitter);
		}

		/// <summary>
		/// Defines the actions that are taken when undone.
		/// </summary>
		protected override void UndoDo()
		{
			throw new BelridorException(I18NStringKey.AddLinearSmart_NotImplemented);
		}

		/// <summary>
		/// Method to get the name of the command.
		/// </summary>
		/// <returns>The name of this command as a string.</returns>
		protected override string GetName()
		{
			// Uses the runtime type name, so a subclass would report its own name.
			return this.GetType().Name;
		}

		/// <summary>
		/// Gets the parameters of the command.
		/// </summary>
		public override object[] CommandParameters
		{
			get
			{
				// Lists every constructor input. Fields the chosen constructor did not set appear
				// as null, except the name, which is empty when none was given.
				return new object[] { this.Target, fixture, linearSmartLampName, oblaniaFixtureType, zone };
			}
		}
		#endregion

	}
}
