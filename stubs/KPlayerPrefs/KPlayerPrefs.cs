// Stands in for KPlayerPrefs, a PlayerPrefs replacement: the game names it only in using-aliases
// and calls none of its members, so it holds none.
public static class KPlayerPrefs
{
}
