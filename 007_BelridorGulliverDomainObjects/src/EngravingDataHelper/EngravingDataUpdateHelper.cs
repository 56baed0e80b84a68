/*
 * Downloads engraving text for a personalizable keypad and writes each downloaded record into its
 * matching engraving position. LoadEngravingData starts the fetch through the item, which passes
 * every downloaded record back to UpdateEngravingPositionData. Each record is checked for icon
 * styles, alignments and a style value. The first bad record clears all engraving on the item and
 * stops any later record from being applied. The optional callback fires at most once: true after
 * every engravable button has been saved, false when an icon style is rejected, and null when
 * alignments or style are invalid.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Engraving;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.DomainObjects.EngravingDataHelper
{
    [Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
    public class EngravingDataUpdateHelper
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private readonly IPersonalizableItem personalizableItem;
        /// <summary>
        /// Set by the first rejected record and never reset; every record after that is ignored, so
        /// engraving that was just cleared is not partly written back.
        /// </summary>
        private bool isInvalidEngraving;
        /// <summary>
        /// Captured once at construction from GetEngravableItemCount; the true outcome is reported
        /// only when currentButtonCount reaches this value.
        /// </summary>
        private readonly int totalButtonCount;
        private int currentButtonCount;
        private Action<bool?, IPersonalizableItem>? fetchCompletedCallback;

        /// <summary>
        /// Used in place of the service container only when DomainObjectUtilities.IsInTestMode is
        /// true; it may be left null.
        /// </summary>
        public static IEngravingDataProvider? TestEngravingDataProvider { get; set; }

        public EngravingDataUpdateHelper(IPersonalizableItem personalizableItem, Action<bool?, IPersonalizableItem>? fetchCompletedCallback = null)
        {
            this.personalizableItem = personalizableItem ?? throw new ArgumentNullException(nameof(personalizableItem));
            this.totalButtonCount = personalizableItem.GetEngravableItemCount();
            this.fetchCompletedCallback = fetchCompletedCallback;
        }

        public void LoadEngravingData()
        {
            // Nothing is loaded, and the callback never fires, when the item has no
            // personalization ID or the ID is an empty Guid.
            if (this.personalizableItem.PersonalizationId.HasValue && this.personalizableItem.PersonalizationId != Guid.Empty)
            {
                Log.LogInformation("Loading engraving data for personalization ID {PersonalizationId}", this.personalizableItem.PersonalizationId);
                this.personalizableItem.LoadEngravingData(GetEngravingDataProvider(), UpdateEngravingPositionData);
            }
        }

        private void UpdateEngravingPositionData(EngravingDownloadedData engravingData)
        {
            if (engravingData == null || this.isInvalidEngraving)
            {
                return;
            }

            EngravingPosition? engravingPosition = GetEngravingPositionForEngravingData(engravingData);

            if (engravingPosition != null)
            {
                Log.LogInformation("Loading engraving data for personalization ID {PersonalizationId} for gang: {Gang}, button: {PositionNumber}, supportsEngravingIcons: {SupportsEngravingIcons}", engravingData.PersonalizationId, engravingData.Gang, engravingData.PostionNumber, this.personalizableItem.SupportsEngravingIconsDuringImport);
                
                // Items that accept icons take every record as it is; each record still advances
                // currentButtonCount toward the true outcome.
                if (this.personalizableItem.SupportsEngravingIconsDuringImport)
                {
                    SaveEngravingTextToEngravingPosition(engravingPosition, engravingData);
                    if (++this.currentButtonCount == this.totalButtonCount)
                    {
                        InvokeAndClearCallback(true);
                    }
                }
                else if (HasEngravingIcon(engravingData))
                {
                    Log.LogInformation("Personalization ID {PersonalizationId} has engraving icons, now clearing all engraving for it.", engravingData.PersonalizationId);
                    // The flag is set and the item cleared before the callback runs, so the
                    // handler sees the engraving already removed.
                    this.isInvalidEngraving = true;
                    this.personalizableItem.ClearEngraving();
                    InvokeAndClearCallback(false);
                }
                else if (!HasValidAlignments(engravingData) || string.IsNullOrEmpty(engravingData.Style))
                {
                    Log.LogInformation("Personalization ID {PersonalizationId} has invalid arguments - HA:{HorizontalAlignment}, VA:{VerticalAlignment},Style:{Style}. So clearing all engraving for it.", engravingData.PersonalizationId, engravingData.HorizontalAlignment, engravingData.VerticalAlignment, engravingData.Style);
                    this.isInvalidEngraving = true;
                    this.personalizableItem.ClearEngraving();
                    InvokeAndClearCallback(null);
                }
                else
                {
                    SaveEngravingTextToEngravingPosition(engravingPosition, engravingData);
                    // Pre-increment: with 4 engravable buttons, the fourth valid record makes the
                    // count 4 and triggers the true callback. Records that located no position
                    // never count.
                    if (++this.currentButtonCount == this.totalButtonCount)
                    {
                        InvokeAndClearCallback(true);
                    }
                }
            }
            else
            {
                Log.LogInformation("Unable to locate the engravingPosition for engraving data for personalization ID {PersonalizationId} for gang: {Gang}, button: {PositionNumber}", engravingData.PersonalizationId, engravingData.Gang, engravingData.PostionNumber);
            }
        }

        private static bool HasEngravingIcon(EngravingDownloadedData? engravingData)
        {
            return engravingData.Style == ApiConstants.EngravingStyleIconOnly ||
                engravingData.Style == ApiConstants.EngravingStyleTextAndIcon ||
                engravingData.Style == ApiConstants.EngravingStyleLargeIconOnly;
        }

        private static bool HasValidAlignments(EngravingDownloadedData? engravingData)
        {
            // Matching is exact and case-sensitive: "Left" passes, while "left" or null fails.
            bool isValidHorizontalAlignment = engravingData.HorizontalAlignment == "Center" ||
                    engravingData.HorizontalAlignment == "Left" ||
                    engravingData.HorizontalAlignment == "Right";
            // Vertical alignment may also be missing: "" or null counts as valid, while "Bottom"
            // does not.
            bool isValidVerticalAlignment = engravingData.VerticalAlignment == "Center" ||
                    engravingData.VerticalAlignment == "Top" ||
                    string.IsNullOrEmpty(engravingData.VerticalAlignment);
            return isValidHorizontalAlignment && isValidVerticalAlignment;
        }

        private static void SaveEngravingTextToEngravingPosition(EngravingPosition? engravingPosition, EngravingDownloadedData? engravingData)
        {
            // A record without AliasText leaves the position untouched, but the caller still
            // counts it toward completion.
            if (engravingPosition != null && engravingData != null && engravingData.AliasText != null)
            {
                engravingPosition.InitializeFromEngravingDownloadedData(engravingData);
            }
        }

        private EngravingPosition? GetEngravingPositionForEngravingData(EngravingDownloadedData? engravingData)
        {
            EngravingPosition? engravingPosition = null;

            if (engravingData != null)
            {
                engravingPosition = this.personalizableItem.GetEngravingPositionForEngravingData(engravingData);
            }

            return engravingPosition;
        }

        private static IEngravingDataProvider GetEngravingDataProvider()
        {
            IEngravingDataProvider? provider = null;

            // Under test mode the static TestEngravingDataProvider is returned as it stands, even
            // when it is null.
            if (DomainObjectUtilities.IsInTestMode == false)
            {
                provider = EngravingServicesContainer.GetEngravingDataProvider();
            }
            else
            {
                provider = TestEngravingDataProvider;
            }
            return provider;
        }

        private void InvokeAndClearCallback(bool? param)
        {
            // The callback is dropped after it runs, so a later record or a second rejection
            // cannot report again.
            fetchCompletedCallback?.Invoke(param, personalizableItem);
            fetchCompletedCallback = null;
        }
    }
}
