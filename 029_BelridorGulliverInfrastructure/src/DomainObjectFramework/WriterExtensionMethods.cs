/*
 * Written for the build: forms of IWriter.Write that 007's objects call and IWriter does not declare. The device buckets
 * write a column with no value through a name-only Write: the column is written empty (null), as the objects write an
 * absent value. A fixture writes its price, a decimal: it goes through WriteDouble, the writer's numeric form.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class WriterExtensionMethods
    {
        /// <summary>Writes the property with no value.</summary>
        public static void Write(this IWriter writer, string propertyName)
        {
            writer.Write(propertyName, (string)null);
        }

        /// <summary>Writes a decimal through the writer's double form.</summary>
        public static void Write(this IWriter writer, string propertyName, decimal propertyValue)
        {
            writer.WriteDouble(propertyName, (double)propertyValue);
        }
    }
}
