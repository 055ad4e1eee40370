/// <summary>
/// The shop of a settlement, handed on when the player enters it.
/// </summary>
public class ShopData
{
}
