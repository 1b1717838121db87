using UnityEngine;

public class PromoteClick : MonoBehaviour
{	
	/// <summary>
	/// Forwards the click to the direct parent, which must exist and should have a receiver.
	/// </summary>
	void OnMouseDown()
	{
		//this propagation isn't necessary with the new native event driven GUI controller, but
		//should be kept in case of throwing rayCasts somewhere else as the old one (from the 3dtest)
		this.transform.parent.SendMessage("OnMouseDown");
	}
}
