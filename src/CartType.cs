/// <summary>
/// Three cart kinds, Shop, ModalPanel and SlideOutOffer, valued 0 to 2.
/// </summary>
public enum CartType
{
	Shop,
	ModalPanel,
	SlideOutOffer
}
