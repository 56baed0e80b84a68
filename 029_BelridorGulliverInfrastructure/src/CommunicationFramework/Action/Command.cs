/*
 * Defines the abstract base for every outgoing command and the table of operation codes that
 * identify each command. A derived command returns its code from Operation through GetOperationId,
 * writes its payload in MarshalPayload, and checks the processor's reply in UnmarshalResponse.
 * Commands that can also arrive from the other side override UnmarshalData to turn a reader's
 * bytes into an IncomingCommandValue; the default returns null. The IAction members mark every
 * command as a Command-type message that carries an operation id and a payload and is not unicast.
 * The timeout is read from the shared CommunicationManager policy each time it is asked for, and a
 * cancellation token is stored with the command.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
	using I18N;
	using NetworkFramework;
	using RuntimeDomainObjectFramework;
	using System;
	using System.Threading;

	/// <summary>
	/// This class is an internal interface. It is used internall by the
	/// GulliverManager object. 
	/// 
	/// This class is the base class from which all commands derive.
	/// 
	/// Certain member function in this class should be overloaded by
	/// derived classes. They are: MarshalPayload(), and UnmarshalData().
	/// If payload is to be part of the command message
	/// then overload member function MarshalPayload(). In the case that the command
	/// is a response to a request command, then overload the UnmarshalData()
	/// so that values can be extracted from the the message Reader and returned to the
	/// sender from the corresponding incoming command. 
	/// </summary>
	public abstract class Command : IAction
	{
        /// <summary>
        /// The optional token defaults to default(CancellationToken), which equals
        /// CancellationToken.None and can never signal cancellation, so a command built without a
        /// token cannot be cancelled through it.
        /// </summary>
        protected Command(CancellationToken cancellationToken = default(CancellationToken)) { CancellationToken = cancellationToken; }

        /// <summary>
        /// Operation codes for all commands. The underlying type is int, but derived classes cast a
        /// member to ushort in GetOperationId, so every value must fit in 16 bits; all values here
        /// are at most 0xFFFF, and a new member above that would lose its high bits in the cast.
        /// Members are not listed in numeric order, and the trailing comments give the decimal
        /// form, for example 0x0030 is 48 and 0x0111 is 273. Each value must stay distinct, because
        /// two names with the same value would send the same code and could not be told apart.
        /// </summary>
        public enum Operation : int
		{
			/// <summary>Maps to "Transfer Template"</summary>
			[I18NInformation(11943)]
			DataFileTransferBlock = 0x0001,
			/// <summary>Maps to "Update Template"</summary>
			[I18NInformation(11944)]
			DataFileTransferComplete = 0x0002,
			/// <summary>Maps to "Delete All Templates"</summary>
			[I18NInformation(11947)]
			DatabaseDeleteAllObjects = 0x0005,
			/// <summary>Maps to "Identify Device"</summary>
			[I18NInformation(11948)]
			RuntimeIdentify = 0x0006,
			/// <summary>Maps to "Environment Control"</summary>
			[I18NInformation(11949)]
			SetRuntimeProperty = 0x0007,
			/// <summary>Maps to "Configure Runtime"</summary>
			[I18NInformation(11950)]
			SetConfigurationProperty = 0x0008,
			/// <summary>Maps to "Request Current State"</summary>
			[I18NInformation(11951)]
			GetRuntimeProperty = 0x0009,
			/// <summary>Maps to "Request Configuration State"</summary>
			[I18NInformation(11952)]
			GetConfigurationProperty = 0x000A,
			/// <summary>Maps to "Ping Processor"</summary>
			[I18NInformation(11953)]
			Ping = 0x000B,
			/// <summary>Maps to "Go To Preset"</summary>
			PresetActivate = 0x000C,
			/// <summary>Maps to "Go To Level"</summary>
			GoToLevel = 0x000D,
			/// <summary>Maps to "Go To Scene"</summary>
			GoToScene = 0x0010,
			/// <summary>Maps to "RaiseLevel"</summary>
			Raise = 0x0014,
			/// <summary>Maps to "LowerLevel"</summary>
			Lower = 0x0015,
			/// <summary>Maps to "StopRaiseLower"</summary>
			StopRaiseLower = 0x0016,
			/// <summary>Maps to "Set Processor Date/Time"</summary>
			[I18NInformation(11954)]
			ProcessorSetDateTime = 0x0019,
			/// <summary>Maps to "Set Up Temporary Groups"</summary>
			[I18NInformation(11955)]
			SetUpTemporaryGroups = 0x001A,
			/// <summary>Maps to "Change Reference"</summary>
			[I18NInformation(11956)]
			ChangeReference = 0x001B,
			/// <summary>Maps to "Run Diagnostic Sequence"</summary>
			[I18NInformation(11957)]
			DiagnosticBeacon = 0x001C,
			/// <summary>Maps to "Remove All Temporary Groups"</summary>
			[I18NInformation(11958)]
			RemoveAllTemporaryGroups = 0x001D,
			/// <summary>
			/// 0x0052 is 82 in decimal; like PresetActivate, GoToLevel and the remote-limit codes,
			/// this member has no I18NInformation attribute.
			/// </summary>
			PresetGoToLiftAndTiltLevels = 0x0052,
			/// <summary>Maps to "Data Transfer" Command</summary>
			[I18NInformation(11961)]
			DataTransfer = 0x0055, // 85
            /// <summary>
            /// The emulator codes run consecutively from 0xFF00, which is 65280, to 0xFF03, which
            /// is 65283, near the top of the 16-bit range and far above the processor codes.
            /// </summary>
            [I18NInformation(11962)]
			EmulatorResetCommand = 0xFF00,
			/// <summary>
			/// 0xFF01 is 65281, one above the emulator reset code.
			/// </summary>
			[I18NInformation(11963)]
			EmulatorTopologyTransferCommand = 0xFF01,
			[I18NInformation(11964)]
			EmulatorBehaviorDescriptionCommand = 0xFF02,
			/// <summary>
			/// 0xFF03 is 65283, the last of the four emulator codes.
			/// </summary>
			[I18NInformation(11965)]
			EmulatorStartCommand = 0xFF03,
			/// <summary>Maps to "Delete all Databases"</summary>
			[I18NInformation(11966)]
			Init = 0xFFFC,
			/// <summary>
			/// TestPing, TestFullReset and Test take the last three 16-bit values, 0xFFFD to
			/// 0xFFFF; Test is 0xFFFF, 65535, the largest value that survives the ushort cast
			/// unchanged.
			/// </summary>
			[I18NInformation(11967)]
			TestPing = 0xFFFD,
			[I18NInformation(11968)]
			TestFullReset = 0xFFFE,
			[I18NInformation(11969)]
			Test = 0xFFFF,
			/// <summary>
			/// 0x9999 is a hexadecimal literal, 39321 in decimal (9×4096 + 9×256 + 9×16 + 9), not
			/// the decimal number 9999.
			/// </summary>
			[I18NInformation(11970)]
			Debug = 0x9999,
			/// <summary>Maps to "Delete Templates and Databases"</summary>
			[I18NInformation(11971)]
			ClearFileSystem = 0x010E,
			/// <summary>Maps to "Upload Processor Firmware"</summary>
			[I18NInformation(11972)]
			SendSystemFile = 0x010F,
			/// <summary>Maps to "Upload Device Firmware"</summary>
			[I18NInformation(11973)]
			UpdateDeviceFirmware = 0x0110,
			/// <summary>Maps to "Database Transfer"</summary>
			[I18NInformation(11974)]
			DatabaseProcessPartialUpload = 0x0030, // 48
			/// <summary>Maps to "Machine Learning Phase 1"</summary>
			[I18NInformation(11975)]
			DeviceLinkAddressingMode = 0x0024, // 36
			/// <summary>Maps to "Machine Learning Phase 2"</summary>
			[I18NInformation(11976)]
			DeviceOrComponentFinalizeAddressingMode = 0x0037, // 55
			/// <summary>Maps to "Request Device Status Report"</summary>
			[I18NInformation(11977)]
			DevOrLinkRequestPresentStatus = 0x0025, // 37
			/// <summary>Maps to "Start Self-ID"</summary>
			[I18NInformation(11978)]
			DevicePresent = 0x0026, // 38
			/// <summary>Maps to "Machine Learning - Start Link Device"</summary>
			[I18NInformation(11979)]
			DeviceComponentPresent = 0x0027, // 39
			/// <summary>Maps to "Identify On"</summary>
			[I18NInformation(11980)]
			DeviceSetIdentifyState = 0x0028, // 40
			/// <summary>Maps to "Assign Link Address"</summary>
			[I18NInformation(11981)]
			DeviceAssignLinkAddress = 0x0029, // 41
			/// <summary>Maps to "Stepswitch Level"</summary>
			[I18NInformation(11982)]
			DeviceSetOutputLevel = 0x002C, // 44
			/// <summary>Maps to "Firmware Upgrade - Start"</summary>
			[I18NInformation(11983)]
			UpdateProcessorFirmware = 0x0111, // 273
			/// <summary>Maps to Remote Limit Mode Set</summary>
			RemoteLimitSetMode = 0x0112,
			/// <summary>Maps to Remote Limit Set Raise/Lower</summary>
			RemoteLimitSetRaiseLower = 0x0113,
			/// <summary>Maps to Remote Limit Set Raise/Lower Stop</summary>
			RemoteLimitSetRaiseLowerStop = 0x0114,
			/// <summary>Maps to Remote Limit Assign New Open/Close Limits</summary>
			RemoteLimitSetAssignOpenCloseLimit = 0x0115,
			/// <summary>Maps to Remote Return Current Device Command Status</summary>
			RemoteLimitSetCommandStatus = 0x0116,
			/// <summary>Maps to Ping Device Command Set Used by RadioRA 2</summary>
			PingLinkDevice = 0x0117,
			/// <summary>Maps to Ping Device Status Command Set Used by RadioRA 2</summary>
			PingLinkDeviceStatus = 0x0118,
			/// <summary>Maps to "Assign Component Address"</summary>
			[I18NInformation(11984)]
			DeviceAssignComponentAddress = 0x002D, // 45
			/// <summary>Maps to "Initialize Machine Learning"</summary>
			[I18NInformation(11985)]
			DevOrLinkInitialize = 0x002E, // 46
			/// <summary>Maps to "Request Command Status"</summary>
			[I18NInformation(11986)]
			DeviceOrLinkCommandStatus = 0x002f, // 47 (Standard 2-byte message ID) 0x16f (3-Byte Message ID)
			/// <summary>Maps to I18NStringResource id: 50</summary>
			[I18NInformation(11987)]
			TestTimeclockEvent = 0x0032, // 50
			/// <summary>Maps to "Timeclock Enable"</summary>
			[I18NInformation(11988)]
			TimeclockSetEnableState = 0x0031, // 49
			/// <summary>Maps to I18NStringResource id: 55</summary>
			[I18NInformation(11989)]
			TestHyperionEvent = 0x0036, // 54
			/// <summary>Maps to "Reset Device to Factory Settings"</summary>
			[I18NInformation(11990)]
			FactoryResetDevice = 0x011C, // 284
			/// <summary>Maps to "ProcessorSystemOperationMode"</summary>
			[I18NInformation(11991)]
			ProcessorSystemOperationMode = 0x011D, // 285
			/// <summary>Maps to "ProcessorFirmwareUpdateStatus"</summary>
			[I18NInformation(11992)]
			ProcessorFirmwareUpdateStatus = 0x011E, // 286
			/// <summary>Maps to "Assign Temporary Address"</summary>
			[I18NInformation(0)] // This should remain 0 as this command should never be case to the user.
			DeviceLinkRFComponentSelfIdentify = 0x0120, // 288
			/// <summary>Maps to Node B, E1 and E2 Emergency Test Start</summary>
			DaliEmergencyTestStart = 0x003A, // 58
			/// <summary>Maps to Node B, E1 and E2 Emergency Test Stop</summary>
			DaliEmergencyTestStop = 0x003B, // 59
			/// <summary>Maps to "Tweak Load"</summary>
			RequestTweakChanges = 0x0045, // 69
			/// <summary>Maps to "Configure Device"</summary>
			ConfigurationProperty = 0x0046, // 70
			/// <summary>Maps to "Configuration Complete"</summary>
			EndConfigurationProperty = 0x0047, // 71
			/// <summary>Maps to "Firmware Upgrade Mode Set"</summary>
			DeviceFirmwareUpgradeMode = 0x0122, // 290
			/// <summary>Maps to "Request Number of Tweaks"</summary>
			GetNumberOfProjectTweaks = 0x0051, // 81
            /// <summary>
            /// Transfer intermediate database if processor does not have the database, before requesting the processor to
            /// use converted database.
            /// </summary>
            [I18NInformation(17577)]
			ExtractDatabase = 0x1000,
			/// <summary>Maps to "Auto Ballast Replacement Mode"</summary>
			AutoBallastReplacementMode = 0x0123, // 291
			/// <summary>Maps to "Multiple Go To Level Command"</summary>
			MultipleGoToLevel = 0x0125, // 293
			/// <summary>Maps to "Link Set Configuration Property Command"</summary>
			DeviceLinkSetConfigProperty = 0x0129, // 297
			/// <summary>Maps to "Verify Low End Trim"</summary>
			VerifyLowEndTrim = 0x012A, // 298
			/// <summary>Maps to "Send Device to Low End Trim"</summary>
			SendDeviceToLowEndTrim = 0x012B, // 299
			/// <summary>Maps to "Raise Relative Low End Trim"</summary>
			RaiseRelativeLowEndTrim = 0x012C, // 300
			/// <summary>Maps to "Stop Raise Relative Low End Trim"</summary>
			StopRaiseRelativeLowEndTrim = 0x012D, // 301
			/// <summary>Maps to "Save Low End Trim"</summary>
			SaveLowEndTrim = 0x012E, // 302
			/// <summary>Maps to "Cancel Low End Trim Session"</summary>
			CancelLowEndTrimSession = 0x012F, // 303
			///<summary>Maps to "Check Size and Checksum of received data"</summary>
			SendDataTransferChecksum = 0x0130, //304
            /// <summary>Maps to "Request Tweaked Objects"</summary>
			RequestObjectTweaks = 0x0132, // 306
			/// <summary>Marks the boundary between tweaked objects</summary>
			StartTweakedDataExtraction = 0x0133, // 307
			/// <summary>Maps to "Manage Tweaked Objects"</summary>
			TweakedObjectDataBlock = 0x0134, // 308
            /// <summary>Marks the end of the object data</summary>
            EndTweakedDataExtraction = 0x0135, // 309

            /// <summary>Maps to "activate myroom database"</summary>
            MyRoomDatabaseTransfer = 0x0138, //312

            /// <summary>Maps to "Get number of Devices on interface interface address"</summary>
			DevicesNumberOnInterfaceAddress = 0x0139, // 313

			/// <summary> Maps to "Identify Lights on Interface Address" </summary>
			ShadeIdentifyOnInterfaceAddress = 0x0140,

			/// <summary> Maps to "Response for Interface Command" </summary>
			ResponseForInterfaceCommand = 0x0141,

			/// <summary> Requests ballast properties </summary>
			QueryBallastProperty = 0x0142,

			/// <summary> Returns ballast properties </summary>
			QueryBallastPropertyResponse = 0x0143,

			/// <summary> Assigns ballast properties </summary>
			SetBallastPropertyCommand = 0x0144,

			/// <summary> Returns status of ballast address assignment (known duplicate address or on specific error condition) </summary>
			DuplicateBallastAddressResponseCommand = 0x0145,

			/// <summary> Maps to "Go to color temperature level command" </summary>
			GoToColorTemperatureLevel = 0x0057,

			/// <summary> Maps to "Stop color temperature level command" </summary>
			StopColorTemperatureLevel = 0x005A,

            /// <summary> Maps to "Firmware upgrade error command" </summary>
			FirmwareUpgradeError = 0x005b,

            /// <summary> Maps to "Request Telnet Diagnostic User command" </summary>
			RequestTelnetDiagnosticUser = 0x005c, //92

            /// <summary> Maps to "Raise color temperature level command" </summary>
            RaiseColorTemperatureLevel = 0x0058,

            /// <summary> Maps to "Lower color temperature level command" </summary>
            LowerColorTemperatureLevel = 0x0059,

			/// <summary> Maps to "DMX Output Flash Level" </summary>
			DMXOutputFlashLevel = 0x000F,

			/// <summary> Maps to "Verify DMX Link Wiring" </summary>
			DMXVerifyLinkWiring = 0x0149, // 329

			/// <summary> Maps to "Prepare for Database Transfer" </summary>
			PrepareForDatabaseTransfer = 0x014A, // 330

			/// <summary> Sends the database URI </summary>
			DatabaseUri = 0x014B, // 331

			/// <summary> Previously send a command to processor to 
			/// complete slicing xml with resepct to for specified device, 
			/// now deprecated</summary>
			CompleteDatabaseTransfer = 0x014D, // 333

			/// <summary> Report the database transfer status to the processor</summary>
			DatabaseTransferStatus = 0x014C, // 332

			/// <summary> Command which is requested by processor and
			/// will be responded with the information for the schema version
			/// used by this plugin. The information about the schema version
			/// will be appended as part of the response to this command.</summary>
			ReportSchemaVersion = 0x014F, // 335

			/// <summary> Belridor.Gulliver.Infrastructure.PluginService is requesting processor to clear all
			/// checksum that is related to the currently loaded project.
			/// This call is issued after processor returns command status
			/// succesfully from the ExtractDatabase command meaning that
			/// slicing of the xml is done and the project specification
			/// information are all store in processor device table in 
			/// sql database.</summary>
			ClearDeviceChecksums = 0x0150, // 336

			/// <summary> Gets to the plugin the IPLprotocol version number </summary>
			ReportIPLProtocolVersion = 0x0152,

			/// <summary> Queries the plugin about the transfer status</summary>
			RequestTransferStatus = 0x0153, //339

			/// <summary> Belridor.Gulliver.Infrastructure.Service within the plugin is requesting 
			/// processor to transition all its outputs to the desired levels</summary>
			GoToLoadState = 0x0154, //340

			/// <summary> A command to request sending the device transfer status.</summary>
			RequestDeviceTransferStatus = 0x0155, //341

			/// <summary> Device transfer status response to the request.</summary>
			ReportDeviceTransferStatus = 0x0156, //342

			/// <summary> Sends the database sync zip URI </summary>
			DatabaseSyncUri = 0x0158, //344

			/// <summary> Returns the database sync information</summary>
			ReportDatabaseSyncInfo = 0x015A, // 346

			/// <summary> A command to request sending the device not in database.</summary>
			RequestDeviceNotInDatabase = 0x015B, // 347

			/// <summary> Device not in database response to the request.</summary>
			ReportDeviceNotInDatabase = 0x015C, // 348
		}

		/// <summary>
		/// Derived classes implement this accessor to return the 
		/// operation id for the command.
		/// </summary>
        public abstract ushort GetOperationId();
        
		// IAction implementation
		public CommunicationManager.MessageType GetMessageType() { return CommunicationManager.MessageType.Command; }
        
		/// <summary>
		/// Every command reports an operation id and a payload, even when its MarshalPayload writes
		/// nothing; these methods are not virtual, so derived commands cannot override the answers.
		/// </summary>
		public bool HasOperationId() { return true; }
		public bool HasPayload() { return true; }
		/// <summary>
		/// Commands are never sent as unicast; Control and Response return true here instead.
		/// </summary>
		public bool UnicastMessage() { return false; }

        /// <summary>
        /// Set by the constructor but publicly settable, so a caller may attach a different token
        /// after the command is built.
        /// </summary>
        public CancellationToken CancellationToken { get; set; }

		/// <summary>
		/// A virtual method used to define the time
		/// out of the command in milliseconds. This
		/// method is called by the CommunicationManager
		/// in the SendRequest method.
		/// </summary>
		/// <returns>
		/// Uint value. Time out delay in milliseconds.
		/// </returns>
		public virtual uint GetTimeout()
		{
			// Reads the policy on every call rather than caching it, so a change to
			// ExpireOutgoingMsgMilliseconds also reaches commands created before the change.
			// Derived commands may override this to return a different timeout.
			return CommunicationManager.Instance.Policy.ExpireOutgoingMsgMilliseconds;
		}

        // Derived classes to implement if they require an ack from belridor.Infrastructure.CommunicationFramework
        public virtual bool NeedsAck { get { return true; } }
        
        /// <summary>
        /// Defaults to false for every command that does not override it; like NeedsAck it is
        /// virtual, so the answer is chosen per command type.
        /// </summary>
        public virtual bool ExpectResponseFromNonRespondingProcessors { get { return false; } }

        #region Virtual Members
        /// <summary>
        /// This virtual function should be overloaded by derived
        /// classes. It is used to unmarshal the command message's data
        /// into a enumeration so that it can be transferred to the GUI.
        /// </summary>
        /// <param name="messageHeader">
        /// A reference to the MessageHeader class contained in the CommProtocol
        /// class.
        /// </param>
        /// <param name="reader">
        /// A reference to the memory reader where data has been written into
        /// such as unique ids etc.
        /// </param>
        /// <returns>
        /// An enumeration contained in the UI class.
        /// </returns>
        public virtual IncomingCommandValue UnmarshalData(Message.MessageHeader messageHeader, Protocol.GulliverProtocolReader reader)
		{
			// Don't throw exception (by default, subclasses need to override this)
			return null;			
		}

		/// <summary>
		/// This method is overloaded by all derived classes. This method pack the data
		/// into the protocol message writer. This method encodes the data(signature(unique id))
		/// and writes it to the WriterProtocol.
		/// </summary>
		/// <param name="writer">
		/// A reference to a WriterProtocol in which the marshalled data will b written.
		/// </param>
		public abstract void MarshalPayload(Protocol.GulliverProtocolWriter writer);

		/// <summary>
		/// This method is overloaded by derived classes which do not need an acknoledgment
        /// from the processor.  Eg, all link related commands to the processor that are broadcast.
		/// </summary>
		public abstract object UnmarshalResponse(CLBuffer buffer);
		#endregion
    }
}
