/*
 * Drives a PatchStage for a single folder. Init builds the stage on the given object and starts it
 * at the file-list step, skipping the config and version downloads. Update then advances it once
 * per frame until bPatchDone, and calls PatchDone once when that happens.
 */
using UnityEngine;
using JsonFx.Json;

public class PatchScene : MonoBehaviour
{
    public PatchStage patchStage;

    // Use this for initialization
    void Start()
    {
        
    }

    public void Init(GameObject patchGo, PatchFilesInfo info)
    {
        // An empty patch URL falls back to the manager's m_PatchUrl_Tw value.
        if( OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl == string.Empty )
        {
            OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl = OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl_Tw;
        }

        patchStage = new PatchStage(patchGo, OBRERIX.CW.AssetBundlesManager.Singleton.m_PatchUrl);

        // dirMax stays 0 from the constructor, so once this one folder's list is fetched,
        // CheckFileList moves to the data stage.
        patchStage.patchStage = PatchStage.patchStageFileList;
        patchStage.patchFiles.m_FilesInfoList.Add(info);
    }

    private void Release()
    {
        patchStage.Release();
    }

    // Update is called once per frame
    void Update()
    {
        if (!patchStage.bPatchDone)
        {
            patchStage.Update();

            if (patchStage.bPatchDone)
            {
                PatchDone();
            }
        }
    }

    private void PatchDone()
    {
    }
}
