/*
 * Inspector tool that runs in edit mode as well as play mode. It snapshots the sorting layer,
 * order and material queue of the Renderers under this object into _sortingLayer, and writes
 * settings back when a toggle is ticked. Each toggle works as a one-shot button: Update clears it,
 * performs its action, then re-snapshots so the list shows the renderers' new values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>Unity渲染層與該層的深度</summary>
[Serializable]
public class GameRendererSortingLayerData
{
    public Renderer renderer;
    /// <summary>渲染層</summary>
    public GameSortingLayerEnum sortingLayer;
    /// <summary>顯示優先度</summary>
    public int orderInLayer;
    /// <summary>
    /// Render queue of the renderer's shared material, or -2 when it has none; it is only recorded
    /// and never written back here.
    /// </summary>
    public int matQueue;
}

/// <summary>
/// [編輯模式可用] 渲染的深度設定工具
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("工具/深度設定工具")]
public class RenderersSortSetTool : CacheGobjTranComponent
{
    [SerializeField]
    bool _regetSetting;
    [SerializeField]
    bool _applyMainSettingToAllRenderer;
    [SerializeField]
    bool _applyEachSettingToAllRenderer;

    [SerializeField]
    GameRendererSortingLayerData _mainSetting;
    [SerializeField]
    List<GameRendererSortingLayerData> _sortingLayer = new List<GameRendererSortingLayerData>();


    void Awake()
    {
        regetSetting();
    }

    void Update()
    {
        if (_sortingLayer == null) {
            regetSetting();
        }
        if (_regetSetting) {
            _regetSetting = false;
            regetSetting();
        }

        //---套用主設定
        if (_applyMainSettingToAllRenderer) {
            // Applies a single layer and order to every recorded renderer; material queues are
            // left untouched.
            string sSortingLayer = _mainSetting.sortingLayer.ToString();
            _applyMainSettingToAllRenderer = false;
            for (int i = 0; i < _sortingLayer.Count; ++i) {
                Renderer renderer = _sortingLayer[i].renderer;
                renderer.sortingLayerName = sSortingLayer;
                renderer.sortingOrder = _mainSetting.orderInLayer;
            }
            regetSetting();
        }

        //---刷新顯示順序：單純把 Renderer 設定成每個該有的數值
        if (_applyEachSettingToAllRenderer) {
            // Pushes each entry's edited layer and order back onto its own renderer, so changes
            // made in the inspector list take effect.
            _applyEachSettingToAllRenderer = false;
            for (int i = 0; i < _sortingLayer.Count; ++i) {
                GameRendererSortingLayerData lData = _sortingLayer[i];
                lData.renderer.sortingLayerName = lData.sortingLayer.ToString();
                lData.renderer.sortingOrder = lData.orderInLayer;
            }
            regetSetting();
        }
    }


    void regetSetting()
    {
        //---執行 LoopAllChildren 遍歷每個子結點
        _sortingLayer.Clear();
        // Collects the Renderer components on each transform visited by
        // MapUtility.LoopAllChildren, starting at this object's transform, into _sortingLayer.
        Func<Transform, bool> execute = child => {
            Renderer[] rs = child.GetComponents<Renderer>();
            foreach (Renderer r in rs) {
                GameRendererSortingLayerData lData = new GameRendererSortingLayerData();
                lData.renderer = r;
                // Enum.Parse throws when a renderer's sorting layer name has no matching
                // GameSortingLayerEnum member. That ends the snapshot partway, with the list
                // holding only the renderers read so far.
                lData.sortingLayer = (GameSortingLayerEnum)Enum.Parse(typeof(GameSortingLayerEnum), r.sortingLayerName);
                lData.orderInLayer = r.sortingOrder;
                lData.matQueue = r.sharedMaterial == null ? -2 : r.sharedMaterial.renderQueue;
                _sortingLayer.Add(lData);
            }
            return true;
        };
        MapUtility.LoopAllChildren(CacheTransform, execute);
    }


}
