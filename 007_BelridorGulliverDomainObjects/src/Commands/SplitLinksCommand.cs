/*
 * Wraps a link split as a command that targets the source link. The constructor records the device
 * to split from and the split options, and it also records whether the source link requires a
 * T-tap link at that moment. ExecuteDo passes everything to the link's SplitLinkInternal. Two
 * lazily built properties give callers derived data: the devices that leave the source link from
 * the chosen device downward, and the link info used for the split-off part. CommandParameters
 * reports the target, the source link and the T-tap flag.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class SplitLinksCommand : CommandBase
    {
        /// <summary>
        /// Filled on the first read of DevicesToUnassignFromSourceLink; null means not computed
        /// yet.
        /// </summary>
        private IEnumerable<ILinkAssignable> devicesToUnassignFromSourceLink = null;
        private LinkInfo targetLinkInfo = null;

        internal Link SourceLink { get; private set; }
        internal bool CanExecuteBusinessRuleOfTTap { get; private set; }
        internal bool TryToReverseSourceLink { get; private set; }
        internal DomainDeviceBase DeviceOnSourceLinkToSplitFrom { get; private set; }
        internal bool IncludeChildDevices { get; private set; }
        internal bool RearrangeLinkAfterSplit { get; private set; }

        internal IEnumerable<ILinkAssignable> DevicesToUnassignFromSourceLink
        {
            get
            {
                // Computed once and then reused, so every later read returns the devices gathered
                // at first access, even if that was before ExecuteDo changed the link.
                if (devicesToUnassignFromSourceLink == null)
                {
                    // Asks the source link for the devices below DeviceOnSourceLinkToSplitFrom on
                    // that link.
                    devicesToUnassignFromSourceLink = this.SourceLink.GetDescendantDevicesOnLink(DeviceOnSourceLinkToSplitFrom, true);
                }

                return devicesToUnassignFromSourceLink;
            }
        }

        internal LinkInfo TargetLinkInfo
        {
            get
            {
                // Only a non-null result is cached; for a source type that no case below matches,
                // the field stays null and every read runs the switch again and returns null.
                if (targetLinkInfo == null)
                {
                    LinkType sourceLinkType = this.SourceLink.LinkInfo.LinkType;

                    // The plain and Oblania DSI variants both map to Bridged1Wholehouse, and both
                    // HelvarNet variants map to the WL variant; a WP source link, for example,
                    // yields the WL link info.
                    switch (sourceLinkType)
                    {
                        case LinkType.Bridged1Wholehouse:
                        case LinkType.Bridged1Wholehouse_Oblania_DSI:
                            targetLinkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.Bridged1Wholehouse);
                            break;
                        case LinkType.Bridged1Wholehouse_HelvarNetWL:
                        case LinkType.Bridged1Wholehouse_HelvarNetWP:
                            targetLinkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.Bridged1Wholehouse_HelvarNetWL);
                            break;
                    }
                }

                return targetLinkInfo;
            }
        }

        public SplitLinksCommand(Link sourceLink, DomainDeviceBase deviceOnSourceLink, bool tryToReverseSourceLink, bool includeChildDevices, bool rearrangeLinkAfterSplit)
            : base(sourceLink)
        {
            this.SourceLink = sourceLink;
            this.DeviceOnSourceLinkToSplitFrom = deviceOnSourceLink;
            // Taken at construction, before the split can change the link, so CommandParameters
            // reports the value the link had when the command was built.
            this.CanExecuteBusinessRuleOfTTap = this.SourceLink.RequiresTTapLink;
            this.TryToReverseSourceLink = tryToReverseSourceLink;
            this.IncludeChildDevices = includeChildDevices;
            this.RearrangeLinkAfterSplit = rearrangeLinkAfterSplit;
        }

        protected override void ExecuteDo()
        {
            this.SourceLink.SplitLinkInternal(DeviceOnSourceLinkToSplitFrom, TryToReverseSourceLink, IncludeChildDevices, RearrangeLinkAfterSplit);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.NotImplemented);
        }

        protected override string GetName()
        {
            return "SplitLinksCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { this.Target, this.SourceLink, this.CanExecuteBusinessRuleOfTTap };
            }
        }
    }
}
