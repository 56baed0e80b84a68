/*
 * Checks shared utility classes against known inputs: spelling lookup and suggestions under the
 * en-US culture, keyed text encryption, salted hashing, sunrise and sunset times as minutes after
 * midnight with a wrapping offset, and scaling a percent into a value range.
 */
using System.Globalization;
using System.Security.Cryptography;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

public class UtilitiesTests
{
    [Fact]
    public void TheSpellCheckerKnowsItsWordsAndTheirPluralsAndSuggestsForAMisspelling()
    {
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        SpellChecker checker = SpellChecker.Instance;

        Assert.True(checker.SpelledCorrectly("keypad"));
        // Rooms is accepted as the plural of a known word.
        Assert.True(checker.SpelledCorrectly("rooms"));
        Assert.False(checker.SpelledCorrectly("keypda"));
        Assert.Contains("keypad", checker.GetSuggestions("keypda"));
    }

    [Fact]
    public void TextEncryptedUnderAKeyComesBackOnlyUnderThatKey()
    {
        string secret = Crypto.Encrypt("{\"UserName\":\"pat\"}", "machine-key");

        Assert.Equal("{\"UserName\":\"pat\"}", Crypto.Decrypt(secret, "machine-key"));
        // Decrypting under another key must throw, not return altered text.
        Assert.ThrowsAny<CryptographicException>(() => Crypto.Decrypt(secret, "other-key"));
    }

    [Fact]
    public void ASaltedHashVerifiesItsOwnTextAndNoOther()
    {
        string hash = Crypto.Encrypt("password1", Algorithm.SHA256);

        Assert.True(Crypto.VerifyHash("password1", Algorithm.SHA256, hash));
        Assert.False(Crypto.VerifyHash("password2", Algorithm.SHA256, hash));
        // Two hashes of the same text differ, so each carries its own salt. That is why VerifyHash
        // is handed the stored hash rather than comparing it with a fresh one.
        Assert.NotEqual(hash, Crypto.Encrypt("password1", Algorithm.SHA256));
    }

    [Fact]
    public void SunriseAndSunsetAtMidsummerInLondonFallAtTheirClockTimesAndAnOffsetWrapsPastMidnight()
    {
        var midsummer = new DateTime(2026, 6, 21);

        uint sunrise = AstronomicUtilities.GetAstronomicTimeOfDay(51.5, -0.13, 0, midsummer, AstronomicEventType.Sunrise, 0);
        uint sunset = AstronomicUtilities.GetAstronomicTimeOfDay(51.5, -0.13, 0, midsummer, AstronomicEventType.Sunset, 0);
        uint beforeSunrise = AstronomicUtilities.GetAstronomicTimeOfDay(51.5, -0.13, 0, midsummer, AstronomicEventType.Sunrise, -300);

        // Results are minutes after midnight, so 3:30 to 4:00 is the range 210 to 240.
        Assert.InRange(sunrise, 3u * 60 + 30, 4u * 60);
        Assert.InRange(sunset, 20u * 60 + 5, 20u * 60 + 35);
        // A -300 minute offset wraps around the day: for a sunrise of 220, (220 + 1440 - 300) %
        // 1440 = 1360, which is 22:40.
        Assert.Equal((sunrise + 24 * 60 - 300) % (24 * 60), beforeSunrise);
    }

    /// <summary>
    /// 65279 × 50 / 100 is 32639.5, and the expected 32639 shows that the half is dropped rather
    /// than rounded up.
    /// </summary>
    [Fact]
    public void APercentIsScaledIntoAValueRangeThatItsOwnNumberLiesIn()
    {
        // 50 percent of the processor's 0 to 65279 range.
        Assert.Equal(32639, Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertPercentToValue(65279, 0, 50, 0, 100));
    }
}
