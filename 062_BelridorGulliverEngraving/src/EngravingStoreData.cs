/*
 * An immutable record that keys one engraving in the store by personalization id, model number and
 * gang number. It also carries flags for whether store images are used and whether the image is
 * corrupted. Equality compares the key fields and the Id value is their hash, so these records
 * work as dictionary keys and cache ids.
 */
namespace Belridor.Gulliver.Engraving
{
    /// <summary>
    /// Model class to hold engraving store data
    /// </summary>
    public class EngravingStoreData
    {
        /// <summary>
        /// personalization id
        /// </summary>
        public Guid PersonalizationId { get; }

        /// <summary>
        /// Engraving model number or Order engraving model number
        /// </summary>
        public string EngravingModelNumber { get; }

        /// <summary>
        /// Gang Number of engraving
        /// </summary>
        public int GangNumber { get; }

        /// <summary>
        /// Flag to notify data retrived from Pstore dictionary is to be downloaded or not
        /// </summary>
        public bool UsesPstoreImages { get; }

        /// <summary>
        /// Flag to notify retrived data is corrupted image not
        /// </summary>
        public bool IsCorrupted { get; }

        /// <summary>
        /// Get Data Id
        /// </summary>
        public int Id { get { return this.GetHashCode(); } }

        /// <summary>
        /// Constructor for EngravingStoreData, sets default for gangnumber and usepstoreimages
        /// </summary>
        /// <param name="personalizationId">personalization id</param>
        /// <param name="engravingModelNumber">Engraving model number or Order engraving model number</param>
        public EngravingStoreData(Guid personalizationId, string engravingModelNumber) : this(personalizationId, engravingModelNumber, -1, true, false)
        { }

        /// <summary>
        /// Overloded constructor for EngravingStoreData
        /// </summary>
        /// <param name="personalizationId"></param>
        /// <param name="engravingModelNumber"></param>
        /// <param name="gangNumber"></param>
        /// <param name="usesImages"></param>
        /// <param name="isCorrupted"></param>
        public EngravingStoreData(Guid personalizationId, string engravingModelNumber, int gangNumber, bool usesImages = true, bool isCorrupted = false)
        {
            // All properties are get-only, so values are fixed here. EngravingModelNumber must not
            // be null, because GetHashCode, and with it Id and Equals, calls its GetHashCode.
            this.PersonalizationId = personalizationId;
            this.EngravingModelNumber = engravingModelNumber;
            this.GangNumber = gangNumber;
            this.UsesPstoreImages = usesImages;
            this.IsCorrupted = isCorrupted;
        }

        /// <summary>
        /// Overriden method to get hashcode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // XOR of the three parts. UsesPstoreImages and IsCorrupted play no part. The
            // two-argument constructor's gang of -1 flips every bit, since x ^ -1 equals ~x.
            // Swapping gang numbers 1 and 2 between records that share everything else gives
            // different hashes.
            return this.PersonalizationId.GetHashCode() ^ this.EngravingModelNumber.GetHashCode() ^ this.GangNumber;
        }

        /// <summary>
        /// Overriden method to compare 
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object? obj)
        {
            bool state = false;
            if (obj is EngravingStoreData data)
            {
                // Equality compares PersonalizationId and model number directly, not their hash.
                // Gang and IsCorrupted must also match, while UsesPstoreImages is ignored. Equal
                // records always have equal hashes, as dictionaries require.
                state = (this.PersonalizationId == data.PersonalizationId) && string.Equals(this.EngravingModelNumber, data.EngravingModelNumber) && (this.GangNumber == data.GangNumber) && (data.IsCorrupted == this.IsCorrupted);
            }
            return state;
        }

        /// <summary>
        /// Overriden method return string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Only the id and model number are shown. Records that differ just by gang or flags
            // print the same.
            return $"PersonalizationId is {this.PersonalizationId} and ModelNumber is {this.EngravingModelNumber}";
        }
    }
}
