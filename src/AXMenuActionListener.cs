using UnityEngine;

/// <summary>
/// Subclasses react to menu button presses; this base holds no state.
/// </summary>
public abstract class AXMenuActionListener : MonoBehaviour 
{
	/// <summary>
	/// A button in the menu was pressed and can react on it.
	/// </summary>
	/// <param name='button'>
	/// Holds the information about the actual pressed button.
	/// </param>
	public abstract void ButtonPressed( XMenuButton button );
}
