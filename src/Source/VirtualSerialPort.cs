/*
 * Emulates a serial port in memory with two separate buffers guarded by one lock. Write encodes
 * text as ASCII into the input buffer and at once hands the whole text to DataReceived
 * subscribers, so each written string is delivered on its own and none of it is kept. Replies go
 * the other way: SimulateResponse appends to the output buffer, and Read drains everything
 * gathered since the last Read, then replaces the buffer.
 */
using System;
using System.IO;
using System.Text;

namespace TellaRio.Source
{
    internal class VirtualSerialPort
    {
        //=================================================
        // event to notify data received
        //=================================================
        public event Action<string> DataReceived;

        //=================================================
        // Memory stream for input and output
        //=================================================
        private readonly object _lock = new object();
        private MemoryStream _inputStream = new MemoryStream();
        private MemoryStream _outputStream = new MemoryStream();

        //=================================================
        // Write data to virtual serial port
        //=================================================
        public void Write(string data)
        {
            // NotifyDataReceived takes this lock again on the same thread, which Monitor allows,
            // so event handlers run while Write still holds the lock.
            lock (_lock)
            {
                // Encoding.ASCII turns characters outside 0–127 into '?', on both the input and
                // output side.
                var bytes = Encoding.ASCII.GetBytes(data);
                _inputStream.Write(bytes, 0, bytes.Length);
                _inputStream.Seek(0, SeekOrigin.Begin);

                // Simulate received data
                NotifyDataReceived();
            }
        }

        //=================================================
        // Read data from virtual serial port
        //=================================================
        public string Read()
        {
            lock (_lock)
            {
                _outputStream.Seek(0, SeekOrigin.Begin);
                string response;
                // Disposing the reader also closes _outputStream, which is why ResetOutputStream
                // swaps in a new stream afterwards.
                using (StreamReader reader = new StreamReader(_outputStream, Encoding.ASCII))
                {
                    // Yields an empty string if nothing was simulated since the last Read.
                    response = reader.ReadToEnd();
                }
                ResetOutputStream();
                return response;
            }
        }

        //=================================================
        // Simulate response data from virtual serial port
        //=================================================
        public void SimulateResponse(string response)
        {
            lock (_lock)
            {
                var bytes = Encoding.ASCII.GetBytes(response);
                _outputStream.Write(bytes, 0, bytes.Length);
                // The position stays at the end, so a second call before Read appends its reply;
                // Read rewinds before reading.
                _outputStream.Seek(0, SeekOrigin.End);
            }
        }

        //=================================================
        // Notify data received
        //=================================================
        private void NotifyDataReceived()
        {
            string data;
            lock (_lock)
            {
                _inputStream.Seek(0, SeekOrigin.Begin);
                using (StreamReader reader = new StreamReader(_inputStream, Encoding.ASCII))
                {
                    data = reader.ReadToEnd();
                }
                ResetInputStream();
            }
            // With no subscribers the written data is simply discarded, because the input buffer
            // has already been reset.
            DataReceived?.Invoke(data);
        }

        //=================================================
        // Reset input stream
        //=================================================
        private void ResetInputStream()
        {
            // The reader has already closed this stream, so a second Dispose has no effect; the
            // replacement starts empty at position zero.
            _inputStream.Dispose();
            _inputStream = new MemoryStream();
        }

        //=================================================
        // Reset output stream
        //=================================================
        private void ResetOutputStream()
        {
            _outputStream.Dispose();
            _outputStream = new MemoryStream();
        }
    }
}
