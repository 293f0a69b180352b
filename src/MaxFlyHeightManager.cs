/*
 * Computes a ceiling for flight height relative to the hero: the lowest top of a nearby terrace at
 * or above the hero's reference height, plus _AddHeight. The result is cached. The cache is
 * cleared when the fighting area changes, when the scene changes or when the hero's ground state
 * changes, and a ground-state change also resets the reference height to the hero's position.
 */
using UnityEngine;

public class MaxFlyHeightManager : DataSingleton<MaxFlyHeightManager>
{
    public static float _AddHeight = 5.33336f;

    /// <summary>
    /// Hero height that the current ceiling was computed from.
    /// </summary>
    float _lastHeroRefPosY = 0f;
    float _lastTerrRefPosY = 0f;
    TerraceData _targetTerrace = null;
    float? _lastMaxFlyHeight = null;

    protected override void onInit()
    {
        base.onInit();
        GameGlobal.OnChangeFighting += GameGlobal_OnChangeFighting;
        OBRERIX.CW.HeroControl.OnChangeGroundState += HeroControl_OnChangeGroundState;
        OBRERIX.CW.UI.UIMove.OnChangeScene += UIMove_OnChangeScene;
    }

    void UIMove_OnChangeScene(string obj)
    {
        _lastMaxFlyHeight = null;
    }

    void GameGlobal_OnChangeFighting()
    {
        _lastMaxFlyHeight = null;
    }

    void HeroControl_OnChangeGroundState()
    {
        if (MapUtility.HeroCtrl == null) { return; }

        _lastMaxFlyHeight = null;
        _lastHeroRefPosY = MapUtility.HeroCtrlTrans.position.y;
    }

    public float maxFlyHeight
    {
        get
        {
            // 計算目前角色的基準 Y 位移
            float nowHeroRefPosY = _lastHeroRefPosY;
            // The reference follows the hero while on the ground or on a terrace. In the air it
            // only moves down, so jumping does not raise the ceiling.
            if (MapUtility.HeroCtrl != null)
            {
                var nowHeroY = MapUtility.HeroCtrlTrans.position.y;
                if (MapUtility.HeroCtrl.m_bOnGround || MapUtility.HeroCtrl.m_bOnTerrace || MapUtility.HeroCtrl.m_bOnMoveTerrace)
                {
                    nowHeroRefPosY = nowHeroY;
                }
                else if (nowHeroY < _lastHeroRefPosY)
                {
                    nowHeroRefPosY = nowHeroY;
                }
            }

            if (_lastMaxFlyHeight != null)
            {
                // 基準 Y 位移沒有改變，回傳之前的計算結果
                if (nowHeroRefPosY == _lastHeroRefPosY || Mathf.Abs(nowHeroRefPosY - _lastHeroRefPosY) < 1f)
                {
                    // A move of under 1 unit reuses the cached ceiling.
                    drawDebugLine();
                    return _lastMaxFlyHeight.Value;
                }
            }

            _lastHeroRefPosY = nowHeroRefPosY;
            _lastTerrRefPosY = float.MaxValue;
            _targetTerrace = null;

            // 尋找符合條件的平台
            var list = MapUtility.TerracesOnFighting;
            for (int i = 0; i < list.Count; ++i)
            {
                var terr = list[i];

                // Terraces more than 8 units above the ground are ignored.
                if (terr.heightFromGround > 8f) { continue; }

                var terrY = terr.rect.yMax;

                // 平台是目前角色位置下方，就不參考
                if (terrY < _lastHeroRefPosY) { continue; }

                // 已經有更靠近角色的參考平台了（也就是比之前尋找到的最大的高度還要高），就不要參考了
                if (terrY > _lastTerrRefPosY) { continue; }

                _lastTerrRefPosY = terrY;
                _targetTerrace = terr;
            }

            // Example: a reference of 2 with terrace tops at 1, 4 and 7 picks 4, giving 9.33336.
            // With no terrace at or above 2, the ceiling is 2 + 5.33336.
            if (_targetTerrace == null)
            {
                _lastTerrRefPosY = _lastHeroRefPosY;
            }

            _lastMaxFlyHeight = _lastTerrRefPosY + _AddHeight;

            drawDebugLine();
            return _lastMaxFlyHeight.Value;
        }
    }

    void drawDebugLine()
    {
    }
}
