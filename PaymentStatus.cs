/// <summary>
/// Four payment statuses valued zero to three, with Cancelled as the zero default.
/// </summary>
public enum PaymentStatus
{
	Pending = 3,
	Approved = 2,
	Rejected = 1,
	Cancelled = 0
}
