/*
 * Creep behaviour that starts running, faces its target while attacking and standing still, and
 * turns any Patrol state back into Run.
 */
using UnityEngine;

public class BCreep : ACreepBehaviour
{

	private void Start ()
	{
		state = BehaviourState.Run;
	}
	
	private void Update ()
	{
		switch (state) {
		case BehaviourState.Idle:
			break;
		case BehaviourState.Attack:
			if (!unit.IsMoving) {		
				motor.FaceUnit (unit.Target);
			}
			break;
		case BehaviourState.Patrol:
			state = BehaviourState.Run;
			break;
		case BehaviourState.Die:
			break;
		}
	}	
}
