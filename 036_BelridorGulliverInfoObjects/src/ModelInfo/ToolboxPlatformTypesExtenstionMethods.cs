/*
 * Converts between toolbox platform flags, channel types, link types and sort order. It reads the
 * attributes on each enum member through reflection and memoizes results in two shared maps. A
 * channel-types value becomes platform flags by ORing every platform whose ChannelAttribute
 * channels overlap it, cached in the SupportedToolboxTypes dictionary. Per-platform channel
 * lookups are cached in ToolboxPlatformTypeChannelTypeMap. The current user's channel types drive
 * the picker list. Link types and sort order are derived from the members contained in a flags
 * value.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class ToolboxPlatformTypesExtenstionMethods
    {
        /// <summary>
        /// The result comes entirely from the current user's channel types through
        /// AddSupportedPlatformTypes. A new list is built on each call.
        /// </summary>
        public static IList<ToolboxPlatformTypes> GetSupportedToolboxPlatformTypesForProductType(this ProductType productType)
        {
            List<ToolboxPlatformTypes> supportedToolBoxPlatformTypes = new List<ToolboxPlatformTypes>();
            AddSupportedPlatformTypes(supportedToolBoxPlatformTypes);
            return supportedToolBoxPlatformTypes;
        }

        /// <summary>
        /// Only the Irvine bit matters. For example, Irvine|Quantum gives Vive, while Quantum alone
        /// gives None.
        /// </summary>
        public static ToolboxPlatformTypes GetAvailableToolboxPlatformTypesForToolBox(this ToolboxPlatformTypes toolboxPlatformTypes)
        {
            ToolboxPlatformTypes availableToolboxPlatformTypes = ToolboxPlatformTypes.None;
            if ((toolboxPlatformTypes & ToolboxPlatformTypes.Irvine) != 0)
            {
                availableToolboxPlatformTypes = ToolboxPlatformTypes.Vive;
            }
            return availableToolboxPlatformTypes;
        }

        private static void AddSupportedPlatformTypes(IList<ToolboxPlatformTypes> supportedPlatformTypeDictionary)
        {
            ToolboxPlatformTypes supportedToolBoxPlatformTypes = GetSupportedToolboxPlatformTypesForChannelType(UserManager.Instance.GetCurrentUser().ChannelTypes);
            // Walks every declared member of ToolboxPlatformTypes, single or combined, in
            // Enum.GetValues order.
            foreach (Enum toolBoxPlatformTypeValue in Enum.GetValues(supportedToolBoxPlatformTypes.GetType()))
            {
                var memInfo = ((ToolboxPlatformTypes)toolBoxPlatformTypeValue).GetType().GetMember(toolBoxPlatformTypeValue.ToString());
                // A member is kept only if all of its bits are in the user's flags and it carries
                // AvailableForDevicePickerAttribute. A combined member that meets both tests is
                // added as well.
                if (supportedToolBoxPlatformTypes.HasFlag(toolBoxPlatformTypeValue)
                    && ((memInfo != null && memInfo.Length > 0)
                    && (Attribute.GetCustomAttribute((memInfo[0]), typeof(AvailableForDevicePickerAttribute)) as AvailableForDevicePickerAttribute) != null))
                {
                    supportedPlatformTypeDictionary.Add((ToolboxPlatformTypes)toolBoxPlatformTypeValue);
                }
            }
        }

        public static IList<LinkType> GetSupportedLinkTypes(this ToolboxPlatformTypes toolboxPlatformTypes)
        {
            IList<LinkType> linkTypesFromToolbox = new List<LinkType>();

            // HasFlag selects every member whose bits all lie in the argument. Link types are
            // therefore appended in enum value order, not switch order.
            foreach (ToolboxPlatformTypes toolBoxPlatformTypeValue in Enum.GetValues(toolboxPlatformTypes.GetType()))
            {
                if (toolboxPlatformTypes.HasFlag(toolBoxPlatformTypeValue))
                {
                    switch (toolBoxPlatformTypeValue)
                    {
                        case ToolboxPlatformTypes.myRoomPrime:
                            linkTypesFromToolbox.Add(LinkType.PRGQS);
                            break;
                        case ToolboxPlatformTypes.myRoomPlus:
                        // If several of these three members are present, the same four link types
                        // are added once for each, so the list can contain repeats.
                        case ToolboxPlatformTypes.MyRoomXC:
                        case ToolboxPlatformTypes.MyRoomXCPlusUpgrade:
                            linkTypesFromToolbox.Add(LinkType.myRoomPlusQS);
                            linkTypesFromToolbox.Add(LinkType.MyRoomRF);
                            linkTypesFromToolbox.Add(LinkType.MyRoomPowerPanel);
                            linkTypesFromToolbox.Add(LinkType.Thermostat);
                            break;
                        case ToolboxPlatformTypes.Quantum:
                            linkTypesFromToolbox.Add(LinkType.QS);
                            linkTypesFromToolbox.Add(LinkType.PowerPanel);
                            linkTypesFromToolbox.Add(LinkType.DMXInput);
                            linkTypesFromToolbox.Add(LinkType.DMXOutput);
                            break;
                        case ToolboxPlatformTypes.StandaloneQS:
                            linkTypesFromToolbox.Add(LinkType.StandAloneQS);
                            break;
                        case ToolboxPlatformTypes.Vive:
                            linkTypesFromToolbox.Add(LinkType.EnergiTriPakRF);
                            // Contained members not named in the switch add nothing.
                            break;
                    }
                }
            }
            return linkTypesFromToolbox;
        }

        public static ChannelTypes GetSupportedChannelTypes(this ToolboxPlatformTypes toolBoxPlatformTypes)
        {
            ChannelTypes channelTypes = 0;
            foreach (ToolboxPlatformTypes toolBoxPlatformTypeValue in Enum.GetValues(toolBoxPlatformTypes.GetType()))
            {
                if (toolBoxPlatformTypes.HasFlag(toolBoxPlatformTypeValue))
                {
                    // Each platform member is resolved to its channels only once. The answer is
                    // shared through the concurrent map for all callers.
                    if (!ToolboxPlatformTypeChannelTypeMap.Instance.SupportedChannelTypes.ContainsKey(toolBoxPlatformTypeValue))
                    {
                        ChannelAttribute channel = GetAttribute<ChannelAttribute>(toolBoxPlatformTypeValue);
                        // A member without ChannelAttribute maps to 0, which adds no channels.
                        // TryAdd lets a concurrent caller win without error, and the indexer below
                        // reads whichever value was stored.
                        ToolboxPlatformTypeChannelTypeMap.Instance.SupportedChannelTypes.TryAdd(toolBoxPlatformTypeValue, channel is not null ? channel.ChannelTypes : 0);
                    }
                    channelTypes |= ToolboxPlatformTypeChannelTypeMap.Instance.SupportedChannelTypes[toolBoxPlatformTypeValue];
                }
            }
            return channelTypes;
        }

        /// <summary>
        /// For a combined value, the SortingAttribute of the lowest-valued contained member that
        /// has one wins. If no contained member has one, the result is 0.
        /// </summary>
        public static int GetSortingOrder(this ToolboxPlatformTypes toolBoxPlatformTypes)
        {
            int sortingOrder = 0;
            List<SortingAttribute> sortingAttributes = GetAttributes<SortingAttribute>(toolBoxPlatformTypes);
            if (sortingAttributes.Count > 0)
            {
                sortingOrder = sortingAttributes.First().SortOrder;
            }
            return sortingOrder;
        }

        private static List<T> GetAttributes<T>(ToolboxPlatformTypes toolBoxPlatformTypes) where T : Attribute
        {
            List<T> attributes = new List<T>();
            foreach (Enum toolBoxPlatformTypeValue in Enum.GetValues(toolBoxPlatformTypes.GetType()))
            {
                if (toolBoxPlatformTypes.HasFlag(toolBoxPlatformTypeValue))
                {
                    T attrribute = GetAttribute<T>(toolBoxPlatformTypeValue);
                    if (attrribute is not null)
                    {
                        attributes.Add(attrribute);
                    }
                }
            }
            return attributes;
        }

        /// <summary>
        /// Looks up the enum field named by value.ToString(). A value with no single named member
        /// finds no field, so the result is null.
        /// </summary>
        private static T GetAttribute<T>(Enum value) where T : Attribute
        {
            T? attribute = null;
            var memInfo = value.GetType().GetMember(value.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                attribute = Attribute.GetCustomAttribute(memInfo[0], typeof(T)) as T;
            }
            return attribute;
        }

        public static ToolboxPlatformTypes GetSupportedToolboxPlatformTypesForChannelType(this ChannelTypes channelTypes)
        {
            // Cached per exact channel-types value. A different combination of channels is
            // computed and stored as its own key.
            if (!SupportedToolboxTypes.GetTypes().SupportedToolboxTypes.ContainsKey(channelTypes))
            {
                ToolboxPlatformTypes toolboxPlatformTypes = ToolboxPlatformTypes.None;
                foreach (ToolboxPlatformTypes toolboxPlatformTypeValue in Enum.GetValues(typeof(ToolboxPlatformTypes)))
                {
                    // All is skipped, so the result is only the individual members whose channels
                    // overlap. Each GetSupportedChannelTypes call fills the per-platform map.
                    if (toolboxPlatformTypeValue != ToolboxPlatformTypes.All && (toolboxPlatformTypeValue.GetSupportedChannelTypes() & channelTypes) != 0)
                    {
                        toolboxPlatformTypes |= toolboxPlatformTypeValue;
                    }
                }
                // TryAdd keeps the first value stored if another caller has already added this
                // key. The indexer then returns that stored entry.
                SupportedToolboxTypes.GetTypes().SupportedToolboxTypes.TryAdd(channelTypes, toolboxPlatformTypes);
            }
            return SupportedToolboxTypes.GetTypes().SupportedToolboxTypes[channelTypes];
        }
    }
}
