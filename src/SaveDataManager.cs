/*
 * Keeps the latest BaseServerData per key; UpdatePreviousData inserts or overwrites, so only the
 * most recent value remains.
 */
using UnityEngine;
using System.Collections.Generic;
using OBRERIX.CW;
using OBRERIX.CW.SharedLibrary;

public class SaveDataManager : DataSingleton<SaveDataManager>
{
    private Dictionary<string, BaseServerData> _previousDataList = new Dictionary<string, BaseServerData>();

    public void UpdatePreviousData(string key, BaseServerData newData)
    {
        _previousDataList[key] = newData;
    }
}
