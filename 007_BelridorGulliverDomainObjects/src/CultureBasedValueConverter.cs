namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Converts a value according to the current culture
    /// </summary>
    public delegate uint CultureBasedValueConverter(uint valueToConvert);
}
