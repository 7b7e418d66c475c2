/// <summary>
/// Eleven error codes valued zero to ten, with None as the zero default.
/// </summary>
public enum ErrorCode
{
	Timeout = 10,
	Overflow = 9,
	Underflow = 8,
	InvalidInput = 7,
	NotFound = 6,
	AccessDenied = 5,
	Conflict = 4,
	Unavailable = 3,
	InternalFault = 2,
	Unknown = 1,
	None = 0
}
