/*
 * Describes whether a jump can carry a character from one terrace, or from the floor, onto
 * another. Each link samples jump speeds from GameDefine.JumpSpeedDefineInterval up to
 * MaxJumpSpeedDefine. For each speed that reaches the target, it stores the horizontal air speed
 * needed. checkCanReach then looks up the caller's speeds in that table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

///------------------------------------------
/// <summary>平台連結用的資料結構</summary>
public class TerraceLinkData
{
    /// <summary>
    /// Entries are in ascending jump-speed order because both builders add them in a rising loop.
    /// </summary>
    private List<KeyValuePair<float,float>> _velocityMap_jump_speed;//[地板起跳速度，空中的水平移動速度]

    /// <summary>自己是否為地板</summary>
    public bool localIsGround { get; private set; }
    /// <summary>自己</summary>
    public TerraceData localTerrace { get; private set; }
    /// <summary>要求到達的平台</summary>
    public TerraceData remoteTerrace { get; private set; }
    /// <summary>需要跳躍才能到達</summary>
    public bool needJump { get; private set; }
    /// <summary>判定平台是否比自己高</summary>
    public bool remoteTerraceIsHigher { get; private set; }


    ///--------------------------------------------------------
    /// <summary>
    /// 檢查是否能到達平台
    /// </summary>
    /// <param name="jumpVelocity">跳躍的Y軸初速度</param>
    /// <param name="skyMoveVelocity">跳躍後於空中的水平移動速度</param>
    /// <returns></returns>
    public bool checkCanReach(float jumpVelocity, float skyMoveVelocity)
    {
        // Takes the entry with the largest jump speed not above jumpVelocity; the table is
        // ascending, so the walk stops at the first larger key. No such entry means the jump never
        // reaches.
        float? useXVelocity = null;
        KeyValuePair<float,float> velocityMap;

        for (int i = 0; i < _velocityMap_jump_speed.Count; ++i) {
            velocityMap = _velocityMap_jump_speed[i];
            if (jumpVelocity >= velocityMap.Key) {
                useXVelocity = velocityMap.Value;
            }
            else {
                break;
            }
        }

        if (useXVelocity == null) {
            return false;
        }

        // For a higher target, the required air speed becomes 0.21 × table value + 2.57. Example:
        // a table value of 3 gives 3.2, so skyMoveVelocity 3.5 passes and 3 fails.
        if (remoteTerraceIsHigher) {
            float? velocity = 0.21f * useXVelocity;
            velocity = velocity + 2.57f;
            return velocity != null && skyMoveVelocity >= velocity;
        }

        return useXVelocity != null && skyMoveVelocity >= useXVelocity;
    }


    ///--------------------------------地板-------------------------------
    public static TerraceLinkData CreatGroundToRemote(TerraceData remoteTerrace)
    {
        List<KeyValuePair<float,float>> _velocityMap_jump_speed = new List<KeyValuePair<float, float>>();//[地板起跳速度，空中的水平移動速度]
        float jumpHeight = 0;

        // Keeps every sampled speed whose jump height clears the target's heightFromGround, with
        // zero air speed needed. remoteTerraceIsHigher stays false, so checkCanReach only needs
        // skyMoveVelocity >= 0.
        for (float i = GameDefine.JumpSpeedDefineInterval; i <= GameDefine.MaxJumpSpeedDefine; i += GameDefine.JumpSpeedDefineInterval) {
            jumpHeight = GameDefine.GetJumpHeight(GameDefine.DropMathData, i);

            if (jumpHeight > remoteTerrace.heightFromGround) {
                _velocityMap_jump_speed.Add(new KeyValuePair<float, float>(i, 0));
            }
        }

        TerraceLinkData linkData = new TerraceLinkData();
        linkData.localIsGround = true;
        linkData.localTerrace = null;
        linkData.remoteTerrace = remoteTerrace;
        linkData._velocityMap_jump_speed = _velocityMap_jump_speed;
        linkData.needJump = true;

        return linkData;
    }

    ///--------------------------------平台-------------------------------
    /// <summary>
    /// 建立平台之間連結的數據描述
    /// </summary>
    /// <param name="localTerrace">來源：自己的平台</param>
    /// <param name="remoteTerrace">目的：要跳到的平台</param>
    public static TerraceLinkData CreateLocalToRemote(TerraceData localTerrace, TerraceData remoteTerrace)
    {
        List<KeyValuePair<float,float>> _velocityMap_jump_speed = new List<KeyValuePair<float, float>>();//[地板起跳速度，空中的水平移動速度]

        //---檢查兩個Terrace的XBound是否有重疊
        bool isXBoundCross = false;
        if (localTerrace.rect.xMin < remoteTerrace.rect.xMax && localTerrace.rect.xMax > remoteTerrace.rect.xMin) {
            isXBoundCross = true;
        }

        //---檢查是否需要跳躍
        bool needJump = false;
        if (isXBoundCross && localTerrace.rect.yMax < remoteTerrace.rect.yMax) {
            needJump = true;
        }

        //---檢查高度是否比起點高
        bool remoteTerraceIsHigher = false;
        if (localTerrace.rect.yMax < remoteTerrace.rect.yMax) {
            remoteTerraceIsHigher = true;
        }


        //-------------------------------以下檢查：起跳速度能跳到平台-------------------------------
        float xVelocity = 0;
        float jumpHeight = 0;
        // For each sampled speed: when the spans overlap and the target is not higher, no jump is
        // needed and every speed gets zero air speed. Otherwise the speed must lift the character
        // by more than the difference in tops, and with overlapping spans that alone is enough.
        for (float jumpSpeed = GameDefine.JumpSpeedDefineInterval; jumpSpeed <= GameDefine.MaxJumpSpeedDefine ; jumpSpeed += GameDefine.JumpSpeedDefineInterval) {
            //---如果重疊，就不用管任何條件了
            if (isXBoundCross && !needJump) {
                _velocityMap_jump_speed.Add(new KeyValuePair<float, float>(jumpSpeed, 0));
                continue;
            }


            xVelocity = 0;
            jumpHeight = GameDefine.GetJumpHeight(GameDefine.DropMathData, jumpSpeed);
            //---判定最高能跳到的高度是否可以構到平台
            if (jumpHeight <= remoteTerrace.rect.yMax - localTerrace.rect.yMax) {
                continue;
            }
            if (isXBoundCross) {//---XBound重疊，就不用判定水平距離
                _velocityMap_jump_speed.Add(new KeyValuePair<float, float>(jumpSpeed, 0));
                continue;
            }



            //---判定目的平台在自己的左右邊，然後獲取檢查用的水平距離
            bool isRemoteRight = remoteTerrace.rect.xMin >= localTerrace.rect.xMax;
            float checkDis = 0;
            if (isRemoteRight) {//-------------------------------平台在右邊
                // Half the gap between the near edges is used. Example: a local right edge of 4
                // and a target left edge of 10 give 3.
                checkDis = (remoteTerrace.rect.xMin - localTerrace.rect.xMax) * 0.5f;
            }
            else {//-------------------------------平台在左邊
                checkDis = (localTerrace.rect.xMin - remoteTerrace.rect.xMax) * 0.5f;
            }


            //---檢查跳到目的的最高地方是否還比自己高
            float checkVelocityHeight = Math.Max(remoteTerrace.rect.yMax, localTerrace.rect.yMax + jumpHeight);//---檢查用高度：目的平台高度 && (自己的高度+跳躍高度)
           
            // The needed air speed comes from DropMathData.mathVelocityXByDistance, given the peak
            // height, the target top and checkDis.
            xVelocity = GameDefine.DropMathData.mathVelocityXByDistance(checkVelocityHeight, remoteTerrace.rect.yMax, checkDis);
            _velocityMap_jump_speed.Add(new KeyValuePair<float, float>(jumpSpeed, xVelocity));
        }


        TerraceLinkData linkData = new TerraceLinkData ();
        linkData.localIsGround = false;
        linkData.localTerrace = localTerrace;
        linkData.remoteTerrace = remoteTerrace;
        linkData._velocityMap_jump_speed = _velocityMap_jump_speed;
        linkData.needJump = needJump;
        linkData.remoteTerraceIsHigher = remoteTerraceIsHigher;

        return linkData;
    }









}
