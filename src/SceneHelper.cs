/*
 * Scene flow: every load of a base (own, enemy, visit, replay) goes to the one game scene. The
 * engine host registers that scene under this name.
 */
public static class SceneHelper
{
	private const string gameSceneName = "GameScene";

	public static string GetNameOfNextSceneToLoad()
	{
		return gameSceneName;
	}
}
