/*
 * Base for the fixture dimension type-safe enums. It holds an ID and a code that are set once by
 * the constructor and requires each subclass to say which dimension it belongs to.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Request the need of Abstract properties in a type safe enum....
    /// </summary>
    public abstract class LedClassicFixtureDimension: TypeSafeEnum
    {
        /// <summary>
        /// The returned type is the key used in the default fixture dictionaries.
        /// </summary>
        public abstract LedClassicFixtureDimensionType GetDimensionType();

        protected LedClassicFixtureDimension(int id, string code)
        {
            this.ID = id;
            this.Code = code;
        }
        public int ID { get; private set; }

        public string Code { get; private set; }
    }
}
