/*
 * Produces unique object names in two schemes, both held to a 50-character cap.
 * GenerateNextObjectNameInList uses SplitName to separate a trailing digit run. It then raises
 * that number past any item with the same name, keeping the zero padding, and recurses from the
 * top of the list until no item matches. A clashing name with no trailing number gets " 01".
 * GetUniqueName builds "name (n)" candidates with a rising n and shortens them with
 * TruncateDomainObjectName. It checks each candidate, ignoring case, against the paste list and
 * then the cut list, skipping the object itself.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// This Utility class provides utility methods for generating the unique names for the objects.
    /// </summary>
    public static class UniqueNameUtility
    {
        /// <summary>
        /// maximun number of charactors allowed for domain object name
        /// </summary>
        private const int NAME_MAX_LENGTH = 50;

        /// <summary>
        /// This Method gets the endString and startString form the baseName.
        /// Object name can have ending numbers. So this method seperates the endstring, startstring
        /// from the object name If the object name does not have
        /// any numbers at the end then baseName value is assigned to startString and endString is assigned with empty string
        /// </summary>
        /// <param name="baseName">Remove plural or compound name of the domain object</param>
        /// <param name="startString">reference parameter endString to be splited</param>
        /// <param name="endString">reference parameter startString to be splited</param>
        /// <returns>Integer value</returns>
        private static int SplitName(string baseName, ref string startString, ref string endString)
        {
            int iValue;
            int iIndex = baseName.Length;

            // Scans backwards from the end over digits. Examples: "Room 12" splits into "Room "
            // and "12" and returns 12; "Lamp" keeps "Lamp" as the start, has no digits and returns
            // -1; "123" has no start characters and returns 123.
            while (iIndex > 0)
            {
                ////Find out the charactor, where the endstring starting from the name
                if (!char.IsNumber(baseName, iIndex - 1) && baseName.Substring(iIndex - 1).Length <= 10)
                {
                    // The first non-digit found within the last 10 characters ends the scan:
                    // everything after it is the number part, and everything up to and including
                    // it is the start.
                    endString = baseName.Substring(iIndex);

                    ////Location of the charactor where the number ends from the name
                    startString = baseName.Substring(0, iIndex);

                    ////To end
                    iIndex = 0;
                }
                else if (iIndex - 1 == 0 || baseName.Substring(iIndex - 1).Length > 10)
                {
                    // Stops when the scan reaches the first character or the examined tail grows
                    // past 10 characters; the tail then begins at iIndex - 1, so an all-digit name
                    // becomes entirely the number part.
                    endString = baseName.Substring(iIndex - 1);

                    ////Location of the charactor where the number ends from the name
                    startString = baseName.Substring(0, iIndex - 1);

                    ////To end
                    iIndex = 0;
                }
                else
                {
                    iIndex--;
                }
            }

            ////If there is no number at the end of name then assigned the value as -1
            if (!int.TryParse(endString, out iValue))
            {
                // A tail that does not parse as an int, because it has no digits or is too large
                // for int, is reported as -1, which callers treat as having no number.
                iValue = -1;
            }

            return iValue;
        }

        /// <summary>
        /// This Method generates the unique name replacing the default name to object
        /// that exists in the list
        /// Logic:
        /// 1. Get start and end number from baseName
        /// 2. If base name contains end number then compare with each object name in the 
        ///    Item list(if any), and name ends with Higher end number; get the high end number
        ///    and append the base name with 1 plus of the higher end number.
        /// 3. If base name contains end number then compare with each object name in the 
        ///    Item list(if any), and name ends with Higher end number; get the high end number
        ///    and append the base name with 1 plus of the higher end number.
        /// 4. If base name doesnot contain end number then call SplitName with new base name
        /// </summary>
        /// <typeparam name="T">generic type</typeparam>
        /// <param name="baseName">Object name has any numbers at the end of the name</param>
        /// <param name="items">List of objects with the same type</param>
        /// <returns>Generates unique object name</returns>
        internal static string GenerateNextObjectNameInList<T>(string baseName, IList<T> items) where T : DomainObjectBase
        {
            ////Initializing the variables
            string startBaseName = string.Empty;
            string endBaseName = string.Empty;
            int baseEndNUmber;

            // The name is split first so that a name over the cap can be shortened in front of its
            // number rather than through it.
            baseEndNUmber = SplitName(baseName, ref startBaseName, ref endBaseName);
            if (baseName.Length > NAME_MAX_LENGTH)
            {
                int basenameExceedBy = baseName.Length - NAME_MAX_LENGTH;
                if (startBaseName.Length > 0)
                {
                    // Removes the excess from the end of the start part so the trailing number
                    // survives: a 55-character name ending in "12" loses the 5 characters just
                    // before "12". A name with no start part is cut from its end instead.
                    baseName = baseName.Remove(startBaseName.Length - basenameExceedBy, basenameExceedBy);
                }
                else
                {
                    baseName = baseName.Remove(baseName.Length - basenameExceedBy);
                }

                // Split again because the shortened name has a different start part.
                baseEndNUmber = SplitName(baseName, ref startBaseName, ref endBaseName);
            }

            foreach (T obj in items)
            {
                DomainObjectBase domainObject = obj;
                string endString = string.Empty;
                string startString = string.Empty;
                // Example: with baseName "Room 02" and an item named "Room 02", the number becomes
                // 3 and is padded to the old width, giving "Room 03". The recursive call rescans
                // every item, so an existing "Room 03" pushes it on to "Room 04". A number wider
                // than the padding, such as 99 becoming 100, simply grows. Matches use
                // case-sensitive string.Equals.
                int objEndn;

                ////Split the object name in to Start and End strings
                objEndn = SplitName(domainObject.Name, ref startString, ref endString);

                ////If the base name and object name same and base name contains end number then get the 
                ////higher number and adding 1 if that number is >= base end number and recreate base name
                if (baseName.Equals(domainObject.Name) && baseEndNUmber != -1 && objEndn >= baseEndNUmber)
                {
                    ////Increment the End number of base name for next lower value
                    ////Next lower value of object name
                    baseEndNUmber = objEndn + 1;

                    ////Recreate base name with next lower value
                    baseName = startBaseName + baseEndNUmber.ToString().PadLeft(endBaseName.Length, '0');
                    ////Call the method recursively
                    return GenerateNextObjectNameInList(baseName, items);
                }

                ////If the base name and object name same and base name does not contains end number 
                ////then get the higher number and adding 1 and recreate base name
                if (baseEndNUmber == -1 && baseName.Equals(domainObject.Name))
                {
                    // A clashing name without a trailing number gets " 01", so "Lamp" becomes
                    // "Lamp 01" and the recursive call carries on numbering from there.
                    baseName = baseName + " 01";
                    ////Call the method recursively
                    return GenerateNextObjectNameInList(baseName, items);
                }
            }

            // Reached only when no item has exactly the candidate name, including when items is
            // empty.
            return baseName;
        }

        /// <summary>
        /// Method to get unique name for the domain object.
        /// Gets the duplicate  name for each objects from list.
        /// </summary>
        /// <typeparam name="T">Generic type of domain object base</typeparam>
        /// <param name="domainObj">Domain object to be pasted</param>
        /// <param name="pasteDomainObjectElements">Parent list of Pasted domain object</param>
        /// <param name="cutDomainObjectElements">Parent list of Cut domain object</param>
        /// <param name="domainObjectName">Domain Object name</param>
        /// <param name="similarObjectCount">Similar object count in siblings</param>
        /// <returns>Unique name</returns>
        public static string GetUniqueName<T>(T domainObj, ReadOnlyCollection<T> pasteDomainObjectElements, ReadOnlyCollection<T> cutDomainObjectElements, string domainObjectName, int similarObjectCount = 0) where T : DomainObjectBase
        {
            // "#" is replaced by the name and "%" by the count, so "Lamp" with count 1 becomes
            // "Lamp (1)".
            string defaultName = "# (%)";
            bool nameTruncated = false;
            // Later rounds pass a count above 0, so they build from domainObj.Name rather than
            // from the suffixed candidate passed back in.
            string actualName = similarObjectCount == 0 ? domainObjectName : domainObj.Name;

            // A clash in the paste list starts numbering one above the current count; the
            // candidate is then raised further until the cut list has no clash.
            if (!CheckUniqueNameInParentList<T>(domainObj, domainObjectName, pasteDomainObjectElements))
            {
                similarObjectCount++;
                domainObjectName = defaultName.Replace("#", actualName).Replace("%", similarObjectCount.ToString());
                nameTruncated = true;
                domainObjectName = TruncateDomainObjectName(domainObjectName);

                while (!CheckUniqueNameInParentList<T>(domainObj, domainObjectName, cutDomainObjectElements))
                {
                    similarObjectCount++;
                    domainObjectName = defaultName.Replace("#", actualName).Replace("%", similarObjectCount.ToString());
                    domainObjectName = TruncateDomainObjectName(domainObjectName);
                }
            }

            if (nameTruncated)
            {
                // A generated candidate was checked only against the cut list, so it is run
                // through again with the raised count. Recursion stops once a candidate passes the
                // paste-list check, because nameTruncated then stays false.
                domainObjectName = GetUniqueName<T>(domainObj, pasteDomainObjectElements, cutDomainObjectElements, domainObjectName, similarObjectCount);
            }

            // A null result is returned as string.Empty.
            if (string.IsNullOrEmpty(domainObjectName))
            {
                return string.Empty;
            }

            return domainObjectName;
        }

        /// <summary>
        /// Method to check name is unique in the parent domain object list
        /// </summary>
        /// <typeparam name="T">Generic type of domain object base</typeparam>
        /// <param name="domainObject">Domain object</param>
        /// <param name="name">Name of the domain object</param>
        /// <param name="parentDomainObjList">Parent domain object list</param>
        /// <returns>Bool unique flag</returns>
        private static bool CheckUniqueNameInParentList<T>(T domainObject, string name, ReadOnlyCollection<T> parentDomainObjList) where T : DomainObjectBase
        {
            foreach (T parentObj in parentDomainObjList)
            {
                // The object itself is skipped via Equals, and names are compared ignoring case
                // under the invariant culture, so "lamp" clashes with "Lamp".
                if (!parentObj.Equals(domainObject) && string.Compare(parentObj.Name, name, true, I18NManager.InvariantCulture) == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method to truncate the domain object name if object name exceeds maximum name length(50 char). 
        /// </summary>
        /// <param name="domainObjectName">Domain object name</param>
        /// <returns>Truncated name based on the maximum character legth</returns>
        private static string TruncateDomainObjectName(string domainObjectName)
        {
            // Cuts the excess from the characters just before the space preceding the last "(" so
            // the count suffix survives. Example: a 50-character name plus " (1)" is 54 long; "("
            // sits at index 51, so the 4 characters at indexes 46 to 49 are removed, leaving 50.
            if (domainObjectName.Length > NAME_MAX_LENGTH)
            {
                ////Start of the instance count index
                int instanceCountStartIndex = domainObjectName.LastIndexOf("(");

                ////Number of character exceeds by the domain object name
                int nameExceedBy = domainObjectName.Length - NAME_MAX_LENGTH;

                //// Remove only actual name to restrict the domain object name char length.
                domainObjectName = domainObjectName.Remove(instanceCountStartIndex - 1 - nameExceedBy, nameExceedBy);
            }

            return domainObjectName;
        }
    }
}
