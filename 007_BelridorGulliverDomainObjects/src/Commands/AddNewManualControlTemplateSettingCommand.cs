/*
 * Adds a manual-control template setting to an area template as an undoable command. Two
 * constructors pick the data: one gives a function type, the other a standalone button-group info.
 * ExecuteDo chooses the matching overload by whether that info is null. The created setting is
 * kept in child so undo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// Defines a command for creating a new version of the <see cref="ManualControlTemplateSetting"/> object.
	/// </summary>
	internal class AddNewManualControlTemplateSettingCommand : CommandBase
	{
		#region Data Members
		/// <summary>
		/// Protected, so derived commands can read or replace the created setting, and UndoDo
		/// deletes whatever it holds.
		/// </summary>
		protected DomainObjectBase child;
		private ManualControlType manualControlType;
		/// <summary>
		/// Keeps its default value when the button-group constructor is used.
		/// </summary>
		private AreaControlFunctionType functionType;
		/// <summary>
		/// Null when the function-type constructor is used; a non-null value takes precedence over
		/// functionType at execution.
		/// </summary>
		private StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo;
		#endregion Data Members

		#region Properties
		/// <summary>
		/// Get the manual control type.
		/// </summary>
		internal ManualControlType ManualControlType
		{
			get
			{
				return manualControlType;
			}
		}

		/// <summary>
		/// Get the function type.
		/// </summary>
		internal AreaControlFunctionType FunctionType
		{
			get
			{
				return functionType;
			}
		}

		/// <summary>
		/// Gets the standalone template data.
		/// </summary>
		internal StandAloneQSTemplateButtonGroupInfo StandAloneQSTemplateButtonGroupInfo
		{
			get
			{
				return standAloneQSTemplateButtonGroupInfo;
			}
		}
		#endregion

		#region Construction
		/// <summary>
		/// Construct a new AddNewManualControlTemplateSettingCommand.
		/// </summary>
		/// <param name="parent">Parent <see cref="DomainObjectBase"/> for this command.</param>
		/// <param name="ManualControlType">Manual control type</param>
		/// <param name="functionType">functionType associated with ManualControl</param>
		public AddNewManualControlTemplateSettingCommand(DomainObjectBase parent, ManualControlType manualControlType,
			AreaControlFunctionType functionType) : base(parent)
		{
			this.manualControlType = manualControlType;
			this.functionType = functionType;
		}

		/// <summary>
		/// Construct a new AddNewManualControlTemplateSettingCommand Command
		/// </summary>
		/// <param name="parent">Parent <see cref="DomainObjectBase"/> for this bcommand</param>
		/// <param name="ManualControlType">Manual control Type</param>
		/// <param name="standAloneQSTemplateButtonGroupInfo">StandAloneQSTemplateButtonGroupInfo data</param>
		public AddNewManualControlTemplateSettingCommand(DomainObjectBase parent, ManualControlType manualControlType,
			 StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo) : base(parent)
		{
			this.manualControlType = manualControlType;
			this.standAloneQSTemplateButtonGroupInfo = standAloneQSTemplateButtonGroupInfo;
		}
		#endregion Construction
		#region CommandBase Implementation
		/// <summary>
		/// Defines the actions that are taken when a command is executed
		/// </summary>
		protected override void ExecuteDo()
		{
			// For example, when the command is built with button-group info, functionType still
			// holds its default but is ignored because this branch is taken.
			if (standAloneQSTemplateButtonGroupInfo != null)
			{
				child = ((AreaTemplate)Target).AddNewManualControlTemplateSettingInternal(manualControlType, standAloneQSTemplateButtonGroupInfo);
			}
			else
			{
				child = ((AreaTemplate)Target).AddNewManualControlTemplateSettingInternal(manualControlType, functionType);
			}
		}

		/// <summary>
		/// Defines the actions that are taken when a command is undone
		/// </summary>
		protected override void UndoDo()
		{
			// Undo deletes only the setting recorded by the last execution, so it depends on
			// ExecuteDo having run.
			child.Delete();
		}

		/// <summary>
		/// Method to get the name of the command.
		/// </summary>
		/// <returns>The name of this command as a string.</returns>
		protected override string GetName()
		{
			// The name omits the Command suffix that the class name has.
			return "AddNewManualControlTemplateSetting";
		}

		/// <summary>
		/// Gets the parameters of the command.
		/// </summary>
		public override object[] CommandParameters
		{
			get
			{
				// All four inputs are listed, so one of functionType and the button-group info is
				// always a default or null value.
				return new object[] { this.Target, manualControlType, functionType, standAloneQSTemplateButtonGroupInfo };
			}
		}
		#endregion CommandBase Implementation
	}
}
