/*
 * Holds a project's opportunity ID, project number and quotation number with its revision, and
 * raises PropertyChanged only when a value actually changes. Fetch reads a single row from the
 * project database and splits the stored quotation string into number and revision.
 * WriteProperties saves either to XML or to the database, depending on the writer's exact type.
 * Both save paths store the number and revision joined by GetQuotationNumber, which is the inverse
 * of the split done on read.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.ComponentModel;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class ProjectQuotationDetails : INotifyPropertyChanged
    {
        static ILogger<ProjectQuotationDetails> Log { get => BelridorLogging<ProjectQuotationDetails>.Log; }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Skips raising the event when no handler is attached; the setters call this only after
        /// the stored value has really changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged Members

        private string opportunityId = string.Empty;

        public string OpportunityId
        {
            get { return opportunityId; }
            set
            {
                if (opportunityId != value)
                {
                    opportunityId = value;
                    OnPropertyChanged("OpportunityId");
                }
            }
        }
        private string projectNumber = string.Empty;

        public string ProjectNumber
        {
            get { return projectNumber; }
            set
            {
                if (projectNumber != value)
                {
                    projectNumber = value;
                    OnPropertyChanged("ProjectNumber");
                }
            }
        }
        private string quotationNumber = string.Empty;

        public string QuotationNumber
        {
            get { return quotationNumber; }
            set
            {
                if (quotationNumber != value)
                {
                    quotationNumber = value;
                    OnPropertyChanged("QuotationNumber");
                }
            }
        }
        private string quotationRevisionId;
        /// <summary>
        /// The null character joins the quotation number and its revision into one stored string.
        /// Because reads split at its last occurrence, the revision itself must not contain it.
        /// </summary>
        private const char quoteSeperator = '\0';
        public string QuotationRevisionId
        {
            get { return quotationRevisionId; }
            set
            {
                if (quotationRevisionId != value)
                {
                    quotationRevisionId = value;
                    OnPropertyChanged("QuotationRevisionId");
                }
            }
        }

        public string RevisionRID { get; set; }

        internal void WriteProperties(IWriter writer)
        {
            // Matches the exact type, so a subclass of GulliverXMLWriter takes the database path
            // instead of the XML one.
            if (writer.GetType() == typeof(GulliverXMLWriter))
            {
                this.WritePropertiesToXML(writer as GulliverXMLWriter);
            }
            else
            {
                WritePropertiesToProjectDB();
            }
        }

        private void WritePropertiesToProjectDB()
        {
            // Passes the opportunity, the project number and the combined quotation string to the
            // named stored procedure; the provider is disposed when the block ends.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("ins_ProjectQuotationDetails"))
            {
                dbProvider.Add("@OpportunityId", this.OpportunityId);
                dbProvider.Add("@ProjectNumber", this.ProjectNumber);
                dbProvider.Add("@QuotationNumber", GetQuotationNumber());
                dbProvider.ExecuteNonQuery();
            }
        }

        private void WritePropertiesToXML(GulliverXMLWriter xmlWriter)
        {
            // The XML form carries only the project number and the combined quotation string.
            xmlWriter.Write("Number", this.ProjectNumber, false);
            xmlWriter.Write("QuotationNumber", this.GetQuotationNumber(), false);
        }

        /// <summary>
        /// Always returns an instance. When there is no row, the fields keep their defaults: empty
        /// strings for the numbers and null for the revision. Only the first row is read.
        /// </summary>
        public static ProjectQuotationDetails Fetch()
        {
            ProjectQuotationDetails projectQuotationDetails = new ProjectQuotationDetails();
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ProjectQuotationDetails"))
            {

                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    projectQuotationDetails.OpportunityId = reader.GetString("OpportunityId");
                    projectQuotationDetails.ProjectNumber = reader.GetString("ProjectNumber");
                    // Splits the stored value back into number and revision, undoing
                    // GetQuotationNumber.
                    String[] values = InitializeQuotaionNumberAndQuotationRevisionId(reader.GetString("QuotationNumber"));
                    projectQuotationDetails.QuotationNumber = values[0];
                    projectQuotationDetails.QuotationRevisionId = values[1];
                }
            }
            return projectQuotationDetails;
        }

        /// <summary>
        /// Sets the opportunity to null and the two numbers to empty strings, each raising
        /// PropertyChanged if it changed; QuotationRevisionId and RevisionRID keep their values.
        /// </summary>
        public void ClearData()
        {
            this.OpportunityId = null;
            this.ProjectNumber = string.Empty;
            this.QuotationNumber = string.Empty;
            Log.LogInformation("Cleared Quotation Details data");
        }

        /// <summary>
        /// concatenates the QuotationNumber and QuotationRevisionId and returns the value
        /// </summary>
        /// <returns> string value </returns>
        internal string GetQuotationNumber()
        {
            // For example, number "Q100" with revision "2" gives "Q100", the separator, then "2".
            // A null revision leaves the separator as the final character.
            return $"{QuotationNumber}{quoteSeperator}{QuotationRevisionId}";
        }

        /// <summary>
        /// Initializes the Quotaion number and quotation revision ID and returns a string array
        /// </summary>
        /// <param name="quote"></param>
        /// <returns></returns>
        private static string[] InitializeQuotaionNumberAndQuotationRevisionId(string quote)
        {
            // Splits at the last separator, so text before it, including any earlier separators,
            // stays in the number. A trailing separator gives an empty revision. Input without a
            // separator keeps the whole string as the number with revision "0", and null input
            // returns both elements as null.
            string[] Values = new string[2];
            if (quote != null)
            {
                if (quote.Contains(quoteSeperator))
                {
                    int finduni = quote.LastIndexOf(quoteSeperator);
                    Values[0] = quote.Substring(0, finduni);
                    Values[1] = quote.Substring(finduni + 1);
                }
                else
                {
                    Values[0] = quote;
                    Values[1] = "0";
                }
            }
            return Values;
        }
    }
}
