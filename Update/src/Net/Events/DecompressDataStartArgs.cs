/*
 * Bundles the inputs of one decompression run with the AsyncOperation used to report back; every
 * value is set once in the constructor and is read-only afterwards.
 */
using System.ComponentModel;
using System;

namespace Update.Net.Events
{
    public class DecompressDataStartArgs
    {
        /// <summary>
        /// AsyncOperation posts progress and completion callbacks to the synchronization context
        /// that created it, usually the caller's thread.
        /// </summary>
        public AsyncOperation Operation
        {
            private set;
            get;
        }
        public byte[] Data
        {
            private set;
            get;
        }
        public String DeleteEntry
        {
            private set;
            get;
        }
        public String LastEntry
        {
            private set;
            get;
        }
        public String DestinationDirectory
        {
            private set;
            get;
        }
        public DecompressDataStartArgs(AsyncOperation asyncOp, byte[] data, String deleteEntry, String lastEntry, String destinationDirectory)
        {
            Operation = asyncOp;
            // Only the array reference is stored, so any later change the caller makes to the
            // array is visible here.
            Data = data;
            DeleteEntry = deleteEntry;
            LastEntry = lastEntry;
            DestinationDirectory = destinationDirectory;
        }
    }
}
