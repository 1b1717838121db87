/*
 * On Start, looks two transform levels up and stores the Unit found there for trigger handling.
 */
using UnityEngine;

public class UnitTriggerProxy : MonoBehaviour
{
	public Unit unit;
	
	private void Start()
	{
		unit = transform.parent.parent.GetComponent<Unit>();	
	}
}
