/*
 * Stores a short feedback survey as a data contract: the user's role and location plus three
 * free-text answers, each capped at 500 characters and announced through PropertyChanged for
 * bindings. The answer getters turn a null backing field into an empty string on first read, so
 * readers never see null even when serialized data left a member unset. The answer setters reject
 * an over-long value by throwing before anything is stored. ResetAnswers clears the answers
 * through those same setters.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.ComponentModel;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    /// <summary>
    /// Contains the survey Information
    /// </summary>
    [DataContract(Name = "SurveyInformationDTO")]
    public class SurveyInformation : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields stay null until set or first read, because a data member missing from
        /// incoming data never reaches the setter.
        /// </summary>
        private string localSalesRepInformation;

        private string requestedProductsInformation;

        private string experienceInformation;

        /// <summary>
        /// Compared with string.Length, so the limit counts UTF-16 characters: a 500-character
        /// answer is stored, a 501-character one throws.
        /// </summary>
        private const int MaxLimitForSurveyAnswers = 500;

        /// <summary>
        /// Gets or sets the UserRole.
        /// </summary>
        [DataMember(Name = "UserRole")]
        public string UserRole { get; set; }

        /// <summary>
        /// Gets or sets the UserLocation.
        /// </summary>
        [DataMember(Name = "UserLocation")]
        public string UserLocation { get; set; }

        /// <summary>
        /// Gets or sets the questoin : Experience with a local representative or Local Sales agent ?
        /// </summary>
        [DataMember(Name = "LocalSalesRepInformation")]
        public string LocalSalesRepInformation
        {
            get
            {
                // The getter fills in the empty string without raising PropertyChanged, so a read
                // never triggers a binding update.
                if (localSalesRepInformation == null)
                {
                    localSalesRepInformation = string.Empty;
                }

                return localSalesRepInformation;
            }

            set
            {
                // The check comes before the assignment, so a rejected answer leaves the previous
                // value and raises no notification; serialized input longer than the limit throws
                // the same way.
                if (value != null && value.Length > MaxLimitForSurveyAnswers)
                {
                    throw new BelridorException(I18NStringKey.SurveySaveOrSubmitFailed, ExceptionSeverity.Error);
                }

                localSalesRepInformation = value;
                // The notification is raised even when the new value equals the old one.
                OnPropertyChanged("LocalSalesRepInformation");
            }
        }

        /// <summary>
        /// Gets or sets the question : Requested products in myBelridor.
        /// </summary>
        [DataMember(Name = "RequestedProductsInformation")]
        public string RequestedProductsInformation
        {
            get
            {
                if (requestedProductsInformation == null)
                {
                    requestedProductsInformation = string.Empty;
                }

                return requestedProductsInformation;
            }

            set
            {
                // Same limit and exception as the other answers.
                if (value != null && value.Length > MaxLimitForSurveyAnswers)
                {
                    throw new BelridorException(I18NStringKey.SurveySaveOrSubmitFailed, ExceptionSeverity.Error);
                }

                requestedProductsInformation = value;
                OnPropertyChanged("RequestedProductsInformation");
            }
        }

        /// <summary>
        /// Gets or sets the question :Experience with myBelridor during project.
        /// </summary>
        [DataMember(Name = "ExperienceInformation")]
        public string ExperienceInformation
        {
            get
            {
                if (experienceInformation == null)
                {
                    experienceInformation = string.Empty;
                }

                return experienceInformation;
            }

            set
            {
                // Same limit and exception as the other answers.
                if (value != null && value.Length > MaxLimitForSurveyAnswers)
                {
                    throw new BelridorException(I18NStringKey.SurveySaveOrSubmitFailed, ExceptionSeverity.Error);
                }

                experienceInformation = value;
                OnPropertyChanged("ExperienceInformation");
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        /// <exclude>Excluded</exclude>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                // The name passed must match the property name exactly for bound views to refresh.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Resets all the answers.
        /// </summary>
        public void ResetAnswers()
        {
            // Going through the setters means three PropertyChanged events fire in this order;
            // empty strings always pass the length check.
            this.LocalSalesRepInformation = string.Empty;
            this.RequestedProductsInformation = string.Empty;
            this.ExperienceInformation = string.Empty;
        }
    }
}
