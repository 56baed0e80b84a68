/*
 * Connects the desktop app to the store's embedded engraving page. A caller first calls
 * SetRequestInputData, which serializes a request and publishes it through DataRequested. When the
 * page replies, ProcessResponse parses the JSON and locks the returned engraving ID through the
 * injected engraving service. It then publishes the ID and message pair through
 * EngravingResponseData. Both published properties raise change notifications, and failures while
 * parsing or locking are logged rather than thrown to the caller.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.UIFramework;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.MicroWebControls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    [BelridorLoggingAttribute]
    public class PStoreEngravingInputDataProvider: NotifiableDependencyObjectBase, IMicroWebControlDataProvider, INotifyPropertyChanged, IDisposable
    {
        #region Private Data Members
        /// <summary>
        /// Item1 is the engraving ID from the reply and Item2 is its meta message; it keeps its
        /// previous value when a reply fails to parse.
        /// </summary>
        private Tuple<string, string> engravingResponseData;
        private string dataRequested;
        private IEngravingService engravingService;
        private bool isDisposed;
        #endregion

        #region Public Constructor
        public PStoreEngravingInputDataProvider(IEngravingService engravingService)
        {
            this.engravingService = engravingService;
        }
        #endregion
        
        #region public properties
        public string SourceURL { 
            get; 
            set; 
        }

        public Tuple<string,string> EngravingResponseData
        {
            get
            {
                return engravingResponseData;
            }
            set
            {
                engravingResponseData = value;
                RaisePropertyChangedEvent(nameof(EngravingResponseData));
            }
        }
        public string DataRequested
        {
            get
            {
                return dataRequested;
            }
            set
            {
                dataRequested = value;
                RaisePropertyChangedEvent(nameof(DataRequested));
            }
        }
        #endregion

        #region public functions
        /// <summary>
        /// Method to build the request data sent to the Pstore Engraving Micro Front End.
        /// </summary>
        /// <param name="pStoreModelNumber">The Pstore model number.</param>
        /// <param name="engravingID">The engraving ID.</param>
        /// <param name="productValue">The product value.</param>
        public void SetRequestInputData(string pStoreModelNumber, Guid? engravingID, string productValue)
        {
            // Interpolating a null Guid? gives an empty string; a value gives the hyphenated form,
            // whose lowercase hex digits become uppercase here.
            string engravingIDStr = $"{engravingID}".ToUpper();
            // The ID and the model become two name/value entries of Specifications, in that order,
            // and FGID is always sent empty.
            PStoreEngravingRequestData pStoreEngravingRequestDataObj = new PStoreEngravingRequestData("ENGRAVING_ID", engravingIDStr, "PSTORE_MODEL", pStoreModelNumber);
            pStoreEngravingRequestDataObj.Product = productValue;
            pStoreEngravingRequestDataObj.FGID = string.Empty;
            DataRequested = JsonConvert.SerializeObject(pStoreEngravingRequestDataObj);
        }
        /// <summary>
        /// Method to process Response on the basis of status of API
        /// </summary>
        /// <param name="message"></param>
        public void ProcessResponse(string message)
        {
            try
            {
                var pstoreResponse = JsonConvert.DeserializeObject<PStoreEngravingDataResponse>(message);
                // The ID is locked before the tuple is published; a null or missing ENGRAVING_ID
                // makes ToUpper throw inside LockEngravingID, which logs that error, so processing
                // still continues here.
                LockEngravingID(pstoreResponse.EngravingId);
                Log.LogInformation("Status of the resonse is {ResponseStatus}", pstoreResponse.Status);
                // A reply without a meta object throws here and is caught below, so
                // EngravingResponseData stays unchanged and listeners get no notification.
                EngravingResponseData = new Tuple<string, string>(pstoreResponse.EngravingId,pstoreResponse.MetaDataInt.Message);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error while Parsing the response from the Pstore engraving micro front end | StackTrace:\r\n{StackTrace}", Environment.StackTrace);
            }
        }

        /// <summary>
        /// Method to lock the given engraving ID
        /// </summary>
        /// <param name="engravingID">The engraving ID.</param>
        private void LockEngravingID(string engravingID)
        {
            try
            {
                // The service receives a one-item list holding the uppercased ID and an empty
                // project number.
                List<LockEngravingRequestDto> engravingRequestDtos = new List<LockEngravingRequestDto>() { new LockEngravingRequestDto() {EngravingID=engravingID.ToUpper(),ProjectNumber=string.Empty }}; 
                // The call gets CancellationToken.None, so it cannot be cancelled from here, and
                // anything it throws is logged and swallowed.
                engravingService.LockEngravingID(engravingRequestDtos, CancellationToken.None);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error while locking the engraving ID | StackTrace:\r\n{StackTrace}", Environment.StackTrace);
            }
        }

        #region IDisposable Pattern
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            // A second Dispose call does nothing.
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    // dispose managed state (managed objects).
                    SourceURL = null;
                    // These values are cleared through the setters, so bound listeners receive
                    // change notifications with null values.
                    DataRequested = null;
                    EngravingResponseData = null;
                }

                isDisposed = true;
            }
        }

        #endregion
        #endregion

        #region Private Properties
        /// <summary>
        /// The logger is fetched from BelridorLogging on every access instead of being stored in a
        /// field.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<PStoreEngravingInputDataProvider> Log => BelridorLogging<PStoreEngravingInputDataProvider>.Log;
        #endregion
    }
}
