using UnityEngine;
using System.Collections;

public abstract class AUnitBehaviour : MonoBehaviour
{
	protected Unit unit = null;
	protected UnitMover motor = null;
	protected AnimationController animController;
	
	protected bool isMarkedForDestruction = false;
	
	[SerializeField] protected BehaviourState state = BehaviourState.Idle; 
	
	protected float startTime;
	
	private bool isAttackBlocked = false;

	public abstract void OnUnderAttack (Unit attacker);

	public abstract void OnUnderAttack (Unit attacker, PathPosition fightPosition);

	protected LevelController Controller {
		get {
			return unit.controller;
		}
	}
	
	public virtual BehaviourState State {
		get {
			return state;
		}
		set {
			state = value;
		}
	}

	public virtual bool IsAttacking {
		get {
			return state == BehaviourState.Attack || state == BehaviourState.MoveToTarget;
		}
	}
	
	public bool IsAttackBlocked {
		get {
			return isAttackBlocked;
		}
	}
	
	public virtual void Awake ()
	{
		unit = GetComponent<Unit>();
		motor = GetComponent<UnitMover>();
		animController = GetComponent<AnimationController>();
		
		if(animController == null) {
			animController = gameObject.AddComponent<AnimationController>();
		}
	}

	// effect is applied to target
	public virtual void OnDealDamage ()
	{
		if (unit.Target == null)
			return;
		
		Damage damage = new Damage(unit, unit.damageType, unit.attack);
		
		// if effect is poison, we must specify how much speed reduction we want to apply
		if (damage.type == DamageType.Poison) {
			BAssassin assassin = this as BAssassin;
			if (assassin.isSpecialAttackActive) {
				damage.poisonEffect = assassin.specialSlowDown;
			} else {
				damage.poisonEffect = assassin.slowDown;
			}
		}
		
		// guard has crit chance
		if (unit is Guard && GameDataManager.Instance != null) {
			// first we have to check if the user has the skill selected for
			// a higher chance on crits
			float critChance = 0f;
			Guard guard = unit as Guard;
			if(GameDataManager.Instance.userProfile.unitUpgrades[(int)guard.GuardType,1]) {
				critChance = GlobalSettings.criticalChance;
			}
			// the chance for creating a critical hit is the weapons chance
			// plus an additional increasement if skill upgraded
			critChance +=  (unit as Guard).Weapon.Values.chanceOfCritical / 100f;
			// calculate if it's a crit here:
			if (Random.value < critChance) {
				damage.amount *= GlobalSettings.criticalFactor;
			}
		}
		
		unit.Target.SendMessage("ApplyDamage", damage);
		unit.SendMessage("PlaySound", SoundName.Attack, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void ApplyDamage (Damage damage)
	{
		// we have to decrease the incoming damage if we have a defense value
		// but only if we are not facing magical damage
		
		if (damage.type != DamageType.Magic && damage.type != DamageType.Healing && damage.type != DamageType.MagicSpecial) {
			damage.amount -= unit.defense;
			if (damage.amount <= 0) {
				damage.amount = 1;
			}
		}
		
		if (damage.type == DamageType.MagicSpecial) {
			float percDmg = unit.Health * damage.damagePercentage;
			damage.amount = Mathf.Max(damage.minDamage, percDmg);
		}

		if (damage.type == DamageType.Poison && GetComponent<StatePoisoned>() == null) {
			StatePoisoned poisoned = gameObject.AddComponent<StatePoisoned>();
			poisoned.speedFactor = damage.poisonEffect;
		}
		
		// calculate actual damage
		float realDmg = Mathf.Min(unit.Health, damage.amount);
		unit.Health -= damage.amount;
		
		if(GetComponent<Creep>() != null) {
		FinalScore.Instance.totalDamageDealt += realDmg;
		}
	}

	public virtual void AttackStopped (Unit attacker)
	{
	}

	public virtual void AnimationFinished (string name)
	{		
		if (Controller == null) {
			return;
		}
		
		if (name == AnimationName.attack.ToString()) {
			if (State != BehaviourState.Attack || State != BehaviourState.Attack)
				unit.Sprite.animation.Stop();
			else if(unit.attackTime > 0)
				animController.ForcePlay(AnimationName.idle1);
		}
		if (state == BehaviourState.Idle || state == BehaviourState.Idle) {
			float temp = Random.value;
			// this workaround is for those units who have not idle2 animation...
			if(unit.Sprite.animation[AnimationName.idle2.ToString()] != null) {
				if(temp <= 0.1f) {
					animController.ForcePlay(AnimationName.idle2);
				} else {
					animController.ForcePlay(AnimationName.idle1);
				}
			} else {
				animController.ForcePlay(AnimationName.idle1);	
			}
		}
	}

	public virtual void Die ()
	{
		unit.SendMessage("PlaySound", SoundName.Die, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void TargetDied ()
	{
		unit.Target = null;
		StopAttack ();
	}
	
	public void StopAttack() {
		// sometimes the script is already destroyed but is
		// still accessing functions...
		if (this == null) {
			return;
		}
		if (state != BehaviourState.Attack && state != BehaviourState.SpecialAttack && state != BehaviourState.MoveToTarget) {
			return;
		}
		StopCoroutine ("AttackRoutine");
		if (unit.Target != null) {
			unit.Target.Behaviour.AttackStopped (unit);
			unit.Target = null;
		}
		motor.Stop ();
		if (unit.unitType == UnitType.Guard && unit.model == (int)GuardType.Mage) {
			state = BehaviourState.Idle;
		} else {
			state = BehaviourState.Patrol;
		}
	}

	protected void MoveToAttackPosition ()
	{
		float dist = Pathfinder.Instance.GetDistance (motor.Position, unit.Target.motor.Position);
		
		if (motor.Position.OnSameSegment (unit.Target.motor.Position)) {
			if (motor.Position.HasSameOrientation (unit.Target.motor.Position)) {
				if (motor.Position.NormalizedPosition > unit.Target.motor.Position.NormalizedPosition) {
					motor.Position = motor.Position.Reversed;		
				}
			} else {
				if (motor.Position.Reversed.NormalizedPosition < unit.Target.motor.Position.NormalizedPosition) {
					motor.Position = motor.Position.Reversed;
				}
			}
		}
		
		PathPosition attackPosition, retreatPosition;
		
		ASubPath targetSubPath = (unit.Target as Creep).Path;
		APath parentPath = targetSubPath.CurrentNode.List as APath;
		ASubPath attackPath = parentPath.GetSubPath (targetSubPath.ToPoint, targetSubPath.FromPoint);
		
		// check if final position is closer then the currentNode->FromPoint and initial directions are 
		// different and switch directions
		if (attackPath.IsPointBeforeOther (unit.Target.motor.Position.prevPathPoint, motor.Position.prevPathPoint)) {
			attackPath.IsReversed = !attackPath.IsReversed;
		}
		
		// their relative speed
		float relSpeed = unit.speed + unit.Target.speed;
		// speed-percentage of the attacking unit
		float posPercent = dist / relSpeed;
		// we move the unit to an intermediate position where both are possible to reach.. attacker will hold its position afterwards
		PathPosition intermediatePosition = Pathfinder.Instance.GetPositionAlongPath (attackPath, posPercent * unit.speed, motor.Position);
		// speed-percentage of the "attackEnemy"
		float attackPercent = unit.Target.speed / relSpeed;
		// speed-percentage of the "retreatEnemy"
		float retreatPercent = unit.speed / relSpeed;
		// calculate the position for the unit ... as close as possible...
		attackPosition = Pathfinder.Instance.GetPositionAlongPath (attackPath, unit.range * attackPercent, intermediatePosition);
		// calculate the position for the target ... as far away as possible... but ... because of the 
		// calculation of the final position we need to circumvent certain problems, so we currently still move the unit
		// in front of the attacking unit!
		retreatPosition = Pathfinder.Instance.GetPositionAlongPath (attackPath, -unit.range * retreatPercent, intermediatePosition);
		
		state = BehaviourState.MoveToTarget;
		// callback to initiate attack
		motor.PositionReached += PositionReachedHandler;
		motor.MoveToPosition(retreatPosition);
		// the attacked unit has to move to its new "attack/retreat"-Position
		unit.Target.Behaviour.OnUnderAttack (unit, attackPosition);
	}

	// MeleeLeave: Side-Effect: the guard does not move along the path to the target its just standing there
	protected void MeleeAttackUpdate ()
	{
		if (!unit.IsMoving) {
			motor.FaceUnit (unit.Target);
		}
	}
	
	// callback method is called if a unit is moved to a position
	public void PositionReachedHandler (object sender, System.EventArgs e)
	{
		if (state == BehaviourState.MoveToTarget) {
			state = BehaviourState.Attack;
			Attack (unit.Target);	
		}
		motor.PositionReached -= PositionReachedHandler;
	}

	protected void RangedAttackUpdate ()
	{
		motor.FaceUnit (unit.Target);
	}

	protected void Attack (Unit target)
	{
		if (this != null) {
			unit.Stop ();
			state = BehaviourState.Attack;
			StartCoroutine ("AttackRoutine");
		}
	}

	private IEnumerator AttackRoutine ()
	{
		while (unit.Target != null) {
			Guard g = unit as Guard;
			if (g != null) {
				if (g.GuardType == GuardType.Assassin || g.GuardType == GuardType.Dwarf || g.GuardType == GuardType.Musketeer) {
					if (g.Behaviour.isSpecialAttackActive) {
						animController.ForcePlay (AnimationName.special);
					} else {
						animController.ForcePlay (AnimationName.attack);
					}
				} else {
					animController.ForcePlay (AnimationName.attack);
				}
			} else {
				animController.ForcePlay (AnimationName.attack);
			}
			motor.FaceUnit (unit.Target);
			float attackTime = unit.attackTime;
			if (unit is Guard) {
				attackTime -= (unit as Guard).Weapon.Values.attackTime;
			}
			if (attackTime > Time.deltaTime) {
				isAttackBlocked = true;
				TimedEvent.FireTimedEvent (gameObject, RecoverAttack, attackTime);
			}
			yield return new WaitForSeconds (attackTime);
		}
		// just for the fun of it throw everything behind us and start walking
		state = BehaviourState.Patrol;
	}
	
	private void RecoverAttack ()
	{
		isAttackBlocked = false;
	}
}
