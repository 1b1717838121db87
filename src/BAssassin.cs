/*
 * Assassin guard that poisons its targets: it picks the healthiest enemy not already poisoned,
 * waits in Idle while the tower has enemies in range, and recharges its special button with every
 * hit. The special only sets a flag, so the next hit plays the special animation and applies the
 * stronger slow-down; AnimationFinished clears the flag after that one attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class BAssassin : AGuardBehaviour
{
	public float damageToRechargeSpecial = 250f;
	// temporary speed reduction
	public float slowDown = 0.5f;
	public float specialSlowDown = 0.9f;
	
	private void Start ()
	{
		FindEnemy = FindCreep;
	}
	
	public override void Update ()
	{
		base.Update ();
		switch (state) {
		case BehaviourState.Patrol:
			PatrolUpdate ();
			break;
		case BehaviourState.Attack:
			break;
		case BehaviourState.SpecialAttack:
			break;
		case BehaviourState.Idle:
			if (guard.tower.numEnemiesInRange == 0) {
				state = BehaviourState.Patrol;
			}
			break;
		}
	}
	
	public override void OnDealDamage ()
	{
		base.OnDealDamage ();
		if (guard.hasSpecialAttack) {
			// With attack 25 each hit adds 25 / 250 = 0.1 of a recharge.
			guard.tower.SpecialAttackButton.Recharge (unit.attack / damageToRechargeSpecial);	
		}
	}

	protected override void PatrolUpdate ()
	{
		// Switching to Idle stops the patrol; Update sets Patrol again once no enemies remain in
		// range.
		if (state != BehaviourState.Upgrade && guard.tower.numEnemiesInRange > 0) {
			state = BehaviourState.Idle;
			return;
		}
		if (!motor.IsMoving && !animController.IsAnimationPlaying(AnimationName.attack)) {
			motor.StartPatrol(guard.tower);
		}
		if (state == BehaviourState.Patrol || state == BehaviourState.Idle) {
			unit.Recover(0.5f);
		}
	}

	public override void SpecialAttack ()
	{
		if (!guard.hasSpecialAttack) {
			return;	
		}
		StopAttack ();
		state = BehaviourState.Patrol;
		isSpecialAttackActive = true;
	}

	public override void AnimationFinished (string name)
	{
		base.AnimationFinished (name);
		if (name == AnimationName.attack.ToString() || name == AnimationName.special.ToString()) {
			StopAttack();
			if (state != BehaviourState.Upgrade) {
				state = BehaviourState.Patrol;
			}
			isSpecialAttackActive = false;
		}
	}
	
	private Unit FindCreep (List<Unit> enemiesInRange)
	{
		List<Unit> result = new List<Unit>(enemiesInRange);
		result.RemoveAll(FilterPoisoned);
		return FindStrongestEnemy(result);
	}
}
