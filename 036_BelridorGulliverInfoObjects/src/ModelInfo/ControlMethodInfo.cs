/*
 * Loads two lookup tables from the product model database on first use and answers compatibility
 * questions about a fixture's control method, voltage and family. ControlMethodInfoListMap groups
 * the allowed control-method and voltage rows by fixture size. ControlMethodFamilyTypeListMap
 * lists the families each control method permits. Both are static, filled once and shared by every
 * method here. IsAllowed and ContainRestrictionInfo test one proposed option against the fixture's
 * current ones, and GetPropertiesNeedToBeChanged picks replacements for the other two options
 * through the private GetSuitable helpers.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// One database row: a control method and voltage that go together for one fixture size, with
	/// its load type and compatible-voltage value.
	/// </summary>
	public class ControlMethodInfo
	{
		#region--Data Members--
		private UInt32									controlMethodInfoID;		
		private LedFixtureControlMethodType				controlMethod;  
		private LoadType								loadType;
		private VoltageTypes							voltage;

		/// <summary>
		/// Null until ControlMethodInfoListMap first loads it. Every list holds at least one row,
		/// because a list is created only for a row that is about to be added.
		/// </summary>
		private static Dictionary<LedFixtureSizeType, IList<ControlMethodInfo>>						
														controlMethodInfoListMap;

		/// <summary>
		/// Null until ControlMethodFamilyTypeListMap is first read. Every list holds at least one
		/// family.
		/// </summary>
		private static Dictionary<LedFixtureControlMethodType, IList<LedFixtureFamilyType>>
														controlMethodFamilyTypeListMap;

		private VoltageTypes							probableCompatibleVoltages;
		private LedFixtureSizeType						fixtureSizeType;
		private string									voltageTypeCode;
		#endregion

		#region --Constructors--

		private ControlMethodInfo()
		{

		}
		#endregion

		#region--Public Properties--
		public UInt32 ControlMethodInfoID
		{
			get {return this.controlMethodInfoID;}
		}

		public LedFixtureControlMethodType ControlMethod
		{
			get {return this.controlMethod;}
		}

		/// <summary>
		/// Maps the stored VoltageTypes value to the voltage dimension with the same numeric ID.
		/// IsAllowed uses the same ID match in the other direction.
		/// </summary>
		public LedFixtureVoltageType LEDVoltageType
		{
			get { return LedFixtureVoltageType.FromID((int)this.voltage); }
		}

		public string LEDVoltageTypeCode
		{
			get { return this.voltageTypeCode.Trim(); }
		}

		public LoadType LoadType
		{
			// Under the RadionLED product configuration, the three-wire and forward-phase control
			// methods override the load type read from the database.
			get 
			{ 
				if (GulliverConfiguration.Instance.ProductType == ProductType.RadionLED)
				{
					if (this.controlMethod == LedFixtureControlMethodType.ThreeWire) // 3-wire, LOAD should be DynamicLv
						return LoadType.DynamicLv;
					else if (this.controlMethod == LedFixtureControlMethodType.ForwardPhase) // Forward Phase, LOAD should be Hybrid
						return LoadType.Hybrid;
					else
						return this.loadType;
				}
				else
					return this.loadType;
			}
		}

		public VoltageTypes Voltage
		{
			get { return this.voltage; }
		}

		public VoltageTypes ProbableCompatibleVoltages
		{
			get { return this.probableCompatibleVoltages; }
		}

		public static Dictionary<LedFixtureSizeType, IList<ControlMethodInfo>> ControlMethodInfoListMap
		{
			get 
			{ 
				// Loaded once, on the first read, and cached in the static field; every later call
				// returns the same dictionary.
				if(controlMethodInfoListMap == null)
				{
					controlMethodInfoListMap = new Dictionary<LedFixtureSizeType, IList<ControlMethodInfo>>();
					using(IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_CONTROLMETHODINFOALL",true))
					{

                        var reader = provider.ExecuteReader();
						while(reader.Read())
						{
							// Rows are keyed by their own size, so a size with no rows has no key,
							// which callers test with ContainsKey.
							ControlMethodInfo newControlMethodInfo = CreateNew(reader);
							if(!controlMethodInfoListMap.ContainsKey(newControlMethodInfo.fixtureSizeType))
							{
								controlMethodInfoListMap.Add(newControlMethodInfo.fixtureSizeType,new List<ControlMethodInfo>());
							}
							
							controlMethodInfoListMap[newControlMethodInfo.fixtureSizeType].Add(newControlMethodInfo);

														
						}
					}
				}

				return controlMethodInfoListMap; 
			}
		}

		public static Dictionary<LedFixtureControlMethodType, IList<LedFixtureFamilyType>> ControlMethodFamilyTypeListMap
		{
			get 
			{ 
				if(controlMethodFamilyTypeListMap == null)
				{
					controlMethodFamilyTypeListMap = new Dictionary<LedFixtureControlMethodType, IList<LedFixtureFamilyType>>();
					using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_LedFixtureControlMethodFamilyTypeMap", true))
					{
						var reader = provider.ExecuteReader();
						while (reader.Read())
						{
							LedFixtureControlMethodType controlMethodType = LedFixtureControlMethodType.FromID(reader.GetNotNullInt32("LedFixtureControlMethodTypeID"));
							if (!controlMethodFamilyTypeListMap.ContainsKey(controlMethodType))
							{
								controlMethodFamilyTypeListMap.Add(controlMethodType, new List<LedFixtureFamilyType>());
							}
							LedFixtureFamilyType family = LedFixtureFamilyType.FromID(reader.GetNotNullInt32("LEDFIXTUREFAMILYTYPEID"));
							controlMethodFamilyTypeListMap[controlMethodType].Add(family);
						}
					}
				}
				return controlMethodFamilyTypeListMap; 
			}

		}
		#endregion

		#region--Public Methods--
		/// <summary>
		/// For a control method or voltage, when the size has rows, the result is true if any row
		/// at that size uses that value, or if the fixture's family is outside the list for its
		/// current control method. For a family value, the result is true if
		/// the family is outside the current control method's list, or if a row at the fixture's
		/// size matches its current control method and voltage.
		/// </summary>
		public static bool ContainRestrictionInfo(LedFixtureDimension dimValue, LedFixtureSizeType fixtureSizeType, ILedFixture ledFixture)
		{
			bool containsKey = false;
			if(ControlMethodInfoListMap.ContainsKey(fixtureSizeType) && !(dimValue is LedFixtureFamilyType))
			{ 
				// In this branch, anything other than a control method is read as a voltage.
				if(dimValue.GetDimensionType() == LedFixtureDimensionType.ControlMethod)
				{
					containsKey = ControlMethodInfoListMap[fixtureSizeType].FirstOrDefault(methodInfo => methodInfo.ControlMethod == (LedFixtureControlMethodType)dimValue) != null;
				}
				else
				{
					containsKey = ControlMethodInfoListMap[fixtureSizeType].FirstOrDefault(methodInfo => methodInfo.LEDVoltageType == (LedFixtureVoltageType)dimValue) != null;
				}

				if(ControlMethodFamilyTypeListMap.ContainsKey(ledFixture.ControlMethod))
				{
					containsKey = containsKey || ControlMethodFamilyTypeListMap[ledFixture.ControlMethod].FirstOrDefault(family => family == ledFixture.Family) == null;
				}
			}
			else if(dimValue is LedFixtureFamilyType && ControlMethodFamilyTypeListMap.ContainsKey(ledFixture.ControlMethod))
			{
				containsKey =  ControlMethodFamilyTypeListMap[ledFixture.ControlMethod].FirstOrDefault(family => family == (LedFixtureFamilyType)dimValue) == null;
				if (ControlMethodInfoListMap.ContainsKey(ledFixture.Size))
				{
					containsKey = containsKey || ControlMethodInfoListMap[ledFixture.Size].FirstOrDefault(methodInfo => methodInfo.ControlMethod == ledFixture.ControlMethod && methodInfo.Voltage == ledFixture.Voltage) != null;
				}
			}
			return containsKey;
		}

		/// <summary>
		/// A proposed control method or voltage replaces the matching local copy. A row at the
		/// fixture's size must then match both values, and the family must be in the control
		/// method's list if it has one. Example: the rows at a size are (A, 1) and (B, 2).
		/// Proposing B while the voltage is 1 finds no row, so the result is false.
		/// </summary>
		public static bool IsAllowed(LedFixtureDimension dimValue, ILedFixture ledFixture)
		{
			VoltageTypes voltageType = ledFixture.Voltage;
			LedFixtureControlMethodType controlMethod = ledFixture.ControlMethod;
			bool containsKey = false;
			if(ControlMethodInfoListMap.ContainsKey(ledFixture.Size) && !(dimValue is LedFixtureFamilyType))
			{
				if(dimValue.GetDimensionType() == LedFixtureDimensionType.ControlMethod)
				{
					controlMethod = (LedFixtureControlMethodType)dimValue;
				}
				else
				{
					voltageType = (VoltageTypes) dimValue.ID;
				}

				containsKey = ControlMethodInfoListMap[ledFixture.Size].FirstOrDefault(methodInfo => methodInfo.ControlMethod == controlMethod && methodInfo.Voltage == voltageType) != null;
				if(ControlMethodFamilyTypeListMap.ContainsKey(controlMethod))
				{
					containsKey = containsKey && ControlMethodFamilyTypeListMap[controlMethod].FirstOrDefault(family => family == ledFixture.Family) != null;
				}

			}
			else if(dimValue is LedFixtureFamilyType && ControlMethodFamilyTypeListMap.ContainsKey(ledFixture.ControlMethod))
			{
				containsKey =  ControlMethodFamilyTypeListMap[ledFixture.ControlMethod].FirstOrDefault(family => family == (LedFixtureFamilyType)dimValue) != null;

				if(ControlMethodInfoListMap.ContainsKey(ledFixture.Size))
				{
					containsKey = containsKey && ControlMethodInfoListMap[ledFixture.Size].FirstOrDefault(methodInfo => methodInfo.ControlMethod == controlMethod && methodInfo.Voltage == voltageType) != null;
				}
			}
			return containsKey;
		}

		/// <summary>
		/// Always returns two entries. An entry equals the current value when that option can stay.
		/// When the control method is not the option being changed, it is resolved first, because
		/// the family or voltage is chosen from it.
		/// </summary>
		public static List<LedFixtureDimension> GetPropertiesNeedToBeChanged(LedFixtureDimension dimValue , ILedFixture ledFixture, List<VoltageTypes> availableVoltages)
		{
			List<LedFixtureDimension> invalidProperties = new List<LedFixtureDimension>();
			if(dimValue.GetDimensionType() == LedFixtureDimensionType.ControlMethod)
			{
				invalidProperties.Add(GetSuitableVoltage(dimValue,ledFixture, availableVoltages));
				invalidProperties.Add(GetSuitableFamily(dimValue, ledFixture));
			}
			else if(dimValue.GetDimensionType() == LedFixtureDimensionType.Voltage)
			{
				LedFixtureDimension suitableControlMethod = GetSuitableControlMethod(dimValue, ledFixture);
				invalidProperties.Add(suitableControlMethod);
				invalidProperties.Add(GetSuitableFamily(dimValue, ledFixture, (LedFixtureControlMethodType)suitableControlMethod));
			}
			else
			{
				LedFixtureDimension suitableControlMethod = GetSuitableControlMethodForFamily(dimValue, ledFixture);
				invalidProperties.Add(suitableControlMethod);
				invalidProperties.Add(GetSuitableVoltage(suitableControlMethod,ledFixture, availableVoltages));
			}

			return invalidProperties;
		}
		#endregion

		#region--Private Methods--
		/// <summary>
		/// Keeps the current control method if its list holds the family. Otherwise it takes the
		/// first control method, in dictionary order, whose list holds the family, or null if none
		/// does.
		/// </summary>
		private static LedFixtureDimension GetSuitableControlMethodForFamily(LedFixtureDimension dimValue, ILedFixture ledFixture)
		{
			LedFixtureDimension suitableDimension = ledFixture.ControlMethod;
            if (ControlMethodFamilyTypeListMap.ContainsKey((LedFixtureControlMethodType)suitableDimension))
            {
                if (!ControlMethodFamilyTypeListMap[(LedFixtureControlMethodType)suitableDimension].Contains((LedFixtureFamilyType)dimValue))
                {
                    suitableDimension = ControlMethodFamilyTypeListMap.Where(map => map.Value.Contains((LedFixtureFamilyType)dimValue)).Select(p => p.Key).FirstOrDefault();
                }
            }

			return suitableDimension;
		}

		/// <summary>
		/// Keeps the current control method if some row at the size pairs it with the voltage.
		/// Otherwise it takes the first matching row's method. First throws when no row at the size
		/// uses that voltage.
		/// </summary>
		private static LedFixtureDimension GetSuitableControlMethod(LedFixtureDimension dimValue, ILedFixture ledFixture)
		{
			LedFixtureDimension suitableDimension = ledFixture.ControlMethod;
			if(ControlMethodInfoListMap.ContainsKey(ledFixture.Size))
			{
                var controlMethods =  ControlMethodInfoListMap[ledFixture.Size].Where(methodInfo => methodInfo.LEDVoltageType == (LedFixtureVoltageType)dimValue).Select(method => method.controlMethod);
				if(!controlMethods.Contains(ledFixture.ControlMethod))
				{
					suitableDimension = controlMethods.First(); 
				}
			}

			return suitableDimension;
		}

		/// <summary>
		/// If the family list for the new control method lacks the current family, that list's
		/// first entry is taken; it is never null because no list is empty.
		/// </summary>
		private static LedFixtureDimension GetSuitableFamily(LedFixtureDimension dimValue, ILedFixture ledFixture)
		{
			LedFixtureDimension suitableDimension = ledFixture.Family;
			if(ControlMethodFamilyTypeListMap.ContainsKey((LedFixtureControlMethodType)dimValue) && !ControlMethodFamilyTypeListMap[(LedFixtureControlMethodType)dimValue].Contains(ledFixture.Family))
			{
				suitableDimension = ControlMethodFamilyTypeListMap[(LedFixtureControlMethodType)dimValue].FirstOrDefault();
			}

			return suitableDimension;
		}

		/// <summary>
		/// The same rule, applied to a control method chosen earlier; dimValue is not read.
		/// </summary>
		private static LedFixtureDimension GetSuitableFamily(LedFixtureDimension dimValue, ILedFixture ledFixture,LedFixtureControlMethodType ledFixtureDimension)
		{
			LedFixtureDimension suitableDimension = ledFixture.Family;
			if(ControlMethodFamilyTypeListMap.ContainsKey(ledFixtureDimension) && !ControlMethodFamilyTypeListMap[ledFixtureDimension].Contains(ledFixture.Family))
			{
				suitableDimension = ControlMethodFamilyTypeListMap[ledFixtureDimension].FirstOrDefault();
			}

			return suitableDimension;
		}

		/// <summary>
		/// Example: the rows for the method give IDs 1 and 2, and the available IDs are 2 and 3, so
		/// the set is {2}. A fixture at 1 moves to 2. An empty set makes First throw.
		/// </summary>
		private static LedFixtureDimension GetSuitableVoltage(LedFixtureDimension dimValue, ILedFixture ledFixture, List<VoltageTypes> availableVoltages)
		{
			LedFixtureDimension suitableDimension = ledFixture.LEDVoltageType;
			if(ControlMethodInfoListMap.ContainsKey(ledFixture.Size))
			{
                var voltages =  ControlMethodInfoListMap[ledFixture.Size].Where(methodInfo => methodInfo.ControlMethod == (LedFixtureControlMethodType)dimValue).Select(method =>method.LEDVoltageType).Select(key => key.ID);

                voltages = voltages.Intersect(availableVoltages.Select(voltage => (int)voltage));
				if(!voltages.Contains(ledFixture.LEDVoltageType.ID))
				{
					suitableDimension = LedFixtureVoltageType.FromID((Int32) voltages.First());
				}
			}

			return suitableDimension;
		}

		/// <summary>
		/// Returns null when the size has no rows or no row matches both the voltage and the
		/// control method.
		/// </summary>
		public static ControlMethodInfo GetValidControlMethodInfo(LedFixtureVoltageType voltageType, LedFixtureControlMethodType controlMethod, LedFixtureSizeType fixtureSixeType)
		{ 
			ControlMethodInfo controlMethodInfo = null;
			if(ControlMethodInfoListMap.ContainsKey(fixtureSixeType))
			{
				controlMethodInfo = ControlMethodInfoListMap[fixtureSixeType].FirstOrDefault(p => p.LEDVoltageType == voltageType && p.ControlMethod == controlMethod);
			}
			return controlMethodInfo;
		}
		#region--Data Access--
		public static ControlMethodInfo CreateNew(IBelridorDataReader reader)
		{
			ControlMethodInfo newControlMethodInfo = new ControlMethodInfo();
			newControlMethodInfo.InitializeFromDatabase(reader);
			return newControlMethodInfo;
		}

		/// <summary>
		/// If no row is found, the object keeps its default field values.
		/// </summary>
		public static ControlMethodInfo Fetch(UInt32 id)
		{
			ControlMethodInfo newControlMethodInfo = new ControlMethodInfo();
			newControlMethodInfo.DBFetch(id);
			return newControlMethodInfo;
		}

		protected void DBFetch(UInt32 id)
		{
			using(IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ControlMethodInfo", true))
			{
				provider.Add("@ControlMethodInfoID",id);
				var reader = provider.ExecuteReader();
				if(reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}
		
		protected void InitializeFromDatabase(IBelridorDataReader reader)
		{
			this.controlMethodInfoID = reader.GetNotNullUInt32("ControlMethodInfoID");
			this.controlMethod = LedFixtureControlMethodType.FromID(reader.GetNotNullInt32("LedFixtureControlMethodTypeID"));
			this.voltage = (VoltageTypes)(Int32) reader.GetNotNullUInt32("VoltageTypeID");
			this.loadType = (LoadType) (Int32)reader.GetNotNullUInt32("LoadTypeID");
			// Unsigned columns pass through Int32 before the enum casts, and fixtureSizeType
			// becomes the key the size map groups on.
			this.probableCompatibleVoltages = (VoltageTypes) (Int32)reader.GetNotNullUInt32("CompatibleVoltages");
			this.fixtureSizeType = LedFixtureSizeType.FromID(reader.GetNotNullInt32("LEDFIXTURESIZETYPEID"));
			this.voltageTypeCode = reader.GetNotNullString("VoltageTypeCode");
		}
		#endregion
		#endregion
	}
}
