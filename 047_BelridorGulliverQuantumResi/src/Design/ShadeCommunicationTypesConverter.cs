/*
 * Multi-value converter giving the communication types a shade group, shade zone or other row may
 * choose from; only the first bound value is read. Groups and zones use their own type lists, with
 * a leading false entry for wireless Emere shades, and anything else gets every distinct type from
 * ShadeTypeCalculator. QED is then dropped when the QED Q96 feature is off or the item is a Godwit
 * shade. Converting back is not supported.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;


namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ShadeCommunicationTypesConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            List<object> commTypeCollection = null;

            if (value[0] is ShadeGroupModelView)
            {
                commTypeCollection = new List<object>();
                ShadeGroupModelView shadeGroupModelView = (ShadeGroupModelView)value[0];

                if (shadeGroupModelView.ShadeType == ShadeType.Emere)
                {
                    // The filter plus Count() > 0 is true when at least one zone in the group has
                    // a wireless fixture.
                    if (shadeGroupModelView.AssociatedZoneModelViewCollection.Where(shadeZone =>
                    {
                        if (((ShadeFixtureModelView)shadeZone.AssignedFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.Wireless)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }).Count() > 0)
                    {
                        // The false entry goes first, ahead of the group's types, so the list
                        // mixes a boolean with enum values.
                        commTypeCollection.Add(false);

                        foreach (var commType in shadeGroupModelView.ShadeCommunicationTypes)
                        {
                            commTypeCollection.Add(commType);
                        }
                    }
                    else
                    {
                        // An Emere group with no wireless zone gets the plain type list, with no
                        // leading entry.
                        commTypeCollection = shadeGroupModelView.ShadeCommunicationTypes.Cast<object>().ToList();
                    }
                }
                else
                {
                    commTypeCollection = shadeGroupModelView.ShadeCommunicationTypes.Cast<object>().ToList();
                }
            }
            else if (value[0] is ShadeZoneModelView)
            {
                commTypeCollection = new List<object>();
                ShadeZoneModelView shadeZone = (ShadeZoneModelView)value[0];

                // Both conditions are needed: the fixture must be Emere and wireless to get the
                // leading false entry.
                if (((ShadeFixtureModelView)shadeZone.AssignedFixtureModelView).ShadeType == ShadeType.Emere && ((ShadeFixtureModelView)shadeZone.AssignedFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.Wireless)
                {
                    commTypeCollection.Add(false);
                    // A wireless Emere zone takes its types from its group, while any other zone
                    // uses its fixture's own types.
                    foreach (var commType in shadeZone.ShadeGroupAssignedTo.ShadeCommunicationTypes)
                    {
                        commTypeCollection.Add(commType);
                    }
                }
                else
                {
                    commTypeCollection = ((ShadeFixtureModelView)shadeZone.AssignedFixtureModelView).ShadeCommunicationTypes.Cast<object>().ToList();
                }
            }
            else
            {
                // Rows that are neither a group nor a zone get every communication type found in
                // the shade details, once each.
                commTypeCollection = ShadeTypeCalculator.Instance.ShadeDetailInfos.Select(shade =>
                {
                    return shade.ShadeCommunicationType;
                }).Distinct().Cast<object>().ToList();
            }

            if (commTypeCollection is not null)
            {
                // Remove drops only the first QED entry and does nothing when QED is absent.
                if (!ProjectModelView.GetInstance.IsQedQ96FeatureEnabled || RemoveQedForGodwitShade(value[0]))
                    commTypeCollection.Remove(ShadeCommunicationType.Qed);
            }
            return commTypeCollection;          
        }

        /// <summary>
        /// A Godwit group counts when any of its zones has a Godwit fixture; any other group type,
        /// or a value that is neither a group nor a zone, returns false.
        /// </summary>
        private static bool RemoveQedForGodwitShade(object value)
        {
            bool isGodwitShade = false;

            if (value is ShadeGroupModelView)
            {
                ShadeGroupModelView shadeGroupModelView = value as ShadeGroupModelView;
                if (shadeGroupModelView.ShadeType == ShadeType.Godwit)
                {
                    isGodwitShade = shadeGroupModelView.AssociatedZoneModelViewCollection.Any(shadeZone => (shadeZone.AssignedFixtureModelView as ShadeFixtureModelView).IsGodwitShade);
                }
            }
            else if (value is ShadeZoneModelView)
            {
                ShadeZoneModelView shadeZone = value as ShadeZoneModelView;
                isGodwitShade = (shadeZone.AssignedFixtureModelView as ShadeFixtureModelView).IsGodwitShade;
            }

            return isGodwitShade;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            // The list is one-way display data, so writing back throws.
            throw new NotSupportedException();
        }
    }
}
