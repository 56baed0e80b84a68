/*
 * Adds a boost percentage for a load type to the project, as a command, with the work done by the
 * project's AddLoadTypeValuesInternal. The project is the target and is cast back when the command
 * executes. A localization reader instance is fetched when each command is constructed.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// Defines a command for creating a new version of the <see cref="LoadTypeValue"/> object.
	/// </summary>
	internal class AddNewLoadTypeValueCommand : CommandBase
	{
		#region Data Members
		private LoadType loadType;
		/// <summary>
		/// Passed through unchanged; this class checks no range.
		/// </summary>
		private double boostPercentage;
		#endregion Data Members

		#region Localization
		/// <summary>
		/// The field initializer runs at construction, so each command instance gets its reader
		/// instance then.
		/// </summary>
		private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
		#endregion Localization

		#region Construction
		/// <summary>
		/// Construct a new AddNewLoadTypeValueCommand.
		/// </summary>
		/// <param name="parent">Parent <see cref="Project"/> for this command.</param>
		/// <param name="loadType">The load type.</param>
		/// <param name="boostPercentage">Boost percentage.</param>
		public AddNewLoadTypeValueCommand(Project parent, LoadType loadType, double boostPercentage) : base(parent)
		{
			this.loadType = loadType;
			this.boostPercentage = boostPercentage;
		}
		#endregion Construction
		#region CommandBase Implementation
		/// <summary>
		/// Defines the actions that are taken when the command is executed.
		/// </summary>
		protected override void ExecuteDo()
		{
			((Project)Target).AddLoadTypeValuesInternal(loadType, boostPercentage);
		}

		/// <summary>
		/// Defines the actions that are taken when the command is undone.
		/// </summary>
		protected override void UndoDo()
		{
			throw new Exception(this.stringManager.GetExceptionString(I18NStringKey.GenericNotImplemented, "AddNewLoadTypeValueCommand", "UndoDo"));
		}

		/// <summary>
		/// Method to get the name of the command.
		/// </summary>
		/// <returns>The name of this command as a string.</returns>
		protected override string GetName()
		{
			return nameof(AddNewLoadTypeValueCommand);
		}

		/// <summary>
		/// Gets the parameters of the command.
		/// </summary>
		public override object[] CommandParameters
		{
			get
			{
				// Unlike the other commands here, the target is not part of the parameters; only
				// the load type and the percentage are.
				return new object[] { this.loadType, this.boostPercentage };
			}
		}
		#endregion CommandBase Implementation
	}
}
