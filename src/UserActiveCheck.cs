using System;

/*
 * The time of the player's last activity: set when the game clock is first set and on each touch
 * of the map (TouchClicker); NetClient sends it with every sync so the server can tell an idle
 * player.
 */
public static class UserActiveCheck
{
	public static DateTime lastActivityTime = DateTime.MinValue;
}
