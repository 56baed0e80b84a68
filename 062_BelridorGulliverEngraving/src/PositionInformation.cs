/*
 * One button's entry in the response, keyed by gang and button number, with its alias, style,
 * icons, text lines and image addresses.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;

public class PositionInformation
{
    public int Number { get; set; }
    [JsonProperty(PropertyName = "gangNumber")]
    public int GangNumber { get; set; }
    public string Button_Alias { get; set; }
    public string Engraving_Style { get; set; }
    public IList<Object> Engraving_Icon { get; set; }
    /// <summary>
    /// When this is null, EngravingInfo falls back to Button_Alias and uses font size 0.
    /// </summary>
    public IList<EngravingText> Engraving_Text { get; set; }
    public ButtonImages Button_Images { get; set; }

}
