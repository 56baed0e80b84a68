/*
 * Hands out colour values per object type from a fixed palette and falls back to random values
 * once the palette is used up. Each registered type owns a dictionary that maps each colour to
 * Available or Used, held in a lazily created static map. The static constructor registers
 * SpaceType, which fills the palette and marks as Used the palette colours already held by space
 * types in any of the project's domains. GetUniqueColor returns the first Available colour without
 * claiming it, so callers report assignments through UpdateDefaultColorAvailability. Registration
 * reads Project.Fetch() inside the static constructor, so the project must be loadable when any
 * member is first used.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    ///  This Utility class provides utility methods for generating the unique color for the objects in geminidb.
    /// </summary>
    public static class UniqueColorUtility
    {
        /// <summary>
        /// Color in opaque format
        /// </summary>
        private const int BlackOpaque = -16777216;

        /// <summary>
        /// Default colors List
        /// </summary>
        private static Dictionary<ObjectType, Dictionary<int, ColorAvailability>> defaultColors;

        /// <summary>
        /// Gets the DefaultColors.
        /// </summary>
        private static Dictionary<ObjectType, Dictionary<int, ColorAvailability>> DefaultColors
        {
            // Created on first read, so the registration run by the static constructor always has
            // a map to add to and the helpers never see null here.
            get
            {
                if (defaultColors == null)
                {
                    defaultColors = new Dictionary<ObjectType, Dictionary<int, ColorAvailability>>();
                }

                return defaultColors;
            }
        }

        /// <summary>
        /// Initializes static members of the <see cref="UniqueColorUtility"/> class.
        /// </summary>
        static UniqueColorUtility()
        {
            // SpaceType is the only type registered, so every other ObjectType has no palette and
            // GetUniqueColor throws for it.
            RegisterObjectTypeForColor(ObjectType.SpaceType);
        }

        /// <summary>
        /// Method to get the Actual Color for the object/>.
        /// </summary>
        /// <param name="objectType">Type of the domain object.</param>
        /// <returns>Returns the Color for the object.</returns>
        public static int GetUniqueColor(ObjectType objectType)
        {
            int? nextAvailableColor = null;
            Dictionary<int, ColorAvailability> availableColors = null;
            // Null means objectType was never registered.
            availableColors = GetDefaultavailableColors(objectType);
            if (availableColors != null)
            {
                if (availableColors.ContainsValue(ColorAvailability.Available))
                {
                    // Picks the first Available entry in the dictionary's enumeration order.
                    // Nothing is marked Used here, so two calls with no
                    // UpdateDefaultColorAvailability between them return the same colour.
                    nextAvailableColor = availableColors.First(x => x.Value == ColorAvailability.Available).Key;
                }

                if (!nextAvailableColor.HasValue)
                {
                    // Only reached when every palette entry is Used; like the start-up marking,
                    // this list spans all domains of the project.
                    IList<SpaceType> spaceTypesList = GetAllSpaceTypeObjects();
                    bool isContinue;
                    Random rndNumber = new Random();
                    do
                    {
                        isContinue = false;
                        // Random.Next(16777215) returns 0 to 16777214, so candidates run from
                        // BlackOpaque, -16777216, up to -2.
                        nextAvailableColor = BlackOpaque + rndNumber.Next(16777215);
                        // A candidate is rejected when it matches any palette key, Available or
                        // Used, or the colour of any existing space type; the loop ends only on a
                        // value none of them hold.
                        if (availableColors.Any(x => x.Key == nextAvailableColor.Value) || spaceTypesList.Any(x => x.Color == nextAvailableColor.Value))
                        {
                            isContinue = true;
                        }
                    }
                    while (isContinue);
                }
            }
            else
            {
                // An unregistered object type has no palette and raises NotImplementedException
                // with a localized message.
                throw new NotImplementedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ColorInitializationIDNotInitialized));
            }

            return nextAvailableColor.Value;
        }

        /// <summary>
        /// To get all the Space type objects in the project.
        /// </summary>
        /// <returns>Returns list of Space type objects in project.</returns>
        private static IList<SpaceType> GetAllSpaceTypeObjects()
        {
            List<SpaceType> spacelist = new List<SpaceType>();
            // Collects space types from every domain the fetched project returns, not only the
            // first.
            foreach (Domain project in Project.Fetch().GetDomains())
            {
                spacelist.AddRange(project.GetChildSpaceTypes());
            }

            return spacelist;
        }

        /// <summary>
        /// To update availability for the color of a domain object.
        /// </summary>
        /// <param name="objectType">Type of the domain object.</param>
        /// <param name="oldValue">Old value for the object.</param>
        /// <param name="newValue">New value for the object.</param>
        public static void UpdateDefaultColorAvailability(ObjectType objectType, int? oldValue, int? newValue)
        {
            Dictionary<int, ColorAvailability> availableColors = GetDefaultavailableColors(objectType);
            if (availableColors != null)
            {
                // Only colours that are palette keys are tracked; null values, colours outside the
                // palette and unregistered types are ignored without error. The old colour is
                // freed before the new one is claimed, so passing the same value for both leaves
                // it Used.
                if (oldValue != null && availableColors.ContainsKey(oldValue.Value))
                {
                    availableColors[oldValue.Value] = ColorAvailability.Available;
                }

                if (newValue != null && availableColors.ContainsKey(newValue.Value))
                {
                    availableColors[newValue.Value] = ColorAvailability.Used;
                }
            }
        }

        /// <summary>
        /// To register the object types within Geminidb for which the default colors should be maintained.
        /// </summary>
        /// <param name="objectType">Type of the domain object.</param>
        private static void RegisterObjectTypeForColor(ObjectType objectType)
        {
            // The guard fills each type's palette only once; adding the same key to the map a
            // second time would throw.
            if (!DefaultColors.Keys.Contains(objectType))
            {
                DefaultColors.Add(objectType, new Dictionary<int, ColorAvailability>());
                FillDefaulColors(objectType);
            }
        }

        /// <summary>
        /// To get the available colors for the object type.
        /// </summary>
        /// <param name="objectType">Type of the domain object.</param>
        /// <returns>Returns the available colors</returns>
        private static Dictionary<int, ColorAvailability> GetDefaultavailableColors(ObjectType objectType)
        {
            Dictionary<int, ColorAvailability> availableColors = null;
            // Returns null for unregistered types, which GetUniqueColor turns into an exception
            // and UpdateDefaultColorAvailability quietly skips.
            if (DefaultColors.Keys.Contains(objectType))
            {
                availableColors = DefaultColors[objectType];
            }

            return availableColors;
        }

        /// <summary>
        /// To initialize default colors list for an object type.
        /// </summary>
        /// <param name="domainObject">Type of the domain object.</param>
        private static void FillDefaulColors(ObjectType domainObject)
        {
            //// Default values taken from a web-safe color palette
            Dictionary<int, ColorAvailability> tmpDefaulColors = DefaultColors[domainObject];
            // Forty fixed colours, all starting Available; keys must stay distinct because
            // Dictionary.Add throws on a duplicate.
            tmpDefaulColors.Add(-14703169, ColorAvailability.Available);
            tmpDefaulColors.Add(-2139863, ColorAvailability.Available);
            tmpDefaulColors.Add(-16734065, ColorAvailability.Available);
            tmpDefaulColors.Add(-876514, ColorAvailability.Available);
            tmpDefaulColors.Add(-8405694, ColorAvailability.Available);
            tmpDefaulColors.Add(-8437865, ColorAvailability.Available);
            tmpDefaulColors.Add(-14046495, ColorAvailability.Available);
            tmpDefaulColors.Add(-1303516, ColorAvailability.Available);
            tmpDefaulColors.Add(-16740027, ColorAvailability.Available);
            tmpDefaulColors.Add(-266975, ColorAvailability.Available);
            tmpDefaulColors.Add(-10080880, ColorAvailability.Available);
            tmpDefaulColors.Add(-5912355, ColorAvailability.Available);
            tmpDefaulColors.Add(-4184275, ColorAvailability.Available);
            tmpDefaulColors.Add(-12995510, ColorAvailability.Available);
            tmpDefaulColors.Add(-2042188, ColorAvailability.Available);
            tmpDefaulColors.Add(-13746543, ColorAvailability.Available);
            tmpDefaulColors.Add(-33877, ColorAvailability.Available);
            tmpDefaulColors.Add(-14502797, ColorAvailability.Available);
            tmpDefaulColors.Add(-4019094, ColorAvailability.Available);
            tmpDefaulColors.Add(-14271616, ColorAvailability.Available);
            tmpDefaulColors.Add(-10037594, ColorAvailability.Available);
            tmpDefaulColors.Add(-2943910, ColorAvailability.Available);
            tmpDefaulColors.Add(-14458156, ColorAvailability.Available);
            tmpDefaulColors.Add(-2564319, ColorAvailability.Available);
            tmpDefaulColors.Add(-1302919, ColorAvailability.Available);
            tmpDefaulColors.Add(-16748101, ColorAvailability.Available);
            tmpDefaulColors.Add(-20275, ColorAvailability.Available);
            tmpDefaulColors.Add(-16750537, ColorAvailability.Available);
            tmpDefaulColors.Add(-7987, ColorAvailability.Available);
            tmpDefaulColors.Add(-6602857, ColorAvailability.Available);
            tmpDefaulColors.Add(-14687109, ColorAvailability.Available);
            tmpDefaulColors.Add(-39424, ColorAvailability.Available);
            tmpDefaulColors.Add(-16758372, ColorAvailability.Available);
            tmpDefaulColors.Add(-57735, ColorAvailability.Available);
            tmpDefaulColors.Add(-16726017, ColorAvailability.Available);
            tmpDefaulColors.Add(-818387, ColorAvailability.Available);
            tmpDefaulColors.Add(-10952739, ColorAvailability.Available);
            tmpDefaulColors.Add(-4374633, ColorAvailability.Available);
            tmpDefaulColors.Add(-13875, ColorAvailability.Available);
            tmpDefaulColors.Add(-58075, ColorAvailability.Available);
            // Runs after filling so that existing space types mark their colours Used before the
            // first GetUniqueColor call.
            UpdateDefaultColorAvailability(domainObject, tmpDefaulColors);
        }

        /// <summary>
        /// To update the default color availability for the project dependent on the database.
        /// </summary>
        /// <param name="domainObject">Type of the domain object.</param>
        /// <param name="tmpDefaulColors">List of default colors</param>
        private static void UpdateDefaultColorAvailability(ObjectType domainObject, Dictionary<int, ColorAvailability> tmpDefaulColors)
        {
            // Only SpaceType has a lookup for existing colours; registering any other type throws
            // here after its palette has already been put into the map.
            if (domainObject == ObjectType.SpaceType)
            {
                //// Now set colors for the already present Space plan type in the project.
                GetAllSpaceTypeObjects().ToList().ForEach((st) =>
                    {
                        // The space types of every domain are consulted; colours outside the
                        // palette are skipped, and a colour shared by several space types simply
                        // stays Used.
                        if (tmpDefaulColors.Keys.Contains(st.Color))
                        {
                            tmpDefaulColors[st.Color] = ColorAvailability.Used;
                        }
                    });
            }
            else
            {
                throw new NotImplementedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ColorInitializationIDNotInitialized));
            }
        }
    }
}
