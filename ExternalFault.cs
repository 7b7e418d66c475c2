// ExternalFault is this part's name for ComInteropException: one class under two names, so
// CodedException derives from it and "is ExternalFault" matches what ThrowIfFailed throws.
global using ExternalFault = ComInteropException;
