/*
 * Shared guard behaviour: Awake starts in Patrol, the base Update drives only the Recover and
 * Upgrade states, and subclasses handle the other states after calling it. FindTarget filters a
 * copy of the enemies in range, asks the FindEnemy delegate that a subclass assigns in Start, then
 * walks into melee or attacks at once. Die parks and hides the guard until RecoverUpdate has
 * refilled it. Upgrade runs a timed bar before the tower replaces the unit.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AGuardBehaviour : AUnitBehaviour
{
	/// <summary>
	/// FindTarget calls this without a null check, so each subclass assigns it in Start before
	/// targets are searched.
	/// </summary>
	public delegate Unit FindTargetDelegate(List<Unit> enemiesInRange);
	public FindTargetDelegate FindEnemy = null;
	protected Guard guard;
	public bool isSpecialAttackActive = false;
	private GameObject upgradePrefab;
	
	public override void Awake ()
	{
		base.Awake ();
		guard = unit as Guard;
		state = BehaviourState.Patrol;
	}
	
	public virtual void Update ()
	{
		switch (state) {
		case BehaviourState.Recover:
			RecoverUpdate();
			break;
		case BehaviourState.Upgrade:
			UpgradeUpdate ();
			break;		
		}
	}
	
	protected virtual void PatrolUpdate ()
	{
		if (!motor.IsMoving && !animController.IsAnimationPlaying(AnimationName.attack)) {
			motor.StartPatrol(guard.tower);
		}
		// When reached from UpgradeUpdate the state is Upgrade, so no health is recovered during
		// an upgrade.
		if (state == BehaviourState.Patrol || state == BehaviourState.Idle) {
			unit.Recover(0.5f);
		}
	}

	protected void UpgradeUpdate ()
	{
		// Fraction of the upgrade done: with upgradeTime 4 and 1 second elapsed the bar shows
		// 0.25.
		unit.healthBar.Status = (Time.time - startTime) / guard.upgradeTime;
		PatrolUpdate();
	}
	
	public virtual void FindTarget(List<Unit> enemiesInRange)
	{	
		if (guard.GuardType == GuardType.Mage) {
			if (guard.Behaviour.isSpecialAttackActive || guard.Behaviour.State == BehaviourState.SpecialAttack) {
				return;
			}
		}
		List<Unit> candidates = new List<Unit>(enemiesInRange);
		if (guard.attackType != AttackType.Ranged) {
			// Non-ranged guards drop enemies farther than their radius from the tower's path
			// point, so only enemies near the post stay candidates.
			candidates.RemoveAll(FilterMeleeDistance);	
		}
		guard.Target = FindEnemy(candidates);
		
		if (guard.Target != null) {
			unit.Stop();	
			// Melee guards first walk to a meeting point and attack once it is reached; any other
			// type tells the target and attacks at once.
			if (unit.attackType == AttackType.Melee) {
				MoveToAttackPosition();
			}
			else {
				guard.Target.Behaviour.OnUnderAttack(guard);
				Attack(guard.Target);
			}
		}
	}

	public virtual void Upgrade ()
	{
		if(unit.Target) {
			StopAttack ();
		}
		
		unit.healthBar.SwitchColor(StatusBarColors.blue);
		startTime = Time.time;
		unit.healthBar.visible = true;
		state = BehaviourState.Upgrade;
		// After upgradeTime seconds DoUpgrade lets the tower perform the upgrade and destroys this
		// game object.
		TimedEvent tEvent = gameObject.AddComponent<TimedEvent>();
		tEvent.interval = guard.upgradeTime;
		tEvent.callback = DoUpgrade;
		tEvent.Run ();
	}
	
	private void DoUpgrade ()
	{
		guard.tower.DoUpgradeUnit();
		Destroy (gameObject);
	}
	
	public override void OnUnderAttack (Unit attacker)
	{
	}

	public override void OnUnderAttack (Unit attacker, PathPosition fightPosition)
	{
	}
	
	public override void Die ()
	{
		base.Die ();
		StopAttack ();
		// The dead guard is parked at its tower's path point and hidden; RecoverUpdate shows it
		// again and returns it to Patrol once fully recovered.
		motor.Position = guard.tower.PathPoint.Position;
		unit.Sprite.gameObject.SetActiveRecursively(false);
		unit.Target = null;
		guard.tower.GuardDied();
		
		State = BehaviourState.Recover;
	}

	public override void TargetDied ()
	{
		base.TargetDied ();
	}
	
	private void StartPatrolling ()
	{
		motor.StartPatrol(guard.tower);
		state = BehaviourState.Patrol;
	}
	
	public virtual void SpecialAttack()
	{
		isSpecialAttackActive = true;
	}
	
	public virtual void RecoverUpdate ()
	{
		unit.Recover (1);
		if (unit.IsRecovered()) {
			unit.Sprite.gameObject.SetActiveRecursively(true);
			unit.isDead = false;
			state = BehaviourState.Patrol;
			guard.tower.GuardRespawned();
		}
	}
	
	#region Target-Find-Algorithmus
	/// <summary>
	/// Keeps every enemy sharing the highest health and lets FindClosestEnemy break the tie:
	/// healths 80, 120, 120 leave both 120s as candidates.
	/// </summary>
	protected Unit FindStrongestEnemy (List<Unit> enemiesInRange)
	{
		List<Unit> strongest = new List<Unit> ();
		Unit targetUnit = null;
		foreach(Unit u in enemiesInRange) {
			if(null == targetUnit) {
				targetUnit = u;
				strongest.Add(targetUnit);
			}
			else if(u.Health > targetUnit.Health) {
				targetUnit = u;
				strongest.Clear();
				strongest.Add(u);
			}
			else if(u.Health == targetUnit.Health) {
				strongest.Add(u);
			}
		}
		targetUnit = FindClosestEnemy(strongest);
		return targetUnit;
	}
	protected Unit FindClosestEnemy (List<Unit> enemiesInRange)
	{
		// Ranged units compare straight-line world distance with no limit; all others use path
		// distance and accept only enemies within radius, where <= lets a later enemy at equal
		// distance win.
		bool doDistanceCheck = unit.attackType == AttackType.Ranged;
		float minDistance = float.MaxValue;
		float currDistance = 0f;
		Unit targetUnit = null;
		foreach(Unit u in enemiesInRange) {
			if(!doDistanceCheck) {
				currDistance = PathPosition.Distance(unit.motor.Position, u.motor.Position);
				if(currDistance <= unit.radius && currDistance <= minDistance) {
					minDistance = currDistance;
					targetUnit = u;
				}
			}
			else {
				currDistance = Vector3.Distance(unit.transform.position, u.transform.position);
				if(currDistance < minDistance) {
					minDistance = currDistance;
					targetUnit = u;
				}
			}
		}
		return targetUnit;
	}
	/// <summary>
	/// Returns the enemy within path radius with the highest attack, skipping flying ones when
	/// asked; the first of equal attack is kept.
	/// </summary>
	protected Unit FindMostDangerousEnemy (List<Unit> enemiesInRange, bool ignoreFlyingCreatures)
	{
		Unit targetUnit = null;
		foreach(Unit u in enemiesInRange) {
			if(ignoreFlyingCreatures && u.attackType == AttackType.Flying) {
				continue;
			}
			if(PathPosition.Distance(unit.motor.Position, u.motor.Position) < unit.radius) {
				if(null == targetUnit) {
					targetUnit = u;
				}
				else {
					if(u.attack > targetUnit.attack) {
						targetUnit = u;
					}
				}
			}	
		}
		return targetUnit;	
	}
	
	protected bool FilterFlying (Unit u)
	{
		return u.attackType == AttackType.Flying;
	}
	protected bool FilterGround (Unit u)
	{
		return u.attackType != AttackType.Flying;
	}
	protected bool FilterMeleeDistance (Unit u)
	{
		float distance = PathPosition.Distance(new PathPosition(guard.tower.PathPoint), u.motor.Position);
		return distance > unit.radius;
	}
	protected bool FilterToughEnemies (Unit u)
	{
		// Attack 12 against defense 8 leaves 4, which is under 5, so RemoveAll drops that enemy.
		return unit.attack - u.defense < 5;
	}
	
	protected bool FilterPoisoned (Unit u)
	{	
		return u.GetComponent<StatePoisoned>() != null;
	}
	#endregion
}
