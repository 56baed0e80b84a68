/*
 * Turns one personalization's per-button engraving data, as the service returns it, into a flat
 * list of display entries, each tied to a gang and a slot position. GetEngravingImageData walks
 * the buttons in gang order, then button order, and keeps a slot counter that restarts at 0 for
 * every gang. It hands each button to FillDownloadedData, whose return value moves the counter on.
 * A button whose number is listed as raise/lower for the model's appearance is split into two
 * adjacent slots, and every other button takes one. Each slot carries its gang, text, style, font
 * size and alignments.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Engraving;
[BelridorLogging]
public class EngravingInfo
{
    private static ILogger<EngravingInfo> Log => BelridorLogging<EngravingInfo>.Log;
    /// <summary>
    /// Splits a combined raise/lower alias such as "A/B" into the text for two slots.
    /// </summary>
    private readonly char raiseLowerAliasSeparator = '/';
    public required string Personalization_ID { get; set; }
    public required string PStore_Model { get; set; }
    public required string Image_Base_URL { get; set; }

    public required IList<PositionInformation> Position_Information { get; set; }



    /// <summary>
    /// Builds the display list. downloadPathsMap maps each button's transparent image URL to a
    /// local file path, and a button with no match gets an empty path. Position_Information must
    /// not be empty, because Min throws on an empty sequence.
    /// </summary>
    internal List<EngravingDownloadedData> GetEngravingImageData(IDictionary<string, string> downloadPathsMap)
    {
        var downloadedEngravingData = new List<EngravingDownloadedData>();
        int buttonPosition = 0; // Starting slot number to start filling of downloaded image.
        // Starts at the lowest gang. After sorting, the first button belongs to that gang, so the
        // reset below doesn't run for it.
        int gangNumber = Position_Information.Min(p => p.GangNumber);
        string horizontalAlignment = string.Empty;

        // If the model lookup yields no appearance, the array comes back empty and no button is
        // split.
        int[] raiseLowerPositions = GetRaiseLowerPositions(ModelInfoToPStoreButtonKitNumberMap.GetGuiModelInfo(PStore_Model)?.ModelAppearance);

        // All entries share one horizontal alignment. It is set only when every text line of every
        // button has the same value; mixed or absent values leave it empty.
        var horizontalAlignments = Position_Information.Where(pi => pi.Engraving_Text != null).SelectMany(pi => pi.Engraving_Text!).Select(et => et.Horizontal_Alignment).Distinct();
        if (horizontalAlignments.Count() == 1)
        {
            horizontalAlignment = horizontalAlignments.First();
        }

        foreach (var positionInfo in Position_Information.OrderBy(ep => ep.GangNumber).ThenBy(ep => ep.Number))
        {
            string verticalAlignment = string.Empty;
            if (positionInfo.Engraving_Text != null)
            {
                // Each button gets its vertical alignment by the same rule: its own lines must all
                // agree.
                var verticalAlignments = positionInfo.Engraving_Text.Select(et => et.Vertical_Alignment).Distinct();
                if (verticalAlignments.Count() == 1)
                {
                    verticalAlignment = verticalAlignments.First();
                }
            }


            // The loop input is sorted by gang, so a change here means a new gang, and slot
            // numbering starts again at 0.
            if (gangNumber != positionInfo.GangNumber)
            {
                gangNumber = positionInfo.GangNumber;
                buttonPosition = 0;
            }
            string? transparentImageUrl = positionInfo.Button_Images?.Transparent_Image;
            string downloadedPath = !string.IsNullOrWhiteSpace(transparentImageUrl) && downloadPathsMap.TryGetValue(transparentImageUrl, out var path) ? path : string.Empty;
            string engravingStyle = positionInfo.Engraving_Style;


            // Example with raise/lower numbers [3] and buttons 1, 2, 3, 4 in one gang: button 1
            // fills slot 0, button 2 slot 1, button 3 slots 2 and 3, and button 4 slot 4.
            buttonPosition += (int)FillDownloadedData(downloadedEngravingData, positionInfo.GangNumber, positionInfo.Number, buttonPosition, raiseLowerPositions, GetAliasText(positionInfo), downloadedPath,engravingStyle, GetFontSize(positionInfo), horizontalAlignment, verticalAlignment);

        }
        return downloadedEngravingData;
    }

    /// <summary>
    /// Returns the largest text size among the button's lines, or 0 when the text list is null. A
    /// non-null empty list makes Max throw.
    /// </summary>
    private int GetFontSize(PositionInformation positionInfo)
    {
        int fontSize = 0;
        if (positionInfo.Engraving_Text != null)
            fontSize = positionInfo.Engraving_Text.Max(text => text.Size);

        return fontSize;
    }

    private IEnumerable<string> GetAliasText(PositionInformation positionInfo)
    {
        IEnumerable<string> result;
        if (string.Compare(positionInfo.Engraving_Style, ApiConstants.EngravingStyleTextOnly, ignoreCase: true) == 0 && positionInfo.Engraving_Text != null)
        {
            var textLines = positionInfo.Engraving_Text.OrderBy(e => e.Line).ToList();
            var maxLineNumber = positionInfo.Engraving_Text.Max(e => e.Line);
            var textList = new List<string>();

            for (int lineNumer = 0; lineNumer <= maxLineNumber; lineNumer++)
            {
                var textLine = textLines.FirstOrDefault(e => e.Line == lineNumer);
                if (textLine == null)
                {
                    textList.Add(string.Empty);
                }
                else
                {
                    textList.Add(textLine.String);
                }
            }
            result = textList;
        }
        else
        {
            result = new List<string> { positionInfo.Button_Alias };
        }

        Log.LogInformation("Alias for gang number {GangNumber} button number {ButtonNumber}: {AliasList}", positionInfo.GangNumber, positionInfo.Number, string.Join("\r\n", result));

        return result;
    }



    /// <summary>
    /// Returns how many slots the button used: 2 when it is split as raise/lower, otherwise 1,
    /// after adding a single full entry.
    /// </summary>
    private uint FillDownloadedData(List<EngravingDownloadedData> downloadedData, int gangNumber, int buttonNumber, int buttonPosition, int[] raiseLowerButtonPositions, IEnumerable<string> aliasText, string downloadedPath, string engravingStyle, int fontSize, string horizontalAlignment, string verticalAlignment)
    {
        uint validIconPositions = FillRaiseLowerDownloadedData(downloadedData, buttonNumber, buttonPosition, raiseLowerButtonPositions, aliasText, downloadedPath);

        if (validIconPositions == 0)
        {
            downloadedData.Add(new EngravingDownloadedData
            {
                PostionNumber = buttonPosition,
                DownloadedImagePath = downloadedPath,
                AliasText = aliasText,
                Gang = gangNumber,
                Style = engravingStyle,
                FontSize = fontSize,
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment
            });
            validIconPositions = 1;
        }
        else
        {
            foreach (EngravingDownloadedData entry in downloadedData.Skip(downloadedData.Count - (int)validIconPositions))
            {
                entry.Gang = gangNumber;
                entry.Style = engravingStyle;
                entry.FontSize = fontSize;
                entry.HorizontalAlignment = horizontalAlignment;
                entry.VerticalAlignment = verticalAlignment;
            }
        }
        return validIconPositions;
    }

    private uint FillRaiseLowerDownloadedData(List<EngravingDownloadedData> downloadedData, int buttonNumber, int buttonPosition, int[] raiseLowerButtonPositions, IEnumerable<string> aliasText, string downloadedPath)
    {
        uint validIconPositions = 0;
        if (raiseLowerButtonPositions.Contains(buttonNumber))
        {
            // Only the first alias line is split. "A/B" puts B in this slot and A in the next.
            // With no separator, the whole text goes to the next slot and this slot gets an empty
            // string.
            var splitAliasText = aliasText.First().Split(raiseLowerAliasSeparator);

            // These two entries carry only slot, image path and text here; FillDownloadedData
            // then adds gang, style, font size and alignments.
            downloadedData.Add(new EngravingDownloadedData
            {
                PostionNumber = buttonPosition,
                DownloadedImagePath = downloadedPath,
                AliasText = new List<string> { splitAliasText.Length >= 2 ? splitAliasText[1] : string.Empty }.AsEnumerable()
            });

            downloadedData.Add(new EngravingDownloadedData
            {
                PostionNumber = buttonPosition + 1,
                DownloadedImagePath = downloadedPath,
                AliasText = new List<string> { splitAliasText.Length >= 1 ? splitAliasText[0] : string.Empty }.AsEnumerable()
            });

            validIconPositions = 2;
        }
        return validIconPositions;
    }

    /// <summary>
    /// Maps the model's appearance to the button numbers, not slot positions, that hold raise/lower
    /// pairs. Null or any unlisted appearance returns an empty array.
    /// </summary>
    private static int[] GetRaiseLowerPositions(object? modelAppearance)
    {
        switch (modelAppearance)
        {
            case ModelAppearanceType.DarterDevices:
            case ModelAppearanceType.AdvancedDarterDevices:
                return [3]; // In Darter and advanced darter genuine devices raise lower buttons are in the position three

            case ModelAppearanceType.ViertiKeypads:
            case ModelAppearanceType.GraphicEyeKeypads:
            case ModelAppearanceType.IceKeypads:
            case ModelAppearanceType.NuvolaKeypads:
            case ModelAppearanceType.ArUser:
            case ModelAppearanceType.GrafikNXPerson:
                return [3, 7]; // Raise lower buttons are in the positions three and seven

            case ModelAppearanceType.McLaren4BtnKeypads:
            case ModelAppearanceType.QsWired2Btn:
            case ModelAppearanceType.WhispererWiredFan:
            case ModelAppearanceType.WhispererWiredLight:
            case ModelAppearanceType.GrafikNXSceneRasiser:
            case ModelAppearanceType.CasetaKeypads:
                return [
                    7
                ]; // Raise/lower buttons are in position seven
        }

        return []; // No raise lower buttons processing for rest of the products
    }




}
