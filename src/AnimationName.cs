/// <summary>
/// Enumerates animation names, covering attack, death, idle, walking and attack-effect variants.
/// </summary>
public enum AnimationName
{
	attack,
	die,
	idle1,
	idle2,
	special,
	walkLoop,
	walkStart,
	walkStop,
	attackEffectSplash,
	attackEffectShot
}
