/// <summary>
/// Lists six guard kinds plus None; the zero default is Mercenary, not None.
/// </summary>
public enum GuardType
{ 
	Mercenary , 
	Musketeer, 
	Dwarf, 
	Tank, 
	Mage, 
	Assassin,
	None
}
