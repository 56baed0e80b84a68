/*
 * Describes one indicator LED of a component model: whether its brightness and colour can be
 * changed, its colour, its numbering and an optional backlight component type, plus on and off
 * images chosen by colour. Instances are shared through the model info object cache. CreateNew and
 * Fetch both return the cached object for an ID when there is one, and only read the row or the
 * database otherwise.
 */
using System.Drawing;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// ModelInfo object that corresponds to the LED model infos stored in
	/// the Model Info DB. This object is cached via the ModelInfoController.
	/// 
	/// These objects are queried for statically by calling LedInfo.Fetch(1).
	/// </summary>
	public class LedInfo : ModelInfoBareComponentObjectBase
	{
		#region Member Variables

		private bool canLedBrightnessBeChanged;
		private bool canLedColorBeChanged;
		private uint componentNumber;
		private LedColor ledColor;
		private uint number;
		private byte? backlightComponentTypeId;

		#endregion

		private LedInfo() : base(ModelInfoObjectType.LedInfo)
		{
		}

		#region Public Properties

		public bool CanLedBrightnessBeChanged
		{
			get { return this.canLedBrightnessBeChanged; }
		}

		public bool CanLedColorBeChanged
		{
			get { return this.canLedColorBeChanged; }
		}

		public uint ComponentNumber
		{
			get { return this.componentNumber; }
		}

		public LedColor LedColor
		{
			get { return this.ledColor; }
		}

		public uint Number
		{
			get { return this.number; }
		}

		public byte? BacklightComponentTypeId => backlightComponentTypeId;

		/// <summary>
		/// Compares ComponentNumber with InvalidComponentNumber from the base type; the result does
		/// not depend on Id.
		/// </summary>
		public bool IsValid => ComponentNumber != InvalidComponentNumber;

		#region IComponentInfo Members

		public override ComponentType ComponentType
		{
			get { return ComponentType.Led; }
		}

		#endregion

		#endregion

		#region Images

		public System.Drawing.Image GetLedOnImage()
		{
			// Only the three listed colours have images; any other colour value yields null, so
			// callers must handle a missing image.
			switch (this.LedColor)
			{
				case LedColor.Green:
				case LedColor.Red:
				case LedColor.Amber:
					return ModelInfoImages.LEDGreen;
				default: return null;
			}
		}

		public System.Drawing.Image GetLedOffImage()
		{
			switch (this.LedColor)
			{
				case LedColor.Green:
				case LedColor.Red:
				case LedColor.Amber:
					return ModelInfoImages.LEDOff;
				default: return null;
			}
		}
		#endregion

		#region Public Static Methods

		internal static LedInfo CreateNew(IBelridorDataReader reader)
		{
			// The ID is read from the current row first. On a cache hit the row's other columns
			// are ignored, so the cached values win.
			LedInfo info = (LedInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LedInfo, reader.GetNotNullUInt32("LEDInfoID"));
			if (info == null)
			{
				info = new LedInfo();
				info.InitializeFromDatabase(reader);
				ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
			}
			return info;
		}

		public static LedInfo Fetch(uint id)
		{
			LedInfo info = (LedInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LedInfo, id);
			if (info == null)
			{
				info = new LedInfo();
				info.DBFetch(id);
				// When no row gives a valid ID, the object is dropped and not cached, so a later
				// Fetch for the same ID queries the database again.
				if (!info.HasValidId)
				{
					info = null;
				}
				else
				{
					ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
				}
			}
			return info;
		}

		#endregion

		#region Fetch

		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_LedInfo", true))
			{
				provider.Add("@LedInfoID", id);
				IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					this.InitializeFromDatabase(reader);
				}
			}
		}

		#endregion Fetch

		#region Data Access

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			this.Id = reader.GetNotNullUInt32("LEDInfoID");
			this.canLedBrightnessBeChanged = reader.GetBool("CanLEDBrightnessBeChanged");
			this.canLedColorBeChanged = reader.GetBool("CanLEDColorBeChanged");
			// The colour ID maps to a LedColor value by a direct cast, with no range check.
			this.ledColor = (LedColor)reader.GetNotNullUInt32("LEDColorTypeID");
			this.number = reader.GetNotNullUInt32("Number");
			this.componentNumber = reader.GetNotNullUInt32("ComponentNumber");
			// The column name comes from the property name, so renaming BacklightComponentTypeId
			// changes which column is read.
			this.backlightComponentTypeId = reader.GetNullableByte(nameof(BacklightComponentTypeId));
		}

		#endregion Data Access
	}
}
