/*
 * Demonstrates the download helpers from a MonoBehaviour: setting m_iStatus to 1 through 4
 * triggers one request on the next Update, which resets the flag to 0 so each trigger runs once.
 */
using UnityEngine;

//範例
public class LoadExternalDocExample : MonoBehaviour
{
	//啟動loadFlag
	public int						m_iStatus = 0;
	//patch process
	private PatchAndSaveDoc			m_PatchAndSaveDoc;
	//xml
	private LoadExternalDoc			m_LoadExternalDoc;
	//下載url
	public string					m_strPachUrl = "https://patch.example/";
	public string					m_strPatchFile = "AppVersion.txt";
	
	void Start()
	{
		//讓Go有可以自動Dp的功能
		m_PatchAndSaveDoc = gameObject.AddComponent<PatchAndSaveDoc>();
	}
	
	void Update()
	{
		if(m_iStatus == 1)
		{
			m_iStatus = 0;
			//獨立操作Patch
			//檔案名稱
			string fileSave = Application.persistentDataPath + "/PatchData/" + m_strPatchFile;
			//直接下載並且存取檔案
			//給定下載的路徑
			m_PatchAndSaveDoc.DownloadAndSave(m_strPachUrl,m_strPatchFile,fileSave);
		}
		else if(m_iStatus == 2)
		{
			m_iStatus = 0;
			//下載最新的html
			//一般xml,不分有無有patch就用這種方式做
			if(m_LoadExternalDoc == null)
			{
				// One LoadExternalDoc is created lazily and reused by statuses 2 to 4, which
				// differ only in the load type passed to StartLoadDoc.
				m_LoadExternalDoc = new LoadExternalDoc();
			}
			
			//開始patch並且存取
			m_LoadExternalDoc.m_PatchAndSaveDoc.OnPatchDone += PatchAndSaveDoc_PatchDone;
			m_LoadExternalDoc.StartLoadDoc(m_strPachUrl,m_strPatchFile,EnumLoadExternalType.PatchOrLocal);
		}
		else if(m_iStatus == 3)
		{
			m_iStatus = 0;
			//下載最新的html
			//一般xml,不分有無patch(只要區域解壓縮的XML,然後會優先更新,不會跳出patch)就
			//使用以地優先的方式做
			if(m_LoadExternalDoc == null)
			{
				m_LoadExternalDoc = new LoadExternalDoc();
			}
			
			//開始patch並且存取
			m_LoadExternalDoc.m_PatchAndSaveDoc.OnPatchDone += PatchAndSaveDoc_PatchDone;
			m_LoadExternalDoc.StartLoadDoc(m_strPachUrl,m_strPatchFile,EnumLoadExternalType.LocalOrPatch);
		}
		else if(m_iStatus == 4)
		{
			m_iStatus = 0;
			//下載最新的html
			//一定拉最近
			if(m_LoadExternalDoc == null)
			{
				m_LoadExternalDoc = new LoadExternalDoc();
			}
			
			//開始patch並且存取
			m_LoadExternalDoc.m_PatchAndSaveDoc.OnPatchDone += PatchAndSaveDoc_PatchDone;
			m_LoadExternalDoc.StartLoadDoc(m_strPachUrl,m_strPatchFile,EnumLoadExternalType.PatchOnly);
		}
	}
	
	/// <summary>
	/// The second argument is the file name on a fresh download, but the URL when LoadExternalDoc
	/// forwards a local or fallback result.
	/// </summary>
	void PatchAndSaveDoc_PatchDone (EnumPatchErrorType m_EnumPatchErrorType, string strFilename, string content)
	{
		//event callback finish remove it
		m_LoadExternalDoc.m_PatchAndSaveDoc.OnPatchDone -= PatchAndSaveDoc_PatchDone;
		Debug.Log("content:" + content);
	}
}
