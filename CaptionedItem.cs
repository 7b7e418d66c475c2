/// <summary>
/// 見出し付きの項目
/// </summary>
public class CaptionedItem : RecordBase
{
    private string caption;

    /// <summary>
    /// Read-only; this class offers no way to set caption.
    /// </summary>
    public string Caption
    {
        get
        {
            return caption;
        }
    }
}
