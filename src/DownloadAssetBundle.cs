/*
 * Downloads one asset bundle at a time through Unity's WWW cache, keyed by the node's Hash128.
 * StartDownload stores the node, URL and version, then starts the DownloadAndCache coroutine by
 * name. Callers poll IsDone and DownloadProgress. A finished bundle that
 * PatchManager.CanStartPatch accepts is kept in absList and bAddToMgr is set; otherwise the bundle
 * is unloaded at once.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

[HideInInspector]
public class DownloadAssetBundle : MonoBehaviour 
{   
	/// <summary>
	/// Bundles kept from finished downloads. UnloadCacheList unloads them with false, so assets
	/// already loaded from them stay alive.
	/// </summary>
	public List<AssetBundle> absList = new List<AssetBundle>();
      
	public AssetBundleDownloadNode abNode = null;
	  
	public string bundleURL;
	public string assetName;
	public int version;
	private bool saved = false;
	private WWW www;
	public bool bAddToMgr = false;

	public static readonly string urlPath = "file:///" + Application.streamingAssetsPath + "/";

	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
		
	}

    //add func for Unity5.3.4
   
    //return WWW.assetBundle
    public AssetBundle GetWWWAssetBundle()
    {
        if (www != null)
            return www.assetBundle;
        return null;
    }

	/// <summary>
	/// Returns false before any request exists, and also after a failed request, because saved
	/// stays false in that case.
	/// </summary>
	public bool IsDone()
	{ 
        if (www == null)
            return false;

		if(www.isDone && saved)
		{
			// The coroutine was started by name, so stopping it by name string ends it.
			this.StopCoroutine("DownloadAndCache");
			return true;
		}

		return false;
	}
	
	public void StartDownload(string newBundleURL, AssetBundleDownloadNode node, int newVersion)
	{
        //add for Unity5.3.4
        //if not completed( name is the same), pauseDownload first.
        PauseDownload();
        www = null;

		abNode = node;

		bundleURL = newBundleURL;
		assetName = abNode.PkName;
		version = newVersion;
		// Reset so that IsDone waits for the new request.
		saved = false;
		this.StartCoroutine("DownloadAndCache");
	}	

	public void StopDownload()
	{
		this.StopCoroutine("DownloadAndCache");

		if(www != null)
		{
			www.Dispose();
			www = null;
		}
		Resources.UnloadUnusedAssets();
	}

	public void PauseDownload()
	{
		this.StopCoroutine("DownloadAndCache");
	}

    public void UnloadCacheList()
    {
        foreach (AssetBundle ab in absList)
        {
            ab.Unload(false);
        }
        absList.Clear();

        Resources.UnloadUnusedAssets();
    }

	public void UnloadCache()
	{
		if(null != www.assetBundle)
		{
			www.assetBundle.Unload(false);
		}

		Resources.UnloadUnusedAssets();
	}
	
	//return number from 0-1
	public float DownloadProgress()
	{
        // With no request yet, reports 1 rather than 0.
        if (www == null)
            return 1;
		return www.progress;
	}	

	IEnumerator DownloadAndCache()
	{
		// Plain concatenation, so bundleURL must already end with a slash, as urlPath does.
		string dUrl = bundleURL + assetName;

		//add for Unity5.3.4
		//WWW is async will automaticlly start download
        www = WWW.LoadFromCacheOrDownload (dUrl, abNode.Hash);
		// Resumes when the request finishes. LoadFromCacheOrDownload reuses a cached copy when the
		// hash matches.
		yield return www;

		if(www.error == null)
		{ 
			if(PatchManager.CanStartPatch(assetName))
			{
			    absList.Add(www.assetBundle);
				//add to MgrAssets
				bAddToMgr = true;
			}
			else
			{
				//add for Unity5.3.4. release memory
				www.assetBundle.Unload (false);
				Resources.UnloadUnusedAssets ();
				System.GC.Collect ();

				bAddToMgr = false;
			}

		    saved = true;
		}
		else
		{
			// On error saved stays false, so IsDone never returns true for this request.
			Debug.LogWarning("CAB - ERROR WWW download:" + assetName + " - " + www.error);
		}
	}

	//创建目录CreateDirectory
	private void CreateDirectory(string fullpath)
	{
		// Creates the folder part of a relative path under persistentDataPath. For example,
		// "a/b/c.unity3d" gives persistentDataPath/a/b, and a name with no slash creates nothing.
		int idx = fullpath.LastIndexOf('/');
		
		if(idx == -1)
			return ;
		
		string path = Application.persistentDataPath + "/" + fullpath.Substring(0, idx);		
		if   (Directory.Exists(path))
	   		 return ;
		
		Directory.CreateDirectory(path);

	}

	private void SaveBytesAsFile(string path, byte[] arr)
	{
		Debug.LogWarning("Saving to:  "+path+"  ::  "+arr.Length);
		try
		{	
			FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
			fs.Write(arr, 0, arr.Length);
			fs.Close();			
		}
		catch(System.Exception er)
		{
			Debug.LogWarning("Fail to write :  "+path);
			Debug.LogWarning("source : "+er.Source);
		}
	}

	private void test_clone(WWW dwww, string name)
	{
		AssetBundle ab = dwww.assetBundle;
		UnityEngine.Object obj = ab.LoadAsset(name);
		GameObject gObj = obj as GameObject;
		if(gObj == null)
		{
			Debug.LogWarning("gObj is null.");
			return ;
		}
		Instantiate(gObj);
	}

}
