/*
 * Runs a multi-phase boss skill: the monster flies off one side of the arena, crosses an enlarged
 * background layer, returns at the hero's height with an active bite collider and, if it catches
 * the hero, hides them and spits them back out. onExecuteSkill sets up state and the hit-event
 * handlers. onFixedUpdate then moves _step from GoOut through AtBackground and WaitScale to
 * Swallow, and onSwallowAnimEndFunc runs the Vomit phase as a coroutine. The two hit handlers act
 * only during Swallow. onEndExecute undoes the temporary changes and brings back the hero, camera
 * and UI if the skill ends while the hero is still hidden.
 */
using UnityEngine;
using System.Collections;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class BattleSkillData_Swallow : BaseBattleSkillData
{
	/// <summary>
	/// Key under which the turning, invulnerability, scale and terrace entries are registered, so
	/// onEndExecute can remove those entries by the same key.
	/// </summary>
	private const string _DescKey = "鯤鵬吞食技能需求";

	private const float _MinLimitXOnBackground = -50;

	private const float _MaxLimitXOnBackground = 70;

	/// <summary>
	/// Body margin. moveToFaceDirFunc keeps moving until the position is this far past its limit,
	/// and GoOut also pushes the limit out by this value times addedViewScale.
	/// </summary>
	private const float _Length = 15;

	// 依怪物大小決定
	private const float _MouthHeight = 2.5f;

	// 怪物背景中的縮放
	private const float _BigScale = 2;

	/// <summary>
	/// Current phase. onFixedUpdate advances it, a delayed callback moves it from WaitScale to
	/// Swallow, and the hit handlers read it to decide whether to act.
	/// </summary>
	private StepEnum _step;
	private bool _onExecuteFaceRight;	// 紀錄執行時的怪物面向
	private HeroControl _heroCtrlOnHide;	// 被隱藏的玩家角色（被吃進去的）
	private bool _hadEatHero = false;	// 紀錄有吃到玩家
	/// <summary>
	/// Sorting layer and order saved at execute time. The background and foreground phases
	/// overwrite them, and onEndExecute puts these back.
	/// </summary>
	private GameSortingLayerEnum _orgSortLayer;
	private int _orgSortLayerOrder;
	private UIControl _uiCtrl;

	private PlayAnimParam  _moveAnim = new PlayAnimParam(AnimNameEnum.AP011_fly, null)
	{
		loop = true,
	};

	/// <summary>
	/// Separate looping fly animation used only while the monster crosses the background.
	/// </summary>
	private PlayAnimParam  _backgroundMoveAnim = new PlayAnimParam("AP011_fly_2", null)
	{
		loop = true,
	};

	#region ========== Main ==========
	protected override void onExecuteSkill()
	{
		// Turning and invulnerability are registered under _DescKey, and onEndExecute removes both
		// by that key.
		this.monsterOwner.canTurnRoundVal.setData(_DescKey, 3);
		this.monsterOwner.setCantHurt(true, _DescKey);

		this._step = StepEnum.GoOut;

		this.owner.animCtrl.playAnimation(this._moveAnim);
		this._onExecuteFaceRight = this.owner.faceRight;

		// These handlers must be removed again in onEndExecute, or later hits on the same collider
		// would still call into this instance.
		this.mainColliderPack.hitData.OnBeforeHitHeroEvent += this.OnBeforeHitHeroEvent;
		this.mainColliderPack.hitData.OnAfterHitHeroEvent += this.OnAfterHitHeroEvent;

		this._hadEatHero = false;
		this._orgSortLayer = this.owner.sortLayer;
		this._orgSortLayerOrder = this.owner.sortLayerOrder;

		this._timeOutSec = 30;
		this._uiCtrl = UIManager.Singleton.Get<UIControl>();
	}

	/// <summary>
	/// Cleanup shared by normal and early endings. It brings back the hero, camera and UI only when
	/// the hero was swallowed. It then removes the _DescKey entries, resets sorting and depth,
	/// unhooks the hit handlers and turns off the bite collider.
	/// </summary>
	protected override void onEndExecute()
	{
		// 漸變判斷失敗時，恢復回來
		GameGlobal.m_bCameraMove = false;

		// The hero was swallowed but the vomit ending did not restore everything.
		if(this._hadEatHero)
		{
			if(this._heroCtrlOnHide != null && this._heroCtrlOnHide.CacheGameObject.activeSelf == false)
			{
				this._heroCtrlOnHide.CacheGameObject.SetActive(true);
			}
			if(GameCameraFollow.Inst.enabled == false)
			{
				GameCameraFollow.Inst.enabled = true;
			}
			// In the Vomit step the coroutine has already called Show before its first yield, so
			// Show runs here only when the skill ends earlier.
			if(this._step != StepEnum.Vomit && this._uiCtrl != null)
			{
				this._uiCtrl.Show();
			}
		}

		this.owner.animCtrl.color = Color.white;
		this.monsterOwner.canTurnRoundVal.removeData (_DescKey);
		this.owner.viewScaleVal.RemoveVal(_DescKey);
		this.monsterOwner.animScaleVal.RemoveVal(_DescKey);
		this.owner.sortLayer = this._orgSortLayer;
		this.owner.sortLayerOrder = this._orgSortLayerOrder;
		this.monsterOwner.setCantHurt(false, _DescKey);

		this.mainColliderPack.hitData.OnBeforeHitHeroEvent -= this.OnBeforeHitHeroEvent;
		this.mainColliderPack.hitData.OnAfterHitHeroEvent -= this.OnAfterHitHeroEvent;

		Vector3 ownerPos = this.owner.CacheTransform.position;
		// The background phase places the monster at z = 20. If the skill ends before the return
		// phase sets z back to 0, this pulls it onto the play plane.
		if(ownerPos.z != 0)
		{
			ownerPos.z = 0;
			this.owner.CacheTransform.position = ownerPos;
		}

		// 解除攻擊
		this.mainColliderPack.hitData.gameObject.SetActive(false);

		// Same string as _DescKey, matching the setData call made on arrival in the background.
		this.monsterOwner.hideContainTerraceVal.removeData ("鯤鵬吞食技能需求");
	}

	protected override void onDoCtoEvent(HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack) {}
	#endregion

	#region ========== Step 2 收嘴，咬到 Hero 時的事件 ==========
	private void OnBeforeHitHeroEvent()
	{
		// Hits during other steps are ignored. The collider is already active during WaitScale, so
		// this check also filters out that one-second window.
		if(this._step != StepEnum.Swallow) { return; }

		// 移除界面（不能選擇技能）
		if(this._uiCtrl != null)
		{
			this._uiCtrl.BreakSpecialSkill();
		}
	}

	/// <summary>
	/// Commits the swallow on the first hit in Swallow, unless m_bChangeBigSkill is set. Turning
	/// off the collider stops further hits. The step stays Swallow, so onFixedUpdate keeps flying
	/// the monster off-screen with the hero hidden.
	/// </summary>
	private void OnAfterHitHeroEvent()
	{
		if(this._step != StepEnum.Swallow) { return; }

		if (GameGlobal.m_bChangeBigSkill)
		{
			return;
		}

		GameGlobal.m_bCameraMove = true;

		this.mainColliderPack.hitData.gameObject.SetActive(false);

		this._hadEatHero = true;
		// The hero is kept here so that onSwallowAnimEndFunc and onEndExecute reactivate this same
		// object.
		this._heroCtrlOnHide = MapUtility.HeroCtrl;
		if(this._heroCtrlOnHide != null)
		{
			this._heroCtrlOnHide.CacheGameObject.SetActive(false);
		}

		GameCameraFollow.Inst.enabled = false;			// 鏡頭關閉跟隨
		if(this._uiCtrl != null)
		{
			this._uiCtrl.Hide();
		}
		// Plays the eat animation, _animNames[1]. When it finishes, onEatAnimEnd switches back to
		// the looping fly animation.
		this.owner.animCtrl.playAnimation(new PlayAnimParam(this._animNames[1], onEatAnimEnd));
	}

	private void onEatAnimEnd(IAnimationControl ctrl, string animName, bool isCancle)
	{
		this.owner.animCtrl.playAnimation(this._moveAnim);
	}
	#endregion

	/// <summary>
	/// Moves the owner one frame step toward its current facing, at flyVelocity times
	/// Time.deltaTime, and returns true once the body has cleared limitX by _Length. Example,
	/// facing right with limitX 100: at x 110 the test is 110 - 15 = 95 &lt; 100, so it moves and
	/// returns false. At x 115 the test gives 100, which is not below 100, so it returns true
	/// without moving.
	/// </summary>
	private bool moveToFaceDirFunc(float limitX, ref Vector3 nowPos)
	{
		if(this.owner.faceRight == true)			// 向右面要往右邊跑
		{
			if(nowPos.x - _Length < limitX)		// 整隻 進 >= 右側，反向
			{
				nowPos.x += this.monsterOwner.flyVelocity * Time.deltaTime;
				this.owner.setPosition(nowPos);
			}
			else
			{
				return true;
			}
		}
		else
		{
			if(nowPos.x + _Length > limitX)		// 整隻 進 <= 左側，反向
			{
				nowPos.x -= this.monsterOwner.flyVelocity * Time.deltaTime;
				this.owner.setPosition(nowPos);
			}
			else
			{
				return true;
			}
		}
		return false;
	}


	protected override void onFixedUpdate()
	{
		// 往出生面向背景靠近
		if(this._step == StepEnum.GoOut)
		{
			// Flies off the side the monster faced at execute time. The limit is that side's
			// fighting wall, or the camera edge when there are no walls, pushed outward by _Length
			// times addedViewScale.
			Vector3 nowPos = this.owner.CacheTransform.position;
			float limitX = 0;
			if(this._onExecuteFaceRight == true)			// 向右面要往右邊跑
			{
				if(MapUtility.GetFightingWalls(false) != null)
				{
					limitX = MapUtility.GetFightingWalls(false)[1].wallTrans.position.x;
				}
				else
				{
					limitX = GameCameraFollow.Inst.CacheTransform.position.x + GameCameraFollow.Inst.takeWidth * 0.5f;
				}
				limitX = limitX + _Length * this.owner.addedViewScale;
			}
			else
			{
				if (MapUtility.GetFightingWalls(false) != null)
				{
					limitX = MapUtility.GetFightingWalls(false)[0].wallTrans.position.x;
				}
				else
				{
					limitX = GameCameraFollow.Inst.CacheTransform.position.x - GameCameraFollow.Inst.takeWidth * 0.5f;
				}
				limitX = limitX - _Length * this.owner.addedViewScale;
			}

			if(this.moveToFaceDirFunc(limitX, ref nowPos))
			{
				// 到場景裡
				this._step = StepEnum.AtBackground;

				// On arrival the monster is sent behind the scene, placed at the far background
				// edge facing back across, and its animation is enlarged by _BigScale.
				this.owner.sortLayer = GameSortingLayerEnum.Background;
				this.owner.sortLayerOrder = -70;

				if(this._onExecuteFaceRight == true)	// 向右面要往右邊跑
				{
					// A monster that started facing right reappears at x 70 facing left, so the
					// background pass runs opposite to the exit direction.
					nowPos.x = _MaxLimitXOnBackground;
					this.owner.faceRight = false;
				}
				else
				{
					nowPos.x = _MinLimitXOnBackground;
					this.owner.faceRight = true;
				}
				nowPos.y = 5;
				nowPos.z = 20;
				this.owner.setPosition(nowPos);
				this.monsterOwner.animScaleVal.AddVal(_DescKey, _BigScale);
				this.owner.animCtrl.playAnimation(this._backgroundMoveAnim);
				this.monsterOwner.hideContainTerraceVal.setData("鯤鵬吞食技能需求", 3);
			}
			return;
		}
		
		// 在場景裡移動
		if(this._step == StepEnum.AtBackground)
		{
			Vector3 nowPos = this.owner.CacheTransform.position;
			// Crosses to the other background edge: -50 if it started facing right, 70 otherwise.
			float limitX = this._onExecuteFaceRight == true ? _MinLimitXOnBackground : _MaxLimitXOnBackground;
			if(this.moveToFaceDirFunc(limitX, ref nowPos))
			{
				// 開啟攻擊範圍
				this.owner.viewScaleVal.AddVal(_DescKey, _BigScale);
				this.monsterOwner.animScaleVal.RemoveVal(_DescKey);
				this.owner.setPosition(nowPos);
				// Facing returns to the execute-time direction for the return attack. SetData
				// reads the facing, so this must come before it.
				this.monsterOwner.faceRight = this._onExecuteFaceRight;
				this.owner.animCtrl.playAnimation(
					new PlayAnimParam(this._animNames[0], null)
					{
						loop = true,
					});

				this.mainColliderPack.hitData.SetData(this.mainColliderPack.hitData.gameObject, this.mainColliderPack.colliderData, this.skillData, HitCollider.AttackerEnum.Monster, this.owner.faceRight == false);
				this.mainColliderPack.hitData.gameObject.SetActive(true);

				// 嘴到玩家生成處
				nowPos.z = 0;
				// Starts 30 units outside the wall behind it, so that it flies in toward its
				// facing.
				if(this.monsterOwner.faceRight == true)  // 往左側
				{
					if (MapUtility.GetFightingWalls(false) != null)
					{
						nowPos.x = MapUtility.GetFightingWalls(false)[0].wallTrans.position.x - 30;
					}
					else
					{
						nowPos.x = GameCameraFollow.Inst.CacheTransform.position.x - GameCameraFollow.Inst.takeWidth * 0.5f - 30;
					}
				}
				else
				{
					if (MapUtility.GetFightingWalls(false) != null)
					{
						nowPos.x = MapUtility.GetFightingWalls(false)[1].wallTrans.position.x + 30;
					}
					else
					{
						nowPos.x = GameCameraFollow.Inst.CacheTransform.position.x + GameCameraFollow.Inst.takeWidth * 0.5f + 30;
					}
				}
				// Puts the monster _MouthHeight times _BigScale below the hero's centre, 2.5 × 2 =
				// 5 units, so the mouth lines up with the hero.
				nowPos.y = MapUtility.HeroCtrlTrans.position.y + GameDefine.HeroCenterOffset.y - _MouthHeight * _BigScale;
				// During WaitScale neither movement nor the hit handlers act. After one second the
				// delayed callback switches to Swallow.
				this._step = StepEnum.WaitScale;
				this.owner.CacheTransform.position = nowPos;
				ExtendMethod.Invoke(this.owner, () =>
					{
						this._step = StepEnum.Swallow;
					}, 1);

				this.owner.sortLayer = GameSortingLayerEnum.Foreground;
				this.owner.sortLayerOrder = 0;
			}
			return;
		}

		// 往家的方向移動（被撞到時會停止移動）
		if(this._step == StepEnum.Swallow)
		{
			Vector3 nowPos = this.owner.CacheTransform.position;
			float limitX = 0;
			// The return attack runs until 30 units past the wall, or past the camera edge, on the
			// execute-time side, plus the _Length margin added by moveToFaceDirFunc.
			if(this._onExecuteFaceRight == true)			// 向右面要往右邊跑
			{
				if (MapUtility.GetFightingWalls(false) != null)
				{
					limitX = MapUtility.GetFightingWalls(false)[1].wallTrans.position.x;
				}
				else
				{
					limitX = GameCameraFollow.Inst.CacheTransform.position.x + GameCameraFollow.Inst.takeWidth * 0.5f;
				}
				limitX += 30;
			}
			else
			{
				if (MapUtility.GetFightingWalls(false) != null)
				{
					limitX = MapUtility.GetFightingWalls(false)[0].wallTrans.position.x;
				}
				else
				{
					limitX = GameCameraFollow.Inst.CacheTransform.position.x - GameCameraFollow.Inst.takeWidth * 0.5f;
				}
				limitX -= 30;
			}

			if(this.moveToFaceDirFunc(limitX, ref nowPos))
			{
				// Setting Vomit stops onFixedUpdate from moving the monster further, and the
				// coroutine takes over.
				this._step = StepEnum.Vomit;
				this.owner.StartCoroutine(this.onSwallowAnimEndFunc());
			}
			return;
		}
	}

	/// <summary>
	/// Vomit phase. It drops the view scale, moves the monster just outside the wall it faces and
	/// flips its facing. If nothing was eaten, it ends after one second. Otherwise it brings back
	/// the hero and the boss UI, waits one second and turns camera follow back on before ending.
	/// </summary>
	private IEnumerator onSwallowAnimEndFunc()
	{
		// 回復漸變
		this.owner.viewScaleVal.RemoveVal(_DescKey);

		Vector3 setPos = this.owner.CacheTransform.position;
		this.owner.animCtrl.playAnimation(this._moveAnim);

		if(this.owner.faceRight == true)		// 向右面要往左邊跑
		{
			if (MapUtility.GetFightingWalls(false) != null)
			{
				setPos.x = MapUtility.GetFightingWalls(false)[1].wallTrans.position.x + 30;
			}
			else
			{
				setPos.x = GameCameraFollow.Inst.CacheTransform.position.x + GameCameraFollow.Inst.takeWidth * 0.5f + 30;
			}
			this.owner.setPosition(setPos);
			this.owner.faceRight = false;
		}
		else
		{
			if (MapUtility.GetFightingWalls(false) != null)
			{
				setPos.x = MapUtility.GetFightingWalls(false)[0].wallTrans.position.x - 30;
			}
			else
			{
				setPos.x = GameCameraFollow.Inst.CacheTransform.position.x - GameCameraFollow.Inst.takeWidth * 0.5f - 30;
			}
			this.owner.setPosition(setPos);
			this.owner.faceRight = true;
		}

		// 沒吃到玩家
		if(this._hadEatHero == false)
		{
			Debug.Log("沒吃到玩家，結束");
			yield return new WaitForSeconds(1);
			this.endExecute(false);
			yield break;
		}


		// 玩家位置調整：吐出來時，飛出面向方向
		if(this._heroCtrlOnHide != null)
		{
			Vector3 heroPos = this._heroCtrlOnHide.CacheTransform.position;
			// The offset is the camera's takeHeight, added to the position the hero had when
			// hidden.
			heroPos.y += GameCameraFollow.Inst.takeHeight;
			this._heroCtrlOnHide.CacheTransform.position = heroPos;

			this._heroCtrlOnHide.CacheGameObject.SetActive(true);
			// A hero already at zero HP plays the KO fall. Otherwise HurtKoCheck is called with
			// 100 and the global facing flag.
			if(PlayerStatus.m_Instance.m_iNowHp <= 0)
			{
				this._heroCtrlOnHide.KoFlyDown(GameGlobal.m_bFace, 0, 0, false);
			}
			else
			{
				PlayerStatus.m_Instance.HurtKoCheck(100, GameGlobal.m_bFace, 1, 0, 0);
			}
			GameGlobal.m_bCameraMove = false;
		}

		// 顯示BossUI
		if(this._uiCtrl != null)
		{
			this._uiCtrl.Show();
			this._uiCtrl.SetBossData();
			this.monsterOwner.monsterStatus.RenewBossHpUI();
		}

		yield return new WaitForSeconds(1);

		// setPosToFocusTargetOnEnable is switched off only around the enable call and restored
		// right after it.
		GameCameraFollow.Inst.setPosToFocusTargetOnEnable = false;
		GameCameraFollow.Inst.enabled = true;
		GameCameraFollow.Inst.setPosToFocusTargetOnEnable = true;
		GameCameraFollow.Inst.setHardLimitDisAtNowState();

		// 結束
		this.endExecute(false);
	}

	#region ========== enum ==========
	/// <summary>
	/// Declaration order is not phase order: WaitScale runs between AtBackground and Swallow.
	/// </summary>
	private enum StepEnum
	{
		GoOut,
		AtBackground,
		Swallow,
		WaitScale,
		Vomit,
	}
	#endregion
}
