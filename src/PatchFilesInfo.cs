using UnityEngine;
using System.Collections.Generic;

//add for Unity5.3.4
//add bundle list 
//此类用于传递 待下载分包信息
public class PatchFilesInfo
{
	public int Ver;
	public List<AssetBundleDownloadNode> DownloadList;          //this folder bundle list

	/// <summary>
	/// Weight of this folder in the overall patch progress, defaulting to 1.
	/// </summary>
	public int PatchProportion = 1;							// 分包进度比例
	public string BundleFolder = string.Empty;				// 文件夹

	public PatchFilesInfo(int patchProportion, string bundleFolder, int ver, List<AssetBundleDownloadNode> downloadList)
	{
		PatchProportion = patchProportion;
		BundleFolder = bundleFolder;
		Ver = ver;
        // The list is stored as given, so later changes by the caller show up here.
        DownloadList = downloadList;
	}
}
