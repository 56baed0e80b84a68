/*
 * Reads the ChannelAttribute on the enum member named by a page type and returns its channel
 * types. A value with no named member, or a member without the attribute, gives 0.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System;
using System.Reflection;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	public static class FloorPlanReportPageTypeExtenstionMethods
	{
		public static ChannelTypes GetSupportedChannelTypes(this FloorPlanReportPageType floorPlanReportPageType)
		{
			ChannelTypes channelTypes = 0;

			MemberInfo[] memberInfo = floorPlanReportPageType.GetType().GetMember(floorPlanReportPageType.ToString());
			if (memberInfo != null
				&& memberInfo.Length > 0)
			{
				if (Attribute.GetCustomAttribute(memberInfo[0], typeof(ChannelAttribute)) is ChannelAttribute channelAttribute)
				{
					channelTypes = channelAttribute.ChannelTypes;
				}
			}

			return channelTypes;
		}
	}
}
