/*
 * Picks a free radio channel for a subnet, and a subnet address for a new wireless link, from the
 * links already in the project. Both public paths first reduce Link objects to LinkData records
 * for RF links only, then work on their subnet and channel pairs. Channel candidates come from the
 * project's localized channel list, which is loaded once and kept until CleanUp clears it. One
 * shared instance is reached through Instance.
 */
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;



namespace Belridor.Gulliver.DomainObjects {
    public class SubnetAndRFChannelCalculator {

        private SubnetAndRFChannelCalculator() { }

        private static SubnetAndRFChannelCalculator instance = null;
        private static readonly object instanceLock = new object();
        private IEnumerable<ChannelInfo> defaultRFChannels;

        /// <summary>
        /// Double-checked lock: the lock is taken only while no instance exists, and the second
        /// check inside it makes sure only one instance is created.
        /// </summary>
        public static SubnetAndRFChannelCalculator Instance {
            get {
                if (instance == null) {
                    lock (instanceLock) {
                        if (instance == null) {
                            instance = new SubnetAndRFChannelCalculator();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Loaded on first use and then reused. The order of this list decides which channel is
        /// offered first.
        /// </summary>
        private IEnumerable<ChannelInfo> DefaultRFChannels {
            get {
                if (defaultRFChannels == null) {
                    defaultRFChannels = Project.GetLocalizedRFChannels();
                }
                return defaultRFChannels;
            }
        }

        /// <summary>
        /// The method to get a available RF channel base on specific subnet.
        /// No other links within the project can occupied this RF channel on the same subnet.
        /// </summary>
        /// <param name="subnet">The specific subnet</param>
        /// <param name="links">The links in the project.</param>
        /// <returns>
        /// Returns the available RF Channel. If no RF channel available then return null.
        /// </returns>
        public byte? GetNextAvailableRFChannelBaseOnSubnet(ushort subnet, IEnumerable<Link> links) {
            var linkData = ConvertToLinkData(links);
            return GetNextAvailableRFChannelBaseOnSubnet(subnet, linkData);

        }

        public ushort GetNextAvailableSubnetAddress(IEnumerable<Link> links) {
            var linkData = ConvertToLinkData(links);

            return GetNextAvailableSubnetAddress(linkData);
        }


        /// <summary>
        /// Collects the distinct channels used by RF links on the given subnet; links with no
        /// subnet or no channel do not count. It then returns the first default channel not among
        /// them, or null when all are taken. For example, with default channels A, B and C, and A
        /// and C in use on subnet 5, the result is B.
        /// </summary>
        public byte? GetNextAvailableRFChannelBaseOnSubnet(ushort subnet, IEnumerable<LinkData> links) {



            var listOfAllocatedRFChannels = links
                          .Where(link => {
                              if (link.LinkType.IsRFLink()) {
                                  if (link.RFChannel != null) {
                                      if (link.Subnet != null) {
                                          return link.Subnet == subnet;
                                      }
                                  }
                              }
                              return false;
                          })
                          .Select(p => p.RFChannel.Value)
                          .Distinct()
                          .ToList();

            var availableRFChannels = DefaultRFChannels.Where(p =>
                !listOfAllocatedRFChannels.Contains(p.Channel)
                ).ToList();

            if (availableRFChannels.Count > 0) {
                return availableRFChannels[0].Channel;
            }
            return null;


        }

        public ushort GetNextAvailableSubnetAddress(IEnumerable<LinkData> links) {

            ushort subnet;

            // A subnet counts as full once it has as many links as there are default channels.
            int totalChannelCount = DefaultRFChannels.Count();
            // Keeps RF links that have both a subnet and a channel and groups them by subnet, in
            // the order in which each subnet first appears. The query is lazy, so every later use
            // walks the links again.
            var counts = links.Where(
                    link => {
                        if (link.LinkType.IsRFLink()) {
                            if (link.Subnet != null) {
                                return link.RFChannel != null;
                            }
                        }
                        return false;

                    })
                .Select(link => {
                    return new { Subnet = link.Subnet.Value, RFChannel = link.RFChannel.Value };
                }).GroupBy(a => a.Subnet);

            //count how many rfchannels are being used in each subnet. Pick the first one which is not full
            //this logic is changed as per RA3 processor spec.
            //the supported range of Subnet is 1- 65535. earlier only 1-255 was supported.
            var subnetGrp = counts.LastOrDefault(grp => grp.Count() < totalChannelCount);

            if (subnetGrp != null) {
                subnet = subnetGrp.Key;
            } else {
                //for this logic search from the last added subnet.
                //this logic is changed as per RA3 processor spec.
                //the supported range of Subnet is 1- 65535. earlier only 1-255 was supported.
                subnet = GetLastUsedSubnetAddress(links);
                // Steps upward until it reaches a subnet that no link uses. After 65535 it wraps
                // to 1, so 0 is not reached by stepping.
                while (counts.Any(grp => grp.Key == subnet)) {
                    if (subnet == ushort.MaxValue) {
                        subnet = 1;
                    } else {
                        subnet++;
                    }
                }
            }

            return subnet;
        }

        private IEnumerable<LinkData> ConvertToLinkData(IEnumerable<Link> links) {
            // Only RF links are kept. ToList copies the result once, so later passes do not query
            // the Link objects again.
            return links.Where(link => link.IsRFLink).Select(link =>
                new LinkData(link.Id, link.SubnetAddress, link.SystemRFChannel, link.LinkInfo.LinkType, link.TemplateReferenceID)).ToList();
        }

        private ushort GetLastUsedSubnetAddress(IEnumerable<LinkData> links) {
            // The last RF link with a subnet in list order counts as the last one used. Its subnet
            // is returned, or 1 when there is none.
            var lastLink = links.LastOrDefault(link => link.LinkType.IsRFLink() && link.Subnet != null);
            if (lastLink == null) {
                return 1;
            } else {
                return lastLink.Subnet.Value;
            }
        }


        public void CleanUp() {
            // Clearing the field makes the next read reload the localized channel list.
            this.defaultRFChannels = null;
        }
    }
}
