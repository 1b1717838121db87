using UnityEngine;

/// <summary>
/// The parent class for every Menu.
/// </summary>
public class XMenu : MonoBehaviour 
{
		
}
