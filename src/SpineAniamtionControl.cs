/*
 * Wraps the SkeletonAnimation on the same object behind IAnimationControl. Create adds or reuses
 * this component and runs initData, which indexes the animations by name, copies the skeleton
 * color and subscribes to UpdateComplete. After each update, _animation_UpdateComplete moves the
 * End and Event listeners onto whichever AnimationState the SkeletonAnimation now holds, so each
 * request passed to playAnimation gets onPlayEnd when it ends or is replaced, and key events reach
 * both the request's and the component's handlers. Alpha, color and a timed color live in fields
 * and reach the skeleton through checkAndSetColor; static helpers read event frames straight from
 * a SkeletonDataAsset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

[RequireComponent(typeof(SkeletonAnimation))]
public class SpineAnimationControl : CacheGobjTranComponent , IAnimationControl
{
  #region 當前的動作名稱(除錯用)
  /// <summary>
  /// Inspector-visible name of the current request; "Null" after it ends.
  /// </summary>
  [SerializeField]
  private string _logNowAnimName;
  #endregion

  #region 產生SpineAnimationControl(靜態函式)
  /// <summary>
  /// 產生SpineAnimationControl
  /// </summary>
  /// <param name="spineGo">要把SpineAnimationControl丟的GameObject</param>
  /// <param name="showErrLog">沒有SkeletonAnimation時，要不要show Err Log</param>
  /// <returns>失敗會Return Null</returns>
  public static SpineAnimationControl Create( GameObject spineGo , bool showErrLog )
  {
    // Reuses an existing component; initData runs only for a component that has not run it yet.
    SpineAnimationControl instance = spineGo.GetComponent<SpineAnimationControl>();
    // A SkeletonAnimation is required only when a new component must be added; without one the
    // call returns null, logging only if showErrLog is set.
    if( instance == null )
    {
      SkeletonAnimation skeletonAnimation = spineGo.GetComponent<SkeletonAnimation>();
      if( skeletonAnimation == null )
      {
        if( showErrLog )
        {
          Debug.LogError( spineGo.name + "需要有" + typeof( SkeletonAnimation ).Name + "才能使用" + typeof(SpineAnimationControl).Name , spineGo );
        }
        return null;// <- return null
      }

      instance = spineGo.AddComponent<SpineAnimationControl>();
    }

    // A null _animation marks a component whose initData has not run, such as one added outside
    // Create.
    if( instance._animation == null )
    {
      instance.initData();
    }

    return instance;
  }
  #endregion

  #region 產生SkeletonAnimation(繪出Spine檔)
  /// <summary>
  /// 產生SkeletonAnimation(繪出Spine檔)
  /// </summary>
  /// <param name="spineGo">要產生SkeletonAnimation的GameObject</param>
  /// <param name="asset">Spine檔的編輯檔</param>
  public static SkeletonAnimation CreateSkeletonAnimation( GameObject spineGo , SkeletonDataAsset asset )
  {
    // A null object or asset logs and returns null; otherwise SkeletonAnimation.AddToGameObject
    // builds the renderer from the asset.
    if( spineGo == null )
    {
      Debug.LogError( "太早了" , spineGo );
      return null;
    }
    if( asset==null )
    {
      Debug.LogError( "找不到Asset" , spineGo );
      return null;
    }

    return SkeletonAnimation.AddToGameObject( spineGo , asset );
  }
  #endregion

  #region 取得Spine動畫的事件資料(靜態函式)
  /// <summary>
  /// 取得Spine動畫的事件資料
  /// </summary>
  /// <param name="skeletonDataAsset">Spine檔的編輯檔</param>
  /// <param name="animationName">動畫名稱</param>
  /// <returns>失敗會Return Null</returns>
  public static List<SpineEventData> GetSpineEventDatas( SkeletonDataAsset skeletonDataAsset , string animationName )
  {
    Spine.TrackEntry[] allTrack;
    // Same scan, with the track list discarded.
    return GetSpineEventDatas( skeletonDataAsset , animationName , out allTrack );
  }

  /// <summary>
  /// 取得Spine動畫的事件資料
  /// </summary>
  /// <param name="skeletonDataAsset">Spine檔的編輯檔</param>
  /// <param name="animationName">動畫名稱</param>
  /// <param name="allTrack">動畫的所有Track</param>
  /// <returns>失敗會Return Null</returns>
  public static List<SpineEventData> GetSpineEventDatas( SkeletonDataAsset skeletonDataAsset , string animationName , out Spine.TrackEntry[] allTrack )
  {
    // allTrack is an empty array even when null is returned.
    allTrack = new Spine.TrackEntry[0];
    if( skeletonDataAsset == null )
    {
      return null;// <- return
    }
    if( String.IsNullOrEmpty( animationName ) )
    {
      return null;// <- return
    }

    // Plays the animation on a throwaway AnimationState built from the asset, so no object in the
    // scene is touched.
    Spine.AnimationState animState = new Spine.AnimationState( skeletonDataAsset.GetAnimationStateData() );
    animState.SetAnimation( 0 , animationName , false );

    List<SpineEventData> eventDatas = new List<SpineEventData>();
    List<Spine.TrackEntry> tracks = new List<Spine.TrackEntry>();
    int trackIndex = 0;
    // Reads tracks 0, 1 and onward until the first empty one; only track 0 is set above.
    while( true )
    {
      Spine.TrackEntry track = animState.GetCurrent( trackIndex );
      trackIndex++;
      if( track == null )
      {
        break;
      }
      tracks.Add( track );

      Spine.ExposedList<Spine.Timeline> timelines = track.Animation.Timelines;
      for( int i = 0 ; i < timelines.Items.Length ; i++ )
      {
        // Entries that are not event timelines, null ones included, fail the cast and are skipped.
        Spine.EventTimeline eventTimeline = timelines.Items[i] as Spine.EventTimeline;
        if( eventTimeline == null )
        {
          continue;
        }
        // An event timeline without events ends the scan of this track's remaining timelines.
        if( eventTimeline.Events == null || eventTimeline.Events.Length == 0 )
        {
          break;
        }

        // Each key becomes one entry: findIndex is its place in the whole list, eventIndex its
        // place in the timeline, and frameIndex its rounded frame, so 0.5 s gives 15.
        for( int j = 0 ; j < eventTimeline.FrameCount ; j++ )
        {
          Spine.Event spineEvent = eventTimeline.Events[j];
          //以每秒30禎換算觸發的禎數
          eventDatas.Add( new SpineEventData()
          {
            findIndex = eventDatas.Count ,
            eventIndex = j ,
            frameIndex = Mathf.RoundToInt( eventTimeline.Frames[j] * 30f ) ,
            functionName = spineEvent.Data.Name ,
            functionData = spineEvent.String
          } );
        }
      }
    }

    allTrack = tracks.ToArray();
    return eventDatas;
  }
  #endregion

  #region 動畫撥放結束後觸發
  /// <summary>
  /// 動畫Key
  /// </summary>
  public event OnAnimationEventDelegate onAnimationEvent;
  #endregion

  #region 當有換動作名稱
  /// <summary>
  /// 當有換動作名稱
  /// </summary>
  public event Action<SpineAnimationControl> onChangeAnimName;
  #endregion

  #region 取得SkeletonAnimation
  /// <summary>
  /// 取得SkeletonAnimation
  /// </summary>
  public SkeletonAnimation skeletonAnim
  {
    get
    {
      return _animation;
    }
  }
  #endregion

  #region IAnimationControl
  GameObject IAnimationControl.gameObject
  {
    get
    {
      return base.gameObject;
    }
  }

  Transform IAnimationControl.transform
  {
    get
    {
      return base.transform;
    }
  }
  #endregion

  #region 取得目前撥的動作名稱
  /// <summary>
  /// 取得目前撥的動作名稱
  /// </summary>
  public string nowAnimName
  {
    get
    {
      return _playingAnimParam==null?null:_playingAnimParam.animName;
    }
  }
  #endregion

  #region 檢查是否撥放中
  /// <summary>
  /// 檢查是否撥放中
  /// </summary>
  public bool isPlaying
  {
    get
    {
      // True from a successful playAnimation until HandleEnd clears the request.
      return _playingAnimParam != null;
    }
  }
  #endregion

  #region 初始化資料
  /// <summary>
  /// 初始化資料
  /// </summary>
  private void initData()
  {
    // Reset builds the skeleton when it is not there yet; _color then starts as the skeleton's own
    // color.
    _animation = gameObject.GetComponent<SkeletonAnimation>();
    if( _animation.Skeleton == null )
    {
      _animation.Reset();
    }
    if( _animation.skeleton != null )
    {
      _color = new Color( _animation.skeleton.R , _animation.skeleton.G , _animation.skeleton.B , _animation.skeleton.A );
    }
    else
    {
      Debug.LogWarning( typeof( SkeletonAnimation ).Name + "沒有 skeleton 物件！" , CacheGameObject );
    }

    // Indexes the animations present at this time for GetAnimationSec.
    Spine.Animation[] sAnims = _animation.skeleton.Data.Animations.Items;
    for( int i = 0 ; i < sAnims.Length ; i++ )
    {
      _animMap_name_animData.Add( sAnims[i].Name , sAnims[i] );
    }

    // Listeners are attached from the UpdateComplete handler rather than here, so key events are
    // heard only after the first update finishes.
    _animation.UpdateComplete += new Spine.Unity.UpdateBonesDelegate( _animation_UpdateComplete );
  }
  #endregion

  #region 時間顏色到期時還原顏色
  /// <summary>
  /// 時間顏色到期時還原顏色
  /// </summary>
  private void Update()
  {
    if( _animation == null )
    {
      return;// <- return
    }

    // Once Time.time reaches the end time, the -1 sentinel is restored and the base color is
    // reapplied.
    if( _timeColorEndTime != -1 && Time.time >= _timeColorEndTime )
    {
      _timeColorEndTime = -1;
      checkAndSetColor();
    }
  }
  #endregion

  #region 檢查更新是否有換Spine檔
  /// <summary>
  /// 檢查是否有換Spine檔
  /// </summary>
  /// <param name="skeletonRenderer"></param>
  void _animation_UpdateComplete( SkeletonRenderer skeletonRenderer )
  {
    // Same state instance: the listeners are already on it.
    if( _nowAnimState == _animation.state )
    {
      //不須額外的處理
      return;// <- return
    }

    //移除過去所掛的監聽
    if( _nowAnimState != null )
    {
      // Moving the listeners keeps HandleEnd and onAnimationEventFunc attached only to the current
      // state.
      _nowAnimState.End -= HandleEnd;
      _nowAnimState.Event -= onAnimationEventFunc;
    }
    _nowAnimState = _animation.state;
    //掛新的監聽
    if( _nowAnimState != null )
    {
      _nowAnimState.End += HandleEnd;
      _nowAnimState.Event += onAnimationEventFunc;
    }
    // The stored or timed color is reapplied whenever the state changes.
    checkAndSetColor();
  }
  #endregion

  #region 取得SpineRoot的座標
  /// <summary>
  /// 取得SpineRoot的座標
  /// </summary>
  /// <param name="worldElseLocalPos">回傳世界座標（或是區域座標）</param>
  /// <param name="faceRight">人物有沒有朝向右邊 (水平反轉了嗎? ) </param>
  /// <returns>區域或是世界座標</returns>
  public Vector2 getSpineRootPos( bool worldElseLocalPos , bool faceRight )
  {
    // 本地座標
    _tRootPos.Set( _animation.Skeleton.RootBone.WorldX , _animation.Skeleton.RootBone.WorldY , 0 );

    //區域縮放
    _tRootPos.x *= CacheTransform.localScale.x;
    // Uses this object's own localScale only: a root x of 2 with scale 0.5 gives 1, turned to -1
    // when not facing right, then the object's position is added for world coordinates; z is
    // dropped on return.
    _tRootPos.y *= CacheTransform.localScale.y;

    //鏡射
    if( !faceRight )//不朝向右
    {
      _tRootPos.x *= -1;
    }

    //世界（絕對）座標
    if( worldElseLocalPos )
    {
      _tRootPos += CacheTransform.position;
    }

    return _tRootPos;
  }
  #endregion

  #region 動畫撥放結束後
  /// <summary>
  /// 動畫撥放結束後
  /// </summary>
  /// <param name="state"></param>
  /// <param name="trackIndex"></param>
  private void HandleEnd( Spine.AnimationState state , int trackIndex )
  {
    //自己的監聽又被呼叫回來啦
    if( _playingAnimParam == null )
    {
      // No request to close: it already ended, or the animation was not started through
      // playAnimation.
      return;// <- return
    }

    //被強制撥放打斷
    bool isCancel = _cancelPlay;
    _cancelPlay = false;
    // The request is cleared before onPlayEnd runs, so a playAnimation call made from inside the
    // callback is not undone afterwards; the cancel flag is read and reset first for the same
    // reason.
    PlayAnimParam tParam = _playingAnimParam;
    _playingAnimParam = null;
    _logNowAnimName = "Null";

    if( tParam.onPlayEnd != null )
    {
      // The second argument is the AnimationState's ToString text.
      tParam.onPlayEnd( this , state.ToString() , isCancel );
    }
  }
  #endregion

  #region 是否為動畫名稱
  /// <summary>
  /// 是否為動畫名稱(簡化版)
  /// </summary>
  /// <param name="animEnum">動畫名稱</param>
  /// <returns>該動畫名稱存在</returns>
  public bool hadAnimationName( AnimNameEnum animEnum )
  {
    // The enum member's name must equal the Spine animation name.
    return hadAnimationName( animEnum.ToString() );
  }

  /// <summary>
  /// 是否為動畫名稱
  /// </summary>
  /// <param name="animName">動畫名稱</param>
  /// <returns>該動畫名稱存在</returns>
  public bool hadAnimationName( string animName )
  {
    return HadAnimationName( _animation , animName );
  }
  /// <summary>
  /// [靜態函式]是否為動畫名稱
  /// </summary>
  /// <param name="animation">查詢的Spine動畫器</param>
  /// <param name="animName">動畫名稱</param>
  /// <returns>該動畫名稱存在</returns>
  public static bool HadAnimationName( SkeletonAnimation animation , string animName )
  {
    if( animation == null )
    {
      return false;// <- return
    }
    if( String.IsNullOrEmpty( animName ) )
    {
      return false;// <- return
    }
    if( animation.state == null )
    {
      // A missing state is built by Reset; if it is still missing, the name counts as absent.
      animation.Reset();
      if( animation.state == null )
      {
        return false;// <- return
      }
    }

    return ( animation.state.Data.SkeletonData.FindAnimation( animName ) != null );
  }
  #endregion

  #region 該動畫是否有包含該Key Frame名稱
  /// <summary>
  /// 該動畫是否有包含該Key Frame名稱
  /// </summary>
  /// <param name="animName">動畫名稱</param>
  /// <param name="keyEventName">key event name</param>
  /// <returns>此動畫檔內有此key event名稱</returns>
  public bool HaveKeyFrameEvent( string animName , string keyEventName )
  {
    #region 沒做過暫存，撈一次動畫檔中的所有事件
    // The event cache holds one animation's events and is filled again for another animName.
    if( _eventDatas == null || _eventDatasAnimName != animName )
    {
      // These guards run only when the cache is being refilled; a cache hit goes straight to the
      // search.
      if( _animation == null )
      {
        return false;
      }
      if( String.IsNullOrEmpty( keyEventName ) )
      {
        return false;
      }
      if( _animation.state == null )
      {
        _animation.Reset();
        if( _animation.state == null )
        {
          return false;
        }
      }
      //撈資料
      _eventDatas = GetSpineEventDatas( _animation.skeletonDataAsset , animName );
      // _eventDatas is left null here, so the next call scans again.
      if( _eventDatas == null )
      {
        return false;
      }
      _eventDatasAnimName = animName;
    }
    #endregion

    if( _eventDatas.Count == 0 )
    {
      return false;
    }

    for( int i = 0 ; i < _eventDatas.Count ; i++ )
    {
      // Matches on each event's name; the event string is not checked.
      if( _eventDatas[i].functionName == keyEventName )
      {
        return true;
      }
    }
    return false;
  }
  #endregion

  #region 播放動畫
  /// <summary>
  /// 該動畫撥放封包是否正在撥放中
  /// </summary>
  /// <param name="param">檢查動畫封包</param>
  /// <returns>是否為使用該撥放封包要求撥放的動畫</returns>
  public bool checkIsPlayingParam( PlayAnimParam param )
  {
    // Compares by reference, not by contents.
    return _playingAnimParam == param;
  }

  /// <summary>
  /// 撥放動畫
  /// </summary>
  /// <param name="param">撥放動畫資料</param>
  /// <returns>true:立即撥放,false:查無此動畫名稱</returns>
  public bool playAnimation( PlayAnimParam param )
  {
    #region 是否有辦法立刻撥放
    // Returns true when the request is playing, including a repeat of the one already playing;
    // otherwise calls the request's onPlayEnd with a null state and cancelled true, then returns
    // false.
    bool isCanPlay = true;
    if( _animation == null )
    {
      Debug.LogError( "沒有 SkeletonAnimation 還要求撥放動作：" + param.animName , this );
      isCanPlay = false;
    }
    #endregion

    #region 要求撥放同個動畫封包兩次
    if( _playingAnimParam != null )
    {
      // The same request object already playing is left running untouched, even with
      // resetWhenSameAnim.
      if( _playingAnimParam == param )
      {
        return true;// <- return
      }
    }
    #endregion

    #region 是否包含此動畫名
    if( isCanPlay )
    {
      if( param == null || !hadAnimationName( param.animName ) )
      {
        isCanPlay = false;
      }
    }
    #endregion

    #region 動畫設定不立即撥放
    if( !isCanPlay )
    {
      if( param != null && param.onPlayEnd != null )
      {
        param.onPlayEnd( this , null , true );
      }
      return false;// <- return
    }
    #endregion
    //=========================================================================
    // 後面保證會撥放
    //=========================================================================
    #region 是否會換動作名稱(需立即撥放)
    bool haveToChangePlay = _animation.AnimationName != param.animName;
    #endregion

    #region 強制撥放將中斷List內的所有動畫
    // Unhooking HandleEnd and clearing the name makes the assignment below restart the animation
    // even when the name is the same; the cleared one is reported as cancelled further down.
    // HandleEnd is attached again for the animation that follows.
    if( param.resetWhenSameAnim )
    {
      _animation.state.End -= HandleEnd;
      _animation.AnimationName = null;
      _animation.state.End += HandleEnd;
    }
    #endregion

    #region 是否Loop
    // A loop change goes through Reset; if that replaces the AnimationState, the next
    // UpdateComplete moves the listeners onto it.
    if( _animation.loop != param.loop )
    {
      _animation.loop = param.loop;
      _animation.Reset();
    }
    #endregion

    #region 撥放
    // Kept apart from _playingAnimParam because HandleEnd below clears that field.
    _newParam = param;

    //要先放下，撥放回呼會檢查
    //通知被強制撥放打斷
    if( isCanPlay && _playingAnimParam != null )
    {
      // Flags the previous request for a cancelled onPlayEnd; it is set only when one is still
      // active.
      _cancelPlay = true;
    }
    if( _animation.AnimationName != param.animName )
    {
      // If Spine raises End for the replaced entry here, HandleEnd closes the old request as
      // cancelled and clears the flag, so the call below is skipped.
      _animation.AnimationName = param.animName;
    }
    // No End came for the replaced request (the same name plays on, or reset cleared it
    // unheard), so it ends here as cancelled and the flag does not carry over to the new one.
    if( _cancelPlay )
    {
      HandleEnd( _animation.state , 0 );
    }
    _playingAnimParam = _newParam;
    _logNowAnimName = _newParam.animName;

    //不要用dispatch觸發，已經確定要撥放了
    if( haveToChangePlay && onChangeAnimName != null )
    {
      // Fires only when the name differs from what was set before this call, so restarting the
      // same name stays silent.
      onChangeAnimName( this );
    }

    return true;
    #endregion
  }
  #endregion

  #region Spine動畫的KeyEvent觸發
  /// <summary>
  /// Spine動畫的KeyEvent觸發
  /// </summary>
  /// <param name="state">監聽的State</param>
  /// <param name="trackIndex">index</param>
  /// <param name="e">事件資料內容 , data的string值在spine (function),object值在spine (data.args)</param>
  private void onAnimationEventFunc( Spine.AnimationState state , int trackIndex , Spine.Event e )
  {
    // The request's own handler runs before the component-wide one; both get the event's name and
    // its string.
    if( _playingAnimParam != null && _playingAnimParam.onAnimationEvent != null )
    {
      _playingAnimParam.onAnimationEvent( 
        this ,
        state.ToString() ,
        e.Data.Name ,
        e.String );
    }

    if( onAnimationEvent != null )
    {
      onAnimationEvent( 
        this ,
        state.ToString() ,
        e.Data.Name ,
        e.String );
    }
  }
  #endregion



  #region 是否要顯示
  /// <summary>
  /// 是否要顯示
  /// </summary>
  /// <param name="show">true:要顯示 ,false:要隱藏</param>
  /// <param name="useTween">有沒有要使用Tween</param>
  /// <param name="stopTweenWhanSameValTweening">值跟目標一樣時，停止Tween</param>
  /// <param name="setAlphaValWhenHide">隱藏的時候要不要設定透明度的值</param>
  public void setShow( bool show , bool useTween , bool stopTweenWhanSameValTweening = false , float setAlphaValWhenHide = 0 )
  {
    //檢查資料不須更新
    if( show )
    {
      //要顯示，檢查價質是否要動
      if( alpha == 1 )
      {
        //與目前值一樣(刷性頂)
        if( _tweenAlpha == null || !_tweenAlpha.enabled )
        {
          //終止
          return;// <- return
        }
      }
      // A running tween toward the same target is left alone, unless stopTweenWhanSameValTweening
      // is set with no tween requested, which snaps to the target at once.
      if( _tweenAlpha != null && _tweenAlpha.enabled && _tweenAlpha.to == 1 )
      {
        //與追蹤目標一樣
        if( stopTweenWhanSameValTweening && !useTween )
        {
          //說要與目標直一樣時就立刻更新的
          _tweenAlpha.enabled = false;
          _tweenAlpha = null;
          alpha = 1;
        }
        return;// <- return
      }
    }
    else
    {
      //說要隱藏
      if( alpha == setAlphaValWhenHide )
      {
        //與目前值一樣(刷性頂)
        if( _tweenAlpha == null || !_tweenAlpha.enabled )
        {
          //終止
          return;// <- return
        }
      }
      if( _tweenAlpha != null && _tweenAlpha.enabled && _tweenAlpha.to == setAlphaValWhenHide )
      {
        //與追蹤目標一樣
        if( stopTweenWhanSameValTweening && !useTween )
        {
          //說要與目標直一樣時就立刻更新的
          _tweenAlpha.enabled = false;
          _tweenAlpha = null;
          alpha = setAlphaValWhenHide;
        }
        return;// <- return
      }
    }

    // Reached only when the target differs from the current value or from a running tween's
    // target: it tweens over 0.3 s from the current alpha, so hiding with setAlphaValWhenHide 0.5
    // goes from 1 to 0.5; an inactive object jumps straight to the target.
    if( useTween && gameObject.activeInHierarchy )
    {
      //產生Tween動畫
      _tweenAlpha = TweenFloatValue.Begin( CacheGameObject , .3f , alpha , show ? 1 : setAlphaValWhenHide , delegate( float val )
      {
        alpha = val;
      } );
    }
    else
    {
      //直接顯示
      alpha = show ? 1 : setAlphaValWhenHide;
    }
  }
  #endregion

  #region 強制更新,跳時間
  /// <summary>
  /// 強制更新,跳時間
  /// </summary>
  /// <param name="sec">跳時間</param>
  public void addUpdateSec( float sec )
  {
    // Advances the animation by sec at once, outside the normal frame update.
    _animation.Update( sec );
  }
  #endregion

  #region 修改時間流速
  /// <summary>
  /// 修改時間流速
  /// <para>值越小動畫播放速度越慢，大於等於0</para>
  /// </summary>
  public float timeScale
  {
    get
    {
      return _animation.timeScale;
    }
    set
    {
      // Negative speeds clamp to 0, which pauses the animation.
      if( value < 0 )
      {
        value = 0;
      }
      _animation.timeScale = value;
    }
  }
  #endregion

  #region 透明度
  /// <summary>
  /// 透明度
  /// </summary>
  public float alpha
  {
    set
    {
      // Clamped to 0..1, so 1.4 becomes 1; written straight to the skeleton, so it shows even
      // while a timed color is active.
      if( value > 1 )
      {
        value = 1;
      }
      else if( value < 0 )
      {
        value = 0;
      }
      _color.a = value;
      _animation.Skeleton.A = value;
    }
    get
    {
      return _color.a;
    }
  }
  #endregion

  #region 顏色
  /// <summary>
  /// 顏色
  /// </summary>
  public Color color
  {
    set
    {
      //檢查數值
      if( value.r < 0 )
      {
        value.r = 0;
      }
      else if( value.r > 1 )
      {
        value.r = 1;
      }
      if( value.g < 0 )
      {
        value.g = 0;
      }
      else if( value.g > 1 )
      {
        value.g = 1;
      }
      if( value.b < 0 )
      {
        value.b = 0;
      }
      else if( value.b > 1 )
      {
        value.b = 1;
      }
      if( value.a < 0 )
      {
        value.a = 0;
      }
      else if( value.a > 1 )
      {
        value.a = 1;
      }
      // Each channel is clamped to 0..1 above; the new color reaches the skeleton only when no
      // timed color is active.
      _color = value;
      checkAndSetColor();
    }
    get
    {
      return _color;
    }
  }
  #endregion

  #region 設定時間顏色
  /// <summary>
  /// 設定時間顏色
  /// </summary>
  /// <param name="color">顏色</param>
  /// <param name="sec">秒</param>
  public void setTimeColor( Color color , float sec )
  {
    _timeColor = color;
    // sec counts from now, so a call at Time.time 10 with 0.2 holds the timed color until 10.2; a
    // later call replaces both the color and the end time.
    _timeColorEndTime = Time.time + sec;
    checkAndSetColor();
  }
  #endregion

  #region 檢查與封包切換顏色
  /// <summary>
  /// 檢查與封包切換顏色
  /// </summary>
  private void checkAndSetColor()
  {
    // -1 marks no timed color.
    if( _timeColorEndTime == -1 )
    {
      _animation.Skeleton.SetColor( _color );
    }
    else
    {
      _animation.Skeleton.SetColor( _timeColor );
    }
  }
  #endregion

  #region 尋找骨架
  /// <summary>
  /// 尋找骨架
  /// </summary>
  /// <param name="boneName">尋找的骨骼名稱</param>
  /// <returns>失敗會Return NULL</returns>
  public Spine.Bone FindBone( string boneName )
  {
    if( _animation != null )
    {
      // Null when there is no SkeletonAnimation or no bone with that name.
      return _animation.skeleton.FindBone( boneName );
    }
    return null;
  }
  #endregion

  #region 取得動畫秒數
  /// <summary>
  /// 取得動畫秒數
  /// </summary>
  /// <param name="animName">動畫名稱</param>
  /// <returns>動畫存在會Return Sec</returns>
  public float GetAnimationSec( string animName )
  {
    // Looks in the map filled by initData; unknown names give 0 s.
    if( !_animMap_name_animData.ContainsKey( animName ) )
    {
      return 0f;// <- return 0
    }
    return _animMap_name_animData[animName].Duration;
  }
  #endregion

  #region 該皮膚是否存在
  /// <summary>
  /// 該皮膚是否存在
  /// </summary>
  /// <param name="skinName">皮膚名稱（控制）</param>
  /// <returns>皮膚存在</returns>
  public bool hadSkin( string skinName )
  {
    return _animation.skeleton.Data.FindSkin( skinName ) != null;
  }
  #endregion

  #region 設定皮膚
  /// <summary>
  /// 設定皮膚
  /// </summary>
  /// <param name="skinName">皮膚名稱（控制）</param>
  public void setSkin( string skinName )
  {
    //再次更新皮膚不會再次呼叫Reset
    this._animation.initialSkinName = skinName;
    // initialSkinName keeps the skin across a later Reset, while SetSkin changes the live skeleton
    // now.
    this._animation.skeleton.SetSkin( skinName );
  }
  #endregion

  #region 重置Spine動畫器
  /// <summary>
  /// 重置Spine動畫器
  /// </summary>
  public void resetSpine()
  {
    // If Reset replaces the AnimationState, the listeners follow it at the next UpdateComplete.
    _animation.Reset();
  }
  #endregion

  #region 成員
  /// <summary>動畫名稱對照物件</summary>
  private Dictionary<string , Spine.Animation> _animMap_name_animData = new Dictionary<string , Spine.Animation>();
  /// <summary>追蹤骨架</summary>
  private SkeletonAnimation _animation;
  /// <summary>
  /// The AnimationState that currently holds this component's End and Event listeners.
  /// </summary>
  private Spine.AnimationState _nowAnimState;

  /// <summary>
  /// Scratch vector reused by getSpineRootPos.
  /// </summary>
  private Vector3 _tRootPos = Vector3.zero;
  /// <summary>
  /// 播放中的資料
  /// </summary>
  private PlayAnimParam _playingAnimParam;
  /// <summary>
  /// 動畫事件資料暫存
  /// </summary>
  private List<SpineEventData> _eventDatas;
  /// <summary>
  /// Animation name whose events are in _eventDatas.
  /// </summary>
  private string _eventDatasAnimName;
  /// <summary>
  /// 是否撥放強制打斷
  /// </summary>
  private bool _cancelPlay;

  /// <summary> alpha變動追蹤器 </summary>
  private TweenFloatValue _tweenAlpha;

  private float _tRootPosX;
  private float _tRootPosY;

  /// <summary>目標動畫封包</summary>
  private PlayAnimParam _newParam;
  /// <summary> 目前顏色 </summary>
  private Color _color;
  /// <summary> 時間修正顏色 </summary>
  private Color _timeColor;
  /// <summary> 時間修正顏色的結束時間 </summary>
  private float _timeColorEndTime = -1;
  #endregion
}
#region Spine事件常駐的資料
/// <summary>
/// Spine事件常駐的資料
/// </summary>
[Serializable]
public class SpineEventData
{
  /// <summary>
  /// 找到此事件的索引值
  /// </summary>
  public int findIndex;
  /// <summary>
  /// 事件的index
  /// </summary>
  public int eventIndex;
  /// <summary>
  /// frame index(觸發的禎數)
  /// </summary>
  public int frameIndex;
  /// <summary>
  /// 事件名稱 (spine功能名稱)
  /// </summary>
  public string functionName;
  /// <summary>
  /// (spine functionData)
  /// </summary>
  public string functionData;
}
#endregion
