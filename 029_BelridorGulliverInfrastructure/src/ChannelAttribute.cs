/*
 * Marks an enum member with the account channels it is offered on. The first commit reads it
 * (attribute.ChannelTypes) on load, link, shade and page types but holds no declaration.
 */
using System;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
    /// The channels an enum member belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ChannelAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelAttribute"/> class.
        /// </summary>
        /// <param name="channelTypes">the channels, combined with OR</param>
        public ChannelAttribute(ChannelTypes channelTypes)
        {
            this.ChannelTypes = channelTypes;
        }

        /// <summary>
        /// Gets the channels.
        /// </summary>
        public ChannelTypes ChannelTypes { get; }

        /// <summary>
        /// Whether the member is offered on a channel of the signed-in user (TypeSafeEnum asks this
        /// for its values): a member without the attribute is offered on every channel.
        /// </summary>
        public static bool IsValidForCurrentChannelType(System.Reflection.MemberInfo member)
        {
            var attribute = (ChannelAttribute)GetCustomAttribute(member, typeof(ChannelAttribute));
            return attribute == null || UserManager.Instance.GetCurrentUser().ChannelTypes.HasChannel(attribute.ChannelTypes);
        }
    }
}
