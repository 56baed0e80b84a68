/*
 * Defines the sign features as fixed Feature values. Their display names are fetched from the
 * localization manager when the class is first initialized, so they keep the language active at
 * that moment. FromId looks a value up by its numeric Id.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

using static Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;

namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
    /// This class is used to represent a sign feature. A sign supports a specific set of sign features. 
    /// The Feature class will be used to store the feature option of a Sign.
    /// </summary>
    public class Feature: EnumBase
    {
        private Feature(ushort id, string displayValue) : base(id, displayValue) { }

        public static Feature HWI = new Feature(1, GetManager().GetI18NManager().GetString(I18NStringKey.HSWALL, null));

        public static Feature H48Q96 = new Feature(2, GetManager().GetI18NManager().GetString(I18NStringKey.H48Q96, null));

        /// <summary>
        /// The display name is two localized strings joined by one space.
        /// </summary>
        public static Feature GRX = new Feature(3, string.Format("{0} {1}", GetManager().GetI18NManager().GetString(I18NStringKey.GRAPHICWALK, null), GetManager().GetI18NManager().GetString(I18NStringKey.GRX, null)));

        /// <summary>
        /// This method returns a Feature which matches the provided id.
        /// </summary>
        /// <param name="id">The unique identifier of the feature.</param>
        /// <returns>Feature object.</returns>
        public static Feature FromId(ushort id)
        {
            // Returns null when no value has the given id; with the three values shown here,
            // FromId(4) gives null.
            return GetValues<Feature>().FirstOrDefault(feature => feature.Id == id);
        }
    }
}
