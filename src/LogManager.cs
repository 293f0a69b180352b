using UnityEngine;
using OBRERIX.CW.SharedLibrary;

using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// LogManager
/// </summary>
public class LogManager : DataSingleton<LogManager>
{
    /// <summary>
    /// LogDumpMehtod
    /// </summary>
    public enum LogType : int
    {
        /// <summary>
        /// 一般
        /// </summary>
        Normal,
    }


    /// <summary>
    /// 紀錄 與 輸出
    /// </summary>
    LogThread _logThread;

    /// <summary>
    /// 一般紀錄 輸出路徑
    /// </summary>
    string _normalPath;


    /// <summary>
    /// 初始化
    /// </summary>
    protected override void onInit()
    {
        // One file per session, named by start time under a writable app folder. The format puts
        // spaces around each dash, so the file name contains spaces.
        _normalPath = string.Format("{0}/log_{1}.txt", Application.persistentDataPath, DateTime.Now.ToString("yyyy - MM - dd - HH - mm - ss"));


        _logThread = new LogThread();
        _logThread.DumpMessageEvent += DumpMessageHandler;
        _logThread.Initial();

        // AddLog with LogType.Normal relies on this registration, which uses a dump interval of 1.
        CreateLogType(LogType.Normal, 1);
    }

    /// <summary>
    /// 關閉
    /// </summary>
    public void Close()
    {
        // Safe to call twice. After Close, AddLog and CreateLogType do nothing.
        if (_logThread == null)
            return;

        _logThread.Close();
        _logThread = null;
    }

    /// <summary>
    /// 創建 紀錄類型
    /// </summary>
    /// <param name="type"></param>
    /// <param name="dumpInterval"></param>
    public void CreateLogType(LogType type, int dumpInterval)
    {
        if (_logThread == null)
            return;

        var logData = new LogData(dumpInterval);

        _logThread.CreateLogType((int)type, logData);
    }

    /// <summary>
    /// 增加 紀錄
    /// </summary>
    public void AddLog(LogType logType, ClientLogMessage.MessageType messageType, string message, params object[] args)
    {

        if (_logThread == null)
            return;

        var logMessage = new ClientLogMessage();
        logMessage.Type = messageType;

        // With args, the message becomes part of a format string that is then applied to them, so
        // its braces act as placeholders. A message with no args is kept as written, braces and
        // all.
        var format = string.Format("[{0}][{1}]{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ff"), messageType.ToString(), message);
        logMessage.Message = args.Length == 0 ? format : string.Format(format, args);

        _logThread.AddLog((int)logType, logMessage);
    }

    /// <summary>
    /// 處理 紀錄 資訊
    /// </summary>
    /// <param name="logType"></param>
    /// <param name="data"></param>
    void DumpMessageHandler(int logType, List<LogMessage> data)
    {

        LogType type = (LogType)logType;

        switch (type)
        {
            case LogType.Normal:
                {
                    // The file is opened in append mode for each dump, so earlier batches are
                    // kept. Other log types are not written anywhere.
                    using (var writer = new StreamWriter(_normalPath, true))
                    {
                        foreach (var item in data)
                        {
                            writer.WriteLine(item.Message);
                        }
                    }
                    break;
                }


            default:
                break;
        }

    }
}
