// Who may join an alliance (its lock type).
public enum AllianceJoinType
{
	Open,
	ApprovalRequired,
	Closed
}
