/*
 * Holds fixed build-wide settings as static read-only fields; the terrain and building type lists
 * both start empty.
 */
using UnityEngine;

public static class BuildHelper 
{
	public static readonly bool		isZalrizoBuildMode		= true;
	public static readonly bool		isReleaseMode				= true;
	public static readonly Base.TerrainType []	doNotShowTheseTerrainWithRelease	= {};
	public static readonly Base.BuildingType [] hideTheseBuildings	={};
	public static readonly byte		maxBuildingLevel			= 10;
	public static readonly bool		useHitDamageDebug			= false;
	public static readonly bool		usingFuseBoxx				= true;
	public static readonly string	appId						= "YOUR_APP_ID";
}
