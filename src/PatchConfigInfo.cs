/*
 * Holds patch settings applied by key through SetValue. Only maximumAvailableDiskSpace is handled;
 * it is given in megabytes and handed to Unity's Caching when positive.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatchConfigInfo
{
	public long MaximumAvailableDiskSpace;									//设置缓存大小
	
	private static Dictionary<string, int> pkVersionDict;					//记录pk资源的版本号

    public PatchConfigInfo()
    {
        MaximumAvailableDiskSpace = 0;
    }

    //DebugInfo
	public void DebugInfo()
	{
		Debug.Log("PatchConfigInfo:\n"
                + "MaximumAvailableDiskSpace=" + MaximumAvailableDiskSpace + "\n"
			    );
	}
	
	public void SetValue(string type, string value)
	{
		switch(type)
		{
			case "maximumAvailableDiskSpace":
				// For example, "512" becomes 512*1024*1024 = 536870912 bytes. The cast to long
				// comes before the multiplications, so values of 2048 and above don't overflow
				// int.
				MaximumAvailableDiskSpace = (long)System.Convert.ToInt32(value) * 1024 * 1024;
				if(MaximumAvailableDiskSpace > 0)
				{
					Caching.maximumAvailableDiskSpace = MaximumAvailableDiskSpace;

                    Debug.LogWarning("maximumAvailableDiskSpace:" + MaximumAvailableDiskSpace);
				}
				break;
		}
	}
}
