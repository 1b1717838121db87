/*
 * Shows only the state object matching the status index, wrapping the index by the number of
 * states.
 */
using UnityEngine;

public class XMenuToggle : MonoBehaviour 
{
	private int status = -1;
	
	public GameObject[] states;
	
	[UserDefinedProperty]
	public int Status
	{
		get { return status; }
		set 
		{
			// With three states, setting 3 gives 0, so increments cycle back.
			status = value % states.Length;
			
			for( int i = 0; i < states.Length; i++ ) {
				states[i].SetActiveRecursively( i == status );
			}
		}
	}
	
	void Awake()
	{
		Status = 0;
	}
}
