/*
 * Pairs the AsyncOperation used to report results with a directory string; both are set once in
 * the constructor and are read-only afterwards.
 */
using System.ComponentModel;
using System;

namespace Update.Net.Events
{
    public class KillProcessStartArgs
    {
        public AsyncOperation Operation
        {
            private set;
            get;
        }
        public String Directory
        {
            private set;
            get;
        }
        public KillProcessStartArgs(AsyncOperation asyncOp, String directory)
        {
            Operation = asyncOp;
            Directory = directory;
        }
    }
}
