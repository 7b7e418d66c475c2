/// <summary>
/// Keys of the engine's hidden text table that Module1.GetText(CharCode) reads.
/// </summary>
public enum CharCode
{
	FileFilterFormat,
	AllFilesFilter,
	DataFolderName,
	LogFolderName,
	CacheFolderName
}
