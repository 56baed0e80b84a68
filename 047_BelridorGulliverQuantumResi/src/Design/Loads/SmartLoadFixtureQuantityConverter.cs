/*
 * Produces the fixture quantity text for a load row bound to an ILoadViewModel in values[0]. A
 * value that is not a load gives an empty string. A load that is deleted, is not a fixture
 * assignment, or has a load type without switch leg support shows "-". Otherwise the assignment's
 * NumberOfFixtures is shown, which zone rules may replace: with "--" for a UI view model whose
 * assignment belongs to a switch leg group, or with a count drawn from the zone for
 * single-fixture-only fixtures.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design.Loads
{
    public class SmartLoadFixtureQuantityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 1 || values[0] == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            string strFixtureCount = string.Empty;

            ILoadViewModel loadViewModel = values[0] as ILoadViewModel;
            if (loadViewModel != null)
            {
                var fixtureAssignmentUIViewModel = loadViewModel as FixtureAssignmentUIViewModel;
                var fixtureAssignmentModelView = loadViewModel.LoadModelView as FixtureAssignmentModelView;

                strFixtureCount = "-";
                if ((fixtureAssignmentModelView != null && !fixtureAssignmentModelView.IsDeleted) && loadViewModel.AssignedFixtureModelView.LoadType.SupportsSwitchLeg())
                {
                    strFixtureCount = fixtureAssignmentModelView.NumberOfFixtures.ToString();

                    if (fixtureAssignmentModelView.AssociatedZone != null)
                    {
                        // The UI view model case takes priority, so the single-fixture counting
                        // below applies only to other load view models.
                        if (fixtureAssignmentUIViewModel != null)
                        {
                            bool isAssignedtoSwitchLegGroup = fixtureAssignmentModelView.AssociatedSwitchLegGroupModelViews.Any();
                            if (isAssignedtoSwitchLegGroup)
                            {
                                strFixtureCount = "--";
                            }
                        }
                        else if (fixtureAssignmentModelView.AssignedFixtureModelView.CanHaveSingleFixtureOnly)
                        {
                            var selectedFixtureModelView = fixtureAssignmentModelView.AssignedFixtureModelView;
                            if (selectedFixtureModelView.AssociatedFixtureGroup == null)
                            {
                                // Ungrouped single-fixture loads count the zone's switch legs that
                                // allow a single fixture. User-defined fixtures match by the same
                                // fixture instance; others match by load type among
                                // non-user-defined fixtures. With three such switch legs, two of
                                // them on this user-defined fixture, the text is 2.
                                strFixtureCount = selectedFixtureModelView.IsUserDefined
                                    ? fixtureAssignmentModelView.AssociatedZone.GetAssignedSwitchLegModelViews().Where(swl => swl.CanAllowSingleFixtureOnly).Where(switchLeg =>
                                        switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView == selectedFixtureModelView).Count().ToString()
                                    : fixtureAssignmentModelView.AssociatedZone.GetAssignedSwitchLegModelViews().Where(swl => swl.CanAllowSingleFixtureOnly).Where(
                                            switchLeg => !switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined &&
                                                         switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType ==
                                                         selectedFixtureModelView.LoadType).Count().ToString();
                            }
                            else if (fixtureAssignmentModelView.AssociatedSwitchLegGroupModelViews.Any())
                            {
                                // A grouped fixture shows the total of the first associated switch
                                // leg group. A fixture with a group but no switch leg group keeps
                                // NumberOfFixtures.
                                strFixtureCount = fixtureAssignmentModelView.AssociatedSwitchLegGroupModelViews.First().TotalFixtureQuantity.ToString();
                            }
                        }
                    }
                }
            }

            return strFixtureCount;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
