/*
 * Builds one staged fixture from a single source record and reports whether it can be used.
 * ValidateAndCreateStagedObject opens a reader for the requested id and reads every column, in a
 * fixed order, into a fresh instance. Each column that fails to read adds a line to a shared
 * message buffer, and reading carries on to the next column. A zero or missing parent and a name
 * that breaks the naming rules are reported to the diagnostic collector instead, so they do not
 * block the result. At the end, any buffered line discards the instance, so the caller gets either
 * the fixture with an empty message or null with every read failure listed together.
 */
#nullable enable

using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using System.Text;
using Belridor.PCDesigner.StagedEnums;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedDomainObjects;

/// <summary>
/// Holds one fixture's staged values as read from the source, and can only be filled through
/// ValidateAndCreateStagedObject. Value-type properties without a question mark (the ids,
/// GuiLoadType and the three plain bools) are read with the NotNull readers. Nullable properties
/// are read with the plain readers or with Read on their type reader.
/// </summary>
public class StagedFixture : IStagedObject
{
		// Explicitly declaring constructor to make it private
		// This will help consumer of the constructor to differentiate between normally constructed objects and tuple returning object from the generated ValidateAndCreateStagedObject method
		private StagedFixture() {}

		/// <summary>
		/// Set from the objectid column, not from the objectId argument, and the two are never
		/// compared. Every error message and every InvalidRelationshipError names this value.
		/// </summary>
		public uint ObjectId { get; set; }

		/// <summary>
		/// Read with GetNotNullStringValue, so a failed read of this column discards the whole
		/// fixture just like any other failed read.
		/// </summary>
		public string ExtendedObjectId { get; set; }

		/// <summary>
		/// Derived on every access from ModificationType, so it needs no separate setting and can
		/// never disagree with it; only Add counts as new.
		/// </summary>
		public bool IsNewObject => ModificationType == EntityModificationType.Create;

		/// <summary>
		/// The private setter means only ValidateAndCreateStagedObject assigns this, copying the
		/// caller's modificationType argument before any column is read.
		/// </summary>
		public EntityModificationType ModificationType { get; private set; }

		/// <summary>
		/// Must name an existing fixtureassignment or smartlamp record. Zero, or an id with neither
		/// record, adds a non-recoverable InvalidRelationshipError to the collector, but that alone
		/// does not stop the fixture from being returned.
		/// </summary>
		public uint ParentId { get; set; }
		
		/// <summary>
		/// Read and kept as it is. The parent lookup tries both source types by id and never
		/// consults this value.
		/// </summary>
		public uint ParentType { get; set; }

		/// <summary>
		/// Assigned even when it breaks the naming rules; in that case the only effect is a
		/// NameDoesNotConformToAdrWarning in the collector.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// This id and the two below are stored as read, with no existence lookup like the one made
		/// for ParentId.
		/// </summary>
		public uint? BallastInfoId { get; set; }

		public uint? BallastInterfaceInfoId { get; set; }

		public uint? LoadInterfaceId { get; set; }

		/// <summary>
		/// This property cannot be null, so it is the one type-reader column read through
		/// ReadNotNull instead of Read.
		/// </summary>
		public LoadType GuiLoadType { get; set; }

		public LoadTypePropertiesType? CurrentLoadTypePropertiesType { get; set; }

		public uint? FixtureWattage { get; set; }

		public string? ManufacturerModel { get; set; }

		public string? ManufacturerName { get; set; }

		public string? Notes { get; set; }

		public string? PriceCurrency { get; set; }

		public uint? PriceValue { get; set; }

		public uint? Voltage { get; set; }

		public string? FixtureDescription { get; set; }

		public uint? DefaultPulseTime { get; set; }

		/// <summary>
		/// Enum-like optional settings such as this one are filled by their own type readers, which
		/// also receive the diagnostic collector.
		/// </summary>
		public ContactClosureNormalStateType? NormalState { get; set; }

		public ContactClosureOutputType? ContactClosureOutputType { get; set; }

		/// <summary>
		/// HardStart, SoftStart and VoltageCompensationDisabled are plain bools read with
		/// GetNotNullBoolValue. VoltageCompensationAlgorithm is a bool? read with GetBoolValue.
		/// </summary>
		public bool HardStart { get; set; }

		public InterlockDelay? InterlockDelay { get; set; }

		public byte? FixtureJogTime { get; set; }

		public JogToLatchTime? JogToLatchTime { get; set; }

		public byte? TimeToOff { get; set; }

		public BlankingPulse? BlankingPulse { get; set; }

		public BlipTimeOffset? BlipTimeOffset { get; set; }

		public BlipWidth? BlipWidth { get; set; }

		public byte? ElectronicBypassTime { get; set; }

		public FrequencyFiltering? FrequencyFiltering { get; set; }

		public uint? LampQuantity { get; set; }

		public uint? LampWattage { get; set; }

		public uint? LoadInterfaceQuantity { get; set; }

		public bool SoftStart { get; set; }

		public PhaseControl? PhaseControl { get; set; }

		public Slushing? Slushing { get; set; }

		public SoftwarePll? SoftwarePll { get; set; }

		public bool? VoltageCompensationAlgorithm { get; set; }

		public bool VoltageCompensationDisabled { get; set; }

		public ushort? LowEnd { get; set; }

		public ushort? HighEnd { get; set; }

		public ushort? AbsoluteMinimumColorTemperature { get; set; }

