/*
 * Queues server commands and sends them one at a time as HTTP POST requests, matching each command
 * type to a result type found by reflection. SendCommand drops any command whose name is already
 * queued, in flight or waiting for retry. It then stamps the command with a sequence number and
 * appends it to the pool. On each frame with the network reachable and nothing in flight, Update
 * starts the coroutine for the retry command if there is one, otherwise for the oldest queued
 * command. The coroutine posts the serialized command, waits up to the time limit, then hands the
 * callback either the response or an Error result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Reflection.Emit;
using JsonFx.Json;
using System.Net;
using System.IO;
using OBRERIX.CW.SharedLibrary;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

public partial class ServerService : MonoInstance<ServerService>
{
	/// <summary>
	/// Set just before the request starts; the coroutine polls it every frame and treats its
	/// clearing as the reply having arrived in _response.
	/// </summary>
	private bool _isWaitResponse;
	/// <summary>
	/// Only ever incremented, so the first accepted command gets 1.
	/// </summary>
	private int _sequenceIDCount;
	private DateTime _timeOut;
	/// <summary>
	/// Filled once in Awake; a command type with no entry here is dropped when its turn comes to be
	/// sent.
	/// </summary>
	private Dictionary<Type, Type> _commandResultMapping = new Dictionary<Type, Type>();
	private List<CommandData> _commandPool = new List<CommandData>();
	private CommandData _currentCommand;
	/// <summary>
	/// Holds a command whose send failed at once; Update takes it ahead of the pool.
	/// </summary>
	private CommandData _retryCommand;
	private byte[] _buffer = new byte[4096];
	public readonly int TimeOutLimit = 30; //Seconds

	private void Awake()
	{
		RegisterResult();
	}

	private void Update()
	{
		if( Application.internetReachability == NetworkReachability.NotReachable )
			return;
		if( _commandPool.Count == 0 && _retryCommand == null )
			return;
		//Wait for previous command
		if( _currentCommand != null )
			return;
		
		if( _retryCommand == null )
		{
			// Index 0 is the oldest entry because SendCommand appends, so the pool runs first in,
			// first out.
			_currentCommand = _commandPool[0];
			_commandPool.Remove(_currentCommand);
		}
		else
		{
			_currentCommand = _retryCommand;
			_retryCommand = null;
		}
		StartCoroutine(SendHttpWebRequest(_currentCommand));
	}



	public void SendCommand(Command command, Action<Result> callBack)
	{
		if( command == null )
			return;

		// Duplicates are judged by CommandName alone, so a second command with the same name is
		// logged and discarded and its callback never runs.
		if( DuplicateCommand(command) )
		{
			Debug.LogError(string.Format("重複加入Command(CommandName={0}", command.CommandName));
			return;
		}
		command.SequenceID = ++_sequenceIDCount;
		var commandData = new CommandData()
		{
			Command = command,
			CallBack = callBack
		};
		_commandPool.Add(commandData);
	}

	/// <summary>
	/// 確認是否是重複的Command
	/// </summary>
	/// <param name="command"></param>
	/// <returns></returns>
	public bool DuplicateCommand(Command command)
	{
		if( _retryCommand != null && _retryCommand.Command != null && _retryCommand.Command.CommandName == command.CommandName )
			return true;

		if( _currentCommand != null && _currentCommand.Command != null && _currentCommand.Command.CommandName == command.CommandName )
			return true;

		// Pool entries only come from SendCommand, which rejects null commands, so x.Command is
		// set here.
		if( _commandPool.FindIndex(x => x.Command.CommandName == command.CommandName) >= 0 )
			return true;

		return false;
	}

	#region Helper
	private IEnumerator SendHttpWebRequest(CommandData commandData)
	{
        
		// An unmapped command is dropped and its callback is never called, because no result type
		// exists to build a reply from.
		if( _commandResultMapping.TryGetValue(commandData.Command.GetType(), out var resultType) == false )
		{
			Debug.LogError(string.Format("找不到對應的Resutl(Command={0})", commandData.Command.GetType().Name));
			_currentCommand = null;
			yield break;
		}
			
		//-------設置Uri-if-
		var uriString = string.Empty;
		if (commandData.Command is GameServerCommand )
        {
			uriString = string.Format("{0}/{1}", LoginManager.Inst.GameServerUrl, commandData.Command.CommandName);
			if(LoginManager.Inst.IsForceUseHttp)
            {
                uriString = LoginManager.Inst.ConvertHttpsToHttp(uriString);
            }
			((GameServerCommand)commandData.Command).Token = LoginManager.Inst.Token;
        }
        else
        {
			uriString = string.Format("{0}/{1}", LoginManager.Inst.LoginServerUrl, commandData.Command.CommandName);
            if (LoginManager.Inst.IsForceUseHttp)
            {
                uriString = LoginManager.Inst.ConvertHttpsToHttp(uriString);
            }
        }



		HttpWebRequest request = null;
		try
		{
			request = WebRequest.Create(uriString) as HttpWebRequest;
			request.Method = "POST";
			// This callback is process-wide and is set again on every send; it accepts a
			// certificate only when there are no policy errors.
			ServicePointManager.ServerCertificateValidationCallback =
				new RemoteCertificateValidationCallback( (obj, certificate, chain, errors) => { return errors == SslPolicyErrors.None; });
		}
		catch( Exception ex )
		{
            Debug.Log(string.Format("<color=red>Create request {0} failed, url = {1}, {2}</color>", commandData.Command.CommandName, uriString, ex.Message));
            _currentCommand = null;
			yield break;
		}
        //-------傳送PostData-------- 
        string serializeCommand = JsonWriter.Serialize(commandData.Command);
		Debug.Log(string.Format("傳送Command=<color=blue>{0}</color>, StringLength=<color=blue>{1}</color>, URL={2}", commandData.Command.CommandName, serializeCommand.Length, uriString));
        var data = StringPacker.Pack(serializeCommand);
        request.ContentLength = data.Length;
		// Raised before the asynchronous calls start, so the wait loop below never sees a stale
		// false.
		_isWaitResponse = true;
        try
		{
			request.BeginGetRequestStream(asyncResult =>
			{
				var postStream = request.EndGetRequestStream(asyncResult);
				var ar = postStream.BeginWrite(data, 0, data.Length, null, null);
				postStream.EndWrite(ar);
				postStream.Close();
				request.BeginGetResponse(HttpAsyncCallback, request);
			}, request);
		}
		catch( Exception ex )
		{
            Debug.Log(string.Format("<color=red>Send command {0} failed: {1}</color>", commandData.Command.CommandName, ex.Message));
            // Moving the command to the retry slot makes Update resend it on a later frame,
            // keeping its SequenceID.
            _retryCommand = _currentCommand;
			_currentCommand = null;
			yield break;
		}
		// For example, a request started at 10:00:00 gets a deadline of 10:00:30, and the loop
		// below checks it once per frame.
		_timeOut = DateTime.Now.AddSeconds(TimeOutLimit);
		bool timeOut = false;

		while(_isWaitResponse)
		{
			if( DateTime.Now >= _timeOut )
			{
				timeOut = true;
				break;
			}
			yield return null;
		}

		if( timeOut )
		{
            Debug.Log(string.Format("命令傳送逾時(command={0})", commandData.Command.CommandName));
            _currentCommand = null;
			// On timeout the callback receives a new instance of the mapped result type marked
			// Error.
			var result = Activator.CreateInstance(resultType) as Result;
			result.ResultValue = Result.ReaultCode.Error;
			if( commandData.CallBack != null )
				commandData.CallBack(result);
			yield break;
		}
		// The slot is freed before the callback runs, so the callback can queue another command
		// with the same name.
		_currentCommand = null;

		Result outputResult = _response;

		if( outputResult == null )
		{
			outputResult = Activator.CreateInstance(resultType) as Result;
			outputResult.ResultValue = Result.ReaultCode.Error;
		}

		// Non-negative codes are logged as normal results and negative codes as errors.
		if( (int) outputResult.ResultValue >= 0 )
			Debug.Log(string.Format("ResultValue={0}", outputResult.ResultValue));
		else
			Debug.Log(string.Format("<color=Blue>Error code={0}</color>", outputResult.ResultValue));
		if( commandData.CallBack != null )
			commandData.CallBack(outputResult);
	}

	private void RegisterResult()
	{
		var parentCommandType = typeof(Command);
		var parentResultType = typeof(Result);
		List<Type> commandList = new List<Type>();
		foreach( var type in Assembly.GetAssembly(parentCommandType).GetTypes() )
		{
			if( type.IsClass )
			{
				if( type.IsSubclassOf(parentCommandType) && type.IsAbstract == false )
					commandList.Add(type);
			}
		}

		foreach( var type in Assembly.GetAssembly(parentResultType).GetTypes() )
		{
			if( type.IsClass )
			{
				if( type.IsSubclassOf(parentResultType) && type.IsAbstract == false )
				{
					// The name keeps everything except its last ResultSuffixString.Length
					// characters, then gets the command suffix appended. If the suffixes were
					// "Result" and "Command", LoginResult would map to LoginCommand.
					var commandName = type.Name.Remove(type.Name.Length - Result.ResultSuffixString.Length, Result.ResultSuffixString.Length);
					commandName += Command.CommandSuffixString;
					var command = commandList.Find(x => x.Name == commandName);
					if( command == null )
						continue;
					// When two result types map to the same command, the first one found is kept.
					if( _commandResultMapping.ContainsKey(command) )
						continue;

					_commandResultMapping.Add(command, type);
				}
			}
		}
	}
	#endregion
}

/// <summary>
/// Pairs a queued command with the callback that receives its result.
/// </summary>
public class CommandData
{
	public Command Command;
	public Action<Result> CallBack;
}
