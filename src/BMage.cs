/*
 * Stationary mage guard that idles in place and fires ranged attacks. Its target choice prefers
 * the highest defense and weights a flying enemy's defense by 1.25 when comparing it with a ground
 * enemy's. The special drops the current target and plays the special animation. When that
 * animation deals damage, it hits every object tagged Creep for a share of its health, then
 * restarts the button's recharge. Idle handling and TargetDied keep it in Idle rather than Patrol.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BMage : AGuardBehaviour
{
	public float damagePercentage = 0.9f;
	public int minDamage = 100;
	PathPosition idlePosition;

	private void Start ()
	{
		state = BehaviourState.Idle;
		FindEnemy = FindCreep;
	}

	public override void Update ()
	{
		base.Update ();
		switch (state) {
		case BehaviourState.Idle:
			// its necessary that we also check if idle2 is playing, as we
			// would run into trouble when a unit has multiple idle animations
			// and he stopped in the middle of it....
			if(!animController.IsAnimationPlaying(AnimationName.idle1)
				&& !animController.IsAnimationPlaying(AnimationName.idle2)) {
					animController.ForcePlay (AnimationName.idle1);
			}
			break;
		case BehaviourState.Attack:
			RangedAttackUpdate ();
			break;
		}
	}
	
	private Unit FindCreep (List<Unit> enemiesInRange)
	{
		Unit targetUnit = null;
		List<Unit> toughest = new List<Unit> ();
		foreach (Unit unit in enemiesInRange) {
			if (targetUnit == null) {
				targetUnit = unit;
				toughest.Add (targetUnit);
			} else {
				if (unit.attackType == AttackType.Flying) {
					if (targetUnit.attackType == AttackType.Flying) {
						if (unit.defense > targetUnit.defense) {
							targetUnit = unit;
							toughest.Clear ();
							toughest.Add (targetUnit);
						} else if (unit.defense == targetUnit.defense) {
							toughest.Add (unit);
						}
					} else {
						// A flying enemy with defense 8 counts as 10 against a ground enemy with
						// defense 9, so the flying one becomes the target.
						if (unit.defense * 1.25f > targetUnit.defense) {
							targetUnit = unit;
							toughest.Clear ();
							toughest.Add (targetUnit);
						} else if (unit.defense * 1.25f == targetUnit.defense) {
							toughest.Add (unit);
						}
					}
				} else {
					if (targetUnit.attackType == AttackType.Flying) {
						if (unit.defense > targetUnit.defense * 1.25f) {
							targetUnit = unit;
							toughest.Clear ();
							toughest.Add (targetUnit);
						} else if (unit.defense == targetUnit.defense * 1.25f) {
							toughest.Add (unit);
						}
					} else {
						if (unit.defense > targetUnit.defense) {
							targetUnit = unit;
							toughest.Clear ();
							toughest.Add (targetUnit);
						} else if (unit.defense == targetUnit.defense) {
							toughest.Add (unit);
						}
					}
				}
			}
		}
		// Of several tied enemies the earliest in the list is returned; an empty list gives null.
		if (toughest.Count > 0) {
			return toughest [0];
		}
		return null;
	}
	
	public override void SpecialAttack ()
	{
		if (unit.Target != null) {
			// Ends the attack coroutine, which would otherwise keep force-playing the attack
			// animation over the special one.
			StopCoroutine ("AttackRoutine");
			unit.Target.Behaviour.AttackStopped (unit);
			unit.Target = null;
		}

		state = BehaviourState.SpecialAttack;
		isSpecialAttackActive = true;
		animController.ForcePlay (AnimationName.special);
	}

	public override void OnDealDamage ()
	{
		if (state == BehaviourState.SpecialAttack) {
			// Every creep in the scene is hit, not only those in range; ApplyDamage deals the
			// larger of minDamage and damagePercentage times current health, so a creep with 500
			// health takes max(100, 450) = 450.
			GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Creep");
			foreach (GameObject go in enemies) {
				Damage damage = new Damage (unit, DamageType.MagicSpecial, unit.attack);
				damage.minDamage = minDamage;
				damage.damagePercentage = damagePercentage;
				go.SendMessage ("ApplyDamage", damage);
				unit.SendMessage("PlaySound", SoundName.SpecialAttack);
			}

			
			
			guard.tower.SpecialAttackButton.StartRechargeRoutine ();
			isSpecialAttackActive = false;
		} else {
			base.OnDealDamage ();
		}

	}

	/// <summary>
	/// Does not call base: in Idle it picks idle2 with a 10% chance, and the end of the special
	/// animation returns the mage to Idle.
	/// </summary>
	public override void AnimationFinished (string name)
	{
		switch (state) {
		case BehaviourState.Idle:
			//randomly switch between idle animations
			if (UnityEngine.Random.value <= 0.1f)
				animController.ForcePlay (AnimationName.idle2);
			else
				animController.ForcePlay (AnimationName.idle1);
			break;
		case BehaviourState.SpecialAttack:
			StopAttack ();
			state = BehaviourState.Idle;
			isSpecialAttackActive = false;
			break;
		}
	}

	public override void TargetDied ()
	{
		base.TargetDied ();
		state = BehaviourState.Idle;
	}
}
