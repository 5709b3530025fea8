/// <summary>
/// Two currency kinds, Money at 0 as the default and ShopPoints at 1.
/// </summary>
public enum CurrencyType
{
 Money,
 ShopPoints
}
