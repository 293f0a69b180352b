/*
 * Downloads one file at a time with WWW inside a coroutine, writes its bytes to a given path and
 * reports the outcome through OnPatchDone or OnPatchError with the error type, file name and text.
 * Starting a download first stops any running one, and IsDone turns true only after the events
 * fire. LoadLocalFileDone delivers text obtained elsewhere through the same done event.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class PatchAndSaveDoc : MonoBehaviour {
	//Patch Done
	private bool						m_PatchDone = false;
	//檔名
	public string						m_UrlPath = string.Empty;
	public string						m_FileName = string.Empty;
	//錯誤類型
	public EnumPatchErrorType			m_enumPatchErrorType;
	//WWW message
	public string						m_strWWWError = string.Empty;
	//二進位挡
	public byte[]						m_arrByte;
	//time out
	public float						m_TimeOut;
	//max time Out(false)(放到下載data內方便管理)
	public float						m_CheckTimeOut = 15F;
	//強制跳出
	private bool						m_bTimeOut = false;
	//目前的下載
	private Coroutine					m_DownloadCoroutine;
	
	//事件
	public event Action<EnumPatchErrorType, string, string> OnPatchDone;
	public event Action<EnumPatchErrorType, string, string> OnPatchError;
	
	/// <summary>
	/// 有done才嘗試做下一步動作
	/// </summary>
	public bool IsDone()
	{
		return m_PatchDone;
	}
	
	/// <summary>
	/// Clears the last result so a new download starts with no error and IsDone false.
	/// </summary>
	void InitDownload()
	{
		m_PatchDone = false;
		m_enumPatchErrorType = EnumPatchErrorType.None;
		m_strWWWError = string.Empty;
		m_arrByte = null;
	}
	
	//執行web連接
	//真正的下載
	/// <summary>
	/// 直接下載檔案後存取其檔案
	/// </summary>
	public void DownloadAndSave(string url, string fileName, string fileSavePath)
	{
		PauseDownload();
		InitDownload();
		m_UrlPath = url;
		m_FileName = fileName;
		Debug.LogWarning("fileSavePath:" + fileSavePath);
		// The request URL is the base plus the file name, so the base needs its trailing slash; a
		// timeout passes null here, which is recorded as WWWNull with empty content.
		m_DownloadCoroutine = StartCoroutine(DownloadFileProcess(m_UrlPath + m_FileName, delegate(WWW www){
			string content = string.Empty;
			if(www == null)
			{
				Debug.LogError("PatchConfig.cs ERROR www is null");
				m_enumPatchErrorType = EnumPatchErrorType.WWWNull;
			}
			else
			{
				if(www.error == null)
				{
					//文字
					content = www.text;
					//空檔
					if(content == null)
					{
						Debug.LogError("PatchConfig.cs ERROR www.text content is null");
						m_enumPatchErrorType = EnumPatchErrorType.TextNull;
					}
					else
					{
						//建立目錄
						CreateDirectory("PatchData/" + m_FileName);
						//存取檔案
						SaveBytesAsFile(fileSavePath, www.bytes);
					}
					www.Dispose();
				}
				else
				{
					Debug.LogError("PatchConfig.cs ERROR WWW download:" + www.error);
					m_enumPatchErrorType = EnumPatchErrorType.WWWError;
					m_strWWWError = www.error;
					www.Dispose();
				}
			}
			
			//啟動下載事件
			if(m_enumPatchErrorType == EnumPatchErrorType.None)
			{
				//成功事件
				if(OnPatchDone != null)
				{
					OnPatchDone(m_enumPatchErrorType, m_FileName, content);
				}
			}
			else
			{
				//失敗事件
				if(OnPatchError != null)
				{
					OnPatchError(m_enumPatchErrorType, m_FileName, content);
				}
			}
			// Set after the events, so a handler polling IsDone still sees false; a stopped
			// coroutine never gets here and leaves it false.
			m_PatchDone = true;
		}));
	}
	
	//外部動作
	public void LoadLocalFileDone(EnumPatchErrorType m_enumPatchErrorType, string strFileName, string content)
	{
		// Only the done event is raised here, whatever the type, so fallback failures such as
		// TextNull reach OnPatchDone listeners; IsDone is left unchanged.
		if(OnPatchDone != null)
		{
			// Passes the caller's strFileName; the m_enumPatchErrorType parameter shadows the
			// field, so the type given by the caller is what gets forwarded.
			OnPatchDone(m_enumPatchErrorType,strFileName,content);
		}
	}
	
	//暫停啟動
	public void PauseDownload()
	{
		if(m_DownloadCoroutine != null)
		{
			// Stopping the coroutine drops its callback, so neither event fires for the abandoned
			// download.
			StopCoroutine(m_DownloadCoroutine);
			m_DownloadCoroutine = null;
		}
	}
	
	#region 下載相關
	IEnumerator DownloadFileProcess(string url, System.Action<WWW> callback)
	{
		//istead www new WWW is coded to download but it need time
		WWW www = new WWW(url);
		m_bTimeOut = false;
		m_TimeOut = 0;
		while(!www.isDone)
		{
			// Time.deltaTime is scaled game time, so the 15 second default counts scaled seconds
			// and does not advance while Time.timeScale is 0.
			m_TimeOut += Time.deltaTime;
			//檢查是否timeOut
			if(m_TimeOut > m_CheckTimeOut)
			{
				//time out
				m_bTimeOut = true;
				break;
			}
			yield return null;
		}
		
		//timeout
		if(m_bTimeOut)
		{
			callback(null);
				yield break;
		}
		
		if(www.isDone)
		{
			callback(www);
			yield break;
		}
	}
	/// <summary>
	/// 建立目的資料夾
	/// fullpath:相對於persistentDataPath的路徑
	/// </summary>
	void CreateDirectory(string fullpath)
	{
		// Only the part before the last slash is created under persistentDataPath, e.g.
		// PatchData/AppVersion.txt creates the PatchData folder; a path with no slash creates
		// nothing.
		int index = fullpath.LastIndexOf('/');
		if(index == -1)
		{
			return;
		}
		string path = Application.persistentDataPath + "/" + fullpath.Substring(0, index);
		if(Directory.Exists(path))
		{
			return;
		}
		Directory.CreateDirectory(path);
	}
	/// <summary>
	/// 將二進位資料寫入檔案
	/// </summary>
	void SaveBytesAsFile(string path, byte[] arr)
	{
		try
		{
			FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
			fs.Write(arr, 0, arr.Length);
			fs.Close();
		}
		catch(System.Exception)
		{
			Debug.LogWarning("Fail to write :  " + path);
			// DownloadAndSave checks the type after this call, so a failed write sends the
			// downloaded text to OnPatchError instead of OnPatchDone.
			m_enumPatchErrorType = EnumPatchErrorType.SaveError;
		}
	}
	#endregion
}
