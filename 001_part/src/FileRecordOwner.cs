public class FileRecordOwner
{
}