		public ushort? AbsoluteMaximumColorTemperature { get; set; }

		public byte? AbsoluteMinimumLevel { get; set; }

		public LampType? FixtureLampType { get; set; }

		public DimmingRangeType? DimmingRange { get; set; }

		/// <summary>
		/// Signed 64-bit, the only long column; it is read with GetLongValue and labelled int64 in
		/// its error message.
		/// </summary>
		public long? BallastFactor { get; set; }

		public byte? EcoOffset { get; set; }

		public uint? OperatingTemperatureOffset { get; set; }

		public uint? OperatingTemperatureAnticipator { get; set; }

		public ushort? FilterChangeInterval { get; set; }

		public ushort? MaintenanceInterval { get; set; }

		public byte? MinimumRunTime { get; set; }

		public byte? MinimumOffTime { get; set; }

		public byte? NumberHeatStages { get; set; }

		public byte? NumberCoolStages { get; set; }

		public byte? NumberFanStages { get; set; }

		public HvacSystemType? SystemType { get; set; }

		public HvacFanType? FanType { get; set; }

		public HvacChangeOverType? ChangeOverType { get; set; }

		public byte? MinimHeatCoolSetpointDifference { get; set; }

		public byte? HeatDeltaStage1On { get; set; }

		public byte? HeatDeltaStage1Off { get; set; }

		public byte? HeatDeltaStage2On { get; set; }

		public byte? HeatDeltaStage2Off { get; set; }

		public byte? HeatDeltaStage3On { get; set; }

		public byte? HeatDeltaStage3Off { get; set; }

		public byte? CoolDeltaStage1On { get; set; }

		public byte? CoolDeltaStage1Off { get; set; }

		public byte? CoolDeltaStage2On { get; set; }

		public byte? CoolDeltaStage2Off { get; set; }

		/// <summary>
		/// These four setpoint limits are the only signed 16-bit columns, read with GetShortValue;
		/// their names are used as they stand.
		/// </summary>
		public short? MinCoolSetpointQ87DegF { get; set; }

		public short? MaxCoolSetpointQ87DegF { get; set; }

		public short? MinHeatSetpointQ87DegF { get; set; }

		public short? MaxHeatSetpointQ87DegF { get; set; }

		public TemperatureUnitType? TemperatureUnit { get; set; }

		/// <summary>
		/// The last three properties hold mode sets, filled by OperatingModesReader,
		/// HvacFanSpeedsReader and HvacMiscModesReader respectively.
		/// </summary>
		public OperatingModes? AvailableOperatingModes { get; set; }

		public HvacFanSpeeds? AvailableFanModes { get; set; }

		public HvacMiscModes? AvailableMiscFeatures { get; set; }

