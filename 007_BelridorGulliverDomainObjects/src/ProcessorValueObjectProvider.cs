/*
 * Maps a processor model to one shared ProcessorValueObject through a single, lazily built
 * instance. GetProcessorValueObject classifies the model with GetProcessorType and looks the
 * result up in a dictionary that the constructor fills once. Disposing empties the dictionary and
 * drops the instance, so the next GetInstance builds a new one.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class ProcessorValueObjectProvider : IDisposable
    {
        #region Data Members
        private bool isDisposed;
        
        private static ProcessorValueObjectProvider instance;
        #endregion Data Members

        #region Private Methods
        private ProcessorValueObjectProvider()
        {
            SetDictionaryValues();
        }

        #endregion Private Methods

        #region Public Methods
        public static ProcessorValueObjectProvider GetInstance
        {
            get
            {
                // Built on first access only; later calls return the same object until Dispose
                // clears it.
                if (instance == null)
                {
                    instance = new ProcessorValueObjectProvider();
                }
                return instance;
            }
        }

        public Dictionary<ProcessorType, ProcessorValueObject> ValueObjectDictionary
        {
            get;
            set;
        }

        /// <summary>
        /// Each processor type gets its own object, all starting with the flag off; there is a key
        /// for every value GetProcessorType can return, so lookups don't miss.
        /// </summary>
        private void SetDictionaryValues()
        {
            this.ValueObjectDictionary = new Dictionary<ProcessorType, ProcessorValueObject>();
            this.ValueObjectDictionary.Add(ProcessorType.QuantumProcessor, new ProcessorValueObject { IsBACNetEnabled = false });
            this.ValueObjectDictionary.Add(ProcessorType.MyRoomProcessor, new ProcessorValueObject { IsBACNetEnabled = false });
            this.ValueObjectDictionary.Add(ProcessorType.Vive, new ProcessorValueObject { IsBACNetEnabled = false });
            this.ValueObjectDictionary.Add(ProcessorType.Others, new ProcessorValueObject { IsBACNetEnabled = false });
        }

        /// <summary>
        /// The checks run in order and the first match wins, so a model whose enclosure type passes
        /// IsQuantumOrPhoenixProc becomes QuantumProcessor even when its enclosure device type is
        /// EnclosureDeviceType.Vive. EnclosureInfo is read without a null check, while
        /// EnclosureDeviceInfo may be null.
        /// </summary>
        private ProcessorType GetProcessorType(ModelInfo modelInfo)
        {
            var processorType = ProcessorType.Others;

            if(modelInfo.EnclosureInfo.EnclosureType.IsQuantumOrPhoenixProc())
            {
                processorType = ProcessorType.QuantumProcessor;
            }
            else if (modelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
            {
                processorType = ProcessorType.MyRoomProcessor;
            }
            else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Vive)
            {
                processorType = ProcessorType.Vive;
            }
            else
            {
                processorType = ProcessorType.Others;
            }
            return processorType;
        }
        /// <summary>
        /// Returns the shared object itself, so changing its flag changes it for every model of
        /// that type.
        /// </summary>
        public ProcessorValueObject GetProcessorValueObject(ModelInfo modelInfo)
        {
            ProcessorType processorType = GetProcessorType(modelInfo);
            return this.ValueObjectDictionary[processorType];
        }
        #endregion Public Methods

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the managed resources used by this <see cref="ProcessorValueObjectProvider" /> and optionally releases the unmanaged resources.
        /// </summary>      
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    this.ValueObjectDictionary.Clear();
                    this.ValueObjectDictionary = null;

                    // Clearing the static field lets GetInstance create a fresh provider; a
                    // reference kept from before disposal has a null dictionary.
                    instance = null;
                }
                this.isDisposed = true;
            }
        }
        #endregion

    }
}
