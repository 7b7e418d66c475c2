/// <summary>
/// Three alert priorities whose values rise with urgency, Deferred lowest at zero.
/// </summary>
public enum AlertPriority
{
	Urgent = 2,
	Standard = 1,
	Deferred = 0
}
