using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A set of methods for dealing with the quote properties.
    /// </summary>
    public interface IQuoteProperties
    {
        /// <summary>
        /// Return the value of the quote property.
        /// </summary>
        /// <typeparam name="T"> The type. </typeparam>
        /// <param name="propertyType"> The property type. </param>
        /// <returns> The method returns the value instance. </returns>
        T GetPropertyValue<T>(QuotePropertyType propertyType);

        /// <summary>
        /// Sets the value of the quote property.
        /// </summary>
        /// <param name="propertyType"> Property parameter. </param>
        /// <param name="propertyValue"> Property value parameter. </param>
        void SetPropertyValue(QuotePropertyType propertyType, object propertyValue);

        /// <summary>
        /// Applies any changes to the database.
        /// </summary>
        void Write();

        /// <summary>
        /// Resets all the data to default value.
        /// </summary>
        void Delete();
    }
}