	/// <summary>
	/// Returns ParentId as a uint?, so it never returns null here; a fixture whose parent was never
	/// set gives 0.
	/// </summary>
	public uint? GetParentId()
	{
		return this.ParentId;
	}
	/// <summary>
	/// Reads the record for objectId and fills a new instance column by column, without stopping at
	/// the first failure, so one call reports every unreadable column at once. Read failures go
	/// into the returned message. Relationship and naming problems go to diagnosticCollector and do
	/// not change the returned pair. The result is either (fixture, empty string) or (null, one
	/// line per failure).
	/// </summary>
	public static (StagedFixture? stagedFixture, string errorMessage) ValidateAndCreateStagedObject(uint objectId, EntityModificationType modificationType, IProcessorDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
	{
		// Collects one line per failed read. Its length at the end is the only thing that decides
		// whether the fixture is returned.
		StringBuilder errorMessage = new StringBuilder();

		// Disposed when the method returns, after all columns have been read. Every field read
		// below uses this one reader and whatever row Read left it on.
		using var reader = dataSource.GetStagedObjectDataReaderFor("fixture", objectId, diagnosticCollector);

		// A missing record is recorded but does not cause an early return. The method still goes
		// through every column, and because the buffer is already non-empty, the result is null
		// whatever those reads do.
		if (!reader.Read())
		{
			
			// Uses the objectId argument, because no column has been read yet at this point.
			errorMessage.AppendLine("Record not found for fixture object " + objectId);
		}

		// Created before any value is known so that each successful read can be stored at once. It
		// is dropped at the end if any read failed.
		var stagedFixture = new StagedFixture();

		// Copied first, so IsNewObject is already correct while the columns are being read.
		stagedFixture.ModificationType = modificationType;
		// Read before every other column because each later error message and each
		// InvalidRelationshipError quotes stagedFixture.ObjectId.
		var objectId_ = reader.GetNotNullUintValue("objectid");

		if (objectId_.Successful)
		{
				stagedFixture.ObjectId = objectId_.Value;
		}
		else
		{
			// If this read fails, ObjectId keeps its default of 0. This message and every later
			// one then say fixture object 0 instead of the requested id; only the not-found line
			// uses the argument.
			errorMessage.AppendLine($"Error in fetching ObjectId for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {objectId_.ErrorMessage} ");
		}

	var extendedObjectId_ = reader.GetNotNullStringValue("extendedobjectid");

		if (extendedObjectId_.Successful)
		{
				stagedFixture.ExtendedObjectId = extendedObjectId_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching ExtendedObjectId for fixture object {stagedFixture.ObjectId} with datatype string : Error details : {extendedObjectId_.ErrorMessage} ");
		}

		// A successful read stores the parent id and then checks that the parent exists. A failed
		// read only adds a message and skips that check.
		var parentId_ = reader.GetNotNullUintValue("parentid");

		if (parentId_.Successful)
		{
				stagedFixture.ParentId = parentId_.Value;
				uint validationValueParentId = stagedFixture.ParentId;
				// Zero is treated as no parent and reported at once, without any lookup.
				switch (validationValueParentId)
				{
					case 0:
					// Goes to the collector as non-recoverable, not into errorMessage, so on its
					// own it does not null the result. The collector is the only place this
					// problem appears.
					diagnosticCollector.AddNonRecoverableError(
						new InvalidRelationshipError(
							stagedFixture.ObjectId,
							validationValueParentId));
						break;

					default:
						if (validationValueParentId != 0)
						{
							var targetParentId = validationValueParentId;
							// The parent may be either of these record kinds. They are tried in
							// this order and the first hit ends the search. For example, for
							// parent 42 with no fixtureassignment 42 but an existing smartlamp 42,
							// two lookups run and no error is added.
							string[] sourceTypes = { "fixtureassignment", "smartlamp" };
							bool foundRelationship = false;

							// Each source type gets a reader of its own from the data source; the
							// fixture's own reader is left on its row.
							foreach (var sourceType in sourceTypes)
							{
								// Only whether a row exists is checked. None of the parent
								// record's columns are read.
								using var relationshipReader = dataSource.GetStagedObjectDataReaderFor(
									sourceType, targetParentId, diagnosticCollector);
								if (relationshipReader.Read())
								{
									foundRelationship = true;
									break;
								}
							}

							// Reached only when neither source type has a record with this id.
							if (!foundRelationship)
							{
								diagnosticCollector.AddNonRecoverableError(
									new InvalidRelationshipError(
										stagedFixture.ObjectId,
										targetParentId));
							}
						}
						break;
				}
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching ParentId for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {parentId_.ErrorMessage} ");
		}

		// Read as a required uint like ParentId, but nothing here checks it against the kind of
		// parent that was found.
		var parentType_ = reader.GetNotNullUintValue("parenttype");

		if (parentType_.Successful)
		{
				stagedFixture.ParentType = parentType_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching ParentType for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {parentType_.ErrorMessage} ");
		}

			// Unlike ExtendedObjectId, this is read with GetStringValue rather than the NotNull
			// reader. Only a read failure adds a message, and that message labels the column as
			// name instead of string.
			var name_ = reader.GetStringValue("name");

		if (name_.Successful)
		{
				var validationValue = name_.Value;
				// The naming check only warns, and the value is stored on the following lines
				// either way.
				if (!CodeGenValidatorUtils.IsValidNameAsPerADR(validationValue))
				{
		diagnosticCollector.AddWarning(new NameDoesNotConformToAdrWarning(stagedFixture.ObjectId, validationValue));
	}
				stagedFixture.Name = name_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching Name for fixture object {stagedFixture.ObjectId} with datatype name : Error details : {name_.ErrorMessage} ");
		}

	// From here on, most columns use the plain readers and fill nullable properties. A failed read
	// leaves the property null and adds a message, and that message alone makes the whole call
	// return no fixture. So no column is optional when it comes to read errors.
	var ballastInfoId_ = reader.GetUintValue("ballastinfoid");

		if (ballastInfoId_.Successful)
		{
				stagedFixture.BallastInfoId = ballastInfoId_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching BallastInfoId for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {ballastInfoId_.ErrorMessage} ");
		}

	var ballastInterfaceInfoId_ = reader.GetUintValue("ballastinterfaceinfoid");

		if (ballastInterfaceInfoId_.Successful)
		{
				stagedFixture.BallastInterfaceInfoId = ballastInterfaceInfoId_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching BallastInterfaceInfoId for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {ballastInterfaceInfoId_.ErrorMessage} ");
		}

	var loadInterfaceId_ = reader.GetUintValue("loadinterfaceid");

		if (loadInterfaceId_.Successful)
		{
				stagedFixture.LoadInterfaceId = loadInterfaceId_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching LoadInterfaceId for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {loadInterfaceId_.ErrorMessage} ");
		}

	// Enum-like columns go through a per-type reader that is handed the column name and
	// diagnosticCollector. ReadNotNull here matches the non-nullable GuiLoadType, while every
	// later type reader uses Read.
	var guiLoadType_ = LoadTypeReader.ReadNotNull(reader, "guiloadtype", diagnosticCollector);

		if (guiLoadType_.Successful)
		{
				stagedFixture.GuiLoadType = guiLoadType_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching GuiLoadType for fixture object {stagedFixture.ObjectId} with datatype load type : Error details : {guiLoadType_.ErrorMessage} ");
		}

	// A nullable type-reader column: on success Value is stored as it is, and on failure one
	// message is added, the same as for the primitive columns.
	var currentLoadTypePropertiesType_ = LoadTypePropertiesTypeReader.Read(reader, "currentloadtypepropertiestype", diagnosticCollector);

		if (currentLoadTypePropertiesType_.Successful)
		{
				stagedFixture.CurrentLoadTypePropertiesType = currentLoadTypePropertiesType_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching CurrentLoadTypePropertiesType for fixture object {stagedFixture.ObjectId} with datatype load type properties type : Error details : {currentLoadTypePropertiesType_.ErrorMessage} ");
		}

	var fixtureWattage_ = reader.GetUintValue("fixturewattage");

		if (fixtureWattage_.Successful)
		{
				stagedFixture.FixtureWattage = fixtureWattage_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching FixtureWattage for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {fixtureWattage_.ErrorMessage} ");
		}

	var manufacturerModel_ = reader.GetStringValue("manufacturermodel");

		if (manufacturerModel_.Successful)
		{
				stagedFixture.ManufacturerModel = manufacturerModel_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching ManufacturerModel for fixture object {stagedFixture.ObjectId} with datatype string : Error details : {manufacturerModel_.ErrorMessage} ");
		}

	var manufacturerName_ = reader.GetStringValue("manufacturername");

		if (manufacturerName_.Successful)
		{
				stagedFixture.ManufacturerName = manufacturerName_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching ManufacturerName for fixture object {stagedFixture.ObjectId} with datatype string : Error details : {manufacturerName_.ErrorMessage} ");
		}

	var notes_ = reader.GetStringValue("notes");

		if (notes_.Successful)
		{
				stagedFixture.Notes = notes_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching Notes for fixture object {stagedFixture.ObjectId} with datatype string : Error details : {notes_.ErrorMessage} ");
		}

	var priceCurrency_ = reader.GetStringValue("pricecurrency");

		if (priceCurrency_.Successful)
		{
				stagedFixture.PriceCurrency = priceCurrency_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching PriceCurrency for fixture object {stagedFixture.ObjectId} with datatype string : Error details : {priceCurrency_.ErrorMessage} ");
		}

	// Stored as a whole uint next to the separate PriceCurrency string; the two are not checked
	// against each other.
	var priceValue_ = reader.GetUintValue("pricevalue");

		if (priceValue_.Successful)
		{
				stagedFixture.PriceValue = priceValue_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching PriceValue for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {priceValue_.ErrorMessage} ");
		}

	var voltage_ = reader.GetUintValue("voltage");

		if (voltage_.Successful)
		{
				stagedFixture.Voltage = voltage_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching Voltage for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {voltage_.ErrorMessage} ");
		}

	var fixtureDescription_ = reader.GetStringValue("fixturedescription");

		if (fixtureDescription_.Successful)
		{
				stagedFixture.FixtureDescription = fixtureDescription_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching FixtureDescription for fixture object {stagedFixture.ObjectId} with datatype string : Error details : {fixtureDescription_.ErrorMessage} ");
		}

	var defaultPulseTime_ = reader.GetUintValue("defaultpulsetime");

		if (defaultPulseTime_.Successful)
		{
				stagedFixture.DefaultPulseTime = defaultPulseTime_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching DefaultPulseTime for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {defaultPulseTime_.ErrorMessage} ");
		}

	// Each type reader result is handled like any other read: Value on success, one message on
	// failure. Anything the reader itself reports to the collector does not affect the returned
	// pair.
	var normalState_ = ContactClosureNormalStateTypeReader.Read(reader, "normalstate", diagnosticCollector);

		if (normalState_.Successful)
		{
				stagedFixture.NormalState = normalState_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching NormalState for fixture object {stagedFixture.ObjectId} with datatype contact closure normal state type : Error details : {normalState_.ErrorMessage} ");
		}

	var contactClosureOutputType_ = ContactClosureOutputTypeReader.Read(reader, "contactclosureoutputtype", diagnosticCollector);

		if (contactClosureOutputType_.Successful)
		{
				stagedFixture.ContactClosureOutputType = contactClosureOutputType_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching ContactClosureOutputType for fixture object {stagedFixture.ObjectId} with datatype contact closure output type : Error details : {contactClosureOutputType_.ErrorMessage} ");
		}

		// The first of three NotNull bool reads. The properties they fill have no null state, so a
		// failed read leaves false only until the fixture is discarded at the end.
		var hardStart_ = reader.GetNotNullBoolValue("hardstart");

		if (hardStart_.Successful)
		{
				stagedFixture.HardStart = hardStart_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching HardStart for fixture object {stagedFixture.ObjectId} with datatype bool : Error details : {hardStart_.ErrorMessage} ");
		}

	var interlockDelay_ = InterlockDelayReader.Read(reader, "interlockdelay", diagnosticCollector);

		if (interlockDelay_.Successful)
		{
				stagedFixture.InterlockDelay = interlockDelay_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching InterlockDelay for fixture object {stagedFixture.ObjectId} with datatype interlock delay : Error details : {interlockDelay_.ErrorMessage} ");
		}

	var fixtureJogTime_ = reader.GetByteValue("fixturejogtime");

		if (fixtureJogTime_.Successful)
		{
				stagedFixture.FixtureJogTime = fixtureJogTime_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching FixtureJogTime for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {fixtureJogTime_.ErrorMessage} ");
		}

	var jogToLatchTime_ = JogToLatchTimeReader.Read(reader, "jogtolatchtime", diagnosticCollector);

		if (jogToLatchTime_.Successful)
		{
				stagedFixture.JogToLatchTime = jogToLatchTime_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching JogToLatchTime for fixture object {stagedFixture.ObjectId} with datatype jog to latch time : Error details : {jogToLatchTime_.ErrorMessage} ");
		}

	var timeToOff_ = reader.GetByteValue("timetooff");

		if (timeToOff_.Successful)
		{
				stagedFixture.TimeToOff = timeToOff_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching TimeToOff for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {timeToOff_.ErrorMessage} ");
		}

	var blankingPulse_ = BlankingPulseReader.Read(reader, "blankingpulse", diagnosticCollector);

		if (blankingPulse_.Successful)
		{
				stagedFixture.BlankingPulse = blankingPulse_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching BlankingPulse for fixture object {stagedFixture.ObjectId} with datatype blanking pulse : Error details : {blankingPulse_.ErrorMessage} ");
		}

	var blipTimeOffset_ = BlipTimeOffsetReader.Read(reader, "bliptimeoffset", diagnosticCollector);

		if (blipTimeOffset_.Successful)
		{
				stagedFixture.BlipTimeOffset = blipTimeOffset_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching BlipTimeOffset for fixture object {stagedFixture.ObjectId} with datatype blip time offset : Error details : {blipTimeOffset_.ErrorMessage} ");
		}

	var blipWidth_ = BlipWidthReader.Read(reader, "blipwidth", diagnosticCollector);

		if (blipWidth_.Successful)
		{
				stagedFixture.BlipWidth = blipWidth_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching BlipWidth for fixture object {stagedFixture.ObjectId} with datatype blip width : Error details : {blipWidth_.ErrorMessage} ");
		}

	var electronicBypassTime_ = reader.GetByteValue("electronicbypasstime");

		if (electronicBypassTime_.Successful)
		{
				stagedFixture.ElectronicBypassTime = electronicBypassTime_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching ElectronicBypassTime for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {electronicBypassTime_.ErrorMessage} ");
		}

	var frequencyFiltering_ = FrequencyFilteringReader.Read(reader, "frequencyfiltering", diagnosticCollector);

		if (frequencyFiltering_.Successful)
		{
				stagedFixture.FrequencyFiltering = frequencyFiltering_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching FrequencyFiltering for fixture object {stagedFixture.ObjectId} with datatype frequency filtering : Error details : {frequencyFiltering_.ErrorMessage} ");
		}

	var lampQuantity_ = reader.GetUintValue("lampquantity");

		if (lampQuantity_.Successful)
		{
				stagedFixture.LampQuantity = lampQuantity_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching LampQuantity for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {lampQuantity_.ErrorMessage} ");
		}

	var lampWattage_ = reader.GetUintValue("lampwattage");

		if (lampWattage_.Successful)
		{
				stagedFixture.LampWattage = lampWattage_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching LampWattage for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {lampWattage_.ErrorMessage} ");
		}

	var loadInterfaceQuantity_ = reader.GetUintValue("loadinterfacequantity");

		if (loadInterfaceQuantity_.Successful)
		{
				stagedFixture.LoadInterfaceQuantity = loadInterfaceQuantity_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching LoadInterfaceQuantity for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {loadInterfaceQuantity_.ErrorMessage} ");
		}

		// Same NotNull bool pattern as HardStart; the two start flags are read independently, and
		// nothing here rejects both being true.
		var softStart_ = reader.GetNotNullBoolValue("softstart");

		if (softStart_.Successful)
		{
				stagedFixture.SoftStart = softStart_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching SoftStart for fixture object {stagedFixture.ObjectId} with datatype bool : Error details : {softStart_.ErrorMessage} ");
		}

	var phaseControl_ = PhaseControlReader.Read(reader, "phasecontrol", diagnosticCollector);

		if (phaseControl_.Successful)
		{
				stagedFixture.PhaseControl = phaseControl_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching PhaseControl for fixture object {stagedFixture.ObjectId} with datatype phase control : Error details : {phaseControl_.ErrorMessage} ");
		}

	var slushing_ = SlushingReader.Read(reader, "slushing", diagnosticCollector);

		if (slushing_.Successful)
		{
				stagedFixture.Slushing = slushing_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching Slushing for fixture object {stagedFixture.ObjectId} with datatype slushing : Error details : {slushing_.ErrorMessage} ");
		}

	var softwarePll_ = SoftwarePllReader.Read(reader, "softwarepll", diagnosticCollector);

		if (softwarePll_.Successful)
		{
				stagedFixture.SoftwarePll = softwarePll_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching SoftwarePll for fixture object {stagedFixture.ObjectId} with datatype software pll : Error details : {softwarePll_.ErrorMessage} ");
		}

	// The only nullable bool column, so it uses GetBoolValue where its neighbours use
	// GetNotNullBoolValue.
	var voltageCompensationAlgorithm_ = reader.GetBoolValue("voltagecompensationalgorithm");

		if (voltageCompensationAlgorithm_.Successful)
		{
				stagedFixture.VoltageCompensationAlgorithm = voltageCompensationAlgorithm_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching VoltageCompensationAlgorithm for fixture object {stagedFixture.ObjectId} with datatype bool : Error details : {voltageCompensationAlgorithm_.ErrorMessage} ");
		}

		var voltageCompensationDisabled_ = reader.GetNotNullBoolValue("voltagecompensationdisabled");

		if (voltageCompensationDisabled_.Successful)
		{
				stagedFixture.VoltageCompensationDisabled = voltageCompensationDisabled_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching VoltageCompensationDisabled for fixture object {stagedFixture.ObjectId} with datatype bool : Error details : {voltageCompensationDisabled_.ErrorMessage} ");
		}

	// LowEnd and HighEnd are read independently, and no order between them is checked here.
	var lowEnd_ = reader.GetUshortValue("lowend");

		if (lowEnd_.Successful)
		{
				stagedFixture.LowEnd = lowEnd_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching LowEnd for fixture object {stagedFixture.ObjectId} with datatype uint16 : Error details : {lowEnd_.ErrorMessage} ");
		}

	var highEnd_ = reader.GetUshortValue("highend");

		if (highEnd_.Successful)
		{
				stagedFixture.HighEnd = highEnd_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching HighEnd for fixture object {stagedFixture.ObjectId} with datatype uint16 : Error details : {highEnd_.ErrorMessage} ");
		}

	// The minimum and maximum colour temperatures are also stored without being compared.
	var absoluteMinimumColorTemperature_ = reader.GetUshortValue("absoluteminimumcolortemperature");

		if (absoluteMinimumColorTemperature_.Successful)
		{
				stagedFixture.AbsoluteMinimumColorTemperature = absoluteMinimumColorTemperature_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching AbsoluteMinimumColorTemperature for fixture object {stagedFixture.ObjectId} with datatype uint16 : Error details : {absoluteMinimumColorTemperature_.ErrorMessage} ");
		}

	var absoluteMaximumColorTemperature_ = reader.GetUshortValue("absolutemaximumcolortemperature");

		if (absoluteMaximumColorTemperature_.Successful)
		{
				stagedFixture.AbsoluteMaximumColorTemperature = absoluteMaximumColorTemperature_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching AbsoluteMaximumColorTemperature for fixture object {stagedFixture.ObjectId} with datatype uint16 : Error details : {absoluteMaximumColorTemperature_.ErrorMessage} ");
		}

	var absoluteMinimumLevel_ = reader.GetByteValue("absoluteminimumlevel");

		if (absoluteMinimumLevel_.Successful)
		{
				stagedFixture.AbsoluteMinimumLevel = absoluteMinimumLevel_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching AbsoluteMinimumLevel for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {absoluteMinimumLevel_.ErrorMessage} ");
		}

	var fixtureLampType_ = LampTypeReader.Read(reader, "fixturelamptype", diagnosticCollector);

		if (fixtureLampType_.Successful)
		{
				stagedFixture.FixtureLampType = fixtureLampType_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching FixtureLampType for fixture object {stagedFixture.ObjectId} with datatype lamp type : Error details : {fixtureLampType_.ErrorMessage} ");
		}

	var dimmingRange_ = DimmingRangeTypeReader.Read(reader, "dimmingrange", diagnosticCollector);

		if (dimmingRange_.Successful)
		{
				stagedFixture.DimmingRange = dimmingRange_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching DimmingRange for fixture object {stagedFixture.ObjectId} with datatype dimming range type : Error details : {dimmingRange_.ErrorMessage} ");
		}

	// The int64 read. A failure here is reported with the int64 label but otherwise behaves like
	// the uint reads.
	var ballastFactor_ = reader.GetLongValue("ballastfactor");

		if (ballastFactor_.Successful)
		{
				stagedFixture.BallastFactor = ballastFactor_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching BallastFactor for fixture object {stagedFixture.ObjectId} with datatype int64 : Error details : {ballastFactor_.ErrorMessage} ");
		}

	var ecoOffset_ = reader.GetByteValue("ecooffset");

		if (ecoOffset_.Successful)
		{
				stagedFixture.EcoOffset = ecoOffset_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching EcoOffset for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {ecoOffset_.ErrorMessage} ");
		}

	var operatingTemperatureOffset_ = reader.GetUintValue("operatingtemperatureoffset");

		if (operatingTemperatureOffset_.Successful)
		{
				stagedFixture.OperatingTemperatureOffset = operatingTemperatureOffset_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching OperatingTemperatureOffset for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {operatingTemperatureOffset_.ErrorMessage} ");
		}

	var operatingTemperatureAnticipator_ = reader.GetUintValue("operatingtemperatureanticipator");

		if (operatingTemperatureAnticipator_.Successful)
		{
				stagedFixture.OperatingTemperatureAnticipator = operatingTemperatureAnticipator_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching OperatingTemperatureAnticipator for fixture object {stagedFixture.ObjectId} with datatype uint32 : Error details : {operatingTemperatureAnticipator_.ErrorMessage} ");
		}

	var filterChangeInterval_ = reader.GetUshortValue("filterchangeinterval");

		if (filterChangeInterval_.Successful)
		{
				stagedFixture.FilterChangeInterval = filterChangeInterval_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching FilterChangeInterval for fixture object {stagedFixture.ObjectId} with datatype uint16 : Error details : {filterChangeInterval_.ErrorMessage} ");
		}

	var maintenanceInterval_ = reader.GetUshortValue("maintenanceinterval");

		if (maintenanceInterval_.Successful)
		{
				stagedFixture.MaintenanceInterval = maintenanceInterval_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching MaintenanceInterval for fixture object {stagedFixture.ObjectId} with datatype uint16 : Error details : {maintenanceInterval_.ErrorMessage} ");
		}

	var minimumRunTime_ = reader.GetByteValue("minimumruntime");

		if (minimumRunTime_.Successful)
		{
				stagedFixture.MinimumRunTime = minimumRunTime_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching MinimumRunTime for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {minimumRunTime_.ErrorMessage} ");
		}

	var minimumOffTime_ = reader.GetByteValue("minimumofftime");

		if (minimumOffTime_.Successful)
		{
				stagedFixture.MinimumOffTime = minimumOffTime_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching MinimumOffTime for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {minimumOffTime_.ErrorMessage} ");
		}

	// The stage counts are stored as read. Nothing here ties them to the per-stage delta columns
	// that follow.
	var numberHeatStages_ = reader.GetByteValue("numberheatstages");

		if (numberHeatStages_.Successful)
		{
				stagedFixture.NumberHeatStages = numberHeatStages_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching NumberHeatStages for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {numberHeatStages_.ErrorMessage} ");
		}

	var numberCoolStages_ = reader.GetByteValue("numbercoolstages");

		if (numberCoolStages_.Successful)
		{
				stagedFixture.NumberCoolStages = numberCoolStages_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching NumberCoolStages for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {numberCoolStages_.ErrorMessage} ");
		}

	var numberFanStages_ = reader.GetByteValue("numberfanstages");

		if (numberFanStages_.Successful)
		{
				stagedFixture.NumberFanStages = numberFanStages_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching NumberFanStages for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {numberFanStages_.ErrorMessage} ");
		}

	var systemType_ = HvacSystemTypeReader.Read(reader, "systemtype", diagnosticCollector);

		if (systemType_.Successful)
		{
				stagedFixture.SystemType = systemType_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching SystemType for fixture object {stagedFixture.ObjectId} with datatype hvac system type : Error details : {systemType_.ErrorMessage} ");
		}

	var fanType_ = HvacFanTypeReader.Read(reader, "fantype", diagnosticCollector);

		if (fanType_.Successful)
		{
				stagedFixture.FanType = fanType_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching FanType for fixture object {stagedFixture.ObjectId} with datatype hvac fan type : Error details : {fanType_.ErrorMessage} ");
		}

	var changeOverType_ = HvacChangeOverTypeReader.Read(reader, "changeovertype", diagnosticCollector);

		if (changeOverType_.Successful)
		{
				stagedFixture.ChangeOverType = changeOverType_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching ChangeOverType for fixture object {stagedFixture.ObjectId} with datatype hvac change over type : Error details : {changeOverType_.ErrorMessage} ");
		}

	var minimHeatCoolSetpointDifference_ = reader.GetByteValue("minimheatcoolsetpointdifference");

		if (minimHeatCoolSetpointDifference_.Successful)
		{
				stagedFixture.MinimHeatCoolSetpointDifference = minimHeatCoolSetpointDifference_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching MinimHeatCoolSetpointDifference for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {minimHeatCoolSetpointDifference_.ErrorMessage} ");
		}

	// The per-stage on and off deltas are separate byte columns: three heat stages but only two
	// cool stages.
	var heatDeltaStage1On_ = reader.GetByteValue("heatdeltastage1on");

		if (heatDeltaStage1On_.Successful)
		{
				stagedFixture.HeatDeltaStage1On = heatDeltaStage1On_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching HeatDeltaStage1On for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {heatDeltaStage1On_.ErrorMessage} ");
		}

	var heatDeltaStage1Off_ = reader.GetByteValue("heatdeltastage1off");

		if (heatDeltaStage1Off_.Successful)
		{
				stagedFixture.HeatDeltaStage1Off = heatDeltaStage1Off_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching HeatDeltaStage1Off for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {heatDeltaStage1Off_.ErrorMessage} ");
		}

	var heatDeltaStage2On_ = reader.GetByteValue("heatdeltastage2on");

		if (heatDeltaStage2On_.Successful)
		{
				stagedFixture.HeatDeltaStage2On = heatDeltaStage2On_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching HeatDeltaStage2On for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {heatDeltaStage2On_.ErrorMessage} ");
		}

	var heatDeltaStage2Off_ = reader.GetByteValue("heatdeltastage2off");

		if (heatDeltaStage2Off_.Successful)
		{
				stagedFixture.HeatDeltaStage2Off = heatDeltaStage2Off_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching HeatDeltaStage2Off for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {heatDeltaStage2Off_.ErrorMessage} ");
		}

	var heatDeltaStage3On_ = reader.GetByteValue("heatdeltastage3on");

		if (heatDeltaStage3On_.Successful)
		{
				stagedFixture.HeatDeltaStage3On = heatDeltaStage3On_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching HeatDeltaStage3On for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {heatDeltaStage3On_.ErrorMessage} ");
		}

	var heatDeltaStage3Off_ = reader.GetByteValue("heatdeltastage3off");

		if (heatDeltaStage3Off_.Successful)
		{
				stagedFixture.HeatDeltaStage3Off = heatDeltaStage3Off_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching HeatDeltaStage3Off for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {heatDeltaStage3Off_.ErrorMessage} ");
		}

	var coolDeltaStage1On_ = reader.GetByteValue("cooldeltastage1on");

		if (coolDeltaStage1On_.Successful)
		{
				stagedFixture.CoolDeltaStage1On = coolDeltaStage1On_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching CoolDeltaStage1On for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {coolDeltaStage1On_.ErrorMessage} ");
		}

	var coolDeltaStage1Off_ = reader.GetByteValue("cooldeltastage1off");

		if (coolDeltaStage1Off_.Successful)
		{
				stagedFixture.CoolDeltaStage1Off = coolDeltaStage1Off_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching CoolDeltaStage1Off for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {coolDeltaStage1Off_.ErrorMessage} ");
		}

	var coolDeltaStage2On_ = reader.GetByteValue("cooldeltastage2on");

		if (coolDeltaStage2On_.Successful)
		{
				stagedFixture.CoolDeltaStage2On = coolDeltaStage2On_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching CoolDeltaStage2On for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {coolDeltaStage2On_.ErrorMessage} ");
		}

	var coolDeltaStage2Off_ = reader.GetByteValue("cooldeltastage2off");

		if (coolDeltaStage2Off_.Successful)
		{
				stagedFixture.CoolDeltaStage2Off = coolDeltaStage2Off_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching CoolDeltaStage2Off for fixture object {stagedFixture.ObjectId} with datatype uint8 : Error details : {coolDeltaStage2Off_.ErrorMessage} ");
		}

	// The setpoint limits are read as signed values. Min and max are not compared, nor are the
	// heat and cool ranges.
	var minCoolSetpointQ87DegF_ = reader.GetShortValue("mincoolsetpointq87degf");

		if (minCoolSetpointQ87DegF_.Successful)
		{
				stagedFixture.MinCoolSetpointQ87DegF = minCoolSetpointQ87DegF_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching MinCoolSetpointQ87DegF for fixture object {stagedFixture.ObjectId} with datatype int16 : Error details : {minCoolSetpointQ87DegF_.ErrorMessage} ");
		}

	var maxCoolSetpointQ87DegF_ = reader.GetShortValue("maxcoolsetpointq87degf");

		if (maxCoolSetpointQ87DegF_.Successful)
		{
				stagedFixture.MaxCoolSetpointQ87DegF = maxCoolSetpointQ87DegF_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching MaxCoolSetpointQ87DegF for fixture object {stagedFixture.ObjectId} with datatype int16 : Error details : {maxCoolSetpointQ87DegF_.ErrorMessage} ");
		}

	var minHeatSetpointQ87DegF_ = reader.GetShortValue("minheatsetpointq87degf");

		if (minHeatSetpointQ87DegF_.Successful)
		{
				stagedFixture.MinHeatSetpointQ87DegF = minHeatSetpointQ87DegF_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching MinHeatSetpointQ87DegF for fixture object {stagedFixture.ObjectId} with datatype int16 : Error details : {minHeatSetpointQ87DegF_.ErrorMessage} ");
		}

	var maxHeatSetpointQ87DegF_ = reader.GetShortValue("maxheatsetpointq87degf");

		if (maxHeatSetpointQ87DegF_.Successful)
		{
				stagedFixture.MaxHeatSetpointQ87DegF = maxHeatSetpointQ87DegF_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching MaxHeatSetpointQ87DegF for fixture object {stagedFixture.ObjectId} with datatype int16 : Error details : {maxHeatSetpointQ87DegF_.ErrorMessage} ");
		}

	// Read through its own type reader. The setpoint columns above are stored as raw shorts, with
	// no use of this unit.
	var temperatureUnit_ = TemperatureUnitTypeReader.Read(reader, "temperatureunit", diagnosticCollector);

		if (temperatureUnit_.Successful)
		{
				stagedFixture.TemperatureUnit = temperatureUnit_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching TemperatureUnit for fixture object {stagedFixture.ObjectId} with datatype temperature unit type : Error details : {temperatureUnit_.ErrorMessage} ");
		}

	// The last three columns are mode sets read by their own type readers. A failure in any of
	// them still makes the whole result null.
	var availableOperatingModes_ = OperatingModesReader.Read(reader, "availableoperatingmodes", diagnosticCollector);

		if (availableOperatingModes_.Successful)
		{
				stagedFixture.AvailableOperatingModes = availableOperatingModes_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching AvailableOperatingModes for fixture object {stagedFixture.ObjectId} with datatype operating modes : Error details : {availableOperatingModes_.ErrorMessage} ");
		}

	var availableFanModes_ = HvacFanSpeedsReader.Read(reader, "availablefanmodes", diagnosticCollector);

		if (availableFanModes_.Successful)
		{
				stagedFixture.AvailableFanModes = availableFanModes_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching AvailableFanModes for fixture object {stagedFixture.ObjectId} with datatype hvac fan speeds : Error details : {availableFanModes_.ErrorMessage} ");
		}

	var availableMiscFeatures_ = HvacMiscModesReader.Read(reader, "availablemiscfeatures", diagnosticCollector);

		if (availableMiscFeatures_.Successful)
		{
				stagedFixture.AvailableMiscFeatures = availableMiscFeatures_.Value;
		}
		else
		{
			errorMessage.AppendLine($"Error in fetching AvailableMiscFeatures for fixture object {stagedFixture.ObjectId} with datatype hvac misc modes : Error details : {availableMiscFeatures_.ErrorMessage} ");
		}

		// Any single line discards the fixture, including the record-not-found line. For example,
		// if every column reads except voltage, the call returns null with one Voltage line. If
		// everything reads but the parent is 0, it returns the fixture with an empty string, and
		// the problem is recorded only in the collector.
		if (errorMessage.Length > 0)
		{
			stagedFixture = null;
		}

		// The message string is empty exactly when the fixture is non-null, so callers can test
		// either one.
		return (stagedFixture, errorMessage.ToString());
	}

	/// <summary>
	/// Overrides ToString() method
	/// </summary>
	/// <returns>A String containing StagedObject Id, StagedObject ParentId and StagedObject ParentType </returns>
	public override string ToString()
	{
		// Includes only the ids and the parent type, not the name or any setting, so fixtures
		// under one parent differ here only by their Id.
		return $"StagedObject Id: {this.ObjectId}, StagedObject ParentId: {this.ParentId}, StagedObject ParentType: {this.ParentType}";
	}

    }
