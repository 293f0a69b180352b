/*
 * Teleports the owner next to the hero between two animations. Animation 0 plays, its end moves
 * the owner to the spot chosen by getTeleportPos, animation 1 plays, and its end finishes the
 * skill. getTeleportPos tests candidate spots against the fighting walls and against whether the
 * main collider's vertical span would contain the hero's centre. It prefers hitting spots, then
 * spots inside the walls, then the current position. onDoCtoEvent arms the hit collider when the
 * animation event fires.
 */
using UnityEngine;

public class BattleSkillData_TeleportFixedRange : BaseBattleSkillData
{
	/// <summary>
	/// 0 during the first animation, 1 during the second and -1 after ending. onAnimEnd reads it to
	/// pick the next action.
	/// </summary>
	private int _step;

	#region ========== Main ==========
	protected override void onExecuteSkill()
	{
		this._step = 0;
		this.playAnim(0, onAnimEnd, false);
	}

	private void onAnimEnd(IAnimationControl ctrl, string animName, bool isCancle)
	{
		// A cancelled animation ends the skill as cancelled at either step.
		if(isCancle == true)
		{
			this.endExecute(true);
			return;
		}
		
		if(this._step == 0)
		{
			this.owner.setPosition(this.getTeleportPos(), true);
			this._step = 1;
			this.playAnim(1, onAnimEnd, false);
			return;
		}
		if(this._step == 1)
		{
			this.endExecute(false);
			this._step = -1;
			return;
		}
	}

