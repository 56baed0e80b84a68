/*
 * Holds the outcome of a project conversion together with its status codes; only fields marked
 * DataMember are written by DataContract serialization.
 */
using System;
using System.Runtime.Serialization;
namespace Belridor.Gulliver.Infrastructure
{
    [DataContract]
    public struct ProjectConversionResult
    {
        [DataMember]
        public ProjectConversionStatus status;
        [DataMember]
        public bool useUpdatedFilePath;
        [DataMember]
        public string oldVersion;
        [DataMember]
        public string newVersion;
        /// <summary>
        /// oldDBVersion here and exception below carry no DataMember, so serialization drops both.
        /// </summary>
        public string oldDBVersion;
        [DataMember]
        public string errorMessage;
        public Exception exception;
        [DataMember]
        public string exceptionMessage;
        // named by 047's project open (ShellViewModel's CheckAndProceed): the product type stored in the opened file,
        // and whether the open goes on; not serialized
        public Belridor.Gulliver.Infrastructure.Configuration.ProductType FileType;
        public bool Proceed;
        // 030's TemplatedSystemUIService takes the result apart as (status, error message)
        public void Deconstruct(out ProjectConversionStatus status, out string errorMessage)
        {
            status = this.status;
            errorMessage = this.errorMessage;
        }
    }
    public enum ProjectConversionStatus
    {
        None,
        Failed,
        /// <summary>
        /// The explicit 3 leaves no member at value 2 and makes CannotConvert 4.
        /// </summary>
        Successful = 3,
        CannotConvert,
        // member named by 047, written here; numbers not in the first commit
        Error = 10
    }
}
