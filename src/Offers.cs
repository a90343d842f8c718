/*
 * The ad network's offer wall. The game hides it whenever a base is loaded or the find-match
 * screen closes; ads show nothing in this build, so no offer wall is ever up to hide.
 */
public static class Offers
{
	public static void deactivateOffersUI()
	{
	}
}
