/// <summary>
/// Names the text table of DeviceRequest; its texts are not in the source (Module1.GetText reads them).
/// </summary>
public class DeviceRequestTexts
{
}
