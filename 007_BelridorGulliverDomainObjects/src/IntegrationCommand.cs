/*
 * Represents one command in an integration command set: its command number, its hex-string command
 * data, its direction, type and periodicity, and a lazily loaded list of argument children that
 * tie the command to third-party devices. Objects come from the shared cache or the database
 * through FetchInternal, which fills the fields directly and then registers the object in the
 * cache; property writes go through SetPropertyInternal, where business rules run before the value
 * is applied. Persistence is done by WriteProperties, with XML and CSV import/export alongside it.
 * Deletion first loads the preset assignments that reference this command's Id, and IsProgrammed
 * scans the cached assignments. Validation and delete rules are registered once in the static
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.ImportExportXml;
using Belridor.Gulliver.DomainObjects.ThirdPartyDoorLockIntegration;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// IntegrationCommand is a dependent on the parent object IntegrationCommandSet
	/// </summary>
	public class IntegrationCommand : ProjectDomainObjectBase, IXmlDomainObject
	{
		/// <summary>
		/// Gets or sets the command number.
		/// </summary>
		/// <value>The command number.</value>
		public int CommandNumber
		{
			// Returns the backing field, which InitializeFromDatabase may have filled without
			// going through the setter.
			get
			{
				return commandNumber;
			}
			// The string passed to SetProperty must match the case label in SetPropertyInternal;
			// otherwise the call falls through to the base class.
			set
			{
				SetProperty("CommandNumber", value);
			}
		}

		/// <summary>
		/// Gets or sets the command as a string. Programmable commands at this level will always be Regex format.
		/// Command representation is stored in the database as a byte array.
		/// </summary>
		[Exportable(CommandDataPropertyHeader, 4)]
		public string UserFormattedString
		{
			get
			{
				return userFormattedString;
			}
			// Setting this also makes the parent set run UpdateDoorForCelsCommands, and it is
			// checked by the hex-format, length and required rules registered in the static
			// constructor.
			set
			{
				SetProperty("UserFormattedString", value);
			}
		}

		/// <summary>
		/// Gets or sets byte array for the command.
		/// </summary>
		/// <value>The data.</value>
		private byte[] Data
		{
			// Converted on every read, so WriteProperties always derives NumBytes and the byte
			// data from the current string, for example "0A 1B" giving two bytes.
			get
			{
				return HexAndASCIIStringConversionUtilities.GetByteArrayFromHexString(userFormattedString);
			}
			// Replaces the stored string directly, bypassing SetProperty, so no rules run and the
			// object is not marked dirty.
			set
			{
				userFormattedString = HexAndASCIIStringConversionUtilities.GetHexStringFromByteArray(value);
			}
		}

		/// <summary>
		/// Gets the Integration command argument list in observable form.
		/// </summary>
		/// <value>The observable integration command arguments.</value>
		private IntegrationCommandArgumentList ChildIntegrationCommandArguments
		{
			// The first access creates the list and fetches the stored arguments; any later access
			// reuses that same list.
			get
			{
				if (childIntegrationCommandArguments == null)
				{
					childIntegrationCommandArguments = new IntegrationCommandArgumentList(this, "ChildIntegrationCommandArguments");
					childIntegrationCommandArguments.Fetch();
				}

				return childIntegrationCommandArguments;
			}
		}

		/// <summary>
		/// Gets the observable integration command arguments.
		/// </summary>
		/// <value>The observable integration command arguments.</value>
		public BelridorObservableReadOnlyCollection<IntegrationCommandArgument> ObservableIntegrationCommandArguments
		{
			// Reading this triggers the lazy argument load if it has not happened yet.
			get
			{
				return ChildIntegrationCommandArguments.GetObservableContents();
			}
		}

		/// <summary>
		/// Gets or sets the type of command.
		/// </summary>
		public IntegrationCommandType CommandType
		{
			get
			{
				return commandType;
			}
			// Even when the database load leaves this unset for non-programmable commands, it can
			// still be set here.
			set
			{
				SetProperty("CommandType", value);
			}
		}

		/// <summary>
		/// Gets or sets command direction.
		/// </summary>
		/// <value>The direction this command traverses</value>
		[Exportable(CommandDirectionPropertyHeader, 3)]
		public Direction CommandDirection
		{
			get
			{
				return commandDirection;
			}
			// Changing the direction can switch IsProgrammable and CELS handling, so the parent
			// set is refreshed in SetPropertyInternal.
			set
			{
				SetProperty("CommandDirection", value);
			}
		}

		/// <summary>
		/// Gets or sets the periodicity.
		/// </summary>
		public uint Periodicity
		{
			get
			{
				return periodicity;
			}
			set
			{
				SetProperty("Periodicity", value);
			}
		}

		/// <summary>
		/// Returns true if this is a programmable IntegrationCommand, a command that the designer is supposed
		/// to match to a device
		/// </summary>
		public bool IsProgrammable
		{
			// A new command starts with the field default OUT, so it is
			// not programmable until its direction is changed to IN or
			// Both.
			get
			{
				return CommandDirection == Direction.IN || CommandDirection == Direction.BOTH;
			}
		}

		/// <summary>
		/// Gets the name of the command set to which this integration command belongs
		/// </summary>
		[Exportable(CommandSetNamePropertyHeader, 0)]
		public string CommandSetName { get { return BelridorParent.Name; } }

		/// <summary>
		/// Gets the name of this integration command
		/// </summary>
		[Exportable(CommandNamePropertyHeader, 1)]
		public string CommandName { get { return Name; } }

		#region Static Methods

		/// <summary>
		/// Fetch method.
		/// </summary>
		/// <returns></returns>
		private static IntegrationCommand FetchInternal(uint id, IBelridorDataReader reader)
		{
			// An object already queued for deletion is reported as absent (null), even if it is
			// still in the cache.
			if (DeleteManager.IsContained(ObjectType.IntegrationCommand, id))
			{
				return null;
			}

			// The cache is checked first, so repeated fetches of one Id return the same instance
			// and the database is not queried again.
			IntegrationCommand integrationCommand = Cache.GetCache().Get(ObjectType.IntegrationCommand, id) as IntegrationCommand;

			if (integrationCommand == null)
			{
				integrationCommand = new IntegrationCommand();
				// Without a reader, a single-row query is run; with one, the reader's current row
				// is used and no new query is made.
				if (reader == null)
				{
					integrationCommand.DBFetch(id);
				}
				else
				{
					integrationCommand.InitializeFromDatabase(reader);
				}
			}

			return DomainObjectBase.ValidateAndReturn<IntegrationCommand>(integrationCommand);
		}

        /// <summary>
        /// Create method.
        /// </summary>
        /// <param name="name">Integration command name.</param>
        /// <param name="belridorParent">Parent Integration command set object.</param>
        /// <returns>IntegrationCommand Object</returns>
        internal static IntegrationCommand Create(string name, IntegrationCommandSet belridorParent)
		{
			return new IntegrationCommand(name, belridorParent);
		}

		/// <summary>
		/// Used when iterating a bulk result set, where the row's Id decides whether a cached
		/// instance is reused or the row is loaded.
		/// </summary>
		internal static IntegrationCommand CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			return FetchInternal(GetIntegrationCommandIdFromReader(reader), reader);
		}

		/// <summary>
		/// Fetch method.
		/// </summary>
		/// <returns></returns>
		public static IntegrationCommand Fetch(uint id)
		{
			return FetchInternal(id, null);
		}

		public static uint GetIntegrationCommandIdFromReader(IBelridorDataReader reader)
		{
			// Throws if the IntegrationCommandID column is null, because .Value is taken without a
			// check.
			return reader.GetUInt32("IntegrationCommandID").Value;
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Fetchs the specified ID.
		/// </summary>
		/// <param name="id">The ID.</param>
		protected void DBFetch(uint id)
		{
			// If no row matches, InitializeFromDatabase is never called and the object stays
			// unpopulated and out of the cache.
			using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_IntegrationCommand"))
			{
				dbProvider.Add("@InputIntegrationCommandID", id);
				IBelridorDataReader reader = dbProvider.ExecuteReader();
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		/// <summary>
		/// Initializes from database.
		/// </summary>
		/// <param name="reader">Reader</param>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Fields are assigned directly rather than through the property setters, so no
			// business rules run and the object is not marked dirty during the load.
			SuppressEvent = true;

			id = GetIntegrationCommandIdFromReader(reader);

			uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
			SetWhereUsed(whereUsedId);

			name = reader.GetNotNullString("Name");
			databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
			sortOrder = reader.GetNotNullInt32("SortOrder");
			commandNumber = reader.GetNotNullInt32("CommandNumber");
			userFormattedString = reader.GetString("UserFormattedString");
			commandDirection = (Direction)reader.GetByte("Direction");
			// Only the two programmable directions force the REGEX type; any other direction keeps
			// whatever commandType already held.
			if (commandDirection == Direction.IN || commandDirection == Direction.BOTH)
			{
				commandType = IntegrationCommandType.REGEX;
			}

			// The parent set is not fetched here; it is loaded through IntegrationCommandSet.Fetch
			// only when first needed.
			SetParent(new ReferenceLazyLoad<uint, ObjectType,DomainObjectBase>(reader.GetUInt32("ParentIntegrationCommandSetID"), IntegrationCommandSet.Fetch));
			MarkOld();

			SuppressEvent = false;
			// Added after every field is filled, so a later FetchInternal for this Id gets a
			// complete object from the cache.
			Cache.GetCache().Add(this);
		}

		protected override void DeleteDescendants()
		{
			// Reading the property first loads any stored arguments, so children in the database
			// are deleted too, not just those already in memory.
			ChildIntegrationCommandArguments.DeleteAll();
		}
		#endregion

		#region SetPropertyInternal

		/// <summary>
		/// Sets the property internal.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="propertyValue">The property value.</param>
		/// <returns></returns>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			// Runs before any field changes, so a rule that rejects the value leaves the object
			// untouched.
			BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
			object oldPropertyValue = null;

			switch (propertyName)
			{
				case "CommandNumber":
					{
						oldPropertyValue = CommandNumber;
						Int32 newValue = (Int32)propertyValue;
						// Equal values skip both the assignment and the dirty mark, so setting the
						// same number again raises no change.
						if (commandNumber != newValue)
						{
							commandNumber = newValue;
							RaisePropertyChangeAndMarkDirty("CommandNumber");
						}
					}
					break;
				case "UserFormattedString":
					{
						oldPropertyValue = UserFormattedString;
						string newValue = (string)propertyValue;
						if (userFormattedString != newValue)
						{
							// The field is updated before the parent's UpdateDoorForCelsCommands
							// runs, so the parent sees the new command data.
							userFormattedString = newValue;
							((IntegrationCommandSet)BelridorParent).UpdateDoorForCelsCommands();
							RaisePropertyChangeAndMarkDirty("UserFormattedString");
						}
					}
					break;
				case "CommandType":
					{
						oldPropertyValue = CommandType;
						IntegrationCommandType newValue = (IntegrationCommandType)propertyValue;
						if (commandType != newValue)
						{
							commandType = newValue;
							RaisePropertyChangeAndMarkDirty("CommandType");
						}
					}
					break;
				case "CommandDirection":
					{
						oldPropertyValue = CommandDirection;
						Direction newValue = (Direction)propertyValue;
						if (commandDirection != newValue)
						{
							commandDirection = newValue;
							((IntegrationCommandSet)BelridorParent).UpdateDoorForCelsCommands();
							RaisePropertyChangeAndMarkDirty("CommandDirection");
						}
					}
					break;
				case "Periodicity":
					{
						oldPropertyValue = Periodicity;
						uint newValue = (uint)propertyValue;
						if (periodicity != newValue)
						{
							periodicity = newValue;
							RaisePropertyChangeAndMarkDirty("Periodicity");
						}
					}
					break;
				default:
					// Properties not handled here, such as Name, are handled by the base class,
					// which also returns their old value.
					oldPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}
			return oldPropertyValue;
		}

		/// <summary>
		/// Occurs when [name changed].
		/// </summary>
		protected override void OnNameChanged()
		{
			// Raises the change under the extra name IntegrationCommandName before the base class
			// handles the normal name change.
			RaisePropertyChangeAndMarkDirty("IntegrationCommandName");
			base.OnNameChanged();
		}
		#endregion

		protected override void DeleteInternal()
		{
			// The preset assignments that reference this command are loaded before the base
			// deletion runs.
			FetchPresetAssignmentsUsingIntegrationCommand();
			base.DeleteInternal();
		}
		#region AddNew

		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
		{
			// Only argument children are accepted; any other object type throws an
			// invalid-argument exception.
			if (childObjectType == ObjectType.IntegrationCommandArgument)
			{
				return ChildIntegrationCommandArguments.AddNew();
			}
			throw new BelridorInvalidArgumentException(I18NStringKey.PCDesignerException_InvalidDomainObjectMessage, typeof(IntegrationCommand).ToString());
		}

		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
		{
			if (childObjectType == ObjectType.IntegrationCommandArgument)
			{
				return ChildIntegrationCommandArguments.AddNew(name);
			}
			throw new BelridorInvalidArgumentException(I18NStringKey.PCDesignerException_InvalidDomainObjectMessage, typeof(IntegrationCommand).ToString());
		}

		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
		{
			if (childObjectType == ObjectType.IntegrationCommandArgument)
			{
				// Inserts at the given position instead of appending, which is why the public
				// index overloads read the result back at that index.
				return ChildIntegrationCommandArguments.InsertNew(index);
			}
			throw new BelridorInvalidArgumentException(I18NStringKey.PCDesignerException_InvalidDomainObjectMessage, typeof(IntegrationCommand).ToString());
		}

		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
		{
			if (childObjectType == ObjectType.IntegrationCommandArgument)
			{
				return ChildIntegrationCommandArguments.InsertNew(index, name);
			}
			throw new BelridorInvalidArgumentException(I18NStringKey.PCDesignerException_InvalidDomainObjectMessage, typeof(IntegrationCommand).ToString());
		}
		#endregion

		#region Load Child Object
		internal override void LoadChildInternal(DomainObjectBase child)
		{
			if (child.ObjectType == ObjectType.IntegrationCommandArgument)
			{
				// Adds an already built argument to the list during loading, without creating a
				// new one.
				ChildIntegrationCommandArguments.LoadItem((IntegrationCommandArgument)child);
				return;
			}
			throw new BelridorInvalidArgumentException(I18NStringKey.PCDesignerException_InvalidDomainObjectMessage, typeof(IntegrationCommand).ToString());
		}
		#endregion

		#region Move Child Object

		internal override void MoveChildInternal(DomainObjectBase child)
		{
			if (child.ObjectType == ObjectType.IntegrationCommandArgument)
			{
				// Appends the moved argument to this command's list; the Insert overload below
				// places it at a given index instead.
				ChildIntegrationCommandArguments.Add((IntegrationCommandArgument)child);
				return;
			}
			throw new BelridorInvalidArgumentException(I18NStringKey.PCDesignerException_InvalidDomainObjectMessage, typeof(IntegrationCommand).ToString());
		}

		internal override void MoveChildInternal(DomainObjectBase child, int index)
		{
			if (child.ObjectType == ObjectType.IntegrationCommandArgument)
			{
				ChildIntegrationCommandArguments.Insert(index, (IntegrationCommandArgument)child);
				return;
			}
			throw new BelridorInvalidArgumentException(I18NStringKey.PCDesignerException_InvalidDomainObjectMessage, typeof(IntegrationCommand).ToString());
		}
		#endregion

		public ReadOnlyCollection<IntegrationCommandArgument> GetChildIntegrationCommandArguments()
		{
			return ChildIntegrationCommandArguments.GetContents();
		}

		public bool IsSupportedCELSCommand()
		{
			return IsProgrammable && ThirdPartyDoorLockIntegrationConfigurationParser.Instance.IsCELSCommand(UserFormattedString);
		}

		public IntegrationCommandArgument GetCommandArgumentForThisDevice(ThirdPartyDevice thirdPartyDevice)
		{
			// Matches the device by reference, so only the same ThirdPartyDevice instance counts.
			IntegrationCommandArgument argumentAssociatedToGivenDevice = ChildIntegrationCommandArguments.FirstOrDefault(argument => argument.AssociatedThirdPartyDevice == thirdPartyDevice);

			// A supported CELS command never gets an argument created here, so for such a command
			// this returns null when no argument is linked to the device.
			if (argumentAssociatedToGivenDevice == null && !IsSupportedCELSCommand())
			{
				argumentAssociatedToGivenDevice = AddNewArgumentAndAssignToThirdPartyDevice(thirdPartyDevice);
			}

			return argumentAssociatedToGivenDevice;
		}

		#region Specially defined AddNew for AddNewIntegrationCommandArgument etc.

		/// <summary>
		/// Add new child public method
		/// </summary>
		/// <returns>Integration command argument object</returns>
		public IntegrationCommandArgument AddNewIntegrationCommandArgument()
		{
			// Execute returns this command rather than the new child, so the child is read back as
			// the last list entry.
			IntegrationCommand newObj = (IntegrationCommand)new AddNewChildCommand(this, ObjectType.IntegrationCommandArgument).Execute();
			return newObj.ChildIntegrationCommandArguments[newObj.ChildIntegrationCommandArguments.Count - 1];
		}

		/// <summary>
		/// Add new child public method.
		/// </summary>
		/// <param name="name">Integration command argument name.</param>
		/// <returns>Integration command argument object</returns>
		public IntegrationCommandArgument AddNewIntegrationCommandArgument(string name)
		{
			IntegrationCommand newObj = (IntegrationCommand)new AddNewChildCommand(this, ObjectType.IntegrationCommandArgument, name).Execute();
			return newObj.ChildIntegrationCommandArguments[newObj.ChildIntegrationCommandArguments.Count - 1];
		}

		/// <summary>
		/// Add new child public method.
		/// </summary>
		/// <param name="index"></param>
		/// <returns>Integration command argument object</returns>
		public IntegrationCommandArgument AddNewIntegrationCommandArgument(int index)
		{
			IntegrationCommand newObj = (IntegrationCommand)new AddNewChildCommand(this, ObjectType.IntegrationCommandArgument, index).Execute();
			// Assumes the insert placed the new argument exactly at index; a different position
			// would return the wrong argument.
			return newObj.ChildIntegrationCommandArguments[index];
		}

		/// <summary>
		/// Add new child public method.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="name">Integration command argument name.</param>
		/// <returns>Integration command argument object</returns>
		public IntegrationCommandArgument AddNewIntegrationCommandArgument(int index, string name)
		{
			IntegrationCommand newObj = (IntegrationCommand)new AddNewChildCommand(this, ObjectType.IntegrationCommandArgument, name, index).Execute();
			return newObj.ChildIntegrationCommandArguments[index];
		}
		#endregion

		#region Move Methods

		/// <summary>
		/// Move Integration command argument public method.
		/// </summary>
		/// <param name="child">Integration command argument object.</param>
		public void MoveIntegrationCommandArgument(IntegrationCommandArgument child)
		{
			new MoveChildCommand(this, child).Execute();
		}

		/// <summary>
		/// Move to new index public method.
		/// </summary>
		/// <param name="index">New index.</param>
		/// <param name="child">Integration command argument object.</param>
		public void MoveIntegrationCommandArgument(int index, IntegrationCommandArgument child)
		{
			new MoveChildCommand(this, child, index).Execute();
		}
		#endregion

		internal IntegrationCommandArgument AddNewArgumentAndAssignToThirdPartyDevice(ThirdPartyDevice thirdPartyDevice)
		{
			new AddNewArgumentAndAssignToThirdPartyDeviceCommand(this, thirdPartyDevice).Execute();
			// Relies on the command having appended the new argument, so the last list entry is
			// the one just assigned to the device.
			return ChildIntegrationCommandArguments.Last();
		}

		internal override void WriteProperties(IWriter writer)
		{
			// Fixed
			writer.Write("Id", Id);

			// A deleted object writes only its Id, so nothing else is written for deleted
			// commands.
			if (IsDeleted)
			{
				return;
			}

			writer.Write("WhereUsedId", GetWhereUsedId());

			writer.Write("ObjectType", (UInt16)ObjectType);
			writer.Write("ParentIntegrationCommandSetID", BelridorParent.Id);
			writer.Write("ParentType", (UInt16)BelridorParent.ObjectType);

			// The design revision written is always 1.
			UInt16 designRevision = 1;
			writer.Write("DesignRevision", designRevision);

			writer.Write("DatabaseRevision", DatabaseRevision);
			writer.Write("SortOrder", SortOrder);

			// Specific to IntegrationCommand
			writer.Write("Name", Name);
			writer.Write("UserFormattedString", UserFormattedString);
			writer.Write("CommandNumber", CommandNumber);
			// Data converts the string again on each access, so the length and the bytes come from
			// the same text; an empty string gives NumBytes 0.
			writer.Write("NumBytes", Data.GetLength(0));
			writer.Write("Data", Data);
			writer.Write("Direction", (Byte)CommandDirection);
			writer.Write("Type", (Byte)CommandType);
			writer.Write("Periodicity", Periodicity);
		}

		/// <summary>
		/// Loads all objects from DB.
		/// </summary>
		/// <param name="reader">Belridor data reader.</param>
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			if (reader == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.PCDesignerException_FileLoad_Constructor_InvalidParameterMessage, "reader");
			}

			// Reads every row of every result set; each row goes through the cache, so commands
			// already loaded are not replaced.
			do
			{
				while (reader.Read() == true)
				{
					CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				}
			}
			while (reader.NextResult());
		}

		/// <summary>
		/// Returns true if user has assigned programmed to this Integration Command or it's Command Set
		/// </summary>
		/// <returns></returns>
		public bool IsProgrammed()
		{
			// Loads every preset assignment into the cache first, so the scan below sees all of
			// them and not only those fetched earlier.
			CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.PresetAssignment);
			List<IDomainObject> presetAssignments = Cache.GetCache().GetAll(ObjectType.PresetAssignment);

			foreach (PresetAssignment presetAssignment in presetAssignments)
			{
				// A match needs a ThirdPartyDevice using this command's parent set and a
				// pass-through parameter whose value equals this command's Id; the first match
				// returns true.
				if ((presetAssignment.AssignableObject as ThirdPartyDevice) != null &&
					(presetAssignment.AssignableObject as ThirdPartyDevice).RefCommandSet == BelridorParent &&
					presetAssignment.ObservableAssignmentCommandParameters.Where(p => p.ParameterType == AssignmentCommandParameterType.PassThroughIntegrationCommandObjectIDInAssociatedIntegrationCmdSetProtocol && p.ParameterValue == Id).Count() > 0
					   )
				{
					return true;
				}
			}
			return false;
		}

		private void FetchPresetAssignmentsUsingIntegrationCommand()
		{
			using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_PresetAssignmentId"))
			{
				// Finds trigger-type assignments whose integration-command parameter holds this
				// command's Id; each matching assignment is loaded through PresetAssignment.Fetch.
				dbProvider.Add("@AssignmentCommandType", (byte)AssignmentCommandType.SetTriggerType); //Trigger type
				dbProvider.Add("@AssignmentCommandParameterType", (byte)AssignmentCommandParameterType.PassThroughIntegrationCommandObjectIDInAssociatedIntegrationCmdSetProtocol); // Integration command
				dbProvider.Add("@ParameterValue", Id);
				IBelridorDataReader reader = dbProvider.ExecuteReader();
				while (reader.Read())
				{
					PresetAssignment.Fetch(reader.GetUInt32("PresetAssignmentID").Value);
				}
			}
		}

		#region Xml Implementation
		public void WriteToXml(ExportXmlContent writer)
		{
			// Periodicity and the argument list are not written here; only the fields below are
			// exported.
			writer.Write("Name", Name);
			writer.Write("DatabaseRevision", DatabaseRevision);
			writer.Write("UserFormattedString", UserFormattedString);
			writer.Write("CommandNumber", CommandNumber);
			writer.Write("Direction", (Byte)CommandDirection);
			writer.Write("CommandType", (Byte)CommandType);
		}

		public bool ReadFromXml(ImportXmlContent reader)
		{
			// Values go through the property setters, so validation and the parent refresh run,
			// except for databaseRevision, which is assigned directly.
			Name = reader.GetString("Name");
			databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
			CommandNumber = reader.GetNotNullInt32("CommandNumber");
			UserFormattedString = reader.GetString("UserFormattedString");

			// Files older than format version 2 have no direction or type, so the constructor's
			// defaults stay in place.
			if (reader.FileFormatVersion >= 2)
			{
				CommandDirection = (Direction)reader.GetByte("Direction");
				CommandType = (IntegrationCommandType)reader.GetByte("CommandType");
			}
			// Always returns true; invalid values surface as exceptions from the setters.
			return true;
		}
		#endregion

		#region CSV Import/Export Implementation

		/// <summary>
		/// Gets the list of key value pairs needed for Export CSV.
		/// </summary>
		/// <returns></returns>
		internal override List<KeyValuePair<string, object>> GetExportableData()
		{
			List<KeyValuePair<string, object>> exportFileColumns = new List<KeyValuePair<string, object>>();
			// Only properties marked Exportable are collected; the column order comes from
			// ImportExportCsvUtility.
			IEnumerable<PropertyInfo> properties = GetType().GetProperties().Where(
															 property =>
															property.IsDefined(typeof(Exportable), false)); //Getting properties with Meta Data
			// Each header name is paired with its value, giving one key/value pair per CSV column.
			foreach (string exportablePropertyName in ImportExportCsvUtility.GetExportableProperties(GetType()))
			{
				exportFileColumns.Add(new KeyValuePair<string, object>(exportablePropertyName, GetExportablePropertyValue(properties, exportablePropertyName)));
			}

			return exportFileColumns;
		}
		#endregion

		private object GetExportablePropertyValue(IEnumerable<PropertyInfo> properties, string exportablePropertyName)
		{

			object exportablePropertyValue = string.Empty;

			// The direction column is written as text through the utility rather than as the raw
			// enum value.
			if (exportablePropertyName == CommandDirectionPropertyHeader)
			{
				exportablePropertyValue = ImportExportCsvUtility.GetCommandDirectionAsString(CommandDirection);
			}
			else if (exportablePropertyName == CommandDataPropertyHeader && ((IntegrationCommandSet)BelridorParent).FormatEntered == CommandFormatType.ASCII)
			{
				exportablePropertyValue = ImportExportCsvUtility.Escape(HexAndASCIIStringConversionUtilities.GetASCIIFromHex(UserFormattedString, true));
			}
			else
			{
				// Finds the property whose Exportable name equals the header; First throws
				// InvalidOperationException if no property matches.
				exportablePropertyValue = properties.First(
													property =>
														((Exportable)Attribute.GetCustomAttribute(property, typeof(Exportable))).Name == exportablePropertyName).GetValue(
														this,
														null);
			}

			return exportablePropertyValue;
		}

		#region Private Member Fields

		/// <summary>
		/// These header texts are used both as Exportable attribute names and as the keys matched
		/// in GetExportablePropertyValue, so renaming one changes the CSV column it maps to.
		/// </summary>
		internal const string CommandDataPropertyHeader = "Command Data";
		internal const string CommandDirectionPropertyHeader = "Command Direction (To 3rd Party = To, From 3rd Party = From, To & From 3rd Party = Both)";
		internal const string CommandSetNamePropertyHeader = "Command Set";
		internal const string CommandNamePropertyHeader = "Command Name";

		private int commandNumber;
		/// <summary>
		/// This default makes new commands non-programmable, because IsProgrammable accepts only
		/// IN or Both.
		/// </summary>
		private Direction commandDirection = Direction.OUT;
		private string userFormattedString;
		private IntegrationCommandArgumentList childIntegrationCommandArguments;
		private IntegrationCommandType commandType;
		private UInt32 periodicity;
		#endregion

		/// <summary>
		/// private constructor
		/// </summary>
		private IntegrationCommand()
		{
			// Used only by FetchInternal; every field is then filled from the database by DBFetch
			// or InitializeFromDatabase.
			ObjectType = ObjectType.IntegrationCommand;
		}

		/// <summary>
		/// Private constructor
		/// </summary>
		/// <param name="name">Integration command name</param>
		/// <param name="belridorParent">Parent integration command set</param>
		private IntegrationCommand(string name, IntegrationCommandSet belridorParent) : base(ObjectType.IntegrationCommand, name, belridorParent) 
		{
		}

		/// <summary>
		/// Runs once per type, before first use, so every instance is covered by these delete,
		/// uniqueness and string rules.
		/// </summary>
		static IntegrationCommand()
		{
			// Deleting the last command of a set is rejected, and a warning is raised when a
			// deletion may disable button events.
			CannotDeleteLastIntegrationCommandInAnIntegrationCommandSet.Create(typeof(DeleteCommand), typeof(IntegrationCommand), I18NStringKey.PCDesignerException_CannotDeleteLastIntegrationCmnd);

			VerifyActionWillDisableGPD.Create(typeof (DeleteCommand), typeof (IntegrationCommand),
												I18NStringKey.DeleteIntegrationCommandMayDisableGPButtonEvents);

			//--------------------------------------------------------------------------
			// UniqueName.Create() : To enforce the uniqueness of the property name.
			//--------------------------------------------------------------------------
			UniqueName.Create(typeof(IntegrationCommand), "Name", I18NStringKey.PCDesignerException_PropertyValueIsDuplicated);

            // Accepts hex byte pairs separated by single spaces, for example "0A 1B"; "0A1B"
            // fails, and an empty string passes this rule but fails the required rule below.
            StringValidationRules.Create(typeof(IntegrationCommand), "UserFormattedString", I18NStringKey.RegexCommandDataValidation, "^(([0-9a-fA-F]{2}){1}([ ][0-9a-fA-F]{2})*)?$");
            // Allows at most 4000 characters, spaces included, so about 1333 bytes in spaced hex.
            StringValidationRules.Create(typeof(IntegrationCommand), "UserFormattedString", I18NStringKey.PCDesignerException_CommandDataMaxLengthExceeded, "^.{0,4000}$");
            StringValidationRules.Create(typeof(IntegrationCommand), "UserFormattedString", I18NStringKey.RequiredFiledCommandSetData, "^.+$");
			// Changing the command data or the direction raises a warning that button events may
			// be disabled.
			VerifyActionWillDisableGPD.Create(typeof(IntegrationCommand), "UserFormattedString",
												  I18NStringKey.CommandChangeMayDisableGPButtonEvents);
			VerifyActionWillDisableGPD.Create(typeof(IntegrationCommand), "CommandDirection",
												  I18NStringKey.CommandChangeMayDisableGPButtonEvents);
		}
	}
}
