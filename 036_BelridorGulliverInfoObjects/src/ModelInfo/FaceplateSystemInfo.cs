/*
 * Loads one faceplate system's catalogue row and answers colour questions about it, each by a
 * separate stored-procedure lookup keyed on a faceplate or button colour id. Fetch checks the
 * shared model-info cache first, and only a row that is found is cached. The colour groups are
 * read lazily on first use, and the flat colour list and the finish maps are built from them. The
 * colour lookups read only the first matching row, and most of them fall back to the colour that
 * was passed in when no row matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class FaceplateSystemInfo : ModelInfoComponentObjectBase
	{
		#region Field Definitions

		/// <summary>
		/// Built from AvailableColorGroups on first use, keeping group order and then each group's
		/// colour order.
		/// </summary>
		List<ColorInfo> availableColors;
		List<ColorGroupInfo> availableColorGroups;
		ColorInfo defaultColor;
		ColorInfo deviceColorToUseWithMetal;
		FaceplateSystemGroupInfo faceplateSystemGroupInfo;
		uint maximumGangSize;
		/// <summary>
		/// Lock object for building availableColorGroups, which are loaded once and then reused.
		/// </summary>
		object availableColorGroupLocker = new object();

		#endregion

		private FaceplateSystemInfo() : base(ModelInfoObjectType.FaceplateSystemInfo) { }

		#region Property Definitions

		public ColorInfo DefaultColor
		{
			get { return defaultColor; }
		}

		public ColorInfo DeviceColorToUseWithMetal
		{
			get { return deviceColorToUseWithMetal; }
		}

		[Obsolete("Faceplate group is not derived from faceplate system any more, now the mapping is between faceplate system + csdtype to faceplate system group")]
		public FaceplateSystemGroupInfo FaceplateSystemGroupInfo
		{
			get { return faceplateSystemGroupInfo; }
		}

		public ReadOnlyCollection<ColorInfo> AvailableColors
		{
			get
			{
				// Calling this touches AvailableColorGroups, so the first call can start the group
				// query.
				if (availableColors == null)
				{
					var colors = new List<ColorInfo>();
					foreach (ColorGroupInfo colorGroupInfo in AvailableColorGroups)
					{
						foreach (ColorInfo colorInfo in colorGroupInfo.Colors)
						{
							colors.Add(colorInfo);
						}
					}
					availableColors = colors;
				}
				return availableColors.AsReadOnly();
			}
		}

		public ReadOnlyCollection<ColorGroupInfo> AvailableColorGroups
		{
			get
			{
				if (availableColorGroups == null)
				{
					// The list is filled in a local variable and assigned only when complete, so
					// other readers never see a half-filled list through the field.
					lock (availableColorGroupLocker)
					{
						var availableColorGrp = new List<ColorGroupInfo>();

						using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ColorGroupFromFpSysInfo", true))
						{
							provider.Add("@FaceplateSystemInfoID", Id);

							IBelridorDataReader reader = provider.ExecuteReader();
							while (reader.Read())
							{
								// Each row holds only a group id, so each group is resolved
								// through ColorGroupInfo.Fetch.
								availableColorGrp.Add(ColorGroupInfo.Fetch(reader.GetNotNullUInt32("ColorGroupInfoID")));
							}
						}
						availableColorGroups = availableColorGrp;
					}
				}
				return availableColorGroups.AsReadOnly();
			}
		}

		public FaceplateSystem FaceplateSystem
		{
			// The record id is used directly as the FaceplateSystem enum value, so the catalogue
			// ids must match the enum numbering.
			get { return (FaceplateSystem)Id; }
		}

		public uint MaximumGangSize
		{
			get { return maximumGangSize; }
		}

		#endregion

		#region InfoObject Creation

		public static FaceplateSystemInfo Fetch(uint id)
		{
			// A cache hit returns the shared instance without touching the database.
			FaceplateSystemInfo faceplateSystemInfo = (FaceplateSystemInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.FaceplateSystemInfo, id);

			if (faceplateSystemInfo == null)
			{
				faceplateSystemInfo = new FaceplateSystemInfo();

				faceplateSystemInfo.DBFetch(id);

				// When no row matched, HasValidId is false, so null is returned and nothing is
				// cached; a later call for the same id queries again.
				if (faceplateSystemInfo.HasValidId == false)
				{
					faceplateSystemInfo = null;
				}
				else
				{
					ModelInfoController.GetController().ModelInfoObjectCache.Add(faceplateSystemInfo);
				}
			}

			return faceplateSystemInfo;
		}

		#endregion

		#region Database Access

		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FaceplateSystemInfo", true))
			{
				provider.Add("@FaceplateSystemInfoID", id);

				IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		protected void DBFetchByModelInfo(uint modelInfoId)
		{
			using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("Sel_FaceplateSystemDefaultColor", true))
			{
				provider.Add("@ModelInfoId", modelInfoId);

				IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			Id = reader.GetNotNullUInt32("FaceplateSystemInfoID");
			// The default colour and the metal device colour are resolved eagerly, so building
			// this object also fetches both colours.
			defaultColor = ColorInfo.Fetch(reader.GetNotNullUInt32("DefaultColorInfoID"));

			deviceColorToUseWithMetal = ColorInfo.Fetch(reader.GetNotNullUInt32("DeviceColorInfoIDToUseWithMetal"));

			maximumGangSize = reader.GetNotNullUInt32("MaximumGangSize");
			// The group id column may be null; the group is resolved only when the column has a
			// value, otherwise faceplateSystemGroupInfo stays null.
			if (reader.GetUInt32("FaceplateSystemGroupInfoID").HasValue)
			{
				faceplateSystemGroupInfo = FaceplateSystemGroupInfo.Fetch(reader.GetUInt32("FaceplateSystemGroupInfoID").Value);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Null input gives null. For QSG, the first row with a non-null ButtonColorInfoID wins.
		/// For systems other than Palladiom, PalladiomInternational and Tektonic, the first row's
		/// button colour wins. In every other case, including when no row is found, the faceplate
		/// colour itself is returned.
		/// </summary>
		public ColorInfo GetButtonColor(ColorInfo fpColorInfo)
		{
			if (fpColorInfo != null)
			{
				if (FaceplateSystem == FaceplateSystem.QSG)
				{
					using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DetailsFromFpColorOfQSG", true))
					{
						provider.Add("@FaceplateColorInfoID", fpColorInfo.Id);

						IBelridorDataReader reader = provider.ExecuteReader();

						while (reader.Read())
						{
							uint? buttonColorInfoId = reader.GetUInt32("ButtonColorInfoID");

							if (buttonColorInfoId != null)
							{
								return ColorInfo.Fetch((uint)buttonColorInfoId);
							}
						}
					}
				}
				else if (FaceplateSystem != FaceplateSystem.Palladiom && FaceplateSystem != FaceplateSystem.PalladiomInternational && FaceplateSystem != FaceplateSystem.Tektonic)
				{
					using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_BtnColorFromFaceplateColor", true))
					{
						provider.Add("@FaceplateColorInfoID", fpColorInfo.Id);

						IBelridorDataReader reader = provider.ExecuteReader();

						while (reader.Read())
						{
							// Returning inside the loop means only the first row is ever used.
							return ColorInfo.Fetch(reader.GetNotNullUInt32("SeeTouchButtonColorInfoID"));
						}
					}
				}
				//Return fpColorInfo in other cases.
				return fpColorInfo;
			}
			return null;
		}

		/// <summary>
		/// Only QSG has stripes: every other system gives null. A QSG with no matching row, or with
		/// a null input, gives back fpColorInfo.
		/// </summary>
		public ColorInfo GetStripeColor(ColorInfo fpColorInfo)
		{
			if (FaceplateSystem == FaceplateSystem.QSG)
			{
				if (fpColorInfo != null)
				{
					using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DetailsFromFpColorOfQSG", true))
					{
						provider.Add("@FaceplateColorInfoID", fpColorInfo.Id);

						IBelridorDataReader reader = provider.ExecuteReader();

						while (reader.Read())
						{
							return ColorInfo.Fetch(reader.GetNotNullUInt32("StripeColorInfoID"));
						}
					}
				}

				return fpColorInfo;
			}

			return null;
		}

		/// <summary>
		/// Non-null only for PalladiomInternational when a sensor-colour row exists; every other
		/// case gives null.
		/// </summary>
		public ColorInfo GetThermostatSensorColor(ColorInfo fpColorInfo)
		{
			ColorInfo sensorColorInfo = null;

			if ((FaceplateSystem == FaceplateSystem.PalladiomInternational) && (fpColorInfo != null))
			{
				using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_SENSORCOLORFROMFACEPLATECOLOR", true))
				{
					provider.Add("@FaceplateColorInfoID", fpColorInfo.Id);

					IBelridorDataReader reader = provider.ExecuteReader();

					if (reader.Read())
					{
						sensorColorInfo = ColorInfo.Fetch(reader.GetNotNullUInt32("SensorCOLORID"));
					}
				}
			}

			return sensorColorInfo;
		}

		/// <summary>
		/// Looks up by faceplate colour alone. When no row matches, or the input is null, the
		/// faceplate colour is returned unchanged.
		/// </summary>
		public ColorInfo GetDeviceColor(ColorInfo fpColorInfo)
		{
			if (fpColorInfo != null)
			{
				using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DeviceColorFaceplateColor", true))
				{
					provider.Add("@FaceplateColorInfoID", fpColorInfo.Id);

					IBelridorDataReader reader = provider.ExecuteReader();

					while (reader.Read())
					{
						return ColorInfo.Fetch(reader.GetNotNullUInt32("DeviceColorInfoID"));
					}
				}
			}

			return fpColorInfo;
		}

		/// <summary>
		/// Passing model id 0 skips the model check in CanDeviceHasDifferentColor, so any device
		/// may take its own colour.
		/// </summary>
		public ColorInfo GetDeviceColor(ColorInfo fpColorInfo, bool isFaceplateSystemAware)
		{
			return ExtractDeviceColorFromModelInfo(fpColorInfo, isFaceplateSystemAware, 0);
		}

		public ColorInfo GetDeviceColor(ColorInfo fpColorInfo, bool isFaceplateSystemAware, uint modelInfoId)
		{
			return ExtractDeviceColorFromModelInfo(fpColorInfo, isFaceplateSystemAware, modelInfoId);
		}

		/// <summary>
		/// Palladiom thermostats and keypads always keep the faceplate colour. Otherwise a
		/// system-aware call with a colour first tries the lookup keyed on colour, system and
		/// model. If that finds nothing, it falls back to the colour-only GetDeviceColor, which
		/// itself can return the faceplate colour.
		/// </summary>
		private ColorInfo ExtractDeviceColorFromModelInfo(ColorInfo fpColorInfo, bool isFaceplateSystemAware, uint modelInfoId)
		{
			if (CanDeviceHasDifferentColor(modelInfoId))
			{
				if (fpColorInfo != null && isFaceplateSystemAware)
				{
					//This function is used to retrieve the device color irrespective of the faceplatecolor and faceplatesystem.Since the engraved color should
					//match with device color and there is no guarantee that the faceplatecolor and faceplatesystem will be same among different servers(PD/MD/BACnet/Pico),configuring the device 
					//color irrepective of the these, 
					using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_DEVICECOLORFRMFPSYS", true))
					{
						provider.Add("@FACEPLATECOLORINFOID", fpColorInfo.Id);
						provider.Add("@FACEPLATESYSTEMID", (int)Id);
						provider.Add("@MODELINFOID", (int)modelInfoId);

						IBelridorDataReader reader = provider.ExecuteReader();

						while (reader.Read())
						{
							return ColorInfo.Fetch(reader.GetNotNullUInt32("DeviceColorInfoID"));
						}
					}
				}

				return GetDeviceColor(fpColorInfo);
			}

			return fpColorInfo;
		}

		/// <summary>
		/// Returns true unless the model is found, has ControlStationDeviceInfo, and is either a
		/// Palladiom thermostat device class or a Palladiom keypad. So an id of 0 or an unknown
		/// model gives true.
		/// </summary>
		private bool CanDeviceHasDifferentColor(uint modelInfoId)
		{
			bool result = true;
			ModelInfo modelInfo = null;

			if (modelInfoId > 0)
			{
				modelInfo = ModelInfo.Fetch(modelInfoId);
			}

			if ((modelInfo != null) && (modelInfo.ControlStationDeviceInfo != null))
			{
				if (modelInfo.ControlStationDeviceInfo.DeviceClassType.IsDeviceClassForPalladiomThermostat() ||
						modelInfo.IsPalladiomKeypad())
				{
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Null button colour gives null. With no mapping row, the result is the colour with the
		/// fixed id 7 rather than the button colour.
		/// </summary>
		public ColorInfo GetButtonEngravingTextColor(ColorInfo btnColorInfo)
		{
			if(btnColorInfo != null)
			{
				using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_BtnEngrTxtClrByBtnClr", true))
				{
					provider.Add("@ButtonColorInfoID", btnColorInfo.Id);
					IBelridorDataReader reader = provider.ExecuteReader();
					while(reader.Read())
					{
						return ColorInfo.Fetch(reader.GetNotNullUInt32("ButtonEngravingTextColorInfoID"));
					}
				}
				return ColorInfo.Fetch(7);
			}
			return null;
		}

		/// <summary>
		/// Uses the faceplateSystem argument, not this instance's system, in the lookup. It falls
		/// back to colour id 7 like the button lookup.
		/// </summary>
		public ColorInfo GetFaceplateEngravingTextColor(ColorInfo faceplateColorInfo, FaceplateSystem faceplateSystem)
		{
			if (faceplateColorInfo != null)
			{
				using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SP_GetFPEngrClrByFPClr", true))
				{
					provider.Add("@FaceplateColorInfoID", faceplateColorInfo.Id);
					provider.Add("@FaceplateSystemId", (uint)faceplateSystem);
					IBelridorDataReader reader = provider.ExecuteReader();
					while (reader.Read())
					{
						return ColorInfo.Fetch(reader.GetNotNullUInt32("FPEngrTextColorInfoID"));
					}
				}
				return ColorInfo.Fetch(7);
			}
			return null;
		}

		/// <summary>
		/// A colour found in no available group, or a null colour, gives ColorFinish.Unknown.
		/// </summary>
		public ColorFinish GetColorFinish(ColorInfo colorInfo)
		{
			ColorGroupInfo colorGroup = GetColorGroup(colorInfo);
			if (colorGroup != null)
			{
				return colorGroup.Finish;
			}
			return ColorFinish.Unknown;
		}

		public ColorFinish GetColorFinishType(ColorInfo colorInfo)
		{
			ColorGroupInfo colorGroup = GetColorGroup(colorInfo);
			if (colorGroup != null)
			{
				return colorGroup.FinishType;
			}
			return ColorFinish.Unknown;
		}

		/// <summary>
		/// Groups are searched in load order and the first group containing the colour wins, so a
		/// colour listed in two groups always maps to the earlier one.
		/// </summary>
		public ColorGroupInfo GetColorGroup(ColorInfo colorInfo)
		{
			if (colorInfo != null)
			{
				foreach (ColorGroupInfo colorGroup in AvailableColorGroups)
				{
					if (colorGroup.Colors.Contains(colorInfo))
					{
						return colorGroup;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Groups that share a Finish are merged under one key, and each colour is added once. For
		/// example, groups G1 (Finish F: red, white) and G2 (Finish F: white, black) give F → [red,
		/// white, black].
		/// </summary>
		public Dictionary<ColorFinish, List<ColorInfo>> GetColorFinishColorInfoMap()
		{
			Dictionary<ColorFinish, List<ColorInfo>> map = new Dictionary<ColorFinish, List<ColorInfo>>();

			foreach (ColorGroupInfo colorGroup in AvailableColorGroups)
			{
				if (!map.ContainsKey(colorGroup.Finish))
				{
					map.Add(colorGroup.Finish, new List<ColorInfo>());
				}

				foreach (ColorInfo color in colorGroup.Colors)
				{
					if (!map[colorGroup.Finish].Contains(color))
					{
						map[colorGroup.Finish].Add(color);
					}
				}
			}

			return map;
		}

		/// <summary>
		/// Same merge as GetColorFinishColorInfoMap but keyed by FinishType; the SortedDictionary
		/// orders the keys by their enum value.
		/// </summary>
		public SortedDictionary<ColorFinish, List<ColorInfo>> GetColorFinishTypeColorInfoMap()
		{
			SortedDictionary<ColorFinish, List<ColorInfo>> map = new SortedDictionary<ColorFinish, List<ColorInfo>>();

			foreach (ColorGroupInfo colorGroup in AvailableColorGroups)
			{
				if (!map.ContainsKey(colorGroup.FinishType))
				{
					map.Add(colorGroup.FinishType, new List<ColorInfo>());
				}

				foreach (ColorInfo color in colorGroup.Colors)
				{
					if (!map[colorGroup.FinishType].Contains(color))
					{
						map[colorGroup.FinishType].Add(color);
					}
				}
			}

			return map;
		}

		#endregion
	}
}
