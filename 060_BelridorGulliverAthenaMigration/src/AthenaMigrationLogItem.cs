/*
 * Holds one migration change record and renders it as an English sentence: object type, path,
 * action, reason and platform type. The reason picks the wording. Only code in this assembly can
 * create items, because the constructor is internal. Steps build them and pass them out through
 * the logger callback. The platform type is stored boxed in Data and cast back when the text is
 * built.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.AthenaMigration
{
	public class AthenaMigrationLogItem : IAthenaMigrationLogItem
	{
		/// <summary>
		/// Defaults to true unless the creator passes false.
		/// </summary>
		private bool shouldDisplayInMigrationWizard;

		public ObjectType ObjectType { get; private set; }

		public string ObjectPath { get; private set; }

		public ActionType ActionType { get; private set; }

		public ActionReasonType ReasonType { get; private set; }

		public object Data { get; private set; }

		public bool ShouldDisplayInMigrationWizard
		{
			get
			{
				return shouldDisplayInMigrationWizard;
			}
			private set
			{
				shouldDisplayInMigrationWizard = value;
			}
		}

		/// <summary>
		/// Data always receives a ToolboxPlatformTypes value here, and its setter is private, so
		/// the cast in ToString holds for items built by this constructor.
		/// </summary>
		internal AthenaMigrationLogItem(ObjectType objectType, string fullPath, ActionType action, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes = ToolboxPlatformTypes.None, bool shouldDisplayInMigrationWizard = true)
		{
			ObjectType = objectType;
			ObjectPath = fullPath;
			ActionType = action;
			ReasonType = reasonType;
			Data = toolboxPlatformTypes;
			ShouldDisplayInMigrationWizard = shouldDisplayInMigrationWizard;
		}

		public override string ToString()
		{
			string result = string.Empty;
			ToolboxPlatformTypes toolboxPlatformTypes = (ToolboxPlatformTypes)Data;
			// The BelridorEnum value string appears only in the processor and link sentences. The
			// annotation and stand-alone link sentences interpolate the enum value directly.
			string valueString = BelridorEnum.GetValueString(toolboxPlatformTypes);
			// A reason with no case below leaves the result empty. For example, a Processor
			// dropped with NotSupportedInAthena and path P1 reads "Processor P1 is dropped as it
			// is not supported".
			switch (ReasonType)
			{
				case ActionReasonType.NotSupportedInAthena:
					result = $"{ObjectType} {ObjectPath} is {ActionType.GetString()} as it is not supported";
					break;
				case ActionReasonType.AnnotationNotSupported:
					result = $"{toolboxPlatformTypes} annotation {ObjectPath} is {ActionType.GetString()}";
					break;
				case ActionReasonType.ProcessorNotSupported:
					result = $"Processor {ObjectPath} is {ActionType.GetString()} as it was a {valueString} proc";
					break;
				case ActionReasonType.ProcessorLinkTypeNotsupported:
					result = $"Device {ObjectPath} is {ActionType.GetString()} as it was connected to a {valueString} proc";
					break;
				case ActionReasonType.ProcessorLinkTypeNotsupportedForLoads:
					result = $"Load {ObjectPath} is {ActionType.GetString()} as it was connected to a {valueString} proc";
					break;
				case ActionReasonType.StandAloneLinkNotSupported:
					result = $"{toolboxPlatformTypes} link {ObjectPath} is {ActionType.GetString()}";
					break;
				case ActionReasonType.DeviceOnStandAloneLinkNotSupported:
					result = $"Device {ObjectPath} is {ActionType.GetString()} as it was connected to a {valueString} link";
					break;
				case ActionReasonType.LoadOnStandAloneLinkNotSupported:
					result = $"Load {ObjectPath} is {ActionType.GetString()} as it was connected to a {valueString} link";
					break;
				case ActionReasonType.NotConnected:
					result = $"{ObjectType} {ObjectPath} is {ActionType.GetString()} as it was unassigned";
					break;
				case ActionReasonType.UnusedFixtureTemplate:
					result = $"{ObjectType} {ObjectPath} is {ActionType.GetString()} as it was not associated with any load";
					break;
				case ActionReasonType.AssignedLoadsGotDeleted:
					result = $"{ObjectType} {ObjectPath} is {ActionType.GetString()} as all loads created with this fixture type are dropped";
					break;
				// The last three reasons ignore ActionType, and their wording is fixed whatever
				// action was recorded.
				case ActionReasonType.NotConectedOnSelectedProcessorSystem:
					result = $"{ObjectType} {ObjectPath} is not connected with the selected processor system";
					break;
				case ActionReasonType.EmptyAreaDeleted:
					result = $"{ObjectType} {ObjectPath} does not contain any devices, dropped";
					break;
				case ActionReasonType.DeviceInCrossConnection:
					result = $"{ObjectType} {ObjectPath} is in cross connection with other system(s), it'll be duplicate throughout the system(s)";
					break;
			}
			return result;
		}
	}
}
