/*
 * Wraps one DiscoveredDeviceTag for binding, and most reads pass straight through to it. Value and
 * DisplayValue both return the converted display value, while NetworkValue returns the value
 * stored in the tag.
 */
namespace Belridor.Gulliver.ModelViews
{
	using Belridor.DeviceIP;

	/// <summary>
	/// Model View class for Discoved Device tags
	/// </summary>
	public class DiscoveredDeviceTagModelView : ModelViewBase
	{
		/// <summary>
		/// Gets/sets the dicovered device
		/// </summary>
		protected DiscoveredDeviceTag DiscoveredDeviceTag { get; set; }

		/// <summary>
		/// Gets description of this device tag
		/// </summary>
		public string Description
		{
			get
			{
				return this.DiscoveredDeviceTag.DeviceTagInfo.Description;
			}
		}

		/// <summary>
		/// Gets/sets the value of a tag in the discovered device that is allowed to be set without restarting the unit
		/// </summary>
		public string Value
		{
			get
			{
				return this.DiscoveredDeviceTag.DisplayValue;
			}

			set
			{
				// New text is validated in safe mode. Only when validation leaves no error is the
				// text stored and a Value change raised.
				this.DiscoveredDeviceTag.Validate(ValidationType.Safe, value);

				// On failure the stored value stays the same and the error remains readable
				// through ValidationError, which is how DiscoveredDeviceModelView collects
				// activation errors.
				if (string.IsNullOrEmpty(this.DiscoveredDeviceTag.ValidationError))
				{
					this.DiscoveredDeviceTag.StoreDisplayValue(value);
					this.OnPropertyChanged(nameof(this.Value));
				}
			}
		}

		/// <summary>
		/// Gets dispaly value after conversion as per <see cref="DeviceTagInfo.ValueDataType"/>
		/// </summary>
		public string DisplayValue
		{
			get { return this.DiscoveredDeviceTag.DisplayValue; }
		}

		/// <summary>
		/// Gets the device tag name
		/// </summary>
		public string TagName
		{
			get
			{
				return this.DiscoveredDeviceTag.Name;
			}
		}

		/// <summary>
		/// Gets validation error, if any
		/// </summary>
		public string ValidationError
		{
			get
			{
				return this.DiscoveredDeviceTag.ValidationError;
			}
		}

		/// <summary>
		/// Gets/sets device tag info
		/// </summary>
		public DeviceTagInfo DeviceTagInfo
		{
			get
			{
				return this.DiscoveredDeviceTag.DeviceTagInfo;
			}

			set
			{
				// Replacing the tag info also changes what Description returns.
				this.DiscoveredDeviceTag.DeviceTagInfo = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the tag is master bit enabled
		/// </summary>
		public bool IsTagWritable
		{
			get
			{
				return this.DiscoveredDeviceTag.IsTagWritable;
			}
		}

		/// <summary>
		/// Gets the tag name
		/// </summary>
		public string Name
		{
			get
			{
				return this.DiscoveredDeviceTag.Name;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this device is dirty - i.e. it has changed and not yet sent to the network
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return this.DiscoveredDeviceTag.IsDirty;
			}
		}

		/// <summary>
		/// Gets a string that was received from the network when the device was first discovered
		/// </summary>
		public string ReceivedString
		{
			get
			{
				return this.DiscoveredDeviceTag.ReceivedString;
			}
		}

		/// <summary>
		/// Gets network dispaly value i.e. what is actually stored in the underlying <see cref="DiscoveredDeviceTag"/>
		/// </summary>
		public string NetworkValue
		{
			get
			{
				return this.DiscoveredDeviceTag.Value;
			}
		}

		/// <summary>
		/// Constructor for DiscoveredDeviceTagModelView
		/// </summary>
		/// <param name="discoveredDeviceTag">discoved device tag</param>
		public DiscoveredDeviceTagModelView(DiscoveredDeviceTag discoveredDeviceTag)
		{
			this.InitializeMyself();
			// Every member dereferences this tag, so it has to be assigned before any of them is
			// used.
			this.DiscoveredDeviceTag = discoveredDeviceTag;
		}

		/// <summary>
		/// Mark the underlying device tag as "Clean"
		/// </summary>
		public void MarkClean()
		{
			// Forwards to the tag; IsDirty reflects the result, as it does for MarkDirty.
			this.DiscoveredDeviceTag.MarkClean();
		}

		/// <summary>
		/// Mark the underlying device tag as "Dirty"
		/// </summary>
		public void MarkDirty()
		{
			this.DiscoveredDeviceTag.MarkDirty();
		}
	}
}
