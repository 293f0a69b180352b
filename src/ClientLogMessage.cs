using System;
using OBRERIX.CW.SharedLibrary;

public class ClientLogMessage:OBRERIX.CW.SharedLibrary.LogMessage
{
    /// <summary>
    /// 訊息類型
    /// </summary>
    public enum MessageType : int
    {
        /// <summary>
        /// Its name is written into every log line by LogManager.AddLog.
        /// </summary>
        Information,
        Error
    }

    /// <summary>
    /// 類型
    /// </summary>
    public MessageType Type;
    
}
