/// <summary>
/// Delegate that takes no arguments and returns a Surface when invoked.
/// </summary>
internal delegate Surface SourceProvider();
