/*
 * Describes one configuration tag as loaded from the device XML. It records which device types use
 * or may write the tag, which messages carry or require it, whether it shows in the grid, and
 * per-type defaults. The base constructor rejects inconsistent combinations with
 * ConfigurationFileException, so a bad entry stops the load. Each subclass supplies three
 * conversions for its value kind. GetDisplayValue turns the raw network string into what the user
 * sees, and ParseDisplayValue turns it back. Validate returns an empty string for an acceptable
 * value, or a formatted error message otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Belridor.DeviceIP.Exceptions;

namespace Belridor.DeviceIP
{
	/// <summary>
	/// Provides a base class for storing Information about a particular device tag including validation.
	/// </summary>
	public abstract class DeviceTagInfo
	{
		private string name;
		private string description;
		/// <summary>
		/// Raw network-form defaults keyed by device type; GetDefaultValue converts them for
		/// display.
		/// </summary>
		private Dictionary<DeviceTypeInfo, string> defaultValues;
		private System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag;
		private System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag;
		private MessageTypes messagesThatThisTagIsUsedIn;
		private MessageTypes messagesThatRequireThisTag;
		private bool showThisTagInTheGrid;


		/// <summary>
		/// Validate reports problems as a returned message, with an empty string meaning valid; the
		/// two conversion methods return values instead.
		/// </summary>
		public abstract string GetDisplayValue( string value );
		public abstract string ParseDisplayValue( string value );
		public abstract string Validate( ValidationType validationType, string valueToValidate );

		protected DeviceTagInfo( string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid )
		{
			this.name = name;
			this.defaultValues = defaultValues;
			this.description = description;
			this.devicesThatUseThisTag = devicesThatUseThisTag;
			this.devicesThatCanWriteThisTag = devicesThatCanWriteThisTag;
			this.messagesThatThisTagIsUsedIn = messagesThatThisTagIsUsedIn;
			this.messagesThatRequireThisTag = messagesThatRequireThisTag;
			this.showThisTagInTheGrid = showThisTagInTheGrid;

			// A tag no device uses cannot have writers. An empty use list comes from None in the
			// XML, since an empty value there means all types.
			if ( ( this.devicesThatUseThisTag.Count == 0 ) && ( this.devicesThatCanWriteThisTag.Count != 0 ) )
			{
				throw new ConfigurationFileException(Resources.DevicesThatUseTagIsEmptyButDevicesThatCanWriteIsNot);
			}

			// Every writer must also be a user; for example, writers A and B with users A alone
			// throws.
			if ( this.devicesThatUseThisTag.Count != 0 )
			{
				foreach ( DeviceTypeInfo currentDeviceTypeInfo in this.devicesThatCanWriteThisTag )
				{
					if ( !this.devicesThatUseThisTag.Contains( currentDeviceTypeInfo ) )
					{
						throw new ConfigurationFileException(Resources.DevicesThatCanWriteTagIsNotInDevicesThatUseTag);
					}
				}
			}

			// Required messages must lie within the messages that carry the tag, but only one
			// shared flag is needed. Used-in A with required A|B passes, while used-in A with
			// required B throws.
			if ( ( this.messagesThatThisTagIsUsedIn == 0 ) && ( this.messagesThatRequireThisTag != 0 ) )
			{
				throw new ConfigurationFileException(Resources.MessagesThatTagIsUsedInIsEmptyButMessagesThatRequireTagIsNot);
			}

			if ( ( this.messagesThatRequireThisTag != 0 ) && ( ( this.messagesThatThisTagIsUsedIn & this.messagesThatRequireThisTag ) == 0 ) )
			{
				throw new ConfigurationFileException(Resources.MessagesThatRequireTagIsNotInMessagesThatTagIsUsedIn);
			}
		}

		public string Description
		{
			get { return description; }
		}
		public System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> DevicesThatCanUseThisTag
		{
			get { return devicesThatUseThisTag; }
		}
		public System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> DevicesThatCanWriteThisTag
		{
			get { return devicesThatCanWriteThisTag; }
		}
		public MessageTypes MessagesThatRequireThisTag
		{
			get { return messagesThatRequireThisTag; }
		}
		public MessageTypes MessagesThatThisTagIsUsedIn
		{
			get { return messagesThatThisTagIsUsedIn; }
		}
		public string Name
		{
			get { return name; }
		}
		public bool ShowThisTagInTheGrid
		{
			get { return showThisTagInTheGrid; }
		}

		/// <summary>
		/// Returns the default converted to display form, or an empty string when this device type
		/// has none; a null deviceTypeInfo makes TryGetValue throw ArgumentNullException.
		/// </summary>
		public string GetDefaultValue( DeviceTypeInfo deviceTypeInfo )
		{
			string rawValue;

			if ( this.defaultValues.TryGetValue( deviceTypeInfo, out rawValue ) )
			{
				return this.GetDisplayValue( rawValue );
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Provides information about a particular device tag including validation.
	/// </summary>
	/// <remarks>
	/// There are cases where a tag which represents an IP address value expects that the
	/// value is specified in a textual form of, for example: 192.168.1.11
	/// However the value that is sent on the network is unsigned integer value.
	/// To handle such cases the DeviceTagInfo objects are expected to know how to
	/// convert between the two.
	/// </remarks>
	public class IntegerDeviceTagInfo : DeviceTagInfo
	{
		private int minValue;
		private int maxValue;
		/// <summary>
		/// Null when the XML gave no network range; the NetworkMinValue and NetworkMaxValue
		/// properties then fall back to the display range.
		/// </summary>
		private int? networkMinValue;
		private int? networkMaxValue;

		public IntegerDeviceTagInfo( string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, int minValue, int maxValue, int? networkMinValue, int? networkMaxValue )
			: base( name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid )
		{
			this.maxValue = maxValue;
			this.minValue = minValue;
			if ( networkMinValue.HasValue )
			{
				this.networkMinValue = networkMinValue;
			}
			if ( networkMaxValue.HasValue )
			{
				this.networkMaxValue = networkMaxValue;
			}
		}
		public int MinValue
		{
			get { return minValue; }
		}
		public int MaxValue
		{
			get { return maxValue; }
		}
		public int NetworkMinValue
		{
			get { return this.networkMinValue.HasValue ? this.networkMinValue.Value : this.MinValue; }
		}
		public int NetworkMaxValue
		{
			get { return this.networkMaxValue.HasValue ? this.networkMaxValue.Value : this.MaxValue; }
		}

		public override string GetDisplayValue( string value )
		{
			// Parses the value as uint and prints it back, which turns text such as "007" into
			// "7"; a negative or non-numeric value throws.
			uint uintValue = uint.Parse( value, CultureInfo.InvariantCulture );
			return uintValue.ToString( CultureInfo.InvariantCulture );
		}

		public override string ParseDisplayValue( string value )
		{
			// Display and network forms are the same text for integers.
			return value;
		}

		public override string Validate( ValidationType validationType, string valueToValidate )
		{
			if ( string.IsNullOrEmpty( valueToValidate ) )
			{
				return Resources.EmptyStringPassedToValidate;
			}

			uint tempValue;
			// Negative numbers fail here because the value is parsed as unsigned; uint.TryParse
			// without a culture argument uses the current culture.
			if ( !uint.TryParse( valueToValidate, out tempValue ) )
			{
				return string.Format( CultureInfo.InvariantCulture, Resources.ValueIsNotAValidUnsignedInt, valueToValidate );
			}

			// Network checks use the network bounds and UI checks use the display bounds; any
			// other ValidationType gets only the format check. The int bounds are compared with
			// the uint value as long, so a negative bound still compares correctly. For example,
			// with range 1..100 and network range 0..100, "0" passes network validation but fails
			// UI validation.
			if ( validationType == ValidationType.Network )
			{
				if ( tempValue < this.NetworkMinValue || this.NetworkMaxValue < tempValue )
				{
					return string.Format( CultureInfo.InvariantCulture, Resources.ValueIsNotInRange, tempValue, this.NetworkMinValue, this.NetworkMaxValue );
				}
			}
			if ( validationType == ValidationType.UI )
			{
				if ( tempValue < this.MinValue || this.MaxValue < tempValue )
				{
					return string.Format( CultureInfo.InvariantCulture, Resources.ValueIsNotInRange, tempValue, this.MinValue, this.MaxValue );
				}
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// MAC addresses travel as twelve hex digits with no separators and are shown as
	/// colon-separated pairs.
	/// </summary>
	public class MacAddressDeviceTagInfo : DeviceTagInfo
	{
		public MacAddressDeviceTagInfo( string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid )
			: base( name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid )
		{
		}

		public override string GetDisplayValue( string value )
		{
			if ( string.IsNullOrEmpty( value ) )
			{
				return string.Empty;
			}

			StringBuilder stringBuilder = new StringBuilder();

			// Copies all but the last two characters, adding a colon after each odd index, then
			// appends the final pair so no trailing colon appears. For "0011AABBCCDD" the loop
			// yields "00:11:AA:BB:CC:" and the result is "00:11:AA:BB:CC:DD". The input needs at
			// least two characters for the final Substring.
			for ( int i = 0; i < value.Length - 2; i++ )
			{
				stringBuilder.Append( value.Substring( i, 1 ) );

				if ( ( i % 2 ) == 1 )
				{
					stringBuilder.Append( ":" );
				}
			}
			stringBuilder.Append( value.Substring( value.Length - 2 ) );

			return stringBuilder.ToString();
		}

		public override string ParseDisplayValue( string value )
		{
			if ( string.IsNullOrEmpty( value ) )
			{
				return string.Empty;
			}

			// Removing every colon restores the raw twelve-digit form that Validate expects.
			return value.Replace( ":", string.Empty );
		}

		public override string Validate( ValidationType validationType, string valueToValidate )
		{
			if ( string.IsNullOrEmpty( valueToValidate ) )
			{
				return Resources.EmptyStringPassedToValidate;
			}

			// The length check runs on the raw form, so a display value with colons (17
			// characters) is rejected and must go through ParseDisplayValue first.
			if ( valueToValidate.Length != 12 )
			{
				return string.Format( CultureInfo.InvariantCulture, Resources.ValueIsNotAValidMacAddress, valueToValidate );
			}

			ulong macAddress;
			// HexNumber accepts hex digits without a 0x prefix; twelve digits always fit in a
			// ulong, so the parsed number is not used further.
			if ( !ulong.TryParse( valueToValidate, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out macAddress ) )
			{
				return string.Format( CultureInfo.InvariantCulture, Resources.ValueIsNotAValidHexNumber, valueToValidate );
			}
			return string.Empty;
		}
	}

	public class StringDeviceTagInfo : DeviceTagInfo
	{
		/// <summary>
		/// Read only when Validate runs for the network; it is set only by the longer constructor
		/// and is otherwise false.
		/// </summary>
		private bool allowEmptyStrings;
		private int maxLength;

		public StringDeviceTagInfo( string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, int maxLength )
			: base( name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid )
		{
			this.maxLength = maxLength;
		}
		public StringDeviceTagInfo( string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, System.Collections.ObjectModel.ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, int maxLength, bool allowEmptyStrings )
			: this( name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, maxLength )
		{
			this.allowEmptyStrings = allowEmptyStrings;
		}
		public bool AllowEmptyStrings
		{
			get { return allowEmptyStrings; }
		}
		public int MaxLength
		{
			get { return maxLength; }
		}

		public override string GetDisplayValue( string value )
		{
			return value;
		}
		
		public override string ParseDisplayValue( string value )
		{
			return value;
		}
		
		public override string Validate( ValidationType validationType, string valueToValidate )
		{
			// Empty values pass only for network validation on tags that allow them; UI validation
			// of an empty value still fails below.
			if ( validationType == ValidationType.Network && this.allowEmptyStrings )
			{
				if ( string.IsNullOrEmpty( valueToValidate ) || valueToValidate.Length == 0 )
				{
					return string.Empty;
				}
			}
			if ( string.IsNullOrEmpty( valueToValidate ) )
			{
				return Resources.EmptyStringPassedToValidate;
			}
			// For example, with MaxLength 16 a 17-character value fails, and the message reports
			// the allowed range as 0 to MaxLength.
			if ( ( valueToValidate.Length == 0 ) || ( valueToValidate.Length > this.maxLength ) )
			{
				return string.Format( CultureInfo.InvariantCulture, Resources.ValuesLengthIsNotInRange, valueToValidate, 0, this.MaxLength );
			}
			return string.Empty;
		}
	}
}
