/*
 * Links a faceplate system group to its colour and exposes both ids, plus the translucent-lid flag
 * as 1 or 0, for export. The constructor casts the source once. Dispose clears that reference,
 * after which the getters throw NullReferenceException.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Object providing data for FaceplateSystemGroupColor.
    /// </summary>
    public class FaceplateSystemGroupColorData : DataObjectBase
    {
        private FaceplateSystemGroupColor facePlateSystemGroupColor;

        /// <summary>
        /// Constructor for the FaceplateSystemGroupColorData class.
        /// </summary>
        /// <param name="domainObject">Object that is the data source.</param>
        public FaceplateSystemGroupColorData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The as cast yields null for any other domain object type.
            this.facePlateSystemGroupColor = domainObject as FaceplateSystemGroupColor;
        }

        /// <summary>
        /// Gets GroupInfo.
        /// </summary>
        public long GroupInfo
        {
            // Exports the id of the group info, defaulted by GetDefaultID when absent; ColorInfo
            // below follows the same rule.
            get { return GetDefaultID(this.facePlateSystemGroupColor.FaceplateSystemGroupInfo); }
        }

        /// <summary>
        /// Gets color of faceplate SystemGroup.
        /// </summary>
        public long ColorInfo
        {
            get { return GetDefaultID(this.facePlateSystemGroupColor.ColorInfo); }
        }

        /// <summary>
        /// Gets the flag HasTranslucentLid
        /// </summary>
        public long HasTranslucentLid
        {
            get
            {
                // Convert.ToUInt32 turns the flag into 1 for true and 0 for false.
                return Convert.ToUInt32(this.facePlateSystemGroupColor.HasTranslucentLid);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">True to release both unmanaged and managed resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The guard makes only the first Dispose clear the reference and call the base.
            if(!isDisposed)
            {
                if(disposing)
                {
                    this.facePlateSystemGroupColor=null;
                }
               base.Dispose(disposing);
            }
        }
    }
}
