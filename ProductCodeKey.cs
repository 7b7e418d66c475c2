/// <summary>
/// The engine's product-code key; StringConverter casts a ProductCode to it.
/// </summary>
internal enum ProductCodeKey
{
}
