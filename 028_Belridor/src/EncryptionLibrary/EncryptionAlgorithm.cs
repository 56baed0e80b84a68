/*
 * Turns a string into a code of characters taken from a fixed key table, one character out for
 * each character in, then pads any result shorter than 16 up to 16. Input is uppercased, and each
 * output index is a sum of key characters chosen by the character's code and its position. The
 * flag adds a third lookup to that sum.
 */
using System;
using System.Text;

namespace EncryptionLibrary
{
    public class EncryptionAlgorithm
    {
        private static String key = "N7HVL3F5ZREPX4OUQ6JBKD1T02WM9ISGCY8A";

        public static String EncryptData(String dataToEncrypt, Boolean encryptInputData)
        {
            StringBuilder output = new StringBuilder();
            dataToEncrypt = dataToEncrypt.ToUpper();

            Int32 start_value = 0;
            foreach(Char candidate in dataToEncrypt)
            {
                // The character code is reduced modulo 36 to index the key, so 'A' (65) gives 29,
                // and codes 36 apart map alike.
                Int32 seed = Convert.ToInt32(candidate);
                seed = seed % 36;
                // This term depends on position, so the same character can encode differently at
                // different positions.
                Int32 first_value = Convert.ToInt32(key[start_value % 36]);
                Int32 second_value = Convert.ToInt32(key[seed]);
                Int32 third_value = Convert.ToInt32(key[(seed + second_value) % 36]);
                Int32 int_val = 0;
                if (encryptInputData == true)
                {
                    int_val = (first_value + second_value + third_value) % 36;
                }
                else
                {
                    int_val = (first_value + second_value) % 36;
                }
                output.Append(key[int_val]);
                start_value++;
            }

            PadData(output);
            String encryptedString = output.ToString();
            return encryptedString;
        }
        /// <summary>
        /// Each pass inserts one character, so a result of length n below 16 grows by exactly 16 −
        /// n. Longer results are left unchanged.
        /// </summary>
        private static void PadData(StringBuilder output)
        {
            Int32 start_index = 0;
            Int32 end_index = 1;
            while (output.Length < 16)
            {
                Int32 firstValue = Convert.ToInt32(output[start_index]);
                // Length and end_index both grow by one each pass, so this always reads index
                // (starting length − 1).
                Int32 secondValue = Convert.ToInt32(output[(output.Length - end_index)]);
                Int32 newIndex = ((firstValue + secondValue) % 36);
                // Taking this modulo the current length keeps the insertion point inside the text,
                // never after its last character.
                Int32 randomInsertionSeed = (newIndex % output.Length);
                output.Insert(randomInsertionSeed, EncryptionAlgorithm.key[newIndex]);
                start_index = randomInsertionSeed;
                end_index = end_index + 1;
            }
            return;
        }
    }
}
