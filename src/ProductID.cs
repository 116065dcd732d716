/// <summary>
/// Store product names; the first five, up to extremeMoney, are consumable.
/// </summary>
public enum ProductID
{
	smallMoney,
	mediumMoney,
	bigMoney,
	veryBigMoney,
	extremeMoney,
	paint,
	dyno,
	paintAndDyno,
	drive,
	bonus,
	moneyAndBonus,
	ultimate
}
