/*
 * Parses a slash-separated cloud URL of alternating type and id segments into a chain of
 * CloudPrimaryKey objects, and formats such a chain back into a URL. The returned key is the last,
 * most specific pair in the path. Each key's TenantOf points to the pair before it, so the chain
 * runs up to the outermost tenant. FromString and ToCustomString convert between path segments and
 * CloudPrimaryKeyType, and equality compares the whole chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.PCDesigner.SystemSync.CloudKey
{
    /// <summary>
    /// CloudPrimaryKey represents primary key of cloud entity using url.
    /// </summary>
    public class CloudPrimaryKey
    {
        public CloudPrimaryKeyType Type { get; }

        public string ID { get; }

        public CloudPrimaryKey TenantOf { get; private set; }

        private const string UrlSeparator = "/";

        private CloudPrimaryKey(CloudPrimaryKeyType type, string id, CloudPrimaryKey tenantOf = null)
        {
            Type = type;
            ID = id;
            TenantOf = tenantOf;
        }

        /// <summary>
        /// Provide topmost tenancy, for example project key for a Device
        /// </summary>
        public CloudPrimaryKey RootTenancy()
        {
            // A key with no tenant returns null, not itself; for a workspace key whose tenant is a
            // place, the walk below returns the place key.
            if (TenantOf == null)
            {
                return null;
            }

            CloudPrimaryKey key = TenantOf;
            while (key.TenantOf != null)
            {
                key = key.TenantOf;
            }

            return key;
        }

        public static CloudPrimaryKey CreateFromUrl(string url)
        {
            if (url == null)
            {
                return null;
            }

            // Leading, trailing and doubled slashes are dropped, so "/place/p1/" yields just the
            // segments place and p1.
            var typeIdList = url.Split(UrlSeparator, StringSplitOptions.RemoveEmptyEntries);
            // Segments must come in type/id pairs, so an empty path or an odd count such as
            // "place/p1/area" is rejected.
            if (typeIdList.Length == 0 || typeIdList.Length % 2 != 0)
            {
                throw new ArgumentException($"Could not get primary key from url: {url}");
            }

            CloudPrimaryKey lastInHierarchy = null;
            CloudPrimaryKey topLevelKey = null;

            // process in reverse to find top level first
            for (int index = typeIdList.Length - 1; index >= 0; index -= 2)
            {
                // Stepping back two at a time, index always lands on an id and index - 1 on its
                // type. For "place/p1/workspace/w1" the first pass creates workspace w1, which is
                // returned, and the second creates place p1 as its TenantOf.
                var typeString = typeIdList[index - 1].ToLowerInvariant();
                var id = typeIdList[index];

                var tenantOf = new CloudPrimaryKey(CloudPrimaryKeyTypeExtensions.FromString(typeString), id);

                if (lastInHierarchy == null)
                {
                    topLevelKey = tenantOf;
                }
                else
                {
                    lastInHierarchy.TenantOf = tenantOf;
                }
                lastInHierarchy = tenantOf;
            }

            return topLevelKey;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is CloudPrimaryKey))
            {
                return false;
            }

            if (this == obj)
            {
                return true;
            }

            CloudPrimaryKey keyToCompareTo = (CloudPrimaryKey)obj;

            if (TenantOf == null && keyToCompareTo.TenantOf != null)
            {
                return false;
            }

            if (TenantOf == null && keyToCompareTo.TenantOf == null)
            {
                return ID.Equals(keyToCompareTo.ID) && Type == keyToCompareTo.Type;
            }

            // Recurses up the chain; if the other key has no tenant, TenantOf.Equals receives null
            // and returns false.
            return ID == keyToCompareTo.ID && Type == keyToCompareTo.Type && TenantOf.Equals(keyToCompareTo.TenantOf);

        }

        private string ToUrl()
        {
            List<string> reversedList = new List<string>();
            // Collects type/id components from this key outward, then reverses them so the
            // outermost tenant comes first, giving "place/p1/workspace/w1" back for the key parsed
            // above.
            CloudPrimaryKey primaryKey = this;
            while (primaryKey != null)
            {
                var component = $"{primaryKey.Type.ToCustomString()}{UrlSeparator}{primaryKey.ID}";
                reversedList.Add(component);
                primaryKey = primaryKey.TenantOf;
            }

            reversedList.Reverse();

            return string.Join(UrlSeparator, reversedList);
        }

        public override string ToString()
        {
            return ToUrl();
        }

        public override int GetHashCode()
        {
            // Only ID and Type are hashed, so keys that differ only in tenancy share a hash code
            // yet compare unequal.
            return (ID, Type).GetHashCode();
        }
    }

    public static class CloudPrimaryKeyTypeExtensions
    {
        /// <summary>
        /// Convert type string to type enum
        /// </summary>
        public static CloudPrimaryKeyType FromString(string typeString)
        {
            if (string.IsNullOrEmpty(typeString))
            {
                throw new ArgumentException("Type string cannot be null or empty");
            }

            // In the URL , we can get the type string in kebab or pascal case
            typeString = typeString.ToLowerInvariant().Replace("-", "") ;

            // After lowering and removing hyphens, "design-option" becomes "designoption", which
            // the case-insensitive parse matches to DesignOption.
            if (!Enum.TryParse(typeString, ignoreCase: true, out CloudPrimaryKeyType type))
            {
                throw new ArgumentException($"Unknown CloudPrimaryKeyType - {typeString}");
            }

            return type;
        }
        /// <summary>
        /// Convert this <see cref="CloudPrimaryKeyType"/> into string type
        /// </summary>
        public static string ToCustomString(this CloudPrimaryKeyType type)
        {
            // Produces the kebab-case segments that FromString accepts back; any type without a
            // case here becomes "unknown".
            switch (type)
            {
                case CloudPrimaryKeyType.Place: return "place";
                case CloudPrimaryKeyType.Workspace: return "workspace";
                case CloudPrimaryKeyType.DesignOption: return "design-option";
                case CloudPrimaryKeyType.LogicalSystem: return "logical-system";
                case CloudPrimaryKeyType.Area: return "area";
                case CloudPrimaryKeyType.LogicalDevice: return "logical-device";
                default: return "unknown";
            }
        }
    }
}
