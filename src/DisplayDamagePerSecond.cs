/*
 * Sums an estimated damage per second over every Guard in the scene every interval seconds and
 * draws the total as a GUI label.
 */
using UnityEngine;
using System.Collections;

public class DisplayDamagePerSecond : MonoBehaviour
{
	private float dps;
	public float interval = 2;
	public Rect position = new Rect(100,100,100,100);
	
	private void Start()
	{
		StartCoroutine(DisplayRoutine());
	}
	
	private IEnumerator DisplayRoutine()
	{
		while(true)
		{
			dps = 0;
			Guard[] guards = FindObjectsOfType(typeof(Guard)) as Guard[];
			foreach(Guard g in guards)
			{
				// Each guard's attack is divided by its full cycle, which is attackTime plus the
				// attack clip length; attack 10 with 0.5 + 0.5 seconds adds 10.
				dps += g.attack / (g.attackTime + g.Sprite.animation[AnimationName.attack.ToString()].length);
			}
			yield return new WaitForSeconds(interval);
		}
	}
	
	private void OnGUI()
	{
		GUI.Label(position, "Total DPS: " + dps);
	}
}
