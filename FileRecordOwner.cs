/// <summary>
/// An empty public class: it declares no fields, methods or constructors.
/// </summary>
public class FileRecordOwner
{
}
