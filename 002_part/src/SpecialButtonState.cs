public enum SpecialButtonState
{
	Hidden,
	Active,
	Charged,
	Charging,
	Ready
}
