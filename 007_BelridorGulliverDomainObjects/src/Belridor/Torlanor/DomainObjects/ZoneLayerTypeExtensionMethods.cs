/*
 * Extension methods on ZoneLayerType. One decides whether a layer may be used with a given load
 * type, and the other returns the localized display text for a layer. Both are stateless and
 * depend only on their arguments and the shared localization services.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Extension methods for <see cref="ZoneLayerType"/>.
    /// </summary>
    public static class ZoneLayerTypeExtensionMethods
    {
        /// <summary>
        /// Checks to see if the <see cref="ZoneLayerType"/> is valid to the <see cref="LoadType"/>.
        /// </summary>
        /// <param name="zoneLayerType">The <see cref="ZoneLayerType"/>.</param>
        /// <param name="type">The <see cref="LoadType"/>.</param>
        /// <returns>The boolean status whether the given <see cref="ZoneLayerType"/> is valid for the given <see cref="LoadType"/></returns>
        public static bool IsValidForLoadType(this ZoneLayerType zoneLayerType, LoadType type)
        {
            // Starts as valid, and only the mismatches below set it to false.
            bool isValid = true;
            // Lighting interface module loads accept only NotaLight, whatever their properties
            // type reports.
            if (type == LoadType.LoadTypeLightingInterfaceModule)
            {
                isValid = zoneLayerType == ZoneLayerType.NotaLight;
            }
            else if ((zoneLayerType == ZoneLayerType.NotaLight && type.RequiredLoadTypePropertiesType().IsLighting())
                || (zoneLayerType != ZoneLayerType.NotaLight && !type.RequiredLoadTypePropertiesType().IsLighting()))
            {
                // Reached when the layer and the load disagree: NotaLight on a lighting load, or a
                // lighting layer on a non-lighting load. For example, Ambient with a lighting load
                // stays valid, Ambient with a non-lighting load is rejected, and NotaLight with a
                // non-lighting load is accepted.
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Returns the corresponding user visisble string for the given layer.
        /// </summary>
        /// <param name="zoneLayerType">zone layer.</param>
        /// <returns>user visible string</returns>
        public static string GetZoneLayerDescription(this ZoneLayerType zoneLayerType)
        {
            // Each listed layer maps to its own localized string. Any value not listed falls back
            // to the Ambient text instead of throwing.
            switch (zoneLayerType)
            {
                case ZoneLayerType.NotaLight:
                    return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Zone_Layer_NotaLight);
                case ZoneLayerType.Accent:
                    return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Zone_Layer_Accent);
                case ZoneLayerType.Ambient:
                    return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Zone_Layer_Ambient);
                case ZoneLayerType.Artwork:
                    return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Zone_Layer_Artwork);
                case ZoneLayerType.Task:
                    return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Zone_Layer_Task);
                default:
                    return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Zone_Layer_Ambient);
            }
        }
    }
}
