namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// The colour model a colour is edited in: red, green and blue, or cyan, magenta, yellow and key.
    /// </summary>
    public enum ColorFormat
    {
        RGB,
        CMYK,
    }
}
