/*
 * Answers questions about a user's channel access, held as a ChannelTypes bit combination: which
 * single channels it contains, which product types those channels allow through their
 * ValidProductTypes attributes, and whether particular channels or groups are present.
 * GetChannelsList splits a combination into single-bit channels, and GetProductTypes,
 * IsChannelTypeValidForCurrentProductType and the display-name map all build on it. Display names
 * come from a static map that FillChannelDisplayNames builds on first use; both name lookups fill
 * it before reading. HasMyRoomChannelAccess and IsChannelTypeValidForCurrentProductType also read
 * the current user and the configured product type.
 */
namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel.DataAnnotations;
   using System.Linq;
   using Belridor.Gulliver.Infrastructure.Configuration;
   using Belridor.Gulliver.Infrastructure.Utilities;

   /// <summary>
   /// Extension methods for the ChannelTypes enum
   /// </summary>
   public static class ChannelTypesExtensionMethods
   {
      /// <summary>
      /// Dictionary for maintaining mapping of the ChannelTypes in myBelridor and the Channel Display Names.
      /// </summary>
      private static Dictionary<string, ChannelTypes> displayNameToChannelTypeMap = new Dictionary<string, ChannelTypes>();

      /// <summary>
      /// For the Channel Provided, IsOnlyLSIChannel determines if only LSI Channel Is Present or not.
      /// </summary>
      /// <param name="channelType">Channel Type from ChannelTypes enum</param>
      /// <returns>bool</returns>
      public static bool IsOnlyLSIChannel(this ChannelTypes channelType)
      {
         // Bits outside the ProductChannel mask are dropped first, so the result is true only when
         // the remaining product-channel bits are exactly LSI; LSI combined with any other
         // product-channel bit gives false.
         return (channelType & ChannelTypes.ProductChannel) == ChannelTypes.LSI;
      }

      /// <summary>
      /// For the Channel Provided, IsOnlyViveChannel determines if only Vive Channel Is Present or not.
      /// </summary>
      /// <param name="channelType">Channel Type from ChannelTypes enum</param>
      /// <returns>bool</returns>
      public static bool IsOnlyViveChannel(this ChannelTypes channelType)
      {
         // Same test as IsOnlyLSIChannel but with DesVive: other bits inside the ProductChannel
         // mask make it false, and bits outside the mask are ignored.
         return (channelType & ChannelTypes.ProductChannel) == ChannelTypes.DesVive;
      }

      /// <summary>
      /// Enhanced LC Redesign
      /// For the Channel Provided, SupportsRFOnlyProject determines if only LSI or Vive Channel Is Present or not.
      /// </summary>
      /// <param name="channelType">Channel Type from ChannelTypes enum</param>
      /// <returns>bool</returns>
      public static bool SupportsRFOnlyProject(this ChannelTypes channelType)
      {
         // Holding both LSI and DesVive gives false, since neither single-channel test then holds.
         return channelType.IsOnlyViveChannel() || channelType.IsOnlyLSIChannel();
      }

      /// <summary>
      /// HasMyRoomOrQuantumChannelAccess determines the equality of the collection and flags supplied
      /// </summary>
      /// <param name="channelType">Channel Type from ChannelTypes enum</param>
      /// <returns>bool</returns>
      public static bool HasMyRoomOrQuantumChannelAccess(this ChannelTypes channelType)
      {
         // Any one of the three channels is enough, so a user with only LDB access also gets true.
         return ((channelType & ChannelTypes.DesmyRoom) != ChannelTypes.None) || (channelType & ChannelTypes.DesQuantum) != ChannelTypes.None || (channelType & ChannelTypes.LDB) != ChannelTypes.None;
      }

      /// <summary>
      /// Check For User That Has Only RA2 Select Pro Access
      /// </summary>
      /// <param name="channelType">Channel Type</param>
      /// <returns> returns Is True For User Has Only RA2 Select Pro Access</returns>
      public static bool HasOnlyRA2ChannelAccess(this ChannelTypes channelType)
      {
         // Exact equality: any extra channel bit alongside RA2All makes this false, unlike
         // HasRA2ChannelAccess.
         return channelType == ChannelTypes.RA2All;
      }

      /// <summary>
      /// Check For User Has RA2 Product Type Access or not.
      /// </summary>
      /// <param name="channelType">Channel Type</param>
      /// <returns> returns true if User Has RA2 Product Type Access Otherwise false.</returns>
      public static bool HasRA2ChannelAccess(this ChannelTypes channelType)
      {
          // Every bit of RA2All must be present; extra channels are allowed, but holding only some
          // of RA2All's bits gives false.
          return (channelType & ChannelTypes.RA2All) == ChannelTypes.RA2All;        
      }

      /// <summary>
      /// Chech For User Has QS Product Type Access or not.
      /// </summary>
      /// <param name="channelType">Channel Type</param>
      /// <returns> returns true if User Has QS Product Type Access Otherwise returns false.</returns>
      public static bool HasHWQSALLChannelAccess(this ChannelTypes channelType)
      {
          return (channelType & ChannelTypes.HWQSAll) == ChannelTypes.HWQSAll;        
      }

      /// <summary>
      /// Checks if the channel chosen supports the current product type.
      /// Not to be used with ChannelTypes.All because all will always return false
      /// </summary>
      /// <param name="channelType">Channel combination</param>
      /// <returns>Whether or not current product is supported by the channel combination</returns>
      public static bool IsChannelTypeValidForCurrentProductType(this ChannelTypes channelType)
      {
         // Only single-bit channels are checked, so a combined enum value never counts through its
         // own attribute, and channels without a ValidProductTypes attribute are skipped.
         foreach (ChannelTypes channel in GetChannelsList(channelType))
         {
            ValidProductTypesAttribute attr = channel.GetAttribute<ValidProductTypesAttribute>();
            // Returns on the first channel whose attribute lists the configured product type; None
            // expands to no channels and so ends in false.
            if (attr != null && attr.ProductTypes.Contains(GulliverConfiguration.Instance.ProductType))
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Takes a ChannelTypes input and returns every productType it supports
      /// </summary>
      /// <param name="channelType">The channel combination</param>
      /// <returns>Enumerable list of all valid product types of the channel</returns>
      public static IEnumerable<ProductType> GetProductTypes(this ChannelTypes channelType)
      {
         var ret = new List<ProductType>();
         if (channelType != ChannelTypes.None)
         {
            foreach (var channelTypeFlag in channelType.GetChannelsList())
            {
               var attr = channelTypeFlag.GetAttribute<ValidProductTypesAttribute>();
               if (attr != null)
               {
                  // Channels sharing a product type add it more than once; Distinct below removes
                  // the repeats.
                  ret.AddRange(attr.ProductTypes);
               }
            }
         }

         return ret.Distinct();
      }

      /// <summary>
      /// For given client name provide the appropriate channel type.      
      /// </summary>
      /// <param name="channelDisplayName">Client Name present in My Belridor Website.</param>
      /// <returns>ChannelTypes corresponding to the client name.</returns>
      public static ChannelTypes GetChannelTypeForDisplayName(this string channelDisplayName)
      {
         // The map is filled before the lookup; an unknown name returns None rather than throwing,
         // but a null name makes ContainsKey throw ArgumentNullException.
         FillChannelDisplayNames();
         if (!displayNameToChannelTypeMap.ContainsKey(channelDisplayName))
         {
            return ChannelTypes.None;
         }

         return displayNameToChannelTypeMap[channelDisplayName];
      }

      /// <summary>
      /// Return true if the channel supplied can be overridden for specific products.Check Scorpio Story - 1738380
      /// </summary>
      /// <param name="channel">channel for which overriding needs to be checked</param>
      /// <returns>is channel overrideable</returns>
      public static bool CanChannelBeOverridden(this string channel)
      {
         // Only names that map to exactly one of the listed channels return true; unknown names
         // map to None and fall to the default case.
         switch (ChannelTypesExtensionMethods.GetChannelTypeForDisplayName(channel))
         {
            case ChannelTypes.LDB:
            case ChannelTypes.DesVive:
            case ChannelTypes.DesmyRoom:
            case ChannelTypes.DesQuantum:
            case ChannelTypes.LDALL:
            case ChannelTypes.OQT:
            case ChannelTypes.LSI:
            case ChannelTypes.Oblania:
               return true;
            default:
               return false;
         }
      }

      /// <summary>
      /// Check For User Has access for MyRoom Product Type or not.
      /// </summary>
      /// <returns>Returns true if user has access for myRoom product type or false.</returns>
      public static bool HasMyRoomChannelAccess()
      {
         // Expands the current user's full channel combination to product types, so any held
         // channel whose ValidProductTypes attribute lists MyRoom grants access.
         return GetProductTypes(UserManager.Instance.GetCurrentUser().AllChannelTypes).Any(productType => productType == ProductType.MyRoom);
      }

      /// <summary>
      /// HasChannel for the channel supplied.
      /// </summary>
      /// <param name="source">Source Channel</param>
      /// <param name="flag">Flag</param>
      /// <returns>If has channel return true otherwise false</returns>
      public static bool HasChannel(this ChannelTypes source, ChannelTypes flag)
      {
        // True when any bit of flag is set in source, so a group flag succeeds on partial overlap,
        // unlike the all-bits checks above.
        return (source & flag) != ChannelTypes.None;
      }

      /// <summary>
      /// The display names of the channels that allow the product type (their ValidProductTypes attributes), for a message
      /// that tells a user which channel a product needs.
      /// </summary>
      /// <param name="productType">Product type</param>
      /// <returns>The channel display names, comma separated</returns>
      public static string GetChannelType(ProductType productType)
      {
         FillChannelDisplayNames();
         return string.Join(", ", displayNameToChannelTypeMap.Where(map => map.Value.GetProductTypes().Contains(productType)).Select(map => map.Key));
      }

      /// <summary>
      /// For the given ChannelType, GetChannelDisplayName provides the Channel Display Name.
      /// </summary>
      /// <param name="channelType">Channel Type</param>
      /// <returns>ChannelDisplayName</returns>
      internal static string GetChannelDisplayName(this ChannelTypes channelType)
      {
         FillChannelDisplayNames();
         // Reverse lookup by value over the map; a channel with no entry yields the default pair,
         // whose Key is null.
         return displayNameToChannelTypeMap.FirstOrDefault(map => map.Value == channelType).Key;
      }

      /// <summary>
      /// Internal extension method parses a ChannelTypes combination flag into individual flag parts
      /// eg. Passing in ChannelTypes.DesmyRoom | ChannelTypes.OQT would return an ienumerable with just DesmyRoom and OQT
      /// </summary>
      /// <param name="channels">The channel flags to expand into a list</param>
      /// <returns>The channel flags in the selected channel type</returns>
      internal static IEnumerable<ChannelTypes> GetChannelsList(this ChannelTypes channels)
      {
         // Enum.GetValues returns every declared value, including combined ones, so the test below
         // keeps only nonzero single-bit values contained in channels.
         foreach (ChannelTypes channel in Enum.GetValues(channels.GetType()))
         {
            // Check if the channel is a valid flag and it exists in channels
            if ((((int)channel) != ((int)ChannelTypes.None)) && (((int)channel) & (((int)channel) - 1)) == 0 && channels.HasFlag(channel))
            {
               // A value is a single bit when value & (value - 1) is zero: 4 & 3 is 0, so 4 is
               // kept, while 6 & 5 is 4, so a combined value 6 is skipped. Results are produced
               // lazily as the caller enumerates.
               yield return channel;
            }
         }
      }

      /// <summary>
      /// Fills ChannelDisplayNames
      /// </summary>
      private static void FillChannelDisplayNames()
      {
         // The map is built only while it is empty; if no channel qualifies it stays empty and the
         // scan repeats on every call.
         if (!displayNameToChannelTypeMap.Any())
         {
            foreach (ChannelTypes channel in Enum.GetValues(typeof(ChannelTypes)))
            {
               // Only values whose bits carry at least one product type get a name; a combined
               // value qualifies when any of its single bits does.
               if (channel.GetProductTypes().Any())
               {
                  var attr = channel.GetAttribute<DisplayAttribute>();
                  // When two channels share a display name, the one Enum.GetValues lists first,
                  // which is the lower value, keeps it, so each name maps to a single channel.
                  if (attr != null && !displayNameToChannelTypeMap.ContainsKey(attr.Name))
                  {
                     displayNameToChannelTypeMap.Add(attr.Name, channel);
                  }
               }
            }
         }
      }
   }
}
