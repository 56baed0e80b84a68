/*
 * A single static call that runs zxcvbn's EvaluatePassword and returns only its Score.
 */
using Zxcvbn;

namespace Belridor.Gulliver.TorneNo
{
    public static class PasswordStrengthManager
    {
        public static int GetPasswordScore(string password)
        {
            // Null input also returns 0 here and never reaches zxcvbn.
            if (string.IsNullOrWhiteSpace(password)) return 0;
            return Zxcvbn.Zxcvbn.MatchPassword(password).Score;
        }
    }
}
