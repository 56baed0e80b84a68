/*
 * Adds hold-visor light thresholds and override timings to the Hyperion override settings that the
 * base class exposes. Both this class and its base receive the same domain object, which this
 * class also casts to HyperionHoldVisorOverrideSettings.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class HoldVisorSettingsData : HyperionOverrideSettingsData
{
    private HyperionHoldVisorOverrideSettings hyperionHoldVisorOverrideSettings;

    public HoldVisorSettingsData(IDomainObject domainObject) : base(domainObject)
    {
        this.hyperionHoldVisorOverrideSettings = domainObject as HyperionHoldVisorOverrideSettings;
    }

    public long LightLevelThreshold => this.hyperionHoldVisorOverrideSettings.GetLightLevelThreshholdForProcessor();

    public long ExitThreshold => this.hyperionHoldVisorOverrideSettings.GetSunnyLevelThreshholdForProcessor();

    public long TimeUntilOverride => this.hyperionHoldVisorOverrideSettings.GetTimeUntilOverride();

    public long OverrideExitTimeout => this.hyperionHoldVisorOverrideSettings.GetSunnyTimeout();

    protected override void Dispose(bool disposing)
    {
        if (!this.isDisposed)
        {
            if (disposing)
            {
                this.hyperionHoldVisorOverrideSettings = null;
            }

            base.Dispose(disposing);
        }
    }
}
