/// <summary>
/// Holds static strings: DefaultText starts empty, CachedText starts null.
/// </summary>
struct StringConstants
{
    public static string DefaultText = StringConstants.EmptyValues.EmptyString;
    public static string CachedText = null;

    public struct EmptyValues
    {
        public static readonly string EmptyString = "";
    }
}
