// Called by AchievementAgent when an achievement's counter changes.
public delegate void AchievementIncreaseHandler(AchievementType at);
