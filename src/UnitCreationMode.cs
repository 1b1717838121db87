/// <summary>
/// Selects whether a unit is created, upgraded or re-created; Create is the default.
/// </summary>
public enum UnitCreationMode
{
	Create,
	Upgrade,
	ReCreate
}
