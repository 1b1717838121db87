using UnityEngine;

public class BStandardGuard : AGuardBehaviour
{


	private void Start ()
	{
		// Targets the closest enemy. For non-ranged units, only enemies within radius count.
		FindEnemy = FindClosestEnemy;
	}
	
	public override void Update ()
	{
		base.Update ();
		switch (state) {
		case BehaviourState.Idle:
			// guard does not switch to idle otherwise than this way
			// but uses idle-state to move along the path...
			state = BehaviourState.Patrol;
			break;
		case BehaviourState.Patrol:
			PatrolUpdate ();
			break;
		case BehaviourState.Attack:
			MeleeAttackUpdate ();
			break;
		}
	}
}
