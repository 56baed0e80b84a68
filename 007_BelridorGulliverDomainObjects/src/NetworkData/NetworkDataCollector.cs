/*
 * Reassembles a payload that arrives as numbered data blocks into one MemoryStream, and enforces
 * the order of the commands that carry it. A start command sets the expected total size.
 * Data-block commands append until that size is reached, and only then is the end command
 * accepted. The shared state is expectedCommandType. StartDataCollect sets it to the data-block
 * command when a positive size is announced, or straight to the end command when the size is zero.
 * OnDataBlockReceived switches it to the end command once the byte count equals the size. Each of
 * the other two methods throws when it is called out of turn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.NetworkData
{
    public class NetworkDataCollector
    {
        private IncomingCommandType tweakedObjectDataCommand;
        private IncomingCommandType endTweakedDataCommand;

        /// <summary>
        /// Block numbers whose data has already been appended; a block that arrives again with one
        /// of these numbers is dropped, not written twice.
        /// </summary>
        List<uint> listOfProcessedBlockNumber = new List<uint>();
        uint expectedDataSize;
        /// <summary>
        /// Running count of bytes appended so far, compared against expectedDataSize after every
        /// accepted block.
        /// </summary>
        int totalBlockSize;
        MemoryStream byteDataReceivedFromProcessor;
        private const int DATARECEIVEDISINVALID = 19329;

        public NetworkDataCollector(IncomingCommandType tweakedDataCommand, IncomingCommandType endTweakedDataCommand)
        {
            this.tweakedObjectDataCommand = tweakedDataCommand;
            this.endTweakedDataCommand = endTweakedDataCommand;
            byteDataReceivedFromProcessor = new MemoryStream();
            listOfProcessedBlockNumber = new List<uint>();
        }

        private IncomingCommandType expectedCommandType;

        internal void StartDataCollect(IncomingCommandValue incomingCommand)
        {
            this.expectedDataSize = (uint)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.AFFECTED_SIZE);
            byteDataReceivedFromProcessor = new MemoryStream();
            totalBlockSize = 0;

            if (expectedDataSize > 0)
            {
                expectedCommandType = this.tweakedObjectDataCommand;
                byteDataReceivedFromProcessor.Flush();
                listOfProcessedBlockNumber.Clear();
            }
            else
            {
                expectedCommandType = this.endTweakedDataCommand;
            }
        }

        internal MemoryStream EndDataCollect(IncomingCommandValue incomingCommand)
        {
            if (expectedCommandType != endTweakedDataCommand)
            {
                throw new BelridorException("Incoming command from processor is wrong");
            }
            // Returns the collector's own stream, not a copy. Because Write advances the position,
            // the stream is left positioned at the end of the data, so a reader must rewind before
            // reading.
            return byteDataReceivedFromProcessor;
        }

        internal void OnDataBlockReceived(IncomingCommandValue incomingCommand)
        {
            if (expectedCommandType != tweakedObjectDataCommand)
            {
                throw new BelridorException("Incoming command from processor is wrong");
            }

            uint blockNumber = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.BLOCK));

            // A resent block returns here before its data is read, so neither the stream nor
            // totalBlockSize changes.
            if (listOfProcessedBlockNumber.Contains(blockNumber))
            {
                return;
            }

            byte[] receivedBinaryData = incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Data) as byte[];

            // Example with expectedDataSize 100: blocks of 40 and 40 bring the total to 80. A
            // 30-byte block would make 110 and throw, leaving nothing written. A 20-byte block is
            // accepted, and the check below then moves to the end command.
            if (totalBlockSize + receivedBinaryData.Length <= expectedDataSize)
            {
                totalBlockSize += receivedBinaryData.Length;
                byteDataReceivedFromProcessor.Write(receivedBinaryData, 0, receivedBinaryData.Length);
                listOfProcessedBlockNumber.Add(blockNumber);
            }
            else
            {
                throw new BelridorException("Data block size did not match with expected Block size.");
            }

            if (totalBlockSize == expectedDataSize)
            {
                expectedCommandType = endTweakedDataCommand;
            }
        }        
    }
}
