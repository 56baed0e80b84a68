/*
 * A ListCollectionView that keeps going when applying a change from its source collection fails.
 * The exception is logged and reported as a non-fatal crash, tagged with the product type and the
 * current user's reference id and email host. It is not passed back to whatever raised the change,
 * and CollectionViewName only labels the report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Data;
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    [BelridorLogging]
    public class ObservableListCollectionView : ListCollectionView
    {
        public string CollectionViewName { get; set; }
        public ObservableListCollectionView(IList source)
            : base(source)
        { }

        /// <summary>
        /// A call with just a list binds to the one-argument constructor, which leaves
        /// CollectionViewName null; a null name shows as an empty name in the report text.
        /// </summary>
        public ObservableListCollectionView(IList source, string collectionViewName = null) : this(source)
        {
            CollectionViewName = collectionViewName;
        }

        /// <summary>
        /// Wraps the other view's SourceCollection, not its filtering or sorting; that collection
        /// must implement IList, or the cast throws.
        /// </summary>
        public ObservableListCollectionView(ICollectionView source, string collectionViewName = null) : this((IList)source.SourceCollection, collectionViewName)
        { }

        protected override void ProcessCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            try
            {
                base.ProcessCollectionChanged(args);
            }
            catch (Exception ex)
            {
                // Example: with the name "Devices", the message reads "Exception occurred while
                // processing the Devices collection change event."
                var exceptionString = "Exception occurred while processing the " + CollectionViewName + " collection change event.";
                Log.LogError(ex);
                ReportCrash(new BelridorNonFatalException(exceptionString, ex));
            }
        }

        private void ReportCrash(Exception ex)
        {
            DaldeVoUtilities.ReportCrashAsync(ex, PopulateStandardCrashEventProperties());
        }

        private static IDictionary<string, string> PopulateStandardCrashEventProperties()
        {
            // Values are read when the report is made; with no current user, the two user entries
            // are null.
            return new Dictionary<string, string>
            {
                { "ProductType", CurrentProductType },
                { "UserReferenceId", CurrentUserReferenceId },
                { "EmailHost", CurrentEmailHost }
            };
        }

        private static string CurrentProductType => NameOnFeatureFlagServerAttribute.GetName(GulliverConfiguration.Instance.ProductType);
        private static string CurrentUserReferenceId => UserManager.Instance.GetCurrentUser()?.UserReferenceId;

        private static string CurrentEmailHost => UserManager.Instance.GetCurrentUser()?.EmailHost;

        private static ILogger<ObservableListCollectionView> Log => BelridorLogging<ObservableListCollectionView>.Log;
    }
}
