/*
 * Adds a new override-settings object of type HOS to a domain, as a command. ExecuteDo passes HOS
 * to the domain's AddNewHyperionOverrideSettingsInternal and keeps the result. The parameters
 * report HOS through typeof, so the concrete settings type is recorded along with the target.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// Defines a command for creating or overriding a new version of the <see cref="HyperionOverrideSettings"/> object.
	/// </summary>
	/// <typeparam name="HOS">Required base class for all <see cref="HyperionOverrideSettings"/> objects that this command will create.</typeparam>
	internal class AddNewHyperionOverrideSettingsCommand<HOS> : CommandBase where HOS : HyperionOverrideSettings
	{
		#region Data Members
		/// <summary>
		/// Holds the settings object returned by the last execution, typed as the base class so
		/// that any HOS fits.
		/// </summary>
		private HyperionOverrideSettings overrideSettings;
		#endregion Data Members

		#region Construction
		/// <summary>
		/// Construct a new AddNewHyperionOverrideSettingsCommand.
		/// </summary>
		/// <param name="parent">Parent <see cref="Domain"/> for this command.</param>
		internal AddNewHyperionOverrideSettingsCommand(Domain parent) : base(parent) { }
		#endregion Construction
		#region CommandBase Implementation
		/// <summary>
		/// Defines the actions that are taken when executing the command.
		/// </summary>
		protected override void ExecuteDo()
		{
			// The cast needs the target to be a Domain, which the only constructor guarantees.
			overrideSettings = ((Domain)Target).AddNewHyperionOverrideSettingsInternal<HOS>();
		}

		/// <summary>
		/// Deletes exactly the settings object that ExecuteDo created.
		/// </summary>
		protected override void UndoDo()
		{
			overrideSettings.Delete();
		}

		/// <summary>
		/// Method to get the name of the command.
		/// </summary>
		/// <returns>The name of this command as a string.</returns>
		protected override string GetName()
		{
			// The name is a fixed string without the type argument, so every HOS gives the same
			// name.
			return "AddNewHyperionOverrideSettingsCommand";
		}

		/// <summary>
		/// Gets the parameters of the command.
		/// </summary>
		public override object[] CommandParameters
		{
			get
			{
				return new object[] { this.Target, typeof(HOS) };
			}
		}
		#endregion CommandBase Implementation
	}
}
