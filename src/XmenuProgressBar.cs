/*
 * Shows progress by scaling a child graphic along x, and forwards Text and DictKey to a child
 * label. Awake must run before any setter is called, since the setters use bar or label.
 */
using UnityEngine;

public class XmenuProgressBar : MonoBehaviour
{
	XSprite bar;
	XMenuLabel label;
	float progress;
	
	void Awake()
	{
		bar = transform.FindChild("Progress/ProgressGraphic").GetComponent<XSprite>();
		label = GetComponentInChildren<XMenuLabel>();
	}
	
	void Update () {
	
	}
	
	public float Progress
	{
		set
		{
			if(progress != value)
			{
				progress = value;
				Vector3 p = bar.transform.localScale;
				// Progress becomes the x scale directly, so 0.5 gives half the width that scale 1
				// gives.
				p.x = progress;
				bar.transform.localScale = p;
			}
		}
	 	get	
		{
			return progress;	
		}
	}
	
	public string Text
	{
		set
		{
			if(Text!=value)
			{
				label.Text = value;
			}
		}
		
		get{
			return label.Text;
		}
	}

	public DictKey DictKey
		{
			set
			{
				if(value != label.DictKey)
				{
					label.DictKey=value;
				}
			}
			
			get{
				return label.DictKey;
		}
	}
}
