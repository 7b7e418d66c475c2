/// <summary>
/// Four shipping methods valued zero to three, rising from Pickup up to Express.
/// </summary>
public enum ShippingMethod
{
	Express = 3,
	Standard = 2,
	Economy = 1,
	Pickup = 0
}
