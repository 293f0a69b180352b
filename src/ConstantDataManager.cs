/*
 * This is a static singleton over the shared ConstantData base. Its constructor sends base error
 * events to the Unity error log, and GetTableData supplies raw table text loaded through
 * ResourceManager.LoadConstData.
 */
using UnityEngine;
using OBRERIX.CW.SharedLibrary;

/// <summary>
///  常數資料
///  靜態資料
/// </summary>
public class ConstantDataManager :OBRERIX.CW.SharedLibrary.ConstantData
{
	private static readonly ConstantDataManager instance;

	private ConstantDataManager()
	{
		OBRERIX.CW.SharedLibrary.ConstantData.OnErrorEvent = OnError;
	}

	
	static ConstantDataManager()
	{
		instance = new ConstantDataManager();
	}
	
	public static ConstantDataManager Instance
	{
		get{ return instance; }
	}
	
	protected override string GetTableData(string tableName)
	{
		TextAsset textAsset = ResourceManager.LoadConstData(tableName);
		if (textAsset == null)
		{
			UnityEngine.Debug.LogError("無法載入指定的 TableData：" + tableName);
			// When the asset is missing, the text "null" is returned rather than a null reference.
			return "null";
		}
		
		return textAsset.text;
	}
	
	private void OnError(string message)
	{
		UnityEngine.Debug.LogError(message);
	}	
}
