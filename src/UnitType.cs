/// <summary>
/// Splits units into two kinds, Creep and Guard, with Creep as the default.
/// </summary>
public enum UnitType
{
Creep, 
Guard
}
