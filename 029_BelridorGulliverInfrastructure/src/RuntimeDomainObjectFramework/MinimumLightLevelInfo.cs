/*
 * Pairs a light level, which may be absent, with the kind of minimum level it describes. The
 * result is an immutable value compared on both fields.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary> This will be used to structure OCCUPIED_MIN_LEVEL, VACANT_MIN_LEVEL properties. </summary>
    [Serializable]
    public class MinimumLightLevelInfo
    {
        private Nullable<ushort> level;
        private MinimumLightLevelType minLightLevelType;

        /// <summary> Constructs an instance of MinimumLightLevel>. </summary>
        /// <param name="level">Light Level.</param>
        /// <param name="minLightLevelType">Minimum light level type.</param>
        public MinimumLightLevelInfo(Nullable<ushort> level, MinimumLightLevelType minLightLevelType)
        {
            this.level = level;
            this.minLightLevelType = minLightLevelType;
        }

        /// <summary> Light level </summary>
        public Nullable<ushort> Level
        {
            get { return level; }
        }

        /// <summary> Minimum light level type </summary>
        public MinimumLightLevelType MinLightLevelType
        {
            get { return minLightLevelType; }
        }

        public override bool Equals(object obj)
        {
            // The as-cast turns null and other types into null, which then gives false.
            MinimumLightLevelInfo _obj = obj as MinimumLightLevelInfo;
            if (_obj == null)
            {
                return false;
            }

            // This is a lifted nullable comparison. A null level and type A equals another null
            // level with type A, but not level 0 with type A.
            return (this.Level == _obj.Level && this.MinLightLevelType == _obj.MinLightLevelType);
        }

        public override int GetHashCode()
        {
            // Builds the hash from Level and MinLightLevelType, the same fields that Equals compares.
            unchecked
            {
                return (this.Level.GetHashCode() * 397) ^ this.MinLightLevelType.GetHashCode();
            }
        }
    }
}
