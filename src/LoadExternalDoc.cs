/*
 * Loads a text document either from a copy saved under the persistent data path or by download,
 * and exposes the text through GetContent. The constructor creates a GameObject to host the
 * PatchAndSaveDoc that runs the download, and StartLoadDoc subscribes handlers to its events
 * before picking a path. Every outcome ends in that component's OnPatchDone event, and the handler
 * here stores the content and clears the patch flag.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class LoadExternalDoc
{
	//啟動load的根Go
	private GameObject m_RootGo = null;
	//下載檔案
	public PatchAndSaveDoc m_PatchAndSaveDoc;
	//載入類別
	private EnumLoadExternalType	m_EnumLoadExternalType;
	//是否有patch
	private bool					m_bIsPatch = false;
	
	//存取的相關檔名路徑
	private string 			m_strUrl = string.Empty;
	private string 			m_strFileName = string.Empty;
	private string 			m_strFileSavePath = string.Empty;
	private string 			m_Content = string.Empty;
	
	public LoadExternalDoc()
	{
		//初始化PatchAndSaveDoc
		if(m_PatchAndSaveDoc == null)
		{
			//宣告一個新的計時Go
			if(m_RootGo == null)
			{
				m_RootGo = new GameObject();
				m_RootGo.name = "LoadExternalDocProcess";
			}
			//add 計時器script
			m_PatchAndSaveDoc = m_RootGo.AddComponent<PatchAndSaveDoc>();
		}
	}
	
	public string GetContent()
	{
		return m_Content;
	}
	
	public bool IsPatchDone()
	{
		// With no download under way, as after a local hit, this is true at once; otherwise it
		// defers to the component's flag, which is set only after its events fire.
		if(m_bIsPatch == false)
		{
			return true;
		}
		return m_PatchAndSaveDoc.IsDone();
	}
	
	public void StartLoadDoc(string strUrl, string strFileName, EnumLoadExternalType type)
	{
		//傳入必備參數
		m_strUrl = strUrl;
		m_strFileName = strFileName;
		m_EnumLoadExternalType = type;
		//清除內容
		m_Content = string.Empty;
		//檔案路徑
		m_strFileSavePath = Application.persistentDataPath + "/PatchData/" + m_strFileName;
		//註冊事件
		m_PatchAndSaveDoc.OnPatchDone += PatchAndSaveDoc_OnPatchDone;
		//本地有檔案則直接新開
		if(m_EnumLoadExternalType == EnumLoadExternalType.LocalOrPatch)
		{
			// The done handler is already subscribed, so the synchronous LoadLocalFileDone call
			// fills m_Content before StartLoadDoc returns; a null result, from a missing or
			// unreadable file, falls through to the download.
			String sContent = LoadFileContentText(m_strFileSavePath);
			if(sContent != null)
			{
				//依照外層的callback傳遞
				m_PatchAndSaveDoc.LoadLocalFileDone(EnumPatchErrorType.None, m_strUrl, sContent);
				//不做patch
				return;
			}
		}
		//有任何錯誤訊息
		m_PatchAndSaveDoc.OnPatchError += PatchAndSaveDoc_OnPatchError;
		//patch下載重新下載
		m_bIsPatch = true;
		m_PatchAndSaveDoc.DownloadAndSave(m_strUrl,m_strFileName,m_strFileSavePath);
	}
	
	//做load檔案
	private String LoadFileContentText(String pathFileName)
	{
		if (!File.Exists(pathFileName))
		{
			Debug.Log(pathFileName + " does not exists.");
			return null;
		}
		FileStream fileStream = File.OpenRead(pathFileName);
		StreamReader streamReader;
		try
		{
			streamReader = new StreamReader(fileStream, Encoding.UTF8);
		}
		catch (Exception ex)
		{
			Debug.LogError(pathFileName + "Exception : " + ex.Message);
			return null;
		}
		            string readString = string.Empty;
		            readString = streamReader.ReadToEnd();
		            
		    fileStream.Close();
			        return readString;
	}

	//patch完成
	void PatchAndSaveDoc_OnPatchDone (EnumPatchErrorType type, string strUrl, string content)
	{
		//移除事件
		m_PatchAndSaveDoc.OnPatchDone -= PatchAndSaveDoc_OnPatchDone;
		
		//回傳值
		m_Content = content;
		m_bIsPatch = false;
	}
	
	//patch問題
	void PatchAndSaveDoc_OnPatchError (EnumPatchErrorType type, string strUrl, string content)
	{
		m_PatchAndSaveDoc.OnPatchError -= PatchAndSaveDoc_OnPatchError;
		// Only PatchOrLocal falls back to the saved copy; for other types the download's content,
		// empty unless only the save failed, passes through with its error type.
		if(m_EnumLoadExternalType == EnumLoadExternalType.PatchOrLocal)
		{
			//如果FAIL讀取就從本地讀取檔案
			content = LoadFileContentText(m_strFileSavePath);
		}
		
		// Null arises only when the fallback found no readable file; it becomes an empty string
		// tagged TextNull.
		if(content == null)
		{
			//發生錯誤回傳
			content = string.Empty;
			type = EnumPatchErrorType.TextNull;
		}
		//到這裡依照外層的callback傳遞
		m_PatchAndSaveDoc.LoadLocalFileDone(type, m_strUrl, content);
	}
	
	void OnDestroy()
	{
		if(m_PatchAndSaveDoc != null)
		{
			//移除事件
			m_PatchAndSaveDoc.OnPatchDone -= PatchAndSaveDoc_OnPatchDone;
			m_PatchAndSaveDoc.OnPatchError -= PatchAndSaveDoc_OnPatchError;
			m_PatchAndSaveDoc.PauseDownload();
		}
		
		if(m_RootGo != null)
		{
			GameObject.Destroy(m_RootGo);
		}
	}
}
