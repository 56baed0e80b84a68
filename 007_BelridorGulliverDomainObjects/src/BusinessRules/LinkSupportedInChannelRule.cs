/*
 * Gates link-creating and link-splitting commands on whether the resulting link type is accessible
 * in the user's channel, looking up link info per command. Only the three command types checked
 * are restricted, and every other command passes.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	class LinkSupportedInChannelRule : PreValidationBusinessRuleBase
	{
		private LinkSupportedInChannelRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
			:base(commandType, domainObjectType, errorMessageStringKey)
		{
		}

		public static LinkSupportedInChannelRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
		{
			return new LinkSupportedInChannelRule(commandType, domainObjectType, errorMessageStringKey);
		}
		
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			// Starts true, so commands matching none of the branches are accepted; the target is
			// never examined.
			bool userChannel = true;

			//AddNewStandaloneQSLinkAndAssignDevicesCmd is also used to Create QS Link
			if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
				userChannel = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoController.GetController().GetLinkInfo(LinkType.QSDimmingLink).IsAccessibleInUserChannel;

			//AddNewMyRoomPrimeLinkAndAssignDevicesCmd is used to Create MyRoom Link
			else if (command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
				userChannel = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoController.GetController().GetLinkInfo(LinkType.MyRoomLink).IsAccessibleInUserChannel;

			// For splitting a link, ensure the link type is available in the channel
			else if (command is SplitLinksCommand)
				userChannel = ((SplitLinksCommand)command).TargetLinkInfo.IsAccessibleInUserChannel;

			// The create commands look up a fixed link type through the model info controller,
			// while a split uses the link info the command carries, so whatever target type it
			// names is the one checked.
			return userChannel;
		}
	}
}
