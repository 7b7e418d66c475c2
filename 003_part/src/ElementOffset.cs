/// <summary>
/// Pairs an element with an X, Y offset.
/// </summary>
public struct ElementOffset
{
    public UiElement Element;

    public double X;
    public double Y;

    public ElementOffset(UiElement element, double x, double y)
    {
        Element = element;
        X = x;
        Y = y;
    }
}
