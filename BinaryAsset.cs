/// <summary>
/// Plain data holder pairing a name with a byte payload and a checksum array.
/// </summary>
public class BinaryAsset
{
    public string Name;

    public byte[] Data;

    public byte[] Checksum;

    public BinaryAsset()
    {
    }
}
