/*
 * Base for enumeration-like classes whose values each carry a numeric Id and a display name.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure
{
    public abstract class EnumBase : TypeSafeEnum
    {
        public ushort Id { get; set; }

        public string DisplayName { get; set; }

        public EnumBase(ushort id, string displayValue)
        {
            Id = id;
            DisplayName = displayValue;
        }
    }
}
