/*
 * Pairs a voltage with a breaker size, optionally tagged with a group number, and builds a
 * localized label for the pair. The Any voltage gets one fixed label instead of the combined text.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

public class VoltageAmperePair
{
    private VoltageTypes voltage;

    private BreakerSizeTypes breaker;

    public VoltageTypes Voltage => voltage;

    public BreakerSizeTypes Breaker => breaker;

    /// <summary>
    /// When the voltage is Any the breaker is ignored; otherwise the value strings of both enums
    /// fill the concatenation template.
    /// </summary>
    public string Description => voltage switch
    {
        VoltageTypes.Any => VisualIdManager.GetManager().GetString(I18NStringKey.ModelViewBase_VOLTAGE_Any),
        _ => VisualIdManager.GetManager().GetString(I18NStringKey.Common_ProjectWizard_VoltageBreakerAmpareConcatenation, BelridorEnum.GetValueString(voltage, null), BelridorEnum.GetValueString(breaker, null)),
    };

    /// <summary>
    /// Stays 0 when the two-argument constructor is used.
    /// </summary>
    public int GroupID { get; set; }

    public VoltageAmperePair(VoltageTypes voltage, BreakerSizeTypes breaker)
    {
        this.breaker = breaker;
        this.voltage = voltage;
    }

    public VoltageAmperePair(VoltageTypes voltage, BreakerSizeTypes breaker, int groupId)
    {
        this.breaker = breaker;
        this.voltage = voltage;
        GroupID = groupId;
    }
}
