/*
 * Swaps the GUIText material for the entry at the given index in materials.
 */
using UnityEngine;

public class GUITextMatSwitcher : MonoBehaviour
{
	public Material[] materials;
	
	public void SwitchTo(int mat)
	{
		guiText.material = materials[mat];
	}
}
