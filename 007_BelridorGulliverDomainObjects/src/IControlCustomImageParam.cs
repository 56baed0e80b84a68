/*
 * Image parameter for custom-drawn control stations that adds a style, text, a colour code and
 * bounds. Text and Bounds are marked JsonIgnore here, unlike ColorCode and ControlCustomImageType.
 */
using Newtonsoft.Json;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Custom images parameter that includes a style based on
    /// which custom image will be generated
    /// </summary>
    public interface IControlCustomImageParam : IControlImageParam
    {
        ControlCustomImageType ControlCustomImageType { get; }
        [JsonIgnore]
        string Text { get; set; }
        string ColorCode { get; set; }
        [JsonIgnore]
        Rect Bounds { get;}
    }
}
