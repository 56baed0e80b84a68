/*
 * Answers questions about load types and control types. It clamps a proposed level into the range
 * a control type accepts, gives each control type's minimum and maximum, and maps a load type to
 * its control type and wiring control type. The level methods are static switches that need no
 * data. The load-type mappings come from one reference-database query, which fills a dictionary on
 * first use; this instance then reuses it. Callers reach an instance through GetReference or
 * Instance, and both ask the replaceable static resolver. The default load type for a control type
 * is queried fresh on every call.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	public class LoadTypeReference : ILoadTypeReference
	{
		/// <summary>
		/// One row of load-type reference data: the control type and wiring control type that the
		/// database assigns to a load type.
		/// </summary>
		private struct LoadTypeReferenceData
		{
			public ControlType ControlType;
			public WiringControlType WiringControltype;
		}
		/// <summary>
		/// Null until first read through LoadTypeReferenceDataDictionary; afterwards it holds one
		/// entry per load type returned by the query.
		/// </summary>
		private Dictionary<LoadType, LoadTypeReferenceData> loadTypeReferenceDataDictionary;
		/// <summary>
		/// A proposed level equal to this value is returned untouched by
		/// GetValidLevelForGivenControlTypeAndLevel, before any clamping.
		/// </summary>
		private const int UnaffectedLevelValue = -1;
		/// <summary>
		/// Both GetReference and Instance go through this resolver, so assigning a different one
		/// changes which instance every caller receives.
		/// </summary>
		public static ILoadTypeReferenceResolver LoadTypeReferenceResolver { get; set; } = new SingletonLoadTypeReferenceResolver();
		public static ILoadTypeReference GetReference()
		{
			return LoadTypeReferenceResolver.ResolveLoadTypeReference();
		}
		internal LoadTypeReference() { }
		public static ILoadTypeReference Instance
		{
			get
			{
				return GetReference();
			}
		}
		/// <summary>
		/// Builds and fills the dictionary on the first read that completes; later reads return the
		/// same dictionary without querying again.
		/// </summary>
		private Dictionary<LoadType, LoadTypeReferenceData> LoadTypeReferenceDataDictionary
		{
			get
			{
				if (loadTypeReferenceDataDictionary == null)
				{
					var populatedDictionary = new Dictionary<LoadType, LoadTypeReferenceData>();
					PopulateLoadTypeReferenceDataDictionary(populatedDictionary);
					loadTypeReferenceDataDictionary = populatedDictionary;
				}
				return loadTypeReferenceDataDictionary;
			}
		}
		/// <summary>
		/// Clamps a level to the range of its control type. Control types without a case, and
		/// levels already in range, fall through and are returned unchanged. For example, Fan with
		/// 95 gives 80 and Fan with 0 gives 1, Drapes with 12000 gives 10000, and CleanContact with
		/// 300 gives 255.
		/// </summary>
		public static int GetValidLevelForGivenControlTypeAndLevel(ControlType controlType, int proposedLevel)
		{
			if (UnaffectedLevelValue == proposedLevel)
				return proposedLevel;
			switch (controlType)
			{
				case ControlType.Flag:
				case ControlType.Flag2:
				case ControlType.VoltageOutput:
					{
						if (proposedLevel < 0)
							return 0;
						else if (proposedLevel > 100)
							return 100;
					}
					break;
				// Motion levels above 100 are capped at 100 unless they are exactly 65281, 65280
				// or a value defined in OccupancyScenes, which are returned as given; negative
				// levels become 0.
				case ControlType.Motion:
					{
						if (proposedLevel < 0)
							return 0;
						else if (proposedLevel > 100)
						{
							if (proposedLevel.Equals(65281)
								|| proposedLevel.Equals(65280)
								|| Enum.IsDefined(typeof(OccupancyScenes), (uint)proposedLevel))
							{
								return proposedLevel;
							}
							else
								return 100;
						}
					}
					break;
				case ControlType.Spectrum:
				case ControlType.FocusMeterLed:
				case ControlType.PWMVoltageOutput:
				case ControlType.Audio:
					{
						if (proposedLevel > 100)
							return 100;
						else if (proposedLevel <= 0)
							return 0;
					}
					break;
				case ControlType.Fan:
					{
						if (proposedLevel > 80)
							return 80;
						else if (proposedLevel < 1)
							return 1;
					}
					break;
				// Only levels that match one of the five named LevelValuesForFanSpeedControlType
				// members survive; any other value becomes 0.
				case ControlType.HomeControl:
					{
						LevelValuesForFanSpeedControlType levelValue = (LevelValuesForFanSpeedControlType)proposedLevel;

						switch (levelValue)
						{
							case LevelValuesForFanSpeedControlType.Off:
							case LevelValuesForFanSpeedControlType.Low:
							case LevelValuesForFanSpeedControlType.Medium:
							case LevelValuesForFanSpeedControlType.MediumHigh:
							case LevelValuesForFanSpeedControlType.High:
								return proposedLevel;
							default:
								return 0;
						}
					}
				case ControlType.StructuralShadeController:
				case ControlType.Drapes:
				case ControlType.ArrayShade:
					{
						if (proposedLevel < 0)
							return 0;
						else if (proposedLevel > 10000)
							return 10000;
					}
					break;
				case ControlType.CleanContact:
				case ControlType.CleanContact2:
					{
						if (proposedLevel < 0)
							return 0;
						else if (proposedLevel > 255)
							return 255;
					}
					break;
			}
			return proposedLevel;
		}
		/// <summary>
		/// Queries the database with the control type and the configured product type. With no rows
		/// the result stays Incandescent, and with several rows the last one read wins.
		/// </summary>
		public LoadType GetDefaultLoadTypeForControlType(ControlType controlType)
		{
			LoadType dctloadType = LoadType.Incandescent;
			IDBProvider provider = null;

			using (provider = DataAccessManager.NewReferenceInfoProvider("sel_DefLoadTypeForControlType", true))
			{
				provider.Add("@ControlTypeID", (uint)controlType);
				provider.Add("@ProductInfoID", (uint)GulliverConfiguration.Instance.ProductType);
				IBelridorDataReader reader = provider.ExecuteReader();

				while (reader.Read())
				{
					dctloadType = (LoadType)reader.GetNotNullUInt32("LoadTypeId");
				}
			}
			return dctloadType;
		}

		public ControlType GetControlTypeForGivenLoadType(LoadType loadType)
		{
			return GetLoadTypeReferenceData(loadType).ControlType;
		}

		public WiringControlType GetWiringControlTypeForGivenLoadType(LoadType loadType)
		{
			return GetLoadTypeReferenceData(loadType).WiringControltype;
		}

		/// <summary>
		/// Fan tops out at 80, the CleanContact types at 255, and the shade and drape types at
		/// 10000. Every other control type, including unlisted ones, tops out at 100.
		/// </summary>
		public static int GetMaxLevelForGivenControlType(ControlType controlType)
		{
			int maxLevel = 0;

			switch (controlType)
			{
				case ControlType.Flag:
				case ControlType.Flag2:
				case ControlType.VoltageOutput:
					maxLevel = 100;
					break;
				case ControlType.Motion:
					maxLevel = 100;
					break;
				case ControlType.Fan:
					maxLevel = 80;
					break;
				case ControlType.CleanContact:
				case ControlType.CleanContact2:
					maxLevel = 255;
					break;
				case ControlType.Spectrum:
				case ControlType.PWMVoltageOutput:
				case ControlType.Audio:
					maxLevel = 100;
					break;
				case ControlType.StructuralShadeController:
				case ControlType.Drapes:
				case ControlType.ArrayShade:
					maxLevel = 10000;
					break;
				default:
					maxLevel = 100;
					break;
			}
			return maxLevel;
		}

		/// <summary>
		/// Fan is the only control type with a minimum of 1; every other type, listed or not,
		/// returns 0.
		/// </summary>
		public static int GetMinLevelForGivenControlType(ControlType controlType)
		{
			int minLevel = 0;

			switch (controlType)
			{
				case ControlType.Flag:
				case ControlType.Flag2:
				case ControlType.VoltageOutput:
					minLevel = 0;
					break;
				case ControlType.Motion:
					minLevel = 0;
					break;
				case ControlType.Fan:
					minLevel = 1;
					break;
				case ControlType.CleanContact:
				case ControlType.CleanContact2:
					minLevel = 0;
					break;
				case ControlType.Spectrum:
				case ControlType.PWMVoltageOutput:
				case ControlType.Audio:
					minLevel = 0;
					break;
				case ControlType.StructuralShadeController:
				case ControlType.Drapes:
				case ControlType.ArrayShade:
					minLevel = 0;
					break;
				default:
					minLevel = 0;
					break;
			}
			return minLevel;
		}

		/// <summary>
		/// Reads every row of the load-type reference data into the given dictionary, keyed by
		/// LoadTypeID; a duplicate LoadTypeID makes Dictionary.Add throw ArgumentException.
		/// </summary>
		private void PopulateLoadTypeReferenceDataDictionary(Dictionary<LoadType, LoadTypeReferenceData> loadTypeReferenceDataDictionary)
		{
			using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_LoadTypeReferenceData", true))
			{
				IBelridorDataReader reader = provider.ExecuteReader();
				while (reader.Read())
				{
					LoadTypeReferenceData loadTypeReferenceData = new LoadTypeReferenceData();
					loadTypeReferenceData.ControlType = (ControlType)reader.GetNotNullUInt32("ControlTypeID");
					loadTypeReferenceData.WiringControltype = (WiringControlType)reader.GetNotNullUInt32("WiringControlTypeId");
					LoadType loadType = (LoadType)reader.GetNotNullUInt32("LoadTypeID");
					loadTypeReferenceDataDictionary.Add(loadType, loadTypeReferenceData);
				}
			}
		}

		private LoadTypeReferenceData GetLoadTypeReferenceData(LoadType loadType)
		{
			// Reading the property fills the dictionary on first use, so the checks below on the
			// backing field never see it null.
			var dictionaryVariable = LoadTypeReferenceDataDictionary;
			#region Contracts

			if (loadTypeReferenceDataDictionary.ContainsKey(loadType))
			{
				return loadTypeReferenceDataDictionary[loadType];
			}

			else
			{
				// A load type with no row in the reference data is reported as an invalid argument
				// rather than given a default mapping.
				throw new BelridorInvalidArgumentException(I18NStringKey.InvalidLoadTypeKey);
			}
			#endregion
		}
	}
}
