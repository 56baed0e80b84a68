/*
 * Checks radio channel compatibility for CCA links in two modes. In the first, a command that
 * assigns devices to a link tests the one device behind the target link node against the link's
 * current channel. In the second, a channel value set on a link is tested against every device the
 * channel provider reports as incompatible. Both modes share the same skip check, and on failure
 * they fill token values for the error message before returning false.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	internal class LinkRFChannelValidationRule : PreValidationBusinessRuleBase
	{
        /// <summary>
        /// Command mode. Both constructors tag failures with the same error code, so the two modes
        /// cannot be told apart by code.
        /// </summary>
        private LinkRFChannelValidationRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            :base(commandType, domainObjectType, errorMessageStringKey)
        {
			this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LinkRFChannelValidation;
        }
        private LinkRFChannelValidationRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) 
            :base(domainObjectType, propertyName, errorMessageStringKey)
        {
			this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LinkRFChannelValidation;
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
        	if(!(command is AssignAndReArrangeDevicesOnLink assignDevicesCmd))
			{
				return true;
			}

			Link link = assignDevicesCmd.Link;

        	// Any other command, a null link, a skipped link, a target that is not a link node, or
        	// a node whose parent is not a device is accepted, so only a device placed on a link
        	// with a set channel is checked.
        	if (link == null || ShouldSkipValidation(link) || !(target is LinkNode linkNode) || !(linkNode.BelridorParent is DomainDeviceBase device))
        	{
				return true;
        	}
        	
        	if (link.SystemRFChannel != null)
        	{
				// A null list means the device has no unsupported channels. Example: if the link
				// is on channel 20 and the list contains 20, the message gets 20 and the project
				// default channels minus the unsupported ones, joined by commas.
				var unSupportedRFChannels = CcaDefaultChannelProvider.GetUnSupportedProjectRFChannelsForDevice(device);
				if (unSupportedRFChannels != null && unSupportedRFChannels.Any(c => c.Channel == link.SystemRFChannel.Value))
				{
					var supportedChannels = Project.Fetch().DefaultRFChannels.Except(unSupportedRFChannels);
					this.tokenReplacementValues = new object[]
					{
						link.SystemRFChannel.Value,
						string.Join(", ", supportedChannels.Select(c => c.RFChannelString))
					};
					return false;
				}
			}
        	
        	return true;
        }

        /// <summary>
        /// Property mode: a value that is not a byte is accepted without a check.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
        	if (!(target is Link link) || ShouldSkipValidation(link) || !(propertyValue is byte channel))
        	{
				return true;
        	}
        	
			IEnumerable<DomainDeviceBase> devicesIncompatible = CcaDefaultChannelProvider.GetDevicesIncompatibleWithChannel(link, channel);
        	if (devicesIncompatible.Any())
        	{
				//Device path is split along multiple lines so that devices can be seen easily even for narrow dialog boxes.
				this.tokenReplacementValues = new object[] {channel, string.Join(Environment.NewLine, devicesIncompatible.Select(d => d.Path.FullPathWithoutRootAreaAndProcessorSystemName))};
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// This takes the domain object type first, while the constructor takes the command type
		/// first.
		/// </summary>
		public static LinkRFChannelValidationRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
		{
			return new LinkRFChannelValidationRule(commandType, domainObjectType, errorMessageStringKey);
		}
		
		public static LinkRFChannelValidationRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
		{
			return new LinkRFChannelValidationRule(domainObjectType, propertyName, errorMessageStringKey);
		}

		/// <summary>
		/// ClearConnect products and non-CCA links are never checked in either mode.
		/// </summary>
		private static bool ShouldSkipValidation(Link link)
		{
			bool skipValidation = false;
			if (GulliverConfiguration.Instance.ProductType == ProductType.ClearConnect)
			{
				skipValidation = true;
			}
			else if (!link.LinkInfo.LinkType.IsCCALink())
			{
				skipValidation = true;
			}

			return skipValidation;
		}
	}
}
