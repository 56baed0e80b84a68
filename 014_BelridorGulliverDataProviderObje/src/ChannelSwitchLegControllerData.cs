/*
 * Extends the switch-leg controller fields with channel data: the channel count, the A, B and C
 * channel values and a custom sort order. Each channel value is passed as a nullable long through
 * GetDefaultValue, so the exported field is always a long.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DataProviderObjects {
  public class ChannelSwitchLegControllerData : SwitchLegControllerData {
    ChannelSwitchLegController channelSwitchLegController;

    public ChannelSwitchLegControllerData(IDomainObject domainObject)
        : base(domainObject) {
      channelSwitchLegController = domainObject as ChannelSwitchLegController;
    }

    public long NumberOfChannels {
      get { return channelSwitchLegController.NumberOfChannels; }
    }

    public long ChannelA {
      get { return GetDefaultValue((long?)channelSwitchLegController.AChannel); }
    }

    public long ChannelB {
      get { return GetDefaultValue((long?)channelSwitchLegController.BChannel); }
    }

    public long ChannelC {
      get { return GetDefaultValue((long?)channelSwitchLegController.CChannel); }
    }

    public long CustomSortOrder { get { return channelSwitchLegController.CustomSortOrder; } }

    /// <summary>
    /// Clears only this class's controller reference on explicit dispose, then hands on to the
    /// Dispose of SwitchLegControllerData.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (!isDisposed) {
        if (disposing) {
          channelSwitchLegController = null;
        }
        //Must call base class Dispose
        base.Dispose(disposing);
      }
    }
  }
}
