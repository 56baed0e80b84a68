/*
 * Builds random strings of a fixed length from a character set; by default these are 25 characters
 * drawn from the 62 ASCII letters and digits.
 */
using System;
using System.Security.Cryptography;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class RandomStringGenerator
    {
        private const int DEAFULTLENGTH = 25;
        private const string DEFAULTSETOFCHARACTERS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        private uint length;
        private string setofCharacters;
        public string RandomString
        {
            // Each read builds a new string, picking every character independently and uniformly
            // with RandomNumberGenerator.GetInt32. A length of 0 yields an empty string, and an
            // empty character set makes GetInt32 throw.
            get
            {
                var stringChars = new char[length];
                for (int i = 0; i < length; i++)
                {
                    stringChars[i] = setofCharacters[RandomNumberGenerator.GetInt32(setofCharacters.Length)];
                }

                var finalString = new String(stringChars);
                return finalString;
            }
        }

        public RandomStringGenerator()
        {
            length = DEAFULTLENGTH;
            setofCharacters = DEFAULTSETOFCHARACTERS;
        }


        public RandomStringGenerator(uint length) : this()
        {
            this.length = length;
        }

        /// <summary>
        /// The chained constructors set the defaults first, and then this overload replaces the
        /// character set.
        /// </summary>
        public RandomStringGenerator(string chars, uint length) : this(length)
        {
            this.length = length;
            setofCharacters = chars;
        }
    }
}