	private Vector3 getTeleportPos()
	{
		// With no hero transform there is nothing to aim at, so the owner stays where it is.
		if(MapUtility.HeroCtrlTrans == null) { return this.owner.CacheTransform.position; }

		// When walls exist, a spot at or left of the left wall's collider xMax, or at or right of
		// the right wall's xMin, counts as outside. With no walls every spot counts as inside.
		System.Func<Vector3, bool> checkInWall = (Vector3 pos) =>
		{
			if (MapUtility.GetFightingWalls() != null)
			{
				if (pos.x <= MapUtility.GetFightingWalls()[0].colliderRect.xMax || pos.x >= MapUtility.GetFightingWalls()[1].colliderRect.xMin)
				{
					return false;
				}
			}
			return true;
		};

		Vector3 heroCenterPos = MapUtility.HeroCtrlTrans.position + GameDefine.HeroCenterOffset;
		Vector3 colliderPos = this.mainColliderPack.collider.transform.localPosition;
		Vector2 colliderHalfSize = this.mainColliderPack.collider.size * 0.5f;

		// True when the spot is inside the walls and the hero's centre y lies within the
		// collider's vertical span with the owner standing at pos. The span is computed from the
		// collider's local offset and half height.
		System.Func<Vector3, bool> checkCanHit = (Vector3 pos) =>
		{
			if(checkInWall(pos) == false) { return false; }

			float heroUpPos = pos.y + colliderPos.y + colliderHalfSize.y;
			if(heroCenterPos.y > heroUpPos) { return false; }

			float heroDownPos = pos.y + colliderPos.y - colliderHalfSize.y;
			if(heroCenterPos.y < heroDownPos) { return false; }

			return true;
		};

		// Fills a reused PosInfo. The floor snap happens before both checks, so the flags describe
		// the snapped position.
		System.Action<PosInfo, float, float, bool> setPosInfo = (PosInfo posInfo, float posX, float posY, bool atFloor) =>
		{
			posInfo.pos.Set(posX, posY, 0);
			if(atFloor == true)
			{
				posInfo.pos = (Vector3)MapUtility.GetFloorPos(posInfo.pos);
			}
			posInfo.canHit = checkCanHit(posInfo.pos);
			posInfo.inWallArea = checkInWall(posInfo.pos);
		};

		// 沒有開啟 generalBool1（願意的方向往後傳送）
		if(this.mainColliderPack.colliderData.generalBool1 == false)
		{
			// Standing at hero y minus the collider's y offset puts the collider's centre at the
			// hero's centre height, so for a collider with height canHit here comes down to
			// inWallArea. Example: hero centre (10, 3) and collider offset (2, 1) give posY 2, a
			// left spot at x 8 and a right spot at x 12.
			float posY = heroCenterPos.y - colliderPos.y;
			setPosInfo(this._tPosL1, heroCenterPos.x - colliderPos.x, posY, false);
			setPosInfo(this._tPosR1, heroCenterPos.x + colliderPos.x, posY, false);
			// When both sides work, facing right takes the left spot and facing left takes the
			// right spot, so the owner ends up facing the hero.
			if(this._tPosL1.canHit == true && this._tPosR1.canHit == true)
			{ return this.owner.faceRight == true ? this._tPosL1.pos : this._tPosR1.pos; }
			if(this._tPosL1.canHit == true) { return this._tPosL1.pos; }
			if(this._tPosR1.canHit == true) { return this._tPosR1.pos; }

			if(this._tPosL1.inWallArea == true && this._tPosR1.inWallArea == true)
			{ return this.owner.faceRight == true ? this._tPosL1.pos : this._tPosR1.pos; }
			if(this._tPosL1.inWallArea == true) { return this._tPosL1.pos; }
			if(this._tPosR1.inWallArea == true) { return this._tPosR1.pos; }
		}
		// 開啟 generalBool1
		else
		{
			// 修正飛行怪的 y 高度
			float posY = heroCenterPos.y - colliderPos.y + colliderHalfSize.y;
			// 將位置點分成三個區塊（中間點與左右邊）
			// 面向右時
			if(this.owner.faceRight == true)
			{
				// The facing side is tried first: its centre spot, then shifted right by half
				// width minus 1, then shifted left by the same. The other side follows in the
				// order centre, left, right, and the facing flips when one of those is taken.
				setPosInfo(this._tPosL2, heroCenterPos.x - colliderPos.x, posY, true);
				if(this._tPosL2.canHit == true) { return this._tPosL2.pos; }
				// Example with a collider half width of 3: the three left spots lie at offsets 0,
				// +2 and -2 from hero x minus the collider offset.
				setPosInfo(this._tPosL3, heroCenterPos.x - colliderPos.x + colliderHalfSize.x - 1, posY, true);
				if(this._tPosL3.canHit == true) { return this._tPosL3.pos; }
				setPosInfo(this._tPosL1, heroCenterPos.x - colliderPos.x - colliderHalfSize.x + 1, posY, true);
				if(this._tPosL1.canHit == true) { return this._tPosL1.pos; }

				setPosInfo(this._tPosR2, heroCenterPos.x + colliderPos.x, posY, true);
				if(this._tPosR2.canHit == true) { this.owner.faceRight = false; return this._tPosR2.pos; }
				setPosInfo(this._tPosR1, heroCenterPos.x + colliderPos.x - colliderHalfSize.x + 1, posY, true);
				if(this._tPosR1.canHit == true) { this.owner.faceRight = false; return this._tPosR1.pos; }
				setPosInfo(this._tPosR3, heroCenterPos.x + colliderPos.x + colliderHalfSize.x - 1, posY, true);
				if(this._tPosR3.canHit == true) { this.owner.faceRight = false; return this._tPosR3.pos; }
			}
			// 面向左邊時
			else
			{
				setPosInfo(this._tPosR2, heroCenterPos.x + colliderPos.x, posY, true);
				if(this._tPosR2.canHit == true) { return this._tPosR2.pos; }
				setPosInfo(this._tPosR1, heroCenterPos.x + colliderPos.x - colliderHalfSize.x + 1, posY, true);
				if(this._tPosR1.canHit == true) { return this._tPosR1.pos; }
				setPosInfo(this._tPosR3, heroCenterPos.x + colliderPos.x + colliderHalfSize.x - 1, posY, true);
				if(this._tPosR3.canHit == true) { return this._tPosR3.pos; }

				setPosInfo(this._tPosL2, heroCenterPos.x - colliderPos.x, posY, true);
				if(this._tPosL2.canHit == true) { this.owner.faceRight = true; return this._tPosL2.pos; }
				setPosInfo(this._tPosL3, heroCenterPos.x - colliderPos.x + colliderHalfSize.x - 1, posY, true);
				if(this._tPosL3.canHit == true) { this.owner.faceRight = true; return this._tPosL3.pos; }
				setPosInfo(this._tPosL1, heroCenterPos.x - colliderPos.x - colliderHalfSize.x + 1, posY, true);
				if(this._tPosL1.canHit == true) { this.owner.faceRight = true; return this._tPosL1.pos; }
			}

			// 如果有點位於場景內則返回該值
			if(this.owner.faceRight == true)
			{
				// When no spot hits, the first spot inside the walls is taken, in the same order.
				// The facing is flipped before the opposite side is checked and stays flipped even
				// if the method then returns the current position.
				if(this._tPosL2.inWallArea == true) { return this._tPosL2.pos; }
				if(this._tPosL3.inWallArea == true) { return this._tPosL3.pos; }
				if(this._tPosL1.inWallArea == true) { return this._tPosL1.pos; }
				this.owner.faceRight = false;
				if(this._tPosR2.inWallArea == true) { return this._tPosR2.pos; }
				if(this._tPosR1.inWallArea == true) { return this._tPosR1.pos; }
				if(this._tPosR3.inWallArea == true) { return this._tPosR3.pos; }
			}
			else
			{
				if(this._tPosR2.inWallArea == true) { return this._tPosR2.pos; }
				if(this._tPosR1.inWallArea == true) { return this._tPosR1.pos; }
				if(this._tPosR3.inWallArea == true) { return this._tPosR3.pos; }
				this.owner.faceRight = true;
				if(this._tPosL2.inWallArea == true) { return this._tPosL2.pos; }
				if(this._tPosL3.inWallArea == true) { return this._tPosL3.pos; }
				if(this._tPosL1.inWallArea == true) { return this._tPosL1.pos; }
			}
		}

		// 都找不到位置則傳回原位置
		return this.owner.CacheTransform.position;
	}

	/// <summary>
	/// Six candidate slots, three per side, allocated once and overwritten on each call.
	/// </summary>
	private PosInfo _tPosL1 = new PosInfo();
	private PosInfo _tPosL2 = new PosInfo();
	private PosInfo _tPosL3 = new PosInfo();
	private PosInfo _tPosR1 = new PosInfo();
	private PosInfo _tPosR2 = new PosInfo();
	private PosInfo _tPosR3 = new PosInfo();
	/// <summary>
	/// pos is a field of a class instance, so pos.Set in setPosInfo changes the stored value in
	/// place.
	/// </summary>
	private class PosInfo
	{
		public Vector3 pos;
		public bool inWallArea;
		public bool canHit;
	}

	/// <summary>
	/// Arms the collider pack that raised the event with this skill's data, the attacker type and a
	/// flag set when facing left, then activates it.
	/// </summary>
	protected override void onDoCtoEvent(HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
	{
		colliderPack.hitData.SetData(colliderPack.hitData.gameObject, colliderPack.colliderData, this.skillData, attackerEnum, this.owner.faceRight == false);
		colliderPack.hitData.gameObject.SetActive(true);
	}
	#endregion
}
