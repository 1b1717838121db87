/*
 * Ties a weapon's level to its sprite sheet cell and stat values. Setting Level looks up the
 * owning Guard's type three parents up, shifts the sprite UVs, and fetches stats from
 * ShopItemDatabase.
 */
using UnityEngine;

public class Weapon : MonoBehaviour 
{
	private int level;
	[UserDefinedProperty]
	public int Level
	{
	    get { return level; }
	    set 
	    {
	        // Nothing is updated when the level is unchanged, so assigning the same level skips
	        // the UV and stats lookup.
	        if(level != value)
	        {
	            level = value;
				//update UVs
	            GuardType guardType = transform.parent.parent.parent.GetComponent<Guard>().GuardType;
	            SetUVs(guardType, level);
	            values = ShopItemDatabase.Weapons[guardType][level];
	        }
	    }
	}
	
	private WeaponValues values;
	public WeaponValues Values
	{
		get { return values; }
		set
		{
			values = value;
			// If the incoming level differs from the current one, the Level setter then replaces
			// values with the database entry for that level.
			Level = values.level;
		}
	}
	
	private XSprite sprite;
	private XSprite Sprite
	{
		get 
		{
			// The XSprite component is looked up once and then cached.
			if(sprite == null)
				sprite = GetComponent<XSprite>();
			return sprite;
		}
	}
	
	// Total hardcoded mess.
    public void SetUVs(GuardType guardType, int weaponLevel)
    {
        Rect weaponUvs = GlobalSettings.WeaponUvs[(int)guardType];
        
        // select weapon on sprite sheet:
        weaponUvs.x += weaponUvs.width * weaponLevel;
        // Weapon cells sit side by side, so x moves by one width per level; for example, x 0.1,
        // width 0.05 and level 2 select the cell starting at 0.2.
        Sprite.uvMin = new Vector2(weaponUvs.x, weaponUvs.y);
        Sprite.uvMax = new Vector2(weaponUvs.x + weaponUvs.width, weaponUvs.y + weaponUvs.height);
    }
}
