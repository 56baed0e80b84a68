/*
 * Model view for the TLink that hangs under a power supply output. It gets the output's model view
 * from the cache and builds a display name from the localized POWER_SUPPLY_OUTPUT string, a space,
 * and this TLink's one-based position among its parent node's TLinks.
 */
using System;
using System.Linq;
using System.Text;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// The power supply output's TLink
    /// </summary>
    public class PowerSupplyTLinkModelView : TLinkModelView
    {
        #region Internal Properties

        /// <summary>
        /// Returns PowerSupplyTLink domain object 
        /// </summary>
        internal PowerSupplyTLink PowerSupplyTLink => (PowerSupplyTLink)DomainObject;
        #endregion

        #region Public properties

        /// <summary>
        /// The power supply output's model view
        /// </summary>
        public PowerSupplyOutputModelView PowerSupplyOutputModelView => ModelViewCache.GetModelView<PowerSupplyOutputModelView>(PowerSupplyTLink.PowerSupplyOutput);

        /// <summary>
        /// Cache for PowerSupplyOutputDisplayName; because the getter tests IsNullOrEmpty, the name
        /// is rebuilt only while the cache is null or empty.
        /// </summary>
        private string powerSupplyOutputDisplayName;
        /// <summary>
        /// The display name of the power supply output associated with this TLink
        /// </summary>
        public string PowerSupplyOutputDisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(powerSupplyOutputDisplayName))
                {
                    var powerSupplyOutputString = new StringBuilder(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.POWER_SUPPLY_OUTPUT));
                    // Example: for the third TLink of its node, IndexOf gives 2 and the name ends
                    // in 3. The parent must be a TLinkNodeModelView, or the as cast leaves null
                    // and this line throws. The name is kept afterwards, so reordering TLinks
                    // later does not renumber it.
                    powerSupplyOutputDisplayName = powerSupplyOutputString.Append(' ').Append(((ParentModelView as TLinkNodeModelView).TLinkModelViewCollection.IndexOf(this) + 1).ToString()).ToString();
                }

                return powerSupplyOutputDisplayName;
            }
        }
        #endregion Public Properties
    }
}
