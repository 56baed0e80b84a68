/*
 * Wraps one colour choice for a faceplate system group and builds the colour menus offered for
 * that group. The chosen ColorInfo and translucent-lid flag are held on the underlying
 * FaceplateSystemGroupColor. Where a single system is needed, the first FaceplateSystemInfo in the
 * group stands in for the whole group. Both colour maps are merged across every system in the
 * group and rebuilt on each read: one is keyed by finish, the other by colour group.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// FaceplateSystemGroupColorModelView
    /// </summary>
    public class FaceplateSystemGroupColorModelView : DomainObjectModelViewBase, IParentModelViewType<ProjectModelView, Project>
    {

        #region Properties

        /// <summary>
        /// FaceplateSystemGroupColor
        /// </summary>
        public FaceplateSystemGroupColor FaceplateSystemGroupColor
        {
            // Returns null rather than throwing if the DomainObject is of another type, but every
            // other property dereferences it directly.
            get { return this.DomainObject as FaceplateSystemGroupColor; }
        }

        /// <summary>
        /// ColorInfo
        /// </summary>
        public ColorInfo ColorInfo
        {
            get
            {
                return this.FaceplateSystemGroupColor.ColorInfo;
            }
            set
            {
                // Skips the write and the change notification when the same colour is set again.
                if (value != this.FaceplateSystemGroupColor.ColorInfo)
                {
                    this.FaceplateSystemGroupColor.ColorInfo = value;
                    OnPropertyChanged("ColorInfo");
                }
            }
        }

        /// <summary>
        /// Determines whether the color allows external translucent lid.
        /// </summary>
        public bool HasTranslucentLid
        {
            get
            {
                return this.FaceplateSystemGroupColor.HasTranslucentLid;
            }
            set
            {
                if (value != this.FaceplateSystemGroupColor.HasTranslucentLid)
                {
                    this.FaceplateSystemGroupColor.HasTranslucentLid = value;
                }
            }
        }

        /// <summary>
        /// FaceplateSystem
        /// </summary>
        public FaceplateSystem FaceplateSystem
        {
            get
            {
                // Takes the first system of the group, so the group must hold at least one
                // FaceplateSystemInfo or the index throws.
                return this.FaceplateSystemGroupColor.FaceplateSystemGroupInfo.FaceplateSystemInfos[0].FaceplateSystem;
            }
        }

        /// <summary>
        /// FaceplateSystemInfo
        /// </summary>
        public FaceplateSystemInfo FaceplateSystemInfo
        {
            get
            {
                return this.FaceplateSystemGroupColor.FaceplateSystemGroupInfo.FaceplateSystemInfos[0];
            }
        }

        /// <summary>
        /// FaceplateSystemGroupInfo
        /// </summary>
        public FaceplateSystemGroupInfo FaceplateSystemGroupInfo
        {
            get
            {
                return this.FaceplateSystemGroupColor.FaceplateSystemGroupInfo;
            }
        }

        /// <summary>
        /// ColorFinishToColorInfoMap
        /// </summary>
        public SortedDictionary<ColorFinish, List<ColorInfo>> ColorFinishToColorInfoMap
        {
            get
            {
                SortedDictionary<ColorFinish, List<ColorInfo>> finishMap = new SortedDictionary<ColorFinish, List<ColorInfo>>();
                // Merges each system's finish-to-colours map into one. A finish seen for the first
                // time takes that system's list object as it is, and later systems append only
                // colours not yet present. Example: system A gives Gloss [White, Ivory] and system
                // B gives Gloss [Ivory, Black], so the result is Gloss [White, Ivory, Black], kept
                // in first-seen order and unsorted.
                foreach (FaceplateSystemInfo faceplateSystemInfo in this.FaceplateSystemGroupInfo.FaceplateSystemInfos)
                {
                    SortedDictionary<ColorFinish, List<ColorInfo>> faceplateSystemColorFinishTypeMap = faceplateSystemInfo.GetColorFinishTypeColorInfoMap();
                    foreach (ColorFinish colorFinish in faceplateSystemColorFinishTypeMap.Keys)
                    {
                        if (finishMap.ContainsKey(colorFinish))
                        {
                            foreach (ColorInfo colorInfo in faceplateSystemColorFinishTypeMap[colorFinish])
                            {
                                if (!finishMap[colorFinish].Contains(colorInfo))
                                {
                                    finishMap[colorFinish].Add(colorInfo);
                                }
                            }
                        }
                        else
                        {
                            finishMap.Add(colorFinish, faceplateSystemColorFinishTypeMap[colorFinish]);
                        }
                    }
                }
                return finishMap;
            }
        }

        /// <summary>
        /// Returns available ColorFinish/ColorInfo combinations for an FaceplateSystemGroupColorModelView.
        /// </summary>
        public SortedDictionary<ColorGroupInfo, List<ColorInfo>> GetColorFinishColorInfoMapForFaceplate
        {           
            get
            {
                ColorInfoListSorter comparer = new ColorInfoListSorter();
                // Keys are ordered and matched by ColorGroupInfoListSorter, so two groups it ranks
                // equal share one entry and their colours are merged.
                SortedDictionary<ColorGroupInfo, List<ColorInfo>> finishMap = new SortedDictionary<ColorGroupInfo, List<ColorInfo>>(new ColorGroupInfoListSorter());
                foreach (FaceplateSystemInfo faceplateSystemInfo in this.FaceplateSystemGroupInfo.FaceplateSystemInfos)
                {
                    List<ColorGroupInfo> availableColorGroups = ProductInfo.Instance.GetColorGroupsForFaceplateSystem(faceplateSystemInfo);
                    // Each system's groups are folded into the same map, so a group offered by
                    // several systems appears only once.
                    GetColorFinishColorInfoMap(finishMap, availableColorGroups);
                }
                foreach (List<ColorInfo> colorInfoList in finishMap.Values)
                {
                    // Sorting happens only after every system has been merged, so the final colour
                    // order does not depend on the order of the systems.
                    colorInfoList.Sort(comparer);
                }
                return finishMap;
            }
        }
        #endregion

        #region helper
        /// <summary>
        /// Gets the color finish color info map.
        /// </summary>
        /// <param name="availableColorGroups">The available color groups.</param>
        private static void GetColorFinishColorInfoMap(SortedDictionary<ColorGroupInfo, List<ColorInfo>> finishMap, List<ColorGroupInfo> availableColorGroups)
        {
            foreach (var colorGroup in availableColorGroups)
            {
                // The key test uses the map's comparer, while the colour test below uses
                // List.Contains and so ColorInfo equality. This stops a colour that appears twice
                // in a group, or is shared between systems, from being listed twice.
                if (!finishMap.ContainsKey(colorGroup))
                {
                    finishMap.Add(colorGroup, new List<ColorInfo>());
                }

                // Add the color combinations
                foreach (var colorInfo in colorGroup.Colors)
                {
                    if (!finishMap[colorGroup].Contains(colorInfo))
                    {
                        finishMap[colorGroup].Add(colorInfo);
                    }
                }
            }
        }
        #endregion        
    }
}
