// Definition of all the EventArgs used in the Common SRS classes

using System;

namespace ZalvoTor
{
    /// <summary>
    /// Carries one log message; null is stored unchanged and Message stays settable.
    /// </summary>
    public class LogMessageArgs : EventArgs
    {        
        public string Message { get; set; }

        public LogMessageArgs(string message)
        {
            Message = message;
        }    
    }


}
