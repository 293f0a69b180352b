using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Text;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;

public partial class ServerService
{
	/// <summary>
	/// The reply HttpAsyncCallback read for the current command, or null when the request failed or
	/// the reply could not be read. SendHttpWebRequest takes it once _isWaitResponse turns false.
	/// </summary>
	private Result _response;

	#region Helper
	/// <summary>
	/// Called on a worker thread when the reply of the current command has come (or the request
	/// failed). The body is the result's JSON as UTF-8 text and becomes the Result type registered
	/// for the command.
	/// </summary>
	private void HttpAsyncCallback(IAsyncResult asyncResult)
	{
		var request = asyncResult.AsyncState as HttpWebRequest;
		var commandData = _currentCommand;
		// A reply that comes after its command timed out is no longer awaited.
		bool awaited = commandData != null && request.RequestUri.AbsolutePath.EndsWith("/" + commandData.Command.CommandName);
		Result result = null;
		try
		{
			using (var response = request.EndGetResponse(asyncResult))
			{
				Type resultType;
				if (awaited && _commandResultMapping.TryGetValue(commandData.Command.GetType(), out resultType))
				{
					using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
					{
						result = new JsonReader(reader).Deserialize(resultType) as Result;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.Log(string.Format("<color=red>Get response of {0} failed: {1}</color>", request.RequestUri, ex.Message));
			result = null;
		}

		if (!awaited)
			return;
		_response = result;
		_isWaitResponse = false;
	}
	#endregion
}
