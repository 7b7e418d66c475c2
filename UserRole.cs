/// <summary>
/// Six user roles valued zero to five, rising from Guest up to Owner.
/// </summary>
public enum UserRole
{
	Owner = 5,
	Administrator = 4,
	Editor = 3,
	Contributor = 2,
	Reviewer = 1,
	Guest = 0
}
