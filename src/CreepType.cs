/// <summary>
/// Enumerates seven creep kinds; Beholder is first, so it is the default value.
/// </summary>
public enum CreepType 
{ 
	Beholder, 
	Greif, 
	Huge, 
	Small, 
	Standard, 
	Tiny, 
	Tough
}
