/*
 * Works out which combinations of shade type, communication type and technology a project may
 * offer, then answers lookups and default choices from that list. ShadeDetailInfos builds the list
 * lazily on first read through InitializeShadeTypes. Every query method reads the list through
 * that property, so the answers reflect the project as it was at first access.
 * IsNLOTiltShadeAvailable is cached the same way on top of the list. Clear drops both caches so
 * the next read rebuilds them against the current project; call it after the project's location,
 * demo flag or model filter changes, or earlier answers keep being returned.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.Generic;
using System.Linq;
using System;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// One allowed combination of shade type, communication type and technology. The shade type's
    /// display name serves as the string key in the calculator's lookups. Values are set only by
    /// the constructor.
    /// </summary>
    public class ShadeDetailInfo
    {
        private ShadeType shadeType;
        private ShadeCommunicationType shadeCommunicationType;
        private ShadeGroupType technology;
        private string shadeTypeString = string.Empty;

        internal ShadeDetailInfo(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType, ShadeGroupType technology, string shadeTypeString)
        {
            this.shadeType = shadeType;
            this.shadeCommunicationType = shadeCommunicationType;
            this.technology = technology;
            this.shadeTypeString = shadeTypeString;
        }

        public ShadeType ShadeType
        {
            get { return shadeType; }
            private set { }
        }

        public ShadeCommunicationType ShadeCommunicationType
        {
            get { return shadeCommunicationType; }
            private set { }
        }

        public ShadeGroupType Technology
        {
            get { return technology; }
            private set { }
        }

        public string ShadeTypeString
        {
            get { return shadeTypeString; }
            private set { }
        }

    }
    public class ShadeTypeCalculator : Singleton<ShadeTypeCalculator>
    {
        /// <summary>
        /// Null means the list is not yet built; the property getter fills it on demand and Clear
        /// resets it to null.
        /// </summary>
        public List<ShadeDetailInfo> shadeDetailInfos = null;
        /// <summary>
        /// Cached tilt-availability answer; it is null until first computed and again after Clear.
        /// </summary>
        private bool? isNLOTiltShadeAvailable = null;

        private ShadeTypeCalculator() { }

        public List<ShadeDetailInfo> ShadeDetailInfos
        {
            get
            {
                if (shadeDetailInfos == null)
                {
                    InitializeShadeTypes();
                }

                return shadeDetailInfos;
            }
        }

        /// <summary>
        /// True when at least one allowed shade type supports NLO programming and maps to a known
        /// processor control type. It is computed once from ShadeDetailInfos and then returned from
        /// the cache.
        /// </summary>
        public bool IsNLOTiltShadeAvailable
        {
            get
            {
                if (!isNLOTiltShadeAvailable.HasValue)
                {
                    isNLOTiltShadeAvailable = ShadeDetailInfos.Find(shade => shade.ShadeType.IsNLOProgrammingSupported()
                    && shade.ShadeType.GetControlTypeForProcessor(ShadeGroup.GetControlTypeForShadeType(shade.ShadeType)) != ControlType.Unknown) != null;
                }
                return isNLOTiltShadeAvailable.Value;
            }
        }

        /// <summary>
        /// Builds the list from three filters. The shade type's feature flag must be on. The shade
        /// type must be supported in the project's country, which demo projects skip. At least one
        /// model allowed by the user's channel and the project's filter must exist for that shade
        /// type and communication type.
        /// </summary>
        private void InitializeShadeTypes()
        {
            if (shadeDetailInfos == null)
            {
                shadeDetailInfos = new List<ShadeDetailInfo>();
                var project = Project.Fetch();
                var country = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo.Id;
                bool isDemoProject = project.IsDemoProject;
                // Deferred query: the Where is re-run by each Any call below, so the model filters
                // are applied again for every shade type and communication type pair.
                IEnumerable<ShadeInfo> filteredShadeInfos = ModelInfoController.GetController().Instance.AllShadeInfos
                                                    .Where(shadeInfo => ProductInfoHelper.IsModelInfoAllowedForUserChannel(shadeInfo.ShadeEnclosureModelInfo)
                                                         && project.IsModelFiltered(shadeInfo.ShadeEnclosureModelInfo));

                foreach (ShadeType shadeType in ProductInfo.Instance.AllShadeTypes.Where(shadeType => shadeType.IsFeatureFlagEnabled()))
                {
                    if ((shadeType.IsShadeTypeSupportedForLocation(country) | isDemoProject))
                    {
                        ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)shadeType);
                        // Only communication types listed both for this shade type and
                        // product-wide are considered. Each pair that has a matching model adds
                        // one entry, so one shade type can appear several times, once per
                        // communication type.
                        foreach (var shadeCommType in shadeTypeInfo.ShadeCommunicationTypes.Intersect(ProductInfo.Instance.ShadeCommunicationTypes)
                                                      .Where(shadeCommType => filteredShadeInfos.Any(shadeInfo => shadeInfo.ShadeType == shadeType && shadeInfo.ShadeCommunicationType == shadeCommType)))
                        {

                            shadeDetailInfos.Add(new ShadeDetailInfo(shadeType, shadeCommType, shadeTypeInfo.ShadeGroupType, (shadeType).GetShadeName()));
                        }
                    }
                }
            }
        }

        public IEnumerable<ShadeCommunicationType> GetShadeCommunicationTypes(string shadeTypeString)
        {
            return ShadeDetailInfos.Where(stype => stype.ShadeTypeString == shadeTypeString).Select(s => s.ShadeCommunicationType).Distinct();
        }

        public IEnumerable<ShadeCommunicationType> GetShadeCommunicationTypes(ShadeType shadeType)
        {
            return ShadeDetailInfos.Where(stype => stype.ShadeType == shadeType).Select(s => s.ShadeCommunicationType).Distinct();
        }

        /// <summary>
        /// The result is not made distinct, so a technology is returned as many times as it occurs
        /// for this name and communication type.
        /// </summary>
        public IEnumerable<ShadeGroupType> GetShadeTechnologies(string shadeTypeString, ShadeCommunicationType shadeCommunicationType)
        {
            return ShadeDetailInfos.Where(stype => stype.ShadeTypeString == shadeTypeString && stype.ShadeCommunicationType == shadeCommunicationType).Select(s => s.Technology);
        }

        public IEnumerable<ShadeType> GetShadeTypes(string shadeTypeString, ShadeGroupType technology)
        {
            return ShadeDetailInfos.Where(stype => stype.ShadeTypeString == shadeTypeString && stype.Technology == technology).Select(s => s.ShadeType);
        }

        public IEnumerable<ShadeType> GetShadeTypes(string shadeTypeString, ShadeCommunicationType shadeCommunicationType)
        {
            return ShadeDetailInfos.Where(stype => stype.ShadeTypeString == shadeTypeString && stype.ShadeCommunicationType == shadeCommunicationType).Select(s => s.ShadeType);
        }

        /// <summary>
        /// Picks a default in three steps. First, the first entry matching the name and technology.
        /// Next, the project's default shade type if it is allowed with this technology. Last, the
        /// first entry of this technology under any name; this step throws if no entry has the
        /// technology.
        /// </summary>
        public ShadeType GetDefaultShadeType(string shadeTypeString, ShadeGroupType technology)
        {
            ShadeType defaultShadeType = ShadeDetailInfos.Where(stype => stype.ShadeTypeString == shadeTypeString && stype.Technology == technology).Select(s => s.ShadeType).FirstOrDefault();
            if (defaultShadeType == ShadeType.Unknown)
            {
                ShadeType defaultshade = Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject();
                if (ShadeDetailInfos.Any(stype => stype.ShadeType == defaultshade && stype.Technology == technology))
                {
                    defaultShadeType = defaultshade;
                }
            }
            if (defaultShadeType == ShadeType.Unknown)
            {
                defaultShadeType = ShadeDetailInfos.First(stype => stype.Technology == technology).ShadeType;
            }
            return defaultShadeType;
        }

        /// <summary>
        /// Same three-step fallback as the technology overload, keyed on communication type
        /// instead.
        /// </summary>
        public ShadeType GetDefaultShadeType(string shadeTypeString, ShadeCommunicationType shadeCommunicationType)
        {
            ShadeType defaultShadeType = ShadeDetailInfos.Where(stype => stype.ShadeTypeString == shadeTypeString && stype.ShadeCommunicationType == shadeCommunicationType).Select(s => s.ShadeType).FirstOrDefault();
            if (defaultShadeType == ShadeType.Unknown)
            {
                ShadeType defaultshadeType = Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject();
                if (ShadeDetailInfos.Any(stype => stype.ShadeType == defaultshadeType && stype.ShadeCommunicationType == shadeCommunicationType))
                {
                    defaultShadeType = defaultshadeType;
                }
            }
            if (defaultShadeType == ShadeType.Unknown)
            {
                defaultShadeType = ShadeDetailInfos.First(stype => stype.ShadeCommunicationType == shadeCommunicationType).ShadeType;
            }
            return defaultShadeType;
        }

        /// <summary>
        /// If the project's default shade type has this display name, it wins outright. Otherwise
        /// the highest-priority technology offered for the name is chosen and its first shade type
        /// is returned. Example: technologies A (priority 1) then B (priority 3) give reqTech B. A
        /// tie keeps the earlier technology because the comparison is strict.
        /// </summary>
        public ShadeType GetDefaultShadeType(string shadeTypeString)
        {
            ShadeType shadeType = ShadeType.Unknown;
            ShadeType defaultshadeType = Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject();
            if (defaultshadeType.GetShadeName() == shadeTypeString)
                shadeType = defaultshadeType;
            else
            {
                var shadeTechnologies = ShadeDetailInfos.Where(shade => shade.ShadeTypeString == shadeTypeString).Select(s => s.Technology);
                // Throws when no entry carries this name, so callers must pass a name present in
                // ShadeDetailInfos.
                ShadeGroupType reqTech = shadeTechnologies.First();
                if (shadeTechnologies.Count() > 1)
                {
                    shadeTechnologies.ForEach(gp =>
                    {
                        if (gp.GetPriority() > reqTech.GetPriority()) reqTech = gp;
                    });
                }
                shadeType = ShadeDetailInfos.Where(shades => shades.ShadeTypeString == shadeTypeString && shades.Technology == reqTech).Select(shade => shade.ShadeType).First();
            }
            return shadeType;
        }

        /// <summary>
        /// Maps the requested shade type to the project's compatible type and keeps it if its name
        /// and communication type offer the requested technology. Otherwise it returns the first
        /// shade type with that name and communication type, whatever its technology, and throws if
        /// none exists.
        /// </summary>
        public ShadeType GetShadeType(ShadeGroupType newTechnology, ShadeType newShadeType, ShadeCommunicationType newCommType)
        {
            newShadeType = Project.Fetch().GetCompatibleShadeType(newShadeType);
            Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType newTypeShadeTypeObj;
            if (GetShadeTechnologies(newShadeType.GetShadeName(), newCommType).Any(tech => tech == newTechnology))
            {
                newTypeShadeTypeObj = newShadeType;
            }
            else
            {
                newTypeShadeTypeObj = GetShadeTypes(newShadeType.GetShadeName(), newCommType).First();
            }
            return newTypeShadeTypeObj;
        }

        /// <summary>
        /// Resets both caches so the next read of ShadeDetailInfos or IsNLOTiltShadeAvailable
        /// recomputes from the current project.
        /// </summary>
        public void Clear()
        {
            shadeDetailInfos = null;
            isNLOTiltShadeAvailable = null;
        }
    }
}
