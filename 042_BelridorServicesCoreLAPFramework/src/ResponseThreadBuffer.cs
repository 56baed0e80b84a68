/*
 * Allocates a byte array of the given size once and exposes it, that size and the supplied
 * ReceiveThreadData through read-only properties; the array's contents stay writable, but the
 * reference never changes.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
	public class ResponseThreadBuffer
	{
		private readonly byte[] buffer;
		private readonly int bufferSize;
		private readonly ReceiveThreadData receivedData;
		public ResponseThreadBuffer(int bufferSize, ReceiveThreadData receivedData)
		{
			this.buffer = new byte[bufferSize];
			this.bufferSize = bufferSize;
			this.receivedData = receivedData;
		}

		public byte[] Buffer { get => this.buffer; }
		public int BufferSize { get => this.bufferSize; }
		public ReceiveThreadData ReceivedData { get => this.receivedData; }
	}

}
