// Whether the player is in the tutorial; a new Tutorial has not started it yet.
public enum TutorialStatus
{
	NotStarted,
	Started,
	Finished
}
