/*
 * Reads application settings from a JSON file. The allowed product types are parsed once into enum
 * values and cached. The privacy-notice period in days is read afresh on each access and defaults
 * to 30.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Configuration;

namespace Belridor.Gulliver.QuantumResi
{
    internal static class AppConfiguration
    {
        /// <summary>
        /// Null until the first read; after that the same list, possibly empty, is returned without
        /// reading the file again.
        /// </summary>
        private static List<ProductType> authorisedProductTypes;

        public static List<ProductType> AuthorisedProductTypes
        {
            get
            {
                if (authorisedProductTypes == null)
                {
                    authorisedProductTypes = new List<ProductType>();
                    // A missing section yields null, which leaves the cached list empty.
                    var authorisedProductTypesList = Configuration().GetSection(authorisedProductTypesSection).GetSection(products).Get<List<AuthorisedProductTypes>>();
                    if (authorisedProductTypesList != null)
                    {
                        try
                        {
                            foreach (var authorisedProductTyp in authorisedProductTypesList)
                            {
                                // Case-insensitive parse. A name not in ProductType throws
                                // ArgumentException and ends the loop, so later entries are
                                // dropped while earlier ones stay.
                                authorisedProductTypes.Add((ProductType)Enum.Parse(typeof(ProductType), authorisedProductTyp.AddProduct, true));
                            }
                        }
                        catch (ArgumentException)
                        {
                            // Ignore any enum parse exceptions. This will help older versions skip newer additions in this list.
                        }
                    }
                }

                return authorisedProductTypes;
            }
        }

        public static int NoOfDaysForPrivacyNoticeDismiss
        {
            get
            {
                var defaultTimeOut = 30;
                int timespan;
                var configTimeSpan = Configuration()[privacyNoticeTimeOutKey];
                // Missing, empty or non-numeric values fall back to 30; any integer is returned as
                // is.
                if (!string.IsNullOrEmpty(configTimeSpan) && int.TryParse(configTimeSpan, out timespan))
                {
                    return timespan;
                }

                return defaultTimeOut;
            }
        }

        public static IConfiguration Configuration()
        {
            // Builds a new configuration on every call; the file is not optional, so a missing
            // file throws.
            return new ConfigurationBuilder().AddJsonFile("QuantumResi.appsettings.json").Build();
        }

        private static string authorisedProductTypesSection = "authorisedProductTypes";
        private static string products = "Products";
        private static string privacyNoticeTimeOutKey = "NoOfDaysForPrivacyNoticeDismiss";
    }
}
