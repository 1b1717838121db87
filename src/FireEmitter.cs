/*
 * Emits particles from the attached emitter each frame the Fire1 button goes down.
 */
using UnityEngine;

public class FireEmitter : MonoBehaviour
{
	void Update ()
	{
		if(Input.GetButtonDown("Fire1"))
		{
			particleEmitter.Emit();			
		}
	}
}
