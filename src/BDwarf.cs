/*
 * Melee dwarf guard that targets the healthiest non-flying enemy, recharges its special with each
 * hit, and as its special multiplies its attack for a fixed time.
 */
using UnityEngine;
using System.Collections.Generic;

public class BDwarf : AGuardBehaviour
{
	public float attackMultiplier = 2f;
	public float specialDuration = 5f;
	public float damageToRechargeSpecial = 50;
	private void Start ()
	{
		FindEnemy = FindATarget;
	}
	
	public override void Update ()
	{
		base.Update ();
		switch (state) {
		case BehaviourState.Patrol:
			PatrolUpdate ();
			break;
		case BehaviourState.Attack:
			MeleeAttackUpdate ();
			break;
		case BehaviourState.SpecialAttack:
			break;
		}
	}

	public override void OnDealDamage ()
	{
		base.OnDealDamage ();
		if (guard.tower.SpecialAttackButton != null) {
			// With attack 10 each hit adds 10 / 50 = 0.2 of a recharge.
			guard.tower.SpecialAttackButton.Recharge (unit.attack / damageToRechargeSpecial);
		}
	}
	public override void SpecialAttack ()
	{
		if (!guard.hasSpecialAttack) {
			return;	
		}
		// Doubled with the default multiplier of 2; TerminateSpecialAttack divides by the same
		// value after specialDuration seconds.
		unit.attack *= attackMultiplier;
		isSpecialAttackActive = true;
		TimedEvent tEvent = gameObject.AddComponent<TimedEvent>();
		tEvent.interval = specialDuration;
		tEvent.callback = TerminateSpecialAttack;
		tEvent.Run ();
	}

	public void TerminateSpecialAttack ()
	{
		unit.attack /= attackMultiplier;
		isSpecialAttackActive = false;
	}

	private Unit FindATarget (List<Unit> enemiesInRange)
	{
		List<Unit> result = new List<Unit>(enemiesInRange);
		result.RemoveAll(FilterFlying);
		return FindStrongestEnemy(result);
	}
}
