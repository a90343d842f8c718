// Called by AchievementAgent when an achievement reaches a new level.
public delegate void AchievementCompletedHandler();
