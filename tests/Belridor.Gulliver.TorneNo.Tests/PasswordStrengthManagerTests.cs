/*
 * Checks password scores: the common word "password" scores 0, a 16-character mixed password
 * scores 4, and blank input scores 0.
 */
using Belridor.Gulliver.TorneNo;
using Xunit;

namespace Belridor.Gulliver.TorneNo.Tests;

public class PasswordStrengthManagerTests
{
    [Fact]
    public void ALongUnpredictablePasswordScoresHigherThanACommonOne()
    {
        Assert.Equal(0, PasswordStrengthManager.GetPasswordScore("password"));
        Assert.Equal(4, PasswordStrengthManager.GetPasswordScore("Tq7#vLm2!pZr9xWc"));
    }

    [Fact]
    public void BlankInputScoresZero()
    {
        Assert.Equal(0, PasswordStrengthManager.GetPasswordScore("   "));
    }
}
