/*
 * Plain data holders used when choosing dimmers and power boosters automatically. They hold a
 * booster model with a chain count, solutions that map uint keys to booster chains together with a
 * result type, and the zone properties that feed the selection. None of the classes has behaviour
 * except the derived total wattage.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects;

public class PowerBoosterChain
{
    public ModelInfo ModelInfo;
    /// <summary>
    /// The number of boosters of ModelInfo chained together.
    /// </summary>
    public int ChainCount;
}

public class MultipleSLCSolutionWithResultType
{
    public Dictionary<uint, PowerBoosterChain> PowerBoostersSolution;
    public AutomaticDimmerAndPowerBoosterSelectionResultType ResultType;
}

public class SingleSLCSolution
{
    public ModelInfo DeviceModelInfo;
    public PowerBoosterChain PowerBoosterChain;
}

public class PowerBoosterZoneProperties
{
    public LoadType LoadType;
    public VoltageTypes Voltage;
    public uint LampQuantity;
    public uint LampWattage;
    public bool HasNeutral;
    public ModelInfo PowerBoosterModelInfo;
    public int PowerBoosterChainCount;
    /// <summary>
    /// The count of parent zones this booster setup applies to.
    /// </summary>
    public int ParentZoneCount;

    public uint TotalWattage
    {
        get
        {
            // For example, 6 lamps at 50 W give 300 W. The product is computed in uint.
            return LampQuantity * LampWattage;
        }
    }
}

public class ModelInfoSolutionWithResultType
{
    public ModelInfo DeviceModelInfo;
    public Dictionary<uint, PowerBoosterChain> PowerBoostersSolution;
    public AutomaticDimmerAndPowerBoosterSelectionResultType ResultType;
}
