/*
 * Exposes a GPD group's integration ID, timeouts and the IDs of its entry, vacant and failsafe
 * programming models as processor numbers. The timeouts pass through unchanged, while the
 * integration ID and model IDs go through the base class's default helpers. The group reference is
 * held until Dispose clears it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class GPDGroupData : DataObjectBase
{
    private GPDGroup gpdGroup;

    public GPDGroupData(IDomainObject domainObject) : base(domainObject)
    {
        this.gpdGroup = domainObject as GPDGroup;
    }

    public long IntegrationID => this.GetDefaultValue(this.gpdGroup.IntegrationId);

    public long InitialTimeout => this.gpdGroup.InitialTimeout;

    public long DelayedVacantTimeout => this.gpdGroup.DelayedVacantTimeout;

    public long EntryActionProgrammingModelID => this.GetDefaultID(this.gpdGroup.EntryProgrammingModel);

    public long InitialVacantActionProgrammingModelID => this.GetDefaultID(this.gpdGroup.InitialVacantProgrammingModel);

    public long DelayedVacantActionProgrammingModelID => this.GetDefaultID(this.gpdGroup.DelayedVacantProgrammingModel);

    public long FailsafeActionProgrammingModelID => this.GetDefaultID(this.gpdGroup.DefaultProgrammingModel);

    public long GracePeriodTimeout => this.gpdGroup.GracePeriodTimeout;

    protected override void Dispose(bool disposing)
    {
        if (!this.isDisposed)
        {
            if (disposing)
            {
                this.gpdGroup = null;
            }

            base.Dispose(disposing);
        }
    }
}
