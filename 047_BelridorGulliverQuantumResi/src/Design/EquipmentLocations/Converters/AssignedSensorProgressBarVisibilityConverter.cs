/*
 * Decides whether a progress bar for assigned sensors is shown, from a list of enclosure
 * assignments and an assignment type passed as the converter parameter. Each type tests a
 * different connection on the assignments and shows the bar when at least one assignment has it.
 * Daylight and Infrared first ask HideProgressBar about the first assignment, and a true answer
 * hides the bar whatever the connections are. Anything unmatched gives Hidden, so the bar keeps
 * its layout space instead of collapsing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Design.EquipmentLocations.Converters
{
    #region Documentation

    ///Class Header section

    ///Converts a list of enclosure assignments
    ///to the visibility of the progress bar
    ///for the assigned sensors of the given assignment type

    #endregion

    [BelridorLogging]
    public class AssignedSensorProgressBarVisibilityConverter : IValueConverter
    {
        #region Declarations
        /// <summary>
        ///   Gets the logger
        /// </summary>
        private static ILogger<AssignedSensorProgressBarVisibilityConverter> Log { get { return BelridorLogging<AssignedSensorProgressBarVisibilityConverter>.Log; } }
        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that isn't such a list becomes null and leaves the bar Hidden.
            List<ModelViews.EnclosureAssignment> enclosureAssignments = value as List<ModelViews.EnclosureAssignment>;
            Visibility visibility = Visibility.Hidden;
            ModelViews.AssignmentTypeEnum assignmentType = ModelViews.AssignmentTypeEnum.None;

            // No parameter means None, which falls to the default branch and hides the bar; a
            // parameter of any other type fails the cast.
            if (parameter != null)
            {
                assignmentType = (ModelViews.AssignmentTypeEnum)parameter;
            }

            if (enclosureAssignments != null)
            {
                switch (assignmentType)
                {
                    case ModelViews.AssignmentTypeEnum.OccupancyAndDaylight:
                        // Counts entries whose Assignment is set, e.g. two assignments with one
                        // Assignment set gives Visible.
                        if (enclosureAssignments.Where(assigment => assigment.Assignment != null).Count() > 0)
                        {
                            visibility = Visibility.Visible;
                        }
                        break;
                    case ModelViews.AssignmentTypeEnum.Occupancy:
                        if (enclosureAssignments.Where(assignment => assignment.OccupancySensorConnection != null).Count() > 0)
                        {
                            visibility = Visibility.Visible;
                        }
                        break;
                    case ModelViews.AssignmentTypeEnum.Daylight:
                        // Only the first assignment is checked. This test comes before the
                        // connection test, so a hiding answer wins even when a daylight connection
                        // exists.
                        if (enclosureAssignments.Any() && HideProgressBar(enclosureAssignments.First()))
                        {
                            visibility = Visibility.Hidden;
                        }
                        else if (enclosureAssignments.Where(assignment => assignment.DaylightSensorConnection != null).Count() > 0)
                        {
                            visibility = Visibility.Visible;
                        }

                        else if (enclosureAssignments.Count == 0)
                        {
                            // Reached only for an empty list, and since the visibility is already
                            // Hidden this branch only logs.
                            visibility = Visibility.Hidden;
                            Log.LogInformation("enclosureAssignments count is zero so no progress bar is visible in AssignedSensorProgressBarVisibilityConverter");
                        }
                        break;
                    case ModelViews.AssignmentTypeEnum.Infrared:
                        // Same order as Daylight, but testing InfraredSensorConnection.
                        if (enclosureAssignments.Any() && HideProgressBar(enclosureAssignments.First()))
                        {
                            visibility = Visibility.Hidden;
                        }
                        else if (enclosureAssignments.Where(assignment => assignment.InfraredSensorConnection != null).Count() > 0)
                        {
                            visibility = Visibility.Visible;
                        }
                        else if (enclosureAssignments.Count == 0)
                        {
                            visibility = Visibility.Hidden;
                            Log.LogInformation("enclosureAssignments count is zero so no progress bar is visible in AssignedSensorProgressBarVisibilityConverter");
                        }
                        break;
                    default:
                        visibility = Visibility.Hidden;
                        break;
                }
            }

            return visibility;
        }
        
        /// <summary>
        /// Under QuantumResi or RadioRa3 this always returns true, so for those products the
        /// Daylight and Infrared bars are hidden whenever the list is non-empty. Otherwise it
        /// returns true when the link's FilteredDeviceOnLink holds a MotorisedCurtain or
        /// MotorisedRollerShadeESE device. A link with neither class returns false and leaves the
        /// decision to the connection test.
        /// </summary>
        private bool HideProgressBar(ModelViews.EnclosureAssignment enclosureAssignment)
        {
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                return enclosureAssignment.LinkModelView.FilteredDeviceOnLink.Any(d => d.DeviceClassType == DeviceClass.MotorisedCurtain ||
                       d.DeviceClassType == DeviceClass.MotorisedRollerShadeESE);
            }
            return true;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
