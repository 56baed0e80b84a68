/*
 * Holds the one colour association that belongs to a Link. It can load that association from the
 * database by the parent id, or create a new one with a generated unique name. Names for
 * SmartLink, LumaCrestGateway and ClearConnect links count up from a fixed prefix, such as K1, K2.
 * Names for other link types use letter sequences: A, B, ... Z, AA, AB. Uniqueness is checked
 * without regard to case against every association on every link in the project.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects
{
    internal class GraphicalLinkColorAssociationSingleChild : DomainObjectSingleChildBase<GraphicalLinkColorAssociation, Link>
    {
        #region Constructors

        public GraphicalLinkColorAssociationSingleChild(Link parent, string defaultName):base(parent,defaultName)
		{}
        #endregion

        #region Manage List functions
        /// <summary>
        /// A new owner has no database rows yet, so nothing is fetched for it.
        /// </summary>
        public override void Fetch()
        {
            if (!Owner.IsNew)
            {
                uint parentId = Owner.Id;
                FetchGraphicalLinkColorAssociation(parentId);
            }
        }

        private void FetchGraphicalLinkColorAssociation(uint parentId)
        {
            using (var provider = DataAccessManager.NewProjectProvider("sel_GraphclLinkClrAssocInParent"))
            {
                provider.Add("@InpParentID", parentId);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Owner list-change events are suppressed while rows are applied, and re-enabled
                // afterwards.
                Owner.SuppressListChangedEvent = true;
                while (reader.Read())
                {
                    var association = GraphicalLinkColorAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    Set(association);
                }
                Owner.SuppressListChangedEvent = false;
            }
        }

        /// <summary>
        /// The new association takes Owner as its parent link, and its colour is chosen during
        /// construction.
        /// </summary>
        public GraphicalLinkColorAssociation SetNew(string name)
        {
            GraphicalLinkColorAssociation controlStation = GraphicalLinkColorAssociation.Create(name, Owner);
            Set(controlStation);
            return controlStation;
        }

        public GraphicalLinkColorAssociation SetNew(LinkType linkType)
        {
            string linkName = string.Empty;
            switch (linkType)
            {
                case LinkType.SmartLink:
                    linkName = GenerateNewLoopName("K0");
                    break;
                case LinkType.LumaCrestGateway:
                    linkName = GenerateNewLoopName("L0");
                    break;
                case LinkType.ClearConnect:
                    linkName = GenerateNewLoopName("CCX0");
                    break;
                default:
                    linkName = GenerateNewLoopName();
                    break;
            }

            return SetNew(linkName);
        }

        /// <summary>
        /// Starts from the empty string, whose successor is "A", and keeps stepping while any
        /// existing association has that name, ignoring case. Example: with A and B taken, the
        /// result is C.
        /// </summary>
        private string GenerateNewLoopName()
        {
            // OfType drops links that have no association. The query is deferred, so each check in
            // the loop sees the current project.
            IEnumerable<GraphicalLinkColorAssociation> allGraphicalLinkColorAssociations =
                Project.Fetch()
                .GetRootAreaParent().GetLinks()
                .Select(link => link.AssociatedGraphicalLinkColorAssociation)
                .OfType<GraphicalLinkColorAssociation>();

            string newName = GetNextExcelColumnStyleName(string.Empty);

            while (allGraphicalLinkColorAssociations.Any(obj => string.Compare(obj.Name, newName, true) == 0))
            {
                newName = GetNextExcelColumnStyleName(newName);
            }

            return newName;
        }

        /// <summary>
        /// The first candidate is baseName plus one, so "K0" gives "K1". If K1 and K2 exist, the
        /// result is K3.
        /// </summary>
        private string GenerateNewLoopName(string baseName)
        {
            IEnumerable<GraphicalLinkColorAssociation> allGraphicalLinkColorAssociations =
                 Project.Fetch()
                 .GetRootAreaParent().GetLinks()
                 .Select(link => link.AssociatedGraphicalLinkColorAssociation)
                 .OfType<GraphicalLinkColorAssociation>();

            string newName = GetNewAlphaNumericName(baseName);

            while (allGraphicalLinkColorAssociations.Any(obj => string.Compare(obj.Name, newName, true) == 0))
            {
                newName = GetNewAlphaNumericName(newName);
            }

            return newName;
        }

        /// <summary>
        /// Splits off the leading non-digits and increments the rest as an integer. Example: "CCX9"
        /// gives "CCX" and 9, so the result is "CCX10". int.Parse needs the remainder to be digits
        /// only, which holds for every base name passed in.
        /// </summary>
        private string GetNewAlphaNumericName(string name)
        {
            string numbredNamePrefix;
            string numecialSubString;

            numbredNamePrefix = Regex.Match(name, @"^\D+").Value;
            numecialSubString = Regex.Replace(name, @"^\D+", "");
            return numbredNamePrefix + (int.Parse(numecialSubString) + 1).ToString();
        }

        /// <summary>
        /// Increments like a base-26 counter. Trailing Z's become A and carry left. Example: "AZ"
        /// becomes "BA", and "ZZ" becomes "AA" with an "A" inserted at the front, giving "AAA".
        /// </summary>
        private string GetNextExcelColumnStyleName(string name)
        {
            System.Text.StringBuilder nextChar = new System.Text.StringBuilder(name);
            int i = nextChar.Length - 1;
            while (i >= 0 && nextChar[i] == 'Z')
            {
                nextChar[i] = 'A';
                i--;
            }

            if (i == -1)
            {
                //i is -1 that means, all characters word Z. Hence Insert 'A'
                nextChar.Insert(0, 'A');
            }
            else
            {
                nextChar[i]++;
            }
            return nextChar.ToString();
        }
        #endregion
    }
}
