/*
 * Describes one integrity problem found during a check. It holds the issue type, the fix status, a
 * description derived from the type, and optionally the affected object or list of objects and a
 * suggested fix. The constructor overloads chain so that type, status and description are always
 * set.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity
{
    public class DatabaseIntegrityIssueDetail
    {
        public DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType issueType, DatabaseIntegrityIssueFixStatus fixStatus)
        {
            this.IssueType = issueType;
            this.FixStatus = fixStatus;
            // The description is computed once here from the type, so it keeps that value unless a
            // caller sets IssueDescription later.
            this.IssueDescription = BelridorEnum.GetValueString(this.IssueType, null);
        }

        public DatabaseIntegrityIssueDetail(DomainObjectBase objectHavingIssue, DatabaseIntegrityIssueType issueType, DatabaseIntegrityIssueFixStatus fixStatus)
            : this(issueType, fixStatus)
        {
            this.ObjectHavingIssue = objectHavingIssue;
        }

        public DatabaseIntegrityIssueDetail(DomainObjectBase objectHavingIssue, DatabaseIntegrityIssueType issueType, DatabaseIntegrityIssueFixStatus fixStatus, string recommendedFix)
            : this(objectHavingIssue, issueType, fixStatus)
        {
            this.RecommendedFix = recommendedFix;
        }

        public DatabaseIntegrityIssueDetail(List<DomainObjectBase> list, DatabaseIntegrityIssueType issueType, DatabaseIntegrityIssueFixStatus fixStatus)
            : this(issueType, fixStatus)
        {
            // The caller's list is kept as the same instance, so later changes to it show through
            // this property.
            this.ListOfObjectsHavingIssue = list;
        }

        public DatabaseIntegrityIssueDetail(List<DomainObjectBase> list, DatabaseIntegrityIssueType issueType, DatabaseIntegrityIssueFixStatus fixStatus, string recommendedFix)
            : this(issueType, fixStatus)
        {
            this.ListOfObjectsHavingIssue = list;
            // Unlike the single-object overload, a null recommended fix is stored as an empty
            // string here.
            this.RecommendedFix = recommendedFix ?? string.Empty;
        }

        /// <summary>
        /// Set only by the single-object constructors; the list constructors leave it null, just as
        /// they leave the list null.
        /// </summary>
        public DomainObjectBase ObjectHavingIssue { get; private set; }

        public List<DomainObjectBase> ListOfObjectsHavingIssue { get; private set; }

        public DatabaseIntegrityIssueType IssueType { get; private set; }

        public DatabaseIntegrityIssueFixStatus FixStatus { get; private set; }

        public string RecommendedFix { get; private set; }

        public string IssueDescription { get; set; }
    }
}
