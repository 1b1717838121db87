using UnityEngine;
using System;
using System.Linq;


/// <summary>
/// A button can be any point in the scene that can handle mouse clicks.
/// </summary>
public class XMenuButton : XMenuTextComponent
{	
	/*
	 * INSPECTOR VARIABLES
	 */
	
	/// <summary>
	/// In the initial method a name should be given, to keep track of it with the XMenuController.
	/// Call the button with the OnMouseDown() and OnClicked() method to check if the correct button had been clicked.
	/// </summary>
	public string action;

	/// <summary>
	/// Individual buttons in one menu can be put in a button group,
	/// i.e, to make a radio-button or toggle logic
	/// </summary>
	public int buttonGroup;
	
	/// <summary>
	/// Sign whether to turn the XMenuButton 'On' when clicked.
	/// </summary>
	public bool getsSelected;
	
	/// <summary>
	/// Material Array which holds off[0] and on[1] materials.
	/// </summary>
	public Material[] materials;
	
	/// <summary>
	/// These GameObjects will be turned-off/disabled when the button is clicked
	/// </summary>
	public GameObject[] objectsToTurnOff;

	/// <summary>
	/// These GameObjects will be turned-on/enabled when the button is clicked
	/// </summary>
	public GameObject[] objectsToTurnOn;

	/// <summary>
	/// This is the clicked event of this button. Associated with any of the buttons, the XMenuController listens to.
	/// </summary>
	private EventHandler clicked;
	
	/// <summary>
	/// Serialized so the state persists, but hidden so it is edited only through the property.
	/// </summary>
	[HideInInspector, SerializeField]
	private bool isSelected = false;
	[UserDefinedProperty]
	public bool IsSelected
	{
		get { return isSelected; }
		set 
		{
			// Material swaps happen only on a real change; materials needs at least two entries,
			// off at 0 and on at 1.
			if ( value != isSelected )
			{
				isSelected = value;
				
				int index = isSelected ? 1 : 0;
				
				//my assumption is, that in unity3 the shared materials of sprites become
				//"unshared" upon reference usage such as quad.material or Unity's 1.5 animation support
				background.renderer.material = materials[index];
			}
		}
	}
	
	
	void Start()
	{
		// Only an empty string falls back to the GameObject name, not null.
		if ( action == String.Empty ) {
			action = name;
		}
		
		//register this button at the singleton instance
		if ( XMenuController.Instance != null )
			XMenuController.Instance.RegisterButton( this );
	}
	
	/// <summary>
	/// OnEnable runs before Start, so on first activation RegisterButton is called twice.
	/// </summary>
	public override void OnEnable ()
	{
		base.OnEnable();
		
		if ( action == String.Empty ) {
			action = name;
		}
		
		//register this button at the singleton instance
		if ( XMenuController.Instance != null )
			XMenuController.Instance.RegisterButton( this );
	}
				
	public override void OnDisable ()
	{
		base.OnDisable();
		
		if ( XMenuController.Instance != null )
			XMenuController.Instance.UnregisterButton( this );
	}
	
	/// <summary>
	/// Calls the clicked event.
	/// </summary>
	private void OnClicked()
	{
		//deselecting the other buttons of this group is
		//done by XMenuController.HandleButtonClicked()
		
		//set this button to the Selected state
		if ( getsSelected ) 
			IsSelected = true;
		
		//activate elements
		foreach( GameObject go in objectsToTurnOn )
			go.SetActiveRecursively( true );

		// Handlers run after objectsToTurnOn are active and before objectsToTurnOff are
		// deactivated.
		if ( clicked != null )
			clicked( this, null );
		
		//close submenu and back button if clicked
		foreach( GameObject go in objectsToTurnOff )
			go.SetActiveRecursively( false );
		
		// Sound plays only when an AudioSource is present and the global sound flag is on.
		if ( audio != null && XMenuController.isSoundOn )
			audio.Play();
	}
	
	private void OnMouseDown()
	{
		OnClicked();
	}
	
	public event EventHandler Clicked
	{
		add
		{
			// A handler already subscribed is not added twice; removing an absent handler does
			// nothing.
			if ( clicked == null || !clicked.GetInvocationList().Contains( value ) )
				clicked += value;
		}
		remove
		{ 
			clicked -= value; 
		}
	}
}
