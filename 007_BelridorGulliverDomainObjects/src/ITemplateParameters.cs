using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// ITemplateParameters
    /// </summary>
    public interface ITemplateParameters
    {
        /// <summary>
        /// gets TemplateType
        /// </summary>
        TemplateType TemplateType { get; }

        /// <summary>
        /// gets IsUserDefined
        /// </summary>
        bool IsUserDefined { get; }

        /// <summary>
        /// Checks if the ITemplateParameters object matches another ITemplateParameters object.
        /// </summary>
        /// <param name="parameters"> ITemplateParameters object that we need to compare with. </param>
        /// <returns> returns true if the objects match, false otherwise. </returns>
        bool Equals(ITemplateParameters parameters);

        /// <summary>
        /// Returns the property value referenced by the property name.
        /// </summary>
        /// <typeparam name="T"> Type of the property reference. </typeparam>
        /// <param name="propertyName"> Name of the property. </param>
        /// <returns> The property value. </returns>
        T GetProperty<T>(string propertyName);

        /// <summary>
        /// Sets a value for the property referenced by the property name.
        /// </summary>
        /// <param name="propertyName"> Name of the property. </param>
        /// <param name="propertyValue"> Value of the property to be set. </param>
        void SetProperty(string propertyName, object propertyValue);
    }
}
