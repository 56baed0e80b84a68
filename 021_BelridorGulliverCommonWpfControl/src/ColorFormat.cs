namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// The colour model a colour is edited in: red, green and blue, or cyan, magenta, yellow and key.
    /// </summary>
    public enum ColorFormat
    {
        RGB,
        CMYK,
        // members named by 047, written here; numbers not in the first commit
        RGBKey = 2
    }
}
