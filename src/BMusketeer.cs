/*
 * Ranged musketeer guard that prefers flying enemies it can hurt well, and drops targets whose
 * defense leaves it less than 5 damage once an attack animation ends. Its special multiplies
 * attack for specialAttackDuration seconds and keeps facing a target or patrols. When the special
 * ends it returns to Patrol and restarts the button's recharge.
 */
using UnityEngine;
using System.Collections.Generic;

public class BMusketeer : AGuardBehaviour
{
	public float specialAttackMultiplier = 5f;
	public float specialAttackDuration = 5f;
	
	private void Start ()
	{
		FindEnemy = FindCreep;
	}
	
	public override void Update ()
	{
		base.Update ();
		switch (state) {
		case BehaviourState.Idle:
			if(!animController.IsAnimationPlaying(AnimationName.idle1)
				&& !animController.IsAnimationPlaying(AnimationName.idle2)) {
			animController.ForcePlay (AnimationName.idle1);
			}
			break;
		case BehaviourState.Patrol:
			PatrolUpdate ();
			break;
		case BehaviourState.Attack:
			RangedAttackUpdate ();
			break;
		case BehaviourState.SpecialAttack:
			SpecialAttackUpdate ();
			break;
		}
	}
	
	public override void AnimationFinished (string animName)
	{
		base.AnimationFinished (animName);
		if (animName == AnimationName.attack.ToString() || animName == AnimationName.special.ToString()) {
			// With attack 12 against defense 8 the margin is 4, so the attack stops and a new
			// target can be chosen.
			if (unit.Target != null && unit.attack - unit.Target.defense < 5) {
				StopAttack ();
			}
		}
	}


	public override void SpecialAttack ()
	{
		StopAttack ();
		state = BehaviourState.SpecialAttack;
		unit.attack *= specialAttackMultiplier;
		isSpecialAttackActive = true;
		TimedEvent tEvent = gameObject.AddComponent<TimedEvent>();
		tEvent.interval = specialAttackDuration;
		tEvent.callback = TerminateSpecialAttack;
		tEvent.Run ();
	}

	private void SpecialAttackUpdate ()
	{
		if (guard.Target) {
			RangedAttackUpdate ();
		} else {
			PatrolUpdate ();
		}
	}

	public void TerminateSpecialAttack ()
	{
		StopAttack ();
		state = BehaviourState.Patrol;
		unit.attack /= specialAttackMultiplier;
		isSpecialAttackActive = false;
		guard.tower.SpecialAttackButton.StartRechargeRoutine ();
	}

	private Unit FindCreep (List<Unit> enemiesInRange)
	{
		List<Unit> result = new List<Unit>(enemiesInRange);
		result.RemoveAll(FilterGround);
		if(result.Count == 0) {
			// When a filter empties the list it is refilled with every enemy in range, so after
			// the second refill the first enemy in range is returned.
			result.AddRange(enemiesInRange);	
		}
		result.RemoveAll(FilterToughEnemies);
		if(result.Count == 0) {
			result.AddRange(enemiesInRange);	
		}
		if(result.Count > 0) {
			return result[0];	
		}
		return null;
	}
}
