/// <summary>
/// Prepare and Cleanup are both empty, so calling either does nothing.
/// </summary>
public class Hooks
{
    public static void Prepare()
    {
    }

    public static void Cleanup()
    {
    }
}
