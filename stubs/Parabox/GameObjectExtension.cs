// Stands in for Parabox's GameObjectExtension: the game names it only in a using-alias and calls
// none of its members, so it holds none.
namespace Parabox
{
	public static class GameObjectExtension
	{
	}
}
