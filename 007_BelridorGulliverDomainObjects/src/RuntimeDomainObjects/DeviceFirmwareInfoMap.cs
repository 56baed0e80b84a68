/*
 * Maps each device type to the firmware bundled in the firmware folder by reading the firmware
 * header XML file through XPath. A lookup finds the device's DeviceTypeCustom node by family,
 * product, hardware revision and custom revision, accepting several number spellings. It then
 * parses each OSFirmwareFile child into a revision record that holds the binary path, file size,
 * minimum revisions and timing values. There are two caches that both record misses as null: a
 * locked dictionary holds one entry per device, and a concurrent dictionary holds a list per QS
 * device. OnCleanUp empties both caches and drops the loaded document, so the next lookup rereads
 * the file from disk.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
	/// <summary>
	///  The purpose of this class is to store and maintain Product Revision of every device type 
	/// </summary>
	public class DeviceFirmwareInfoMap : Singleton<DeviceFirmwareInfoMap>
	{
		#region Constructors and Finalizers

		/// <summary>
		/// The private constructor leaves instance creation to the Singleton base; the plain
		/// dictionary is only touched under the static lock, while the QS cache relies on
		/// ConcurrentDictionary instead.
		/// </summary>
		private DeviceFirmwareInfoMap()
		{
			deviceFirmwareInfoDictionary = new Dictionary<DeviceInfo, DeviceFirmwareInfo>();
            qsDeviceFirmwareInfoDictionary = new ConcurrentDictionary<DeviceInfo, List<DeviceFirmwareInfo>>();
		}	

        #endregion Constructors and Finalizers
	    		
		#region Properties
		/// <summary>
		/// The header file is loaded on first access and kept until OnCleanUp. A missing file or
		/// malformed XML throws, and the field stays null, so the next access tries the load again.
		/// </summary>
		private XPathDocument XPathDocument
		{
			get
			{
				if (xPathDocument == null)
				{
					if (File.Exists(xmlFilePath) == false)
					{
						throw new BelridorFirmwareXMLFileNotFoundException(I18NKey.Strings.Belridor.Gulliver.Messaging.DomainObjects.RuntimeDomainObject.RevisionDesigns.FirmwareHeaderFileNotFound);
					}
					try
					{
						xPathDocument = new XPathDocument(xmlFilePath);
					}
					catch (XmlException e)
					{
						throw new BelridorFirmwareXMLFileParseException(I18NKey.Strings.Belridor.Gulliver.Messaging.DomainObjects.RuntimeDomainObject.RevisionDesigns.ParsingFirmwareHeaderFile, e);
					}
				}
				return xPathDocument;
			}
		}
		#endregion Properties

		#region Methods

		/// <summary>
		/// The first lookup per device does the XML search and parse under the lock and caches the
		/// outcome. A missing XML node is cached as null, so later calls return null without
		/// searching again. Parse errors propagate and nothing is cached.
		/// </summary>
		public DeviceFirmwareInfo GetDeviceFirmwareInfo(DeviceInfo deviceInfo)
		{
			if (deviceInfo == null)
			{
				throw new BelridorFirmwareNullDeviceInfoException(I18NKey.Strings.Belridor.Gulliver.Messaging.DomainObjects.RuntimeDomainObject.RevisionDesigns.DeviceInfoCannotBeNull);
			}

			lock (deviceFirmwareInfoDictionaryLockObject)
			{
				// Check to see if the device OS info is already in dictionary
				// Otherwise, update the dictionary first
				if (deviceFirmwareInfoDictionary.ContainsKey(deviceInfo) == false)
				{
					// The device's DeviceInfo, processor or otherwise, decides which XPath shape
					// GetDeviceFromXML builds.
					XPathNavigator deviceFirmwarePathNavigator = GetDeviceFromXML(deviceInfo);

					// If we cannot get device firmware info from XML...
					if (deviceFirmwarePathNavigator == null)
					{
						//1) Don't take xmlCheck to true, we don't know if device is supported in our system without querying server as XML are same for upper controls
						//2) We sent a message and wait for a response to check if system is upper control but that check goes async in nature i.e. decision will bd made later,
						 // so specific to iPhone for now, we are discarding that check
						// Cache this so that there won't be repeat XML lookup
						deviceFirmwareInfoDictionary.Add(deviceInfo, null);
						// we will rely on Upper Control check appropriately.
						return null;
					}

					// May throw exception
					DeviceFirmwareRev processorOSInformation = ParseFirmwareFile(GetOSFirmwareInfo(deviceFirmwarePathNavigator), FirmwareType.OSFirmware);

					// If failure to get processor OS info
					if (processorOSInformation == null)
					{
						// A null here means the firmware binary is missing from disk; it is not
						// cached, so every later call repeats the lookup and reports the missing
						// file again.
						return null;
					}

					// Validate and add create/add DeviceFirmwareInfo to dictionary
					ValidateAndAddToDictionary(processorOSInformation, null, deviceInfo);
				}

				// By this point every path that did not return has stored a key, so the indexer cannot
				// miss; the stored value may be null for devices the XML does not list.
				return deviceFirmwareInfoDictionary[deviceInfo];
			}
		}

        /// <summary>
        /// Get QSDeviceFirmwareInfo from firmware XML files.
        /// </summary>
        /// <param name="qsDeviceInfo"></param>
        /// <returns></returns>
        public List<DeviceFirmwareInfo> GetQSDeviceFirmwareInfo(DeviceInfo qsDeviceInfo)
        {
            if (qsDeviceInfo == null)
            {
                throw new BelridorFirmwareNullDeviceInfoException(I18NKey.Strings.Belridor.Gulliver.Messaging.DomainObjects.RuntimeDomainObject.RevisionDesigns.DeviceInfoCannotBeNull);
            }

            // Two threads can both miss here and build lists in parallel. TryAdd keeps whichever
            // list arrives first and the other is discarded.
            if (qsDeviceFirmwareInfoDictionary.ContainsKey(qsDeviceInfo) == false)
            {
                List<DeviceFirmwareInfo> qsDeviceFWInfo = new List<DeviceFirmwareInfo>();
                XPathNavigator deviceFirmwarePathNavigator = GetDeviceFromXML(qsDeviceInfo);
                // If we cannot get device firmware info from XML...
                if (deviceFirmwarePathNavigator == null)
                {
                    //1) Don't take xmlCheck to true, we don't know if device is supported in our system without querying server as XML are same for upper controls
                    //2) We sent a message and wait for a response to check if system is upper control but that check goes async in nature i.e. decision will bd made later,
                    // so specific to iPhone for now, we are discarding that check
                    // Cache this so that there won't be repeat XML lookup
                    qsDeviceFirmwareInfoDictionary.TryAdd(qsDeviceInfo, null);
                    // we will rely on Upper Control check appropriately.
                    return null;
                }

                // Only element children are visited, and any element not named OSFirmwareFile is
                // passed over without parsing.
                XPathNodeIterator xPathNodeIterator = deviceFirmwarePathNavigator.SelectChildren(XPathNodeType.Element);
                while (xPathNodeIterator.MoveNext())
                {
                    XPathNavigator firmwareInfo = xPathNodeIterator.Current;
                    DeviceFirmwareInfo deviceFWInfo = null;
                    if (firmwareInfo.Name == "OSFirmwareFile")
                    {
                        // The navigator is non-null here, so this returns null only when the
                        // binary file is absent; a malformed entry throws and leaves nothing
                        // cached for this device.
                        DeviceFirmwareRev osFWRev = ParseFirmwareFile(firmwareInfo, FirmwareType.OSFirmware);
                        if (osFWRev != null)
                        {
                            deviceFWInfo = new DeviceFirmwareInfo(osFWRev, null, qsDeviceInfo, true);
                        }
                    }
                    if (deviceFWInfo != null)
                    {
                        qsDeviceFWInfo.Add(deviceFWInfo);
                    }
                }
                // If another thread stored a list first, TryAdd returns false and that earlier
                // list is the one returned below.
                qsDeviceFirmwareInfoDictionary.TryAdd(qsDeviceInfo, qsDeviceFWInfo);
            }

            return qsDeviceFirmwareInfoDictionary[qsDeviceInfo];
        }

        /// <summary>
        /// The static processorDeviceInfo and the static paths are not reset, so a replaced
        /// processor key survives cleanup.
        /// </summary>
        protected override void OnCleanUp()
        {
            base.OnCleanUp();
            lock (deviceFirmwareInfoDictionaryLockObject)
            {
                deviceFirmwareInfoDictionary.Clear();
            }
            qsDeviceFirmwareInfoDictionary.Clear();
            xPathDocument = null;
        }

        /// <summary>
        /// Builds one XPath expression for the device and returns the first matching
        /// DeviceTypeCustom node, or null when nothing matches.
        /// </summary>
        private XPathNavigator GetDeviceFromXML(DeviceInfo deviceInfo)
		{
			XPathNavigator xPathNavigator = XPathDocument.CreateNavigator();

			string deviceTypeXPath;
			// For processor device with OS version 1.0.00 when processor doesn't know its info
			if(deviceInfo.DeviceFamilyType == DeviceFamily.System && deviceInfo.DeviceProductType == DeviceProduct.Processor)
			{
				deviceTypeXPath = "/FirmwareHeaderFile/DeviceTypeFamily" +
					"[@family='0x" + ((byte)deviceInfo.DeviceFamilyType).ToString("X2") + "']" + 
					"/DeviceTypeProduct" +
					"[@product='0x" + ((byte)deviceInfo.DeviceProductType).ToString("X2")+ "']" +
					"/DeviceTypeHardwareRev" +
					"[@hardwarerev='0x" + deviceInfo.DeviceHardwareRevision.ToString("X2") + "']" +
					"/DeviceTypeCustom[contains(@customrev,'0x')]";
			}
			else
			{
                #region Old but better consolidated code
                // This is a union of alternatives that tolerate different attribute spellings in
                // the header file. Family and product may be decimal, 0x hex, or hex with "0x0"
                // prepended; hardware revision is decimal except in the last two alternatives.
                // Custom revision is always 0x plus two hex digits. For example, product 2 matches
                // '2', '0x2' or '0x02', and the final alternative accepts hardware and custom
                // revision '0x00' for any device of that family and product.
                deviceTypeXPath = "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='" + ((byte)deviceInfo.DeviceFamilyType).ToString() + "']" + //0 (hex), 0 (dec) or 4
                "/DeviceTypeProduct" +
                "[@product='" + ((byte)deviceInfo.DeviceProductType).ToString() + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='" + deviceInfo.DeviceHardwareRevision.ToString() + "']" + //1
                "/DeviceTypeCustom" +
                "[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0
                + " | " + "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='" + ((byte)deviceInfo.DeviceFamilyType).ToString() + "']" + //0 (hex), 0 (dec) or 4 
                "/DeviceTypeProduct" +
                "[@product='0x" + ((byte)deviceInfo.DeviceProductType).ToString("X") + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='" + deviceInfo.DeviceHardwareRevision.ToString() + "']" + //1
                "/DeviceTypeCustom" +
                "[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0
                + " | " + "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='0x" + ((byte)deviceInfo.DeviceFamilyType).ToString("X") + "']" + //0 (hex), 0 (dec) or 4
                "/DeviceTypeProduct" +
                "[@product='" + ((byte)deviceInfo.DeviceProductType).ToString() + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='" + deviceInfo.DeviceHardwareRevision.ToString() + "']" + //1
                "/DeviceTypeCustom" +
                "[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0

                + " | " + "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='0x" + ((byte)deviceInfo.DeviceFamilyType).ToString("X") + "']" + //0 (hex), 0 (dec) or 4
                "/DeviceTypeProduct" +
                "[@product='0x" + ((byte)deviceInfo.DeviceProductType).ToString("X") + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='" + deviceInfo.DeviceHardwareRevision.ToString() + "']" + //1
                "/DeviceTypeCustom" +
                "[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0

                + " | " + "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='" + ((byte)deviceInfo.DeviceFamilyType).ToString() + "']" + //0 (hex), 0 (dec) or 4
                "/DeviceTypeProduct" +
                "[@product='" + (byte)deviceInfo.DeviceProductType + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='" + deviceInfo.DeviceHardwareRevision.ToString() + "']" + //1
                "/DeviceTypeCustom" +
                "[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0

                + " | " + "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='" + ((byte)deviceInfo.DeviceFamilyType).ToString() + "']" + //0 (hex), 0 (dec) or 4
                "/DeviceTypeProduct" +
                "[@product='0x0" + ((byte)deviceInfo.DeviceProductType).ToString("X") + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='" + deviceInfo.DeviceHardwareRevision.ToString() + "']" + //1
                "/DeviceTypeCustom" +
                "[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0

                + " | " + "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='0x0" + ((byte)deviceInfo.DeviceFamilyType).ToString("X") + "']" + //0 (hex), 0 (dec) or 4
                "/DeviceTypeProduct" +
                "[@product='" + (byte)deviceInfo.DeviceProductType + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='" + deviceInfo.DeviceHardwareRevision.ToString() + "']" + //1
                "/DeviceTypeCustom" +
                "[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0

                + " | " + "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='0x0" + ((byte)deviceInfo.DeviceFamilyType).ToString("X") + "']" + //0 (hex), 0 (dec) or 4
                "/DeviceTypeProduct" +
                "[@product='0x0" + ((byte)deviceInfo.DeviceProductType).ToString("X") + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='" + deviceInfo.DeviceHardwareRevision.ToString() + "']" + //1
                "/DeviceTypeCustom" +
                "[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0

                + " | " + "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='0x" + ((byte)deviceInfo.DeviceFamilyType).ToString("X") + "']" + //0 (hex), 0 (dec) or 4
                "/DeviceTypeProduct" +
                "[@product='0x0" + ((byte)deviceInfo.DeviceProductType).ToString("X") + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='" + deviceInfo.DeviceHardwareRevision.ToString() + "']" + //1
                "/DeviceTypeCustom" +
                "[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0
                
                + " | " + "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='0x0" + ((byte)deviceInfo.DeviceFamilyType).ToString("X") + "']" + //0 (hex), 0 (dec) or 4
                "/DeviceTypeProduct" +
                "[@product='0x" + ((byte)deviceInfo.DeviceProductType).ToString("X") + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='" + deviceInfo.DeviceHardwareRevision.ToString() + "']" + //1
                "/DeviceTypeCustom" +
                "[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0

                + " | " + "/FirmwareHeaderFile" +
                "/DeviceTypeFamily" +
                "[@family='0x" + ((byte)deviceInfo.DeviceFamilyType).ToString("X2") + "']" + //0 (hex), 0 (dec) or 4
                "/DeviceTypeProduct" +
                "[@product='0x" + ((byte)deviceInfo.DeviceProductType).ToString("X2") + "']" + //1 (dec) or 2 (hex)
                "/DeviceTypeHardwareRev" +
                "[@hardwarerev='0x" + deviceInfo.DeviceHardwareRevision.ToString("X2") + "']" + //0 hex or 1 dec
				"/DeviceTypeCustom" +
				"[@customrev='0x" + deviceInfo.DeviceTypeCustom.ToString("X2") + "']" //0
				+ " | " + "/FirmwareHeaderFile" +
				"/DeviceTypeFamily" +
				"[@family='0x" + ((byte)deviceInfo.DeviceFamilyType).ToString("X2") + "']" + //0 (hex), 0 (dec) or 4
				"/DeviceTypeProduct" +
				"[@product='0x" + ((byte)deviceInfo.DeviceProductType).ToString("X2") + "']" + //1 (dec) or 2 (hex)
				"/DeviceTypeHardwareRev" +
				"[@hardwarerev='0x00']" + //0 hex or 1 dec
				  "/DeviceTypeCustom" +
				"[@customrev='0x00']" ; //0
                #endregion old code
            }

			// With a union, XPath returns nodes in document order, so SelectSingleNode yields
			// whichever match comes first in the file, regardless of which alternative produced
			// it.
			return xPathNavigator.SelectSingleNode(deviceTypeXPath);
		}

        /// <summary>
        /// Prefers the OSFirmwareFile whose product attribute equals the configured ProductType as
        /// an integer. If none exists, it uses the one with no attributes at all, and returns null
        /// if neither is present.
        /// </summary>
        private XPathNavigator GetOSFirmwareInfo(XPathNavigator deviceFirmwarePathNavigator)
        {
            // Search for the XML node attribute that matches with the current gui version 
            XPathNavigator xPathNavigator = deviceFirmwarePathNavigator.SelectSingleNode
                ("./OSFirmwareFile[@product='" + ((int)GulliverConfiguration.Instance.ProductType).ToString() + "']");

            if (xPathNavigator == null)
            {
                // Condition when no attribute values were found
                // Search for the default OSfirmware Info Node. 
                xPathNavigator = deviceFirmwarePathNavigator.SelectSingleNode("./OSFirmwareFile[not(@*)]");
            }

            return xPathNavigator;
        }

		/// <summary>
		/// Filename, MajorRev, DeltaTime and FirmwareUpdateSpeed are required, and a missing or
		/// empty value throws BadEntryInFirmwareHeaderFile. All other revision fields default to 0
		/// when absent or empty. A null navigator throws only for OS firmware; for other firmware
		/// types it yields null.
		/// </summary>
		private DeviceFirmwareRev ParseFirmwareFile(XPathNavigator firmwareFileNavigator, FirmwareType firmwareType)
		{
			if(firmwareFileNavigator == null)
			{
				if (firmwareType == FirmwareType.OSFirmware)
				{
					throw new BelridorFirmwareXMLFileParseException(I18NKey.Strings.Belridor.Gulliver.Messaging.DomainObjects.RuntimeDomainObject.RevisionDesigns.FileNodeNotFoundInXML);
				}
				
				return null;
			}

			XPathNavigator filenameNavigator = firmwareFileNavigator.SelectSingleNode("./Filename");
			XPathNavigator fileMajorRevNavigator = firmwareFileNavigator.SelectSingleNode("./MajorRev");
			XPathNavigator fileMinorRevNavigator = firmwareFileNavigator.SelectSingleNode("./MinorRev");
			XPathNavigator fileBuildRevNavigator = firmwareFileNavigator.SelectSingleNode("./BuildRev");

			XPathNavigator fileMinimumRequiredMajorRevNavigator = firmwareFileNavigator.SelectSingleNode("./MinimumRequiredMajorRev");
			XPathNavigator fileMinimumRequiredMinorRevNavigator = firmwareFileNavigator.SelectSingleNode("./MinimumRequiredMinorRev");
			XPathNavigator fileMinimumRequiredBuildRevNavigator = firmwareFileNavigator.SelectSingleNode("./MinimumRequiredBuildRev");

			XPathNavigator fileMinimumUpgradableMajorRevNavigator = firmwareFileNavigator.SelectSingleNode("./MinimumUpgradableMajorRev");
			XPathNavigator fileMinimumUpgradableMinorRevNavigator = firmwareFileNavigator.SelectSingleNode("./MinimumUpgradableMinorRev");
			XPathNavigator fileMinimumUpgradableBuildRevNavigator = firmwareFileNavigator.SelectSingleNode("./MinimumUpgradableBuildRev");

			XPathNavigator fileDeltaTimeNavigator = firmwareFileNavigator.SelectSingleNode("./DeltaTime");
			XPathNavigator firmwareUpdateSpeedNavigator = firmwareFileNavigator.SelectSingleNode("./FirmwareUpdateSpeed");
			
			if (filenameNavigator == null || fileMajorRevNavigator == null || fileDeltaTimeNavigator == null || firmwareUpdateSpeedNavigator == null)
			{
				throw new BelridorFirmwareXMLFileParseException(I18NKey.Strings.Belridor.Gulliver.Messaging.DomainObjects.RuntimeDomainObject.RevisionDesigns.BadEntryInFirmwareHeaderFile, new object[] {firmwareType.ToString()});
			}

			string filename = filenameNavigator.Value;
			string fileMajorRev = fileMajorRevNavigator.Value;
			string fileDeltaTime = fileDeltaTimeNavigator.Value;
			string firmwareUpdateSpeed = firmwareUpdateSpeedNavigator.Value;

			// If major minor and/or build rev is missing or empty
			if (String.IsNullOrEmpty(filename) || String.IsNullOrEmpty(fileMajorRev) || String.IsNullOrEmpty(fileDeltaTime) || String.IsNullOrEmpty(firmwareUpdateSpeed))
			{
				throw new BelridorFirmwareXMLFileParseException(I18NKey.Strings.Belridor.Gulliver.Messaging.DomainObjects.RuntimeDomainObject.RevisionDesigns.BadEntryInFirmwareHeaderFile, new object[] { firmwareType.ToString() });
			}

			// The token is replaced with the name of the configured ProductType, so one header
			// entry can serve several product builds.
			filename = filename.Replace("$ProductType$", GulliverConfiguration.Instance.ProductType.ToString());
            // This is plain concatenation, not Path.Combine, so the configured firmware folder
            // path must end with a directory separator for the file to be found.
            string firmwareFilePath = firmwareDirectory + filename;

			// If host does not have the requested firmware file
			if (File.Exists(firmwareFilePath) == false)
			{
				// The missing binary is reported at Hard severity but not thrown; callers receive
				// null and treat the firmware as unavailable.
				ExceptionProcessor.ProcessException(new BelridorFirmwareXMLFileNotFoundException(I18NKey.Strings.Belridor.Gulliver.Messaging.DomainObjects.RuntimeDomainObject.RevisionDesigns.FirmwareBinaryFileNotFound, new object[] { firmwareFilePath }), ExceptionSeverity.Hard);
				return null;
			}

			FileInfo firmwareFileInfo = new FileInfo(firmwareFilePath);
			long fileSize = firmwareFileInfo.Length;

			long deltaTime = 0;

			// NumberStyles.None accepts digits only, so " 120" or "-5" throws FormatException and
			// a value beyond the range of long throws OverflowException. The null and empty checks
			// always pass here because of the earlier guard.
			if (fileDeltaTimeNavigator != null && fileDeltaTime.Equals(String.Empty) == false)
			{
				deltaTime = long.Parse(fileDeltaTime, NumberStyles.None);
			}

			long fileUpdateSpeed = 0;
			if (firmwareUpdateSpeedNavigator != null && firmwareUpdateSpeed.Equals(String.Empty) == false)
			{
				fileUpdateSpeed = long.Parse(firmwareUpdateSpeed, NumberStyles.None);
			}

			// Major major rev is mandatory, therefore there is no check on Empty string here.
			ushort fileMajorRevShort = ushort.Parse(fileMajorRev, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite);

			// This pattern repeats for each optional field below: a missing element or empty text
			// gives 0, and anything other than plain digits throws.
			ushort fileMinorRevShort = 0;
			if (fileMinorRevNavigator != null)
			{
				string fileMinorRev = fileMinorRevNavigator.Value;
				if (fileMinorRev.Equals(String.Empty) == false)
				{
					fileMinorRevShort = ushort.Parse(fileMinorRev, NumberStyles.None);
				}
			}

			ushort fileBuildRevShort = 0;
			if (fileBuildRevNavigator != null)
			{
				string fileBuildRev = fileBuildRevNavigator.Value;
				if (fileBuildRev.Equals(String.Empty) == false)
				{
					fileBuildRevShort = ushort.Parse(fileBuildRev, NumberStyles.None);
				}
			}

			ushort minimumRequiredMajorRevNum = 0;
			if (fileMinimumRequiredMajorRevNavigator != null)
			{
				string minimumRequiredMajorRevNavigator = fileMinimumRequiredMajorRevNavigator.Value;
				if (minimumRequiredMajorRevNavigator.Equals(String.Empty) == false)
				{
					minimumRequiredMajorRevNum = ushort.Parse(minimumRequiredMajorRevNavigator, NumberStyles.None);
				}
			}

			ushort minimumRequiredMinorRevNum = 0;
			if (fileMinimumRequiredMinorRevNavigator != null)
			{
				string minimumRequiredMinorRevNav = fileMinimumRequiredMinorRevNavigator.Value;
				if (minimumRequiredMinorRevNav.Equals(String.Empty) == false)
				{
					minimumRequiredMinorRevNum = ushort.Parse(minimumRequiredMinorRevNav, NumberStyles.None);
				}
			}

			ushort minimumRequiredBuildRevNum = 0;
			if (fileMinimumRequiredBuildRevNavigator != null)
			{
				string minimumRequiredBuildRevNav = fileMinimumRequiredBuildRevNavigator.Value;
				if (minimumRequiredBuildRevNav.Equals(String.Empty) == false)
				{
					minimumRequiredBuildRevNum = ushort.Parse(minimumRequiredBuildRevNav, NumberStyles.None);
				}
			}

			ushort minimumUpgradableMajorRevNum = 0;
			if (fileMinimumUpgradableMajorRevNavigator != null)
			{
				string minimumUpgradableMajorRevNav = fileMinimumUpgradableMajorRevNavigator.Value;
				if (minimumUpgradableMajorRevNav.Equals(String.Empty) == false)
				{
					minimumUpgradableMajorRevNum = ushort.Parse(minimumUpgradableMajorRevNav, NumberStyles.None);
				}
			}

			ushort minimumUpgradableMinorRevNum = 0;
			if (fileMinimumUpgradableMinorRevNavigator != null)
			{
				string minimumUpgradableMinorRevNav = fileMinimumUpgradableMinorRevNavigator.Value;
				if (minimumUpgradableMinorRevNav.Equals(String.Empty) == false)
				{
					minimumUpgradableMinorRevNum = ushort.Parse(minimumUpgradableMinorRevNav, NumberStyles.None);
				}
			}

			ushort minimumUpgradableBuildRevNum = 0;
			if (fileMinimumUpgradableBuildRevNavigator != null)
			{
				string minimumUpgradableBuildRevNav = fileMinimumUpgradableBuildRevNavigator.Value;
				if (minimumUpgradableBuildRevNav.Equals(String.Empty) == false)
				{
					minimumUpgradableBuildRevNum = ushort.Parse(minimumUpgradableBuildRevNav, NumberStyles.None);
				}
			}

			// The file size comes from the binary on disk, not from the header file.
			return new DeviceFirmwareRev(
				firmwareFilePath,
				fileMajorRevShort,
				fileMinorRevShort,
				fileBuildRevShort,
				minimumRequiredMajorRevNum,
				minimumRequiredMinorRevNum,
				minimumRequiredBuildRevNum,
				minimumUpgradableMajorRevNum,
				minimumUpgradableMinorRevNum,
				minimumUpgradableBuildRevNum,
				deltaTime,
				fileUpdateSpeed,
				fileSize
				);
		}

		/// <summary>
		/// The only check is that the key is absent; an existing entry is never replaced. The false
		/// flag marks these as non-QS entries, unlike the true used in GetQSDeviceFirmwareInfo.
		/// Callers must hold the dictionary lock.
		/// </summary>
		private void ValidateAndAddToDictionary
			(DeviceFirmwareRev deviceOSInformation, DeviceFirmwareRev deviceBootInformation,
			 DeviceInfo deviceInfo)
		{
			DeviceFirmwareInfo deviceFirmwareInfo = new DeviceFirmwareInfo(deviceOSInformation, deviceBootInformation, deviceInfo, false);

			if (deviceFirmwareInfoDictionary.ContainsKey(deviceInfo) == false)
			{
				deviceFirmwareInfoDictionary.Add(deviceInfo, deviceFirmwareInfo);
			}
		}

        /// <summary>
        /// The comparison is case-insensitive and uses the invariant culture, and it returns false
        /// when no processor firmware is bundled. Reading CompatibleProcessorOSRev can load the
        /// header file, so this can throw the header-file exceptions; the argument must be
        /// non-null.
        /// </summary>
        public Boolean IsCompatibleWithCurrentGUI(DeviceFirmwareRev processorOSInfo)
        {
            return !string.IsNullOrEmpty(CompatibleProcessorOSRev) &&
                String.Compare(processorOSInfo.RevString, CompatibleProcessorOSRev, true, I18NManager.InvariantCulture) == 0;
        }

		#endregion Methods

		#region Properties

		/// <summary>
		/// The setter changes the key used by every later processor lookup. Setting null makes the
		/// next read recreate the default.
		/// </summary>
		public static DeviceInfo ProcessorDeviceInfo
		{
			get
			{
				if (processorDeviceInfo == null)
				{
					// Version 1 of processor
					processorDeviceInfo = new DeviceInfo(DeviceFamily.System, DeviceProduct.Processor, 1);
				}
				return processorDeviceInfo;
			}
			set
			{
				processorDeviceInfo = value;
			}
		}
        
		// Return processor OS version, that is in firmware folder
		public DeviceFirmwareInfo AvailableProcessorFirmwareInfo
		{
			// Each read goes through GetDeviceFirmwareInfo and takes the lock, but only the first
			// read per processor key touches the XML.
			get
			{
				return GetDeviceFirmwareInfo(ProcessorDeviceInfo);
			}
		}

		// Return processor OS version, required for compatibility with current GUI
		public string CompatibleProcessorOSRev
		{
			get
			{
				// The property is read up to three times, and each read is a locked cache lookup.
				if (AvailableProcessorFirmwareInfo != null && AvailableProcessorFirmwareInfo.DeviceOSInformation != null)
				{
					return AvailableProcessorFirmwareInfo.DeviceOSInformation.RevString;
				}
				return null;
			}
		}
		#endregion Properties

		#region Fields

		/// <summary>
		/// Both paths are read from configuration once, at type initialization, and do not follow
		/// later configuration changes.
		/// </summary>
		private static string firmwareDirectory = GulliverCoreConfiguration.Instance.FirmwareFolderPath;

		// XML File
        private static string xmlFilePath = Path.Combine(firmwareDirectory, GulliverConfiguration.Instance.FirmwareHeaderFilename);

        /// <summary>
        /// This cache holds a list per QS device and null for devices absent from the XML; it is
        /// filled without a lock.
        /// </summary>
        private readonly ConcurrentDictionary<DeviceInfo, List<DeviceFirmwareInfo>> qsDeviceFirmwareInfoDictionary;
		/// <summary>
		/// This cache holds one entry per device and null for devices absent from the XML or cached
		/// as not found. It must only be written while holding
		/// deviceFirmwareInfoDictionaryLockObject.
		/// </summary>
		private readonly Dictionary<DeviceInfo, DeviceFirmwareInfo> deviceFirmwareInfoDictionary;
		private static DeviceInfo processorDeviceInfo;
		/// <summary>
		/// The lock is static, so it is shared across the class; with a single instance it guards
		/// that instance's dictionary.
		/// </summary>
		private static object deviceFirmwareInfoDictionaryLockObject = new object();

		// XML Document
		private XPathDocument xPathDocument;

		#endregion Fields        
	}
}
