/// <summary>
/// Lists eleven behaviour states, from Idle through Die and Finished to Blocked.
/// </summary>
public enum BehaviourState
{
	Idle,
    Run,
    Patrol,
    Attack,
    SpecialAttack,
    Die,
    Finished,
    Upgrade,
	Recover,
	MoveToTarget,
	Blocked
}
