/*
 * Binding converter that gives the schedule grid a read-only list of the ballast ModelInfo entries
 * that ApplicationViewModel.GetDistictBallast returns for a fixture view; conversion back is not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.FixtureSchedule
{
    /// <summary>
    /// This converter is converting Fixture to  ReadOnlyCollection&lt;ModelInfo&gt;, if any ballast
    /// is mapped to the fixture.
    /// </summary>
    public class BallastListFromFixtureConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<ModelInfo> ballastList = new List<ModelInfo>();
            if (value is FixtureModelView fixture)
            {
                // Only FixtureModelView values are looked up; anything else, including null,
                // leaves the list empty.
                ballastList.AddRange(ApplicationViewModel.GetDistictBallast(fixture));
            }
            // Always returns a read-only wrapper, never null, so the bound control always gets a
            // collection.
            return ballastList.AsReadOnly();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
