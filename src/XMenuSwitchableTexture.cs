using UnityEngine;

[RequireComponent( typeof( XSprite ) )]
public class XMenuSwitchableTexture : MonoBehaviour 
{
	private XSprite sprite;
	/// <summary>
	/// Cached lazily; RequireComponent ensures an XSprite is present.
	/// </summary>
	public XSprite Sprite
	{
		get
		{
			if ( sprite == null )
				sprite = GetComponent<XSprite>();
			return sprite;
		}
	}
	
	/// <summary>
	/// The index is used directly as the sprite's SubMesh.
	/// </summary>
	public void SwitchMaterial( int matIndex )
	{
		Sprite.SubMesh = matIndex;
	}
	
	/// <summary>
	/// Switchs the part of the texture that will be rendered (if the Alpha Blend shader is applied and set as material)
	/// </summary>
	/// <param name='uvs'>
	/// Rect that holds the x/y coordinates in U/V domain (values between 0-1).
	/// </param>
	public void SwitchUVS( Rect uvs )
	{
		// The rect's lower corner becomes uvMin and its upper corner uvMax.
		Sprite.uvMin = new Vector2( uvs.xMin, uvs.yMin );
		Sprite.uvMax = new Vector2( uvs.xMax, uvs.yMax );
	}
}
