/*
 * Rebuilds the table that maps each load controller to power lookup entries. Every cached plug-in
 * load with a controller adds one entry for its load type with the summed fixture wattage. When
 * that type's function is zero or less, it instead adds one entry per fixture with a ballast,
 * keyed by that ballast's function and model. The table is cleared first and saved at the end, and
 * progress is reported per load.
 */
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Compiler
{
	internal class PowerLookupFunctionCompiler : CompilerProcessorBase
	{
		private const int minDeviceKeyWithPowerTable = 4096;
		/// <summary>
		/// The extra fraction of wattage added for relay, ELV and transformer load types.
		/// </summary>
		private const float transformerDerating = 0.2f;
		private static PowerLookupFunctionCompiler instance;

		public static PowerLookupFunctionCompiler Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PowerLookupFunctionCompiler();
				}
				return instance;
			}
		}

		public override string Description => BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CompileLongNCodeTable);

		private PowerLookupFunctionCompiler()
		{
		}

		public override void OnBeforeCompile()
		{
			int num = 0;
			SwitchLegControllerToPowerLookupFunctionMap.Clear();
			CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.PlugInLoad);
			var all = Cache.GetCache().GetAll(ObjectType.PlugInLoad);
			foreach (SwitchLeg item in all)
			{
				if(item.ZonableControllerAssignedTo != null)
				{
					LoadType loadType = item.LoadType;
					int? powerLookupFunction = InfoObjects.ModelInfo.ModelInfoController.GetController().GetPowerLookupFunction(loadType);
					// Load types with no lookup function add nothing to the table.
					if (!powerLookupFunction.HasValue)
					{
						continue;
					}

					if (powerLookupFunction.Value > 0)
					{
						uint num2 = 0u;
						foreach (FixtureAssignment item2 in item.GetFixtureAssignments())
						{
                            // These types add 20% on top of the wattage, with each term truncated.
                            // A 100 W fixture gives 20 + 100 = 120, and a 37.5 W fixture gives 7 +
                            // 37 = 44.
                            if (loadType == LoadType.RelayLineVoltage || loadType == LoadType.ELV || loadType == LoadType.RelayLowVoltage || loadType == LoadType.ELVATransformer)
                            {
                                num2 += (uint)(transformerDerating * item2.TotalWattage);
                            }
							num2 += (uint)item2.TotalWattage;
						}
						SwitchLegControllerToPowerLookupFunctionMap.AddDataTableEntry(item.ZonableControllerAssignedTo.Id, num2, powerLookupFunction.Value, null);
					}
					else
					{
						foreach (FixtureAssignment item3 in item.GetFixtureAssignments())
						{
							if (item3.AssignedFixture.BallastInfo != null)
							{
								powerLookupFunction = InfoObjects.ModelInfo.ModelInfoController.GetController().GetPowerLookupFunction(item3.AssignedFixture.BallastInfo.BallastInfo);
								uint? modelId = InfoObjects.ModelInfo.ModelInfoController.GetController().GetModelId(item3.AssignedFixture.BallastInfo.BallastInfo);
								if (powerLookupFunction.HasValue)
								{
									float num3 = item3.AssignedFixture.BallastFactor;
									// Below 4096 the value stored is the ballast factor times the
									// wattage, so 0.88 with 100 W gives 88. At 4096 or above, the
									// ballast factor alone is stored.
									if (powerLookupFunction < 4096)
									{
										num3 *= (float)item3.TotalWattage;
									}
									SwitchLegControllerToPowerLookupFunctionMap.AddDataTableEntry(item.ZonableControllerAssignedTo.Id, num3, powerLookupFunction.Value, modelId);
								}
							}
						}
					}
				}
				ProgressStepChanged(++num, all.Count, ObjectType.PlugInLoad.ToString());
			}
			SwitchLegControllerToPowerLookupFunctionMap.Save();
		}

		public override void OnAfterCompile()
		{
		}
	}
}
