/*
 * Maps a fixture to the index of the tab it belongs on. The choice depends on its ObjectType, some
 * load-type and white-tuning tests, whether the product supports the advanced canvas features, and
 * whether the current user's channels are only LSI. In that LSI-only case most indexes move up by
 * one and LSIFixture takes tab 0. Non-fixtures and unmatched types get 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Database;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.FixtureSchedule
{
    /// <summary>
    /// This converter returns a tab indes for the various fixture types.
    /// </summary>
    public class FixtureGroupToTabIndexConverter : IValueConverter
    {

        /// <summary>
        /// Convert fixture type to tab index.
        /// </summary>
        /// <param name="value">The fixture.</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns> Tab index </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int tab = 0;

            if (value is Fixture)
            {
                Fixture fixt = value as Fixture;
                // The current user's channel types are read for every fixture, because almost
                // every branch picks between two indexes based on IsOnlyLSIChannel.
                var userChannelType = UserManager.Instance.GetCurrentUser().ChannelTypes;
                switch (fixt.ObjectType)
                {
                    default:
                        // Tab index 0 for other fixture types.
                        tab = 0;
                        break;

                    case ObjectType.Fixture:
                        // The DALI types prefer canvas advanced features
                        if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() && (fixt.IsWhiteTunableFixture || fixt.LoadType.IsDALIType8()))
                        {
                            tab = userChannelType.IsOnlyLSIChannel() ? 2 : 1;
                        }
                        else if (fixt.LoadType.IsOblaniaLinearOrSmartLamp())
                        {
                            tab = userChannelType.IsOnlyLSIChannel() ? 3 : 2;
                        }
                        else if (fixt.LoadType.IsLegacyKNET())
                        {
                            tab = userChannelType.IsOnlyLSIChannel() ? 4 : 3;
                        }
                        else
                        {
                            // Other plain fixtures get 0, or 1 for LSI-only users, because tab 0
                            // then belongs to LSIFixture.
                            tab = userChannelType.IsOnlyLSIChannel() ? 1 : 0;
                        }
                        break;
                    case ObjectType.CablessFixture:
                        tab = userChannelType.IsOnlyLSIChannel() ? 5 : 4;
                        break;
                    case ObjectType.LedFixture:
                        // Model-based fixtures get their tab only if the model is compatible with
                        // the user's channels. Otherwise tab stays 0.
                        if (Singleton<ChannelManager>.Instance.IsModelCompatiblewithUserChannels((value as LedFixture).ModelInfo.Id))
                        {
                            tab = userChannelType.IsOnlyLSIChannel() ? 6 : 5;
                        }
                        break;
                    case ObjectType.EcosystemEmbeddedFixture:
                        if (Singleton<ChannelManager>.Instance.IsModelCompatiblewithUserChannels((value as EcosystemEmbeddedFixture).ModelInfo.Id))
                        {
                            tab = userChannelType.IsOnlyLSIChannel() ? 7 : 6;
                        }
                        break;
                    case ObjectType.LSIFixture:
                        // LSIFixture takes the first tab for LSI-only users and the eighth
                        // otherwise.
                        tab = userChannelType.IsOnlyLSIChannel() ? 0 : 7;
                        break;
                    case ObjectType.BelridorFixture:
                        if (Singleton<ChannelManager>.Instance.IsModelCompatiblewithUserChannels((value as BelridorFixture).ModelInfo.Id))
                        {
                            // These two types use 8 and 9 regardless of the channel type, but only
                            // for compatible models.
                            tab = 8;
                        }
                        break;
                    case ObjectType.LedClassicFixture:
                        if (Singleton<ChannelManager>.Instance.IsModelCompatiblewithUserChannels((value as LedClassicFixture).ModelInfo.Id))
                        {
                            tab = 9;
                        }
                        break;
                }
            }

            return tab;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value">Ignored.</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>Binding.DoNothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Do nothing as this is not required
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
