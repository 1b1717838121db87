/// <summary>
/// Identifies the distribution target among four values, two of them IOS variants.
/// </summary>
public enum DistributionType
{
	Android,
	IOS,
	IOSLite,
	FBDemo
}
