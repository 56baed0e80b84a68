/*
 * Exposes an enclosure's model, colour, power panel, desktop server, feeder, voltage, wiring and
 * template links, plus the ratings of a generic power panel. The generic-panel values are read
 * from PowerPanelModelSolution only when IsGenericPowerPanel is true. For any other enclosure the
 * numeric ratings report 0, ModelNumber an empty string and IsNemaRated false, so
 * PowerPanelModelSolution is never touched. The constructor casts the source once, and Dispose
 * clears that reference, after which every getter throws.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    ///<summary>
    /// Provides data for enclosure
    ///</summary>
    public class EnclosureData:DataObjectBase
    {
        private Enclosure enclosure;
        
        ///<summary>
        /// Constructor for the EnclosureData class.
        ///</summary>
        ///<param name="enclosureObject">Object that is the data source.</param>
        public EnclosureData(IDomainObject enclosureObject):base(enclosureObject)
        {
            // The as cast gives null for a non-Enclosure source, and the getters then throw
            // NullReferenceException.
            this.enclosure = enclosureObject as Enclosure;
        }
        ///<summary>
        /// To get modelinfo id of enclosure object.
        ///</summary>
        public long? ModelInfoId
        {
            get
            {
                // Although the property is long?, the value comes from GetDefaultID, so a missing
                // model is reported through that default rather than as null.
                return GetDefaultID(enclosure.ModelInfo);
            }
        }
        ///<summary>
        /// To get colorinfo id of enclosure object.
        ///</summary>
        public long? ColorInfoId
        {
            get
            {
                return GetDefaultID(enclosure.ColorInfo);
            }
        }
        ///<summary>
        /// To get power panel id.
        ///</summary>
        public long? PowerPanelInfoId
        {
            get
            {
                return enclosure.GetPowerPanelInfoID();
            }
        }
        ///<summary>
        /// To get feeder.
        ///</summary>
        public string Feeder
        {
            get
            {
                return GetDefaultValue(enclosure.Feeder);
            }
        }
        ///<summary>
        /// To get desktop server info id.
        ///</summary>
        public long DesktopServerInfoId
        {
            get
            {
                return enclosure.GetDesktopServerInfoId();
            }
        }
        ///<summary>
        /// Gets total loads supported of generic panel.
        ///</summary>
        public long? MaxLoadsSupported
        {
            get
            {
                // The conditional keeps PowerPanelModelSolution unread for non-generic enclosures.
                // Such enclosures get 0, not null, even though the property type is long?. The
                // same pattern repeats for the feed, size, breaker, link and rating values below.
                return (enclosure.IsGenericPowerPanel) ? enclosure.PowerPanelModelSolution.MaximumLoadsSupported : 0;
            }
        }
        ///<summary>
        /// Gets modelnumber of generic panel.
        ///</summary>
        public string ModelNumber
        {
            get
            {
                if (!enclosure.IsGenericPowerPanel)
                {
                    // A non-generic enclosure returns an empty string directly instead of going
                    // through GetDefaultValue.
                    return string.Empty;
                }
                return GetDefaultValue(enclosure.PowerPanelModelSolution.ModelNumber);
            }
        }
        ///<summary>
        /// Gets powerpanelfeed type of generic panel.
        ///</summary>
        public long? PowerPanelFeedType
        {
            get
            {
                // The feed-type enum is exported through its int value, or as 0 for a non-generic
                // enclosure.
                return (enclosure.IsGenericPowerPanel) ? (int)enclosure.PowerPanelModelSolution.PowerPanelFeedType : 0;
            }
        }
        ///<summary>
        /// Gets Power panel feed of generic panel.
        ///</summary>
        public long? PowerPanelFeed
        {
            get
            {
                return (enclosure.IsGenericPowerPanel) ? (int)enclosure.PowerPanelModelSolution.PowerPanelFeed : 0;
            }
        }
        ///<summary>
        /// Gets Feed size of generic panel.
        ///</summary>
        public long? FeedSize
        {
            get
            {
                return (enclosure.IsGenericPowerPanel) ? enclosure.PowerPanelModelSolution.FeedSize : 0;
            }
        }
        ///<summary>
        /// Gets Custom breaker size of generic panel.
        ///</summary>
        public long? CustomBreakerSize
        {
            get
            {
                return (enclosure.IsGenericPowerPanel) ? enclosure.PowerPanelModelSolution.CustomBreakerSize : 0;
            }
        }
        ///<summary>
        /// Gets Total links of generic panel.
        ///</summary>
        public long? TotalLinksSupported
        {
            get
            {
                return (enclosure.IsGenericPowerPanel) ? enclosure.PowerPanelModelSolution.TotalLinksSupported : 0;
            }
        }
        ///<summary>
        /// Gets AIC rating of generic panel.
        ///</summary>
        public long? AICRating
        {
            get
            {
                return (enclosure.IsGenericPowerPanel) ? enclosure.PowerPanelModelSolution.AICRating : 0;
            }
        }
        ///<summary>
        /// Gets SCCR of generic panel.
        ///</summary>
        public long? SCCR
        {
            get
            {
                return (enclosure.IsGenericPowerPanel) ? enclosure.PowerPanelModelSolution.SCCR : 0;
            }
        }
        ///<summary>
        /// Gets Nema rated or not of generic panel.
        ///</summary>
        public bool IsNemaRated
        {
            get
            {
                // The && short-circuits, so the solution is only read for a generic panel and
                // every other enclosure reports false.
                return enclosure.IsGenericPowerPanel && enclosure.PowerPanelModelSolution.IsNemaRated;
            }
        }

        ///<summary>
        /// Gets default voltage enum
        ///</summary>
        public long? Voltage
        {
            get
            {
                // The voltage is taken from the enclosure's processor-specific method and then
                // defaulted.
                return GetDefaultValue(enclosure.GetVoltageForProcessor());
            }
        }

        ///<summary>
        /// Gets Alternate Wiring Voltage value of the Enclosure
        ///</summary>
        public long AlternateWiringVoltage
        {
            get
            {
                // The enum's int value is returned directly, with no defaulting.
                return (int)enclosure.AlternateWiringVoltage;
            }
        }

        ///<summary>
        /// Gets Associated Template Id value of the Enclosure
        ///</summary>
        public long? AssociatedTemplateId
        {
            get
            {
                return GetDefaultID(enclosure.AssociatedTemplate);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">True to release both unmanaged and managed resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls skip the cleanup and the base call.
            if(!isDisposed)
            {
                if(disposing)
                {
                    this.enclosure=null;
                }
               base.Dispose(disposing);
            }
        }

    }
}
