/*
 * Keeps one lazily built catalogue of device types and tag definitions and uses it to check a
 * DiscoveredDevice. The catalogue is read from DeviceInfo.xml in the working directory or, if that
 * file is absent, from the embedded resource. PrivateInitialize builds both dictionaries together,
 * loading device types first because tag entries refer to them by name. The static properties
 * trigger that load on first access, and a call to Initialize rebuilds both. Validate attaches the
 * matching DeviceTagInfo to each received tag and lets the tag check itself. It then checks the
 * tag set against the device type and the number of tags the message type requires, and finally
 * drops the tags it could not place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;

using Belridor.DeviceIP.Exceptions;

namespace Belridor.DeviceIP
{
	/// <summary>
	/// Provides information about the type of device and the Tags proper for it.
	/// </summary>
	public class DeviceInfo
	{
		/// <summary>
		/// Values must match the DataType attribute text, since Enum.Parse maps it by name;
		/// Unknown, or any value the switch in PrivateInitialize has no case for, yields no tag
		/// definition.
		/// </summary>
		private enum DeviceTagDataType
		{
			Unknown,
			Integer,
			MacAddress,
			String,
			UnicodeString,
			Hex8BitInteger,
			Hex16BitInteger,
			Hex32BitInteger,
			IPAddress,
			Boolean,
			Enumerated,
			NoValue
		}
		/// <summary>
		/// Created eagerly but holds no data until a dictionary is first read or Initialize is
		/// called; every public static member goes through this one object.
		/// </summary>
		private static DeviceInfo instance = new DeviceInfo();

		/// <summary>
		/// Keyed by the tag Name attribute; null until the first load.
		/// </summary>
		private Dictionary<string, DeviceTagInfo> deviceTagInfos;
		/// <summary>
		/// Keyed by DeviceTypeInfo.TypeName and filled before the tag dictionary, so tag entries
		/// can resolve their device lists against it.
		/// </summary>
		private Dictionary<string, DeviceTypeInfo> deviceTypeInfos;

		public static Dictionary<string, DeviceTagInfo> DeviceTagInfos
		{
			get { return instance.PrivateDeviceTagInfos; }
		}
		public static Dictionary<string, DeviceTypeInfo> DeviceTypeInfos
		{
			get { return instance.PrivateDeviceTypeInfos; }
		}

		private static DeviceInfo Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// A null field causes a full load of both dictionaries, not just this one.
		/// </summary>
		private Dictionary<string, DeviceTagInfo> PrivateDeviceTagInfos
		{
			get
			{
				if ( deviceTagInfos == null )
				{
					Initialize();
				}
				return deviceTagInfos;
			}
		}
		private Dictionary<string, DeviceTypeInfo> PrivateDeviceTypeInfos
		{
			get
			{
				if ( deviceTypeInfos == null )
				{
					Initialize();
				}
				return deviceTypeInfos;
			}
		}

		/// <summary>
		/// Reparses the XML and replaces both dictionaries, so a later call picks up a changed
		/// DeviceInfo.xml; definitions already attached to discovered tags keep pointing at the old
		/// objects.
		/// </summary>
		public static void Initialize()
		{
			Instance.PrivateInitialize();
		}
		/// <summary>
		/// Loads the catalogue on first use, then reports problems through the device's validation
		/// error text and its UnrecognizedDeviceTags list.
		/// </summary>
		public static void Validate( ValidationType validationType, DiscoveredDevice discoveredDevice )
		{
			Instance.PrivateValidate( validationType, discoveredDevice );
		}
		/// <summary>
		/// Turns a device list from the XML into DeviceTypeInfo objects. An empty value or All
		/// gives every loaded type, and None gives an empty list. Anything else is read as
		/// comma-separated type names, each trimmed. A name that is not a loaded type makes the
		/// dictionary indexer throw KeyNotFoundException, which aborts the whole load.
		/// </summary>
		private List<DeviceTypeInfo> CreateDeviceTypeInfoList( string stringToParse )
		{
			List<DeviceTypeInfo> list = new List<DeviceTypeInfo>();

			if ( string.IsNullOrEmpty( stringToParse ) || stringToParse == "All" )
			{
				// Reads the type dictionary through the property; during PrivateInitialize the
				// field is already set before tags are read, so this never recurses into another
				// load.
				foreach ( DeviceTypeInfo di in this.PrivateDeviceTypeInfos.Values )
				{
					list.Add( di );
				}
			}
			else if ( stringToParse != "None" )
			{
				foreach ( string str in stringToParse.Split( ',' ) )
				{
					list.Add( this.PrivateDeviceTypeInfos[str.Trim()] );
				}
			}
			return list;
		}
		/// <summary>
		/// Counts tag definitions whose required-message flags share at least one bit with
		/// messageType. With a device type, only definitions that list that type count. With null,
		/// every definition counts whatever device it belongs to. For example, if three definitions
		/// are required in DiscoveryResponse but only two list the given type, the result is two.
		/// </summary>
		private int CountRequiredTags( DeviceTypeInfo deviceTypeInfo, MessageTypes messageType )
		{
			int num = 0;

			if ( deviceTypeInfo != null )
			{
				foreach ( DeviceTagInfo dti in this.PrivateDeviceTagInfos.Values )
				{
					if ( dti.DevicesThatCanUseThisTag.Contains( deviceTypeInfo ) && ( ( ( dti.MessagesThatRequireThisTag ) & ( messageType ) ) > 0 ) )
					{
						num++;
					}
				}
			}
			else
			{
				foreach ( DeviceTagInfo dti in this.PrivateDeviceTagInfos.Values )
				{
					if ( ( ( dti.MessagesThatRequireThisTag ) & ( messageType ) ) > 0 )
					{
						num++;
					}
				}
			}

			return num;
		}
		/// <summary>
		/// The indexer returns the first child element with that name, or null; callers treat null
		/// like an empty string for optional settings.
		/// </summary>
		private static string GetPossiblyNonExistantString( XmlNode xmlNode, string nodeName )
		{
			XmlNode node = xmlNode[nodeName];

			if ( node == null )
			{
				return null;
			}
			return node.InnerText;
		}
		private void PrivateInitialize()
		{
			XmlDocument xmlDocument = new XmlDocument();

			// A relative path, so it resolves against the current working directory; a file there
			// overrides the embedded copy.
			if ( File.Exists( "DeviceInfo.xml" ) )
			{
				xmlDocument.Load( "DeviceInfo.xml" );
			}
			else
			{
				xmlDocument.LoadXml( Resources.DeviceInfo );
			}

			// Both dictionaries are filled before they are stored, so a reader never sees one half loaded.
			Dictionary<string, DeviceTypeInfo> typeInfos = new Dictionary<string, DeviceTypeInfo>();
			foreach ( XmlNode node in xmlDocument.SelectNodes( "//DeviceIP/DeviceTypes/DeviceType" ) )
			{
				// ProductFamily, ProductType and Description are required, and a missing one makes
				// the member access throw NullReferenceException; two entries with the same
				// TypeName make Add throw.
				DeviceTypeInfo currentDeviceTypeInfo = new DeviceTypeInfo( node.Attributes["ProductFamily"].InnerText, node.Attributes["ProductType"].InnerText, node["Description"].InnerText );
				foreach ( XmlNode node2 in node.SelectNodes( "TypeTranslation" ) )
				{
					currentDeviceTypeInfo.AddTypeTranslationEntry( node2.Attributes["Value"].InnerText, node2.Attributes["Description"].InnerText );
				}
				typeInfos.Add( currentDeviceTypeInfo.TypeName, currentDeviceTypeInfo );
			}
			deviceTypeInfos = typeInfos;

			Dictionary<string, DeviceTagInfo> tagInfos = new Dictionary<string, DeviceTagInfo>();
			foreach ( XmlNode node in xmlDocument.SelectNodes( "//DeviceIP/DeviceTagInfo/DeviceTag" ) )
			{
				// Enum.Parse throws ArgumentException for a DataType text that is neither a member
				// name nor a number.
				DeviceTagDataType dataType = (DeviceTagDataType) Enum.Parse( typeof( DeviceTagDataType ), node.Attributes["DataType"].InnerText );
				string name = node.Attributes["Name"].InnerText;
				string description = node["Description"].InnerText;
				List<DeviceTypeInfo> devicesThatUseThisTag = CreateDeviceTypeInfoList( node["DevicesThatUseThisTag"].InnerText );
				List<DeviceTypeInfo> devicesThatCanWriteThisTag = CreateDeviceTypeInfoList( node["DevicesThatCanWriteThisTag"].InnerText );
				// MessageTypes values are tested with bitwise & elsewhere, and Enum.Parse accepts
				// a comma-separated list of member names, so one element can name several
				// messages.
				MessageTypes messagesThatThisTagIsUsedIn = (MessageTypes) Enum.Parse( typeof( MessageTypes ), node["MessagesThatThisTagIsUsedIn"].InnerText );
				MessageTypes messagesThatRequireThisTag = (MessageTypes) Enum.Parse( typeof( MessageTypes ), node["MessagesThatRequireThisTag"].InnerText );
				// bool.Parse accepts only True or False, ignoring case and surrounding white
				// space; anything else throws FormatException.
				bool showThisTagInTheGrid = bool.Parse( node["ShowThisTagInTheGrid"].InnerText );
				Dictionary<DeviceTypeInfo, string> defaultValues = new Dictionary<DeviceTypeInfo, string>();
				// A DefaultValue without a Devices attribute applies to every loaded type. If two
				// DefaultValue elements cover the same type, the second Add throws
				// ArgumentException, so per-type defaults cannot be layered over a catch-all one.
				foreach ( XmlNode defaultValueNode in node.SelectNodes( "DefaultValue" ) )
				{
					List<DeviceTypeInfo> list4;
					XmlAttribute attribute = defaultValueNode.Attributes["Devices"];
					if ( attribute != null )
					{
						list4 = CreateDeviceTypeInfoList( attribute.InnerText );
					}
					else
					{
						list4 = CreateDeviceTypeInfoList( string.Empty );
					}
					string item = defaultValueNode.InnerText;
					foreach ( DeviceTypeInfo di in list4 )
					{
						defaultValues.Add( di, item );
					}
				}
				DeviceTagInfo info = null;
				switch ( dataType )
				{
					case DeviceTagDataType.Integer:
					{
						int minValue = int.Parse( node["MinValue"].InnerText, CultureInfo.InvariantCulture );
						int maxValue = int.Parse( node["MaxValue"].InnerText, CultureInfo.InvariantCulture );
						string minValueString = GetPossiblyNonExistantString( node, "NetworkMinValue" );
						string maxValueString = GetPossiblyNonExistantString( node, "NetworkMaxValue" );
						// The network range is used only when both NetworkMinValue and
						// NetworkMaxValue are present and non-empty. Otherwise nulls are passed,
						// and IntegerDeviceTagInfo falls back to MinValue and MaxValue, which are
						// required for this type.
						if ( string.IsNullOrEmpty( minValueString ) || string.IsNullOrEmpty( maxValueString ) )
						{
							info = new IntegerDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, minValue, maxValue, null, null );
						}
						else
						{
							int networkMinValue = int.Parse( minValueString, CultureInfo.InvariantCulture );
							int networkMaxValue = int.Parse( maxValueString, CultureInfo.InvariantCulture );
							info = new IntegerDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, minValue, maxValue, networkMinValue, networkMaxValue );
						}
						break;
					}
					case DeviceTagDataType.MacAddress:
						info = new MacAddressDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid );
						break;
					case DeviceTagDataType.String:
					{
						int maxLength = int.Parse( node["MaxLength"].InnerText, CultureInfo.InvariantCulture );
						string allowEmptyStringsString = GetPossiblyNonExistantString( node, "AllowEmptyStrings" );
						bool allowEmptyStrings = false;
						// The shorter constructor leaves AllowEmptyStrings false. It is used when
						// the element is missing, empty or not a valid bool, so "yes" behaves like
						// false while "True" enables empty strings.
						if ( string.IsNullOrEmpty( allowEmptyStringsString ) || !bool.TryParse( allowEmptyStringsString, out allowEmptyStrings ) )
						{
							info = new StringDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, maxLength );
						}
						else
						{
							info = new StringDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, maxLength, allowEmptyStrings );
						}
						break;
					}
					case DeviceTagDataType.UnicodeString:
					{
						// MaxLength is required; no empty-string setting is read for this type.
						int maxLength = int.Parse( node["MaxLength"].InnerText, CultureInfo.InvariantCulture );
						info = new UnicodeStringDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, maxLength );
						break;
					}
					case DeviceTagDataType.Hex8BitInteger:
					{
						string minValueString = GetPossiblyNonExistantString( node, "MinValue" );
						string maxValueString = GetPossiblyNonExistantString( node, "MaxValue" );
						string networkMinValueString = GetPossiblyNonExistantString( node, "NetworkMinValue" );
						string networkMaxValueString = GetPossiblyNonExistantString( node, "NetworkMaxValue" );
						string displayFormat = GetPossiblyNonExistantString( node, "DisplayFormat" );
						// There are three levels: no range when MinValue or MaxValue is missing, a
						// display range alone when either network bound is missing, and both
						// ranges when all four are given. All bounds are parsed as decimal
						// integers, not hex.
						if ( string.IsNullOrEmpty( minValueString ) || string.IsNullOrEmpty( maxValueString ) )
						{
							info = new Hex8BitIntegerDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat );
						}
						else if ( string.IsNullOrEmpty( networkMinValueString ) || string.IsNullOrEmpty( networkMaxValueString ) )
						{
							int minValue = int.Parse( minValueString, CultureInfo.InvariantCulture );
							int maxValue = int.Parse( maxValueString, CultureInfo.InvariantCulture );
							info = new Hex8BitIntegerDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat, minValue, maxValue );
						}
						else
						{
							int minValue = int.Parse( minValueString, CultureInfo.InvariantCulture );
							int maxValue = int.Parse( maxValueString, CultureInfo.InvariantCulture );
							int networkMinValue = int.Parse( networkMinValueString, CultureInfo.InvariantCulture );
							int networkMaxValue = int.Parse( networkMaxValueString, CultureInfo.InvariantCulture );
							info = new Hex8BitIntegerDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat, minValue, maxValue, networkMinValue, networkMaxValue );
						}
						break;
					}
					case DeviceTagDataType.Hex16BitInteger:
					{
						string minValueString = GetPossiblyNonExistantString( node, "MinValue" );
						string maxValueString = GetPossiblyNonExistantString( node, "MaxValue" );
						string networkMinValueString = GetPossiblyNonExistantString( node, "NetworkMinValue" );
						string networkMaxValueString = GetPossiblyNonExistantString( node, "NetworkMaxValue" );
						string displayFormat = GetPossiblyNonExistantString( node, "DisplayFormat" );
						// Same three-level choice as the 8-bit case.
						if ( string.IsNullOrEmpty( minValueString ) || string.IsNullOrEmpty( maxValueString ) )
						{
							info = new Hex16BitIntegerDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat );
						}
						else if ( string.IsNullOrEmpty( networkMinValueString ) || string.IsNullOrEmpty( networkMaxValueString ) )
						{
							int minValue = int.Parse( minValueString, CultureInfo.InvariantCulture );
							int maxValue = int.Parse( maxValueString, CultureInfo.InvariantCulture );
							info = new Hex16BitIntegerDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat, minValue, maxValue );
						}
						else
						{
							int minValue = int.Parse( minValueString, CultureInfo.InvariantCulture );
							int maxValue = int.Parse( maxValueString, CultureInfo.InvariantCulture );
							int networkMinValue = int.Parse( networkMinValueString, CultureInfo.InvariantCulture );
							int networkMaxValue = int.Parse( networkMaxValueString, CultureInfo.InvariantCulture );
							info = new Hex16BitIntegerDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat, minValue, maxValue, networkMinValue, networkMaxValue );
						}
						break;
					}
					case DeviceTagDataType.Hex32BitInteger:
					{
						string minValueString = GetPossiblyNonExistantString( node, "MinValue" );
						string maxValueString = GetPossiblyNonExistantString( node, "MaxValue" );
						string displayFormat = GetPossiblyNonExistantString( node, "DisplayFormat" );
						// Only one range is read for 32-bit values, and any network bounds in the
						// XML are ignored. The range is parsed as uint, so bounds above
						// int.MaxValue fit.
						if ( string.IsNullOrEmpty( minValueString ) || string.IsNullOrEmpty( maxValueString ) )
						{
							info = new Hex32BitIntegerDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat );
						}
						else
						{
							uint minValue = uint.Parse( minValueString, CultureInfo.InvariantCulture );
							uint maxValue = uint.Parse( maxValueString, CultureInfo.InvariantCulture );
							info = new Hex32BitIntegerDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat, minValue, maxValue );
						}
						break;
					}
					case DeviceTagDataType.IPAddress:
						info = new IPAddressDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid );
						break;
					case DeviceTagDataType.Boolean:
						info = new BooleanDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid );
						break;
					case DeviceTagDataType.Enumerated:
					{
						Dictionary<string, string> enumerationValues = new Dictionary<string, string>();
						// Values come from the Enumeration whose Name matches EnumerationName,
						// keyed by each EnumerationValue's Value attribute. A repeated Value makes
						// Add throw, and an unmatched name yields an empty dictionary.
						foreach ( XmlNode enumNode in xmlDocument.SelectNodes( "//DeviceIP/Enumerations/Enumeration[@Name='" + node["EnumerationName"].InnerText + "']/EnumerationValue" ) )
						{
							enumerationValues.Add( enumNode.Attributes["Value"].InnerText, enumNode.Attributes["Description"].InnerText );
						}
						info = new EnumeratedValueDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, enumerationValues );
						break;
					}
					case DeviceTagDataType.NoValue:
						info = new NoValueDeviceTagInfo( name, defaultValues, description, devicesThatUseThisTag.AsReadOnly(), devicesThatCanWriteThisTag.AsReadOnly(), messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid );
						break;
					// Reached for Unknown or a numeric DataType outside the named members; info
					// stays null and the tag is left out of the dictionary.
					default:
						info = null;
						break;
				}
				if ( info != null )
				{
					// Keyed by Name, so a repeated tag name makes Add throw and stops the load.
					tagInfos.Add( info.Name, info );
				}
			}
			deviceTagInfos = tagInfos;
		}
		private void PrivateValidate( ValidationType validationType, DiscoveredDevice discoveredDevice )
		{
			// Errors from an earlier run are cleared first; everything below only appends.
			discoveredDevice.ClearValidationErrors();

			foreach ( DiscoveredDeviceTag discoveredDeviceTag in discoveredDevice.DiscoveredDeviceTags.Values )
			{
				// A tag name with no definition is set aside as unrecognized and gets no per-tag
				// check.
				if ( !instance.PrivateDeviceTagInfos.ContainsKey( discoveredDeviceTag.Name ) )
				{
					discoveredDevice.UnrecognizedDeviceTags.Add( discoveredDeviceTag );
				}
				else
				{
					// Attaching the definition here is what lets the message-type checks below see
					// which received tags were recognized.
					discoveredDeviceTag.DeviceTagInfo = instance.PrivateDeviceTagInfos[discoveredDeviceTag.Name];
					discoveredDeviceTag.Validate( validationType );
					string error = discoveredDeviceTag.ValidationError;
					if ( !string.IsNullOrEmpty( error ) )
					{
						// Each failing tag adds one entry built from the ValidationErrorWithTag
						// resource, carrying the tag's received text and its error.
						discoveredDevice.AddValidationError( string.Format( CultureInfo.InvariantCulture, Resources.ValidationErrorWithTag, discoveredDeviceTag.ReceivedString, error ) );
					}
				}
			}

			switch ( discoveredDevice.MessageType )
			{
				case MessageTypes.DiscoveryResponse:
				{
					// The device type is worked out only for discovery responses; if it stays
					// null, the device-specific checks are skipped.
					discoveredDevice.CalculateDeviceType();
					if ( discoveredDevice.DeviceTypeInfo != null )
					{
						int num3 = 0;
						foreach ( DiscoveredDeviceTag discoveredDeviceTag in discoveredDevice.DiscoveredDeviceTags.Values )
						{
							if ( discoveredDeviceTag.DeviceTagInfo != null )
							{
								// A known tag that this device type may not use is also marked
								// unrecognized, and it is not counted as a required tag.
								if ( !discoveredDeviceTag.DeviceTagInfo.DevicesThatCanUseThisTag.Contains( discoveredDevice.DeviceTypeInfo ))
								{
									discoveredDevice.UnrecognizedDeviceTags.Add( discoveredDeviceTag );
								}
								else if ( ( ( discoveredDeviceTag.DeviceTagInfo.MessagesThatRequireThisTag ) & ( MessageTypes.DiscoveryResponse ) ) > 0 )
								{
									num3++;
								}
							}
						}
						// Compares the required tags received with the required tags defined for
						// this type. For example, if the type has five required discovery tags and
						// four arrive, the error reports 4 and 5.
						int num4 = CountRequiredTags( discoveredDevice.DeviceTypeInfo, MessageTypes.DiscoveryResponse );
						if ( num3 != num4 )
						{
							discoveredDevice.AddValidationError( string.Format( CultureInfo.InvariantCulture, Resources.NumberOfRequiredTagsNotReceived, num3, num4 ) );
						}
					}
					break;
				}
				case MessageTypes.SetResponse:
				{
					int num4 = 0;
					foreach ( DiscoveredDeviceTag discoveredDeviceTag in discoveredDevice.DiscoveredDeviceTags.Values )
					{
						if ( discoveredDeviceTag.DeviceTagInfo != null && ( ( ( discoveredDeviceTag.DeviceTagInfo.MessagesThatRequireThisTag ) & ( MessageTypes.SetResponse ) ) > 0 ) )
						{
							num4++;
						}
					}
					// No device type is calculated for set responses; when DeviceTypeInfo is null,
					// CountRequiredTags counts required SetResponse tags across all definitions.
					int num = CountRequiredTags( discoveredDevice.DeviceTypeInfo, MessageTypes.SetResponse );
					if ( num4 != num )
					{
						discoveredDevice.AddValidationError( string.Format( CultureInfo.InvariantCulture, Resources.NumberOfRequiredTagsNotReceived, num4, num ) );
					}
					break;
				}
			}

			// Removal waits until every loop is done, because removing from DiscoveredDeviceTags
			// while enumerating its Values would throw InvalidOperationException.
			if ( discoveredDevice.HasUnrecognizedDeviceTags )
			{
				foreach ( DiscoveredDeviceTag discoveredDeviceTag in discoveredDevice.UnrecognizedDeviceTags )
				{
					discoveredDevice.DiscoveredDeviceTags.Remove( discoveredDeviceTag.Name );
				}
			}

			// The raw received data is appended only when some error was recorded, so nothing is
			// added for a device that passed.
			if ( !string.IsNullOrEmpty( discoveredDevice.ValidationErrors ) )
			{
				// Add a separator line
				discoveredDevice.AddValidationError( string.Empty );
				// Append the entire string received
				discoveredDevice.AddValidationError( string.Format( CultureInfo.InvariantCulture, Resources.ReceivedString, discoveredDevice.ReceivedDataString ) );
			}
		}
	}
}
