/*
 * Exposes an engraving position's position-info and style ids, its engraved text, icon character
 * and icon position, and its button engraving option for export. The constructor uses a direct
 * cast, so a source of the wrong type throws InvalidCastException at construction rather than
 * later in a getter as the as-casting siblings do. Dispose clears the reference, after which the
 * getters throw NullReferenceException.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    ///<summary>
    /// Provides data for engraving position.
    ///</summary>
    public class EngravingPositionData:DataObjectBase
    {
        private EngravingPosition engravingPosition;

        ///<summary>
        /// Constructor for the EngravingPositionObject.
        ///</summary>
        ///<param name="engravingPosition">Object that is the data source.</param>
        public EngravingPositionData(IDomainObject engravingPosition):base(engravingPosition)
        {
            // The direct cast throws InvalidCastException for a non-EngravingPosition source; a
            // null source passes the cast and fails later.
            this.engravingPosition = (EngravingPosition)engravingPosition;
        }
        
        ///<summary>
        /// Gets EngravingPositionInfoID.
        ///</summary>
        public long EngravingPositionInfoID
        {
            get
            {
                return GetDefaultID(this.engravingPosition.PositionInfo);
            }
        }

        ///<summary>
        /// Gets EngravingStyleID.
        ///</summary>
        public long EngravingStyleID
        {
            get
            {
                return GetDefaultID(engravingPosition.EngravingStyle);
            }
        }
        ///<summary>
        /// Gets EngravingText.
        ///</summary>
        public string EngravingText
        {
            get
            {
                // The text is returned exactly as the domain method gives it, without the
                // GetDefaultValue step the other properties use.
                return this.engravingPosition.GetUserEngravedTextvalue();
            }
        }
        ///<summary>
        /// Gets IconCharacter.
        ///</summary>
        public long IconCharacter
        {
            get
            {
                return GetDefaultValue(engravingPosition.IconCharacter);
            }
        }
        ///<summary>
        /// Gets IconPosition.
        ///</summary>
        public long IconPosition
        {
            get
            {
                // The icon-position enum is exported through its int value.
                return (int)this.engravingPosition.IconPosition;
            }
        }
        ///<summary>
        /// Gets EngravingOption.
        ///</summary>
        public long EngravingOption
        {
            get 
            {
                // The value is read from ButtonEngravingOption and exported as the enum's int
                // value.
                return (int)this.engravingPosition.ButtonEngravingOption;
            }
        }

        /// <summary>
        /// To get xid of the EngravingPosition object
        /// </summary>
        public string Xid
        {
            get
            {
                return engravingPosition.Xid;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">True to release both unmanaged and managed resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls skip both the cleanup and the base call.
            if(!isDisposed)
            {
                if(disposing)
                {
                    this.engravingPosition=null;
                }
               base.Dispose(disposing);
            }
        }

    }
}
