/*
 * Wraps an error as event data, either from an existing exception or from a message (optionally
 * formatted with arguments) turned into a plain Exception.
 */
using System;

namespace Update.Core.Events
{
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Exception
        /// </summary>
        public Exception Error
        {
            // The setter is private, so only the constructors set the error and handlers can only
            // read it.
            private set;
            get;
        }
        public ErrorEventArgs(Exception error)
        {
            Error = error;
        }
        public ErrorEventArgs(string error)
        {
            Error = new Exception(error);
        }
        public ErrorEventArgs(string format, params object[] args)
        {
            // string.Format throws a FormatException here if the placeholders in format don't
            // match the supplied args.
            Error = new Exception(string.Format(format, args));
        }
    }
}
