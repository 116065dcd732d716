/// <summary>
/// Pack sizes; ProductID money values cast onto these, so both orders must match.
/// </summary>
public enum Money
{
	small,
	medium,
	big,
	veryBig,
	extreme
}
