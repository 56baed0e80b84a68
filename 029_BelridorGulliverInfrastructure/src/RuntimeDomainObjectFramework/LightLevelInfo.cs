/*
 * Pairs a light level, which may be absent, with the originator feature that set it. The result is
 * an immutable value compared on both fields.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary> This will be used to structure CURRENT_LEVEL, DEFAULT_LEVEL, RESTORE_LEVEL, TARGET_LEVEL properties. </summary>
    [Serializable]
    public class LightLevelInfo
    {
        private Nullable<ushort> level;
        private OriginatorFeature originatorFeature;

        /// <summary> Constructs an instance of LightLevel. </summary>
        /// <param name="level">Light level.</param>
        /// <param name="originatorFeature">Originator feature information.</param>
        public LightLevelInfo(Nullable<ushort> level, OriginatorFeature originatorFeature)
        {
            this.level = level;
            this.originatorFeature = originatorFeature;
        }

        /// <summary> Light level  </summary>
        public Nullable<ushort> Level
        {
            get { return level; }
        }

        /// <summary> Originator feature  </summary>
        public OriginatorFeature OriginatorFeature
        {
            get { return originatorFeature; }
        }

        public override bool Equals(object obj)
        {
            // A null argument or any other type gives false before the cast.
            if (!(obj is LightLevelInfo))
            {
                return false;
            }

            LightLevelInfo _obj = obj as LightLevelInfo;

            // This is a lifted nullable comparison: two null levels are equal, and null never
            // equals a number. OriginatorFeature is compared with its == operator.
            return (this.Level == _obj.Level && this.OriginatorFeature == _obj.OriginatorFeature);
        }

        public override int GetHashCode()
        {
            // Built from Level and OriginatorFeature so that equal instances share a hash.
            unchecked
            {
                return (level.GetHashCode() * 397) ^ originatorFeature.GetHashCode();
            }
        }
    }
}
