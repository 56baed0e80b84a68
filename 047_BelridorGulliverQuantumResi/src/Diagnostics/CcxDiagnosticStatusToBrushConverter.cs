/*
 * Turns a link-health state into the background brush shown for it, taking the colours from
 * application resources. Convert always goes through the settable GetBrush delegate, which starts
 * as the resource lookup, so a caller can swap in other colours without changing Convert. A value
 * that is not a CcxLinkHealthStatus, or a state other than the four known ones, gets a transparent
 * brush.
 */
using Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class CcxDiagnosticStatusToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Defaults to GetBrushBasedOnCcxLinkHealth. A replacement receives every enum value,
        /// including values other than Offline, Poor, Okay and Good.
        /// </summary>
        public Func<CcxLinkHealthStatus, Brush> GetBrush { get; set; } = GetBrushBasedOnCcxLinkHealth;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CcxLinkHealthStatus linkHealth;

            if (value is CcxLinkHealthStatus healthStatus)
            {
                linkHealth = healthStatus;
            }
            else
            {
                return Brushes.Transparent;
            }

            return GetBrush(linkHealth);
        }

        /// <summary>
        /// Creates a default value for the Getbrush
        /// </summary>
        private static Brush GetBrushBasedOnCcxLinkHealth(CcxLinkHealthStatus status)
        {
            switch (status)
            {
                case CcxLinkHealthStatus.Offline:
                    // A resource that is found but is not a SolidColorBrush falls back to
                    // Transparent.
                    return Application.Current.FindResource("CcxLinkStatusOfflineBackgroundBrush") as SolidColorBrush ?? Brushes.Transparent;
                case CcxLinkHealthStatus.Poor:
                    return Application.Current.FindResource("CcxLinkStatusPoorBackgroundBrush") as SolidColorBrush ?? Brushes.Transparent;
                case CcxLinkHealthStatus.Okay:
                    return Application.Current.FindResource("CcxLinkStatusOkayBackgroundBrush") as SolidColorBrush ?? Brushes.Transparent;
                case CcxLinkHealthStatus.Good:
                    return Application.Current.FindResource("CcxLinkStatusGoodBackgroundBrush") as SolidColorBrush ?? Brushes.Transparent;
                default:
                    return Brushes.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
