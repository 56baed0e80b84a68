/*
 * Answers questions about one discovery advertisement string made of name=value pairs between
 * angle brackets. Each property splits the string on '<' and '>', splits each piece on '=', and
 * uses only pieces with exactly one '=', comparing the trimmed key. MacAddress caches its result
 * once found, while IsProcessor and IsMainRepeater reparse the string on every read. A null
 * deviceString makes every property throw NullReferenceException.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ProcessorInformation
{
    /// <summary>
    /// The class has no access modifier, so it is internal and only this assembly can use it.
    /// </summary>
    class DiscoveredDevice
    {
        const string productFamilyKey = "PRODFAM";
        const string productTypeKey = "PRODTYPE";
        const string macAddressKey = "MACADDR";

        /// <summary>
        /// Values are compared with ordinal, case-sensitive equality after trimming, so "processor"
        /// does not match.
        /// </summary>
        const string validProductTypeProcessor = "Processor";
        const string validProductTypeMainRepeater = "MainRepeater";
        const string validProductTypeMainRepeaterBoot = "MainRepeater-BOOT";

        const string validProductFamilyGulliver = "Gulliver";
        const string validProductFamilyRadioRA2 = "RadioRA2";

        string deviceString;
        string macAddress;
        

        public DiscoveredDevice(string deviceString)
        {
            this.deviceString = deviceString;
        }

        public string MacAddress
        {
            get
            {
                // The parse runs while macAddress is null, so a string with no MACADDR pair is
                // parsed again on every read and returns null each time.
                if (macAddress == null)
                {
                    foreach (string nameValuePair in deviceString.Split(new char[] { '<', '>' }))
                    {
                        // For example, "<PRODFAM=RadioRA2><PRODTYPE=MainRepeater>" splits into "",
                        // "PRODFAM=RadioRA2", "", "PRODTYPE=MainRepeater", "". The empty pieces
                        // give one-element arrays and are skipped.
                        string[] nameValue = nameValuePair.Split('=');

                        if (nameValue.Length == 2 &&
                            nameValue[0].Trim() == macAddressKey)
                        {
                            // The value is kept untrimmed, unlike product family and type. The
                            // loop doesn't stop at the first match, so if MACADDR appears twice,
                            // the last one wins.
                            macAddress = nameValue[1];
                        }
                    }
                }

                return macAddress;
            }
        }

        public bool IsProcessor
        {
            get
            {
                bool isProductFamilyDefined = false;
                bool isValidProductFamily = false;

                bool isProductTypeDefined = false;
                bool isValidProductType = false;

                // The family must be Gulliver or RadioRA2, and the type must be Processor,
                // MainRepeater or MainRepeater-BOOT.
                foreach (string nameValuePair in deviceString.Split(new char[] { '<', '>' }))
                {
                    string[] nameValue = nameValuePair.Split('=');

                    if (nameValue.Length == 2)
                    {
                        switch (nameValue[0].Trim())
                        {

                            case productFamilyKey:
                                {
                                    isProductFamilyDefined = true;

                                    string productFamily = nameValue[1].Trim();

                                    if (productFamily == validProductFamilyGulliver ||
                                        productFamily == validProductFamilyRadioRA2)
                                    {
                                        // The flags are only ever set to true, so PRODFAM=Other
                                        // followed by PRODFAM=Gulliver before any PRODTYPE still
                                        // counts as valid.
                                        isValidProductFamily = true;
                                    }
                                }
                                break;

                            case productTypeKey:
                                {
                                    isProductTypeDefined = true;

                                    string productType = nameValue[1].Trim();

                                    if (productType == validProductTypeProcessor ||
                                        productType == validProductTypeMainRepeater ||
                                        productType == validProductTypeMainRepeaterBoot)
                                    {
                                        isValidProductType = true;
                                    }
                                }
                                break;
                        }
                    }

                    // The result is decided as soon as both keys have been seen, and pairs after
                    // that point are ignored. If either key is missing, the result is false.
                    if (isProductFamilyDefined && isProductTypeDefined)
                    {
                        return isValidProductFamily && isValidProductType;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Narrower than IsProcessor: it needs the RadioRA2 family with a MainRepeater or
        /// MainRepeater-BOOT type, so every device that passes this check also passes IsProcessor.
        /// </summary>
        public bool IsMainRepeater
        {
            get
            {
                bool isProductFamilyDefined = false;
                bool isValidProductFamily = false;

                bool isProductTypeDefined = false;
                bool isValidProductType = false;

                foreach (string nameValuePair in deviceString.Split(new char[] { '<', '>' }))
                {
                    string[] nameValue = nameValuePair.Split('=');

                    if (nameValue.Length == 2)
                    {
                        switch (nameValue[0].Trim())
                        {

                            case productFamilyKey:
                                {
                                    isProductFamilyDefined = true;

                                    string productFamily = nameValue[1].Trim();

                                    if (productFamily == validProductFamilyRadioRA2)
                                    {
                                        isValidProductFamily = true;
                                    }
                                }
                                break;

                            case productTypeKey:
                                {
                                    isProductTypeDefined = true;

                                    string productType = nameValue[1].Trim();

                                    if (productType == validProductTypeMainRepeater ||
                                        productType == validProductTypeMainRepeaterBoot)
                                    {
                                        isValidProductType = true;
                                    }
                                }
                                break;
                        }
                    }

                    if (isProductFamilyDefined && isProductTypeDefined)
                    {
                        return isValidProductFamily && isValidProductType;
                    }
                }

                return false;
            }
        }
        

    }
}
