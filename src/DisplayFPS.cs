/*
 * Collects frame deltas and, once per interval, turns them into average, best and worst frames per
 * second. The GUIText shows the figures from the last completed interval.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(GUIText))]
public class DisplayFPS : MonoBehaviour
{
	private float startTime;
	private List<float> samples = new List<float>();
	public float interval = 1;
	
	private float maxFPS;
	private float minFPS;
	private float fps;
	
	// Update is called once per frame
	void Update()
	{
		// The frame that closes an interval only computes the figures; it neither refreshes the
		// text nor records its own delta.
		if(Time.time - startTime >= interval)
		{
			startTime = Time.time;
			float total = 0;
			float min = float.MaxValue;
			float max = float.MinValue;
			
			foreach(float delta in samples)
			{
				total += delta;
				if(delta > max)
				{
					max = delta;
				}
				if(delta < min)
				{
					min = delta;
				}
			}
			// With no samples, this is 0/0 and gives NaN.
			float avarage = total/samples.Count;
			fps = 1/avarage;
			// The shortest frame gives the highest rate and the longest the lowest; deltas 0.02
			// and 0.05 give max 50 and min 20.
			maxFPS = 1/min;
			minFPS = 1/max;
			samples.Clear();
		}
		else
		{
			guiText.text = "frame: " + Time.frameCount;
			guiText.text += "\n fps: " + fps;
			guiText.text += "\n max: " + maxFPS;
			guiText.text += "\n min: " + minFPS;
			samples.Add(Time.deltaTime);
		}
	}
}
