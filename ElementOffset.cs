/// <summary>
/// Pairs a UI element with an X and a Y value; all three fields are public and can be changed.
/// </summary>
public struct ElementOffset
{
    public System.Windows.UIElement Element;

    public double X;
    public double Y;

    public ElementOffset(System.Windows.UIElement element, double x, double y)
    {
        Element = element;
        X = x;
        Y = y;
    }
}
