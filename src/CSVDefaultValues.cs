/*
 * The built-in balance tables: one comma-separated text per table that the game parses, each in
 * the layout its CSVParser method reads. GVar.CSVInitHelper falls back to these when no cached
 * download of a table exists, so a fresh install plays from them alone.
 */
public static class CSVDefaultValues
{
	/// <summary>
	/// CSVType.Units: one block per unit: its name, two sub-header rows, its level 1 row and a
	/// separator row (ParseUnitCSV).
	/// </summary>
	public const string unitsCSV = @"Name,Class,Weight,Train time,HP,Dmg value,Speed,Dmg type,Shooting cooldown (fire rate),Repeat fire shot count,Shooting cooldown between bursts repeating fire,Shooting distance (1 shortest),Area dmg radius,Idle Animation playback FPS,Move Animation playback FPS,Die Animation playback FPS,Shoot Animation playback FPS,Shoot wait Animation playback FPS,Shooting light distance factor,XP donate
Rifleman
,
Level
1,Infantry,1,20s,60,8,20,Bullet,1,0,0,5,0,10,10,10,15,10,1,1
,
Grenadier
,
Level
1,Infantry,2,40s,80,20,20,TroopGrenade,2,0,0,6,1.5,10,10,10,15,10,1,2
,
Missile Trooper
,
Level
1,Infantry,2,1m,70,35,20,TroopMissile,2.5,0,0,8,0,10,10,10,15,10,1,3
,
Paratrooper
,
Level
1,Infantry,2,1m,90,12,25,Bullet,1,0,0,5,0,10,10,10,15,10,1,3
,
Striker
,
Level
1,Vehicle,4,2m,300,15,40,Bullet,0.3,3,1.5,7,0,10,10,10,15,10,1,5
,
Viper
,
Level
1,Vehicle,6,3m,500,40,35,TroopShell,2,0,0,8,1,10,10,10,15,10,1,8
,
Big Boy
,
Level
1,Vehicle,5,3m,250,500,30,BombRobotExplosion,1,0,0,1,3,10,10,10,15,10,1,8
,
Cobra
,
Level
1,Vehicle,10,5m,1200,90,25,TroopShell,3,0,0,9,1.5,10,10,10,15,10,1,15
,
Hydra
,
Level
1,Vehicle,12,6m,900,120,25,TroopMissile,3,2,4,12,1.5,10,10,10,15,10,1,18
,
Griffin
,
Level
1,Aircraft,10,5m,800,25,40,HelicopterBullet,0.2,5,2,8,0,10,10,10,15,10,1,15
,
Hornet
,
Level
1,Aircraft,4,2m,200,12,50,Bullet,0.5,0,0,6,0,10,10,10,15,10,1,5
,
Firestorm
,
Level
1,Aircraft,20,10m,2000,60,30,HelicopterBullet,0.3,5,2,10,1,10,10,10,15,10,1,30
,
Jetpack
,
Level
1,Infantry,3,1m 30s,150,25,35,Fire,0.5,0,0,4,1,10,10,10,15,10,1,5
,
Hovercraft
,
Level
1,Vehicle,8,4m,900,70,40,TroopShell,2,0,0,8,1.5,10,10,10,15,10,1,12
,";

	/// <summary>
	/// CSVType.Buildings: one block per building: its name, two sub-header rows, one row per level
	/// (the sixth cell, Build cost, filled) and a separator row (ParseBuildingCSV); a level row holds
	/// the cost, time and HQ level of reaching that level.
	/// </summary>
	public const string buildingsCSV = @"Name,HQ lvl,Cost type,Build time,Boost Duration,Build cost,Boost Cost,XP gained,HP,Dmg value,Single Dmg value,Single Dmg factor,Rearm cost,Dmg type,Shooting cooldown (fire rate),Repeat fire shot count,Shooting cooldown between bursts repeating fire,Shooting distance (1 shortest),Area dmg radius,Idle Animation playback FPS,Shoot Animation playback FPS
HQ
,
Level
1,0,Coins,0s,,0,0,10,3000,0,0,0,0,,0,0,0,0,0,10,10
2,0,,1m,,500,0,40,3600,0,0,0,0,,,,,,,,
3,0,,5m,,2000,0,90,4200,0,0,0,0,,,,,,,,
4,0,,15m,,6000,0,160,4800,0,0,0,0,,,,,,,,
5,0,,30m,,15000,0,250,5400,0,0,0,0,,,,,,,,
6,0,,1h,,40000,0,360,6000,0,0,0,0,,,,,,,,
7,0,,2h,,100000,0,490,6600,0,0,0,0,,,,,,,,
8,0,,4h,,200000,0,640,7200,0,0,0,0,,,,,,,,
9,0,,8h,,400000,0,810,7800,0,0,0,0,,,,,,,,
10,0,,12h,,700000,0,1000,8400,0,0,0,0,,,,,,,,
,
Workshop
,
Level
1,1,Medals,10s,,0,0,10,400,0,0,0,0,,0,0,0,0,0,10,10
,
Alliance Building
,
Level
1,1,Coins,10s,,1000,0,10,1500,0,0,0,0,,0,0,0,0,0,10,10
2,2,,1m,,2000,0,40,1800,0,0,0,0,,,,,,,,
3,3,,5m,,4000,0,90,2100,0,0,0,0,,,,,,,,
4,4,,15m,,8000,0,160,2400,0,0,0,0,,,,,,,,
5,6,,30m,,15000,0,250,2700,0,0,0,0,,,,,,,,
6,7,,1h,,30000,0,360,3000,0,0,0,0,,,,,,,,
7,8,,2h,,60000,0,490,3300,0,0,0,0,,,,,,,,
8,9,,4h,,100000,0,640,3600,0,0,0,0,,,,,,,,
9,10,,8h,,150000,0,810,3900,0,0,0,0,,,,,,,,
,
Oil Well
,
Level
1,1,Supplies,10s,1h,150,10,10,500,0,0,0,0,,0,0,0,0,0,10,10
2,2,,1m,,300,20,40,600,0,0,0,0,,,,,,,,
3,3,,5m,,600,30,90,700,0,0,0,0,,,,,,,,
4,4,,15m,,1200,40,160,800,0,0,0,0,,,,,,,,
5,5,,30m,,2250,50,250,900,0,0,0,0,,,,,,,,
6,6,,1h,,4500,60,360,1000,0,0,0,0,,,,,,,,
7,7,,2h,,9000,70,490,1100,0,0,0,0,,,,,,,,
8,8,,4h,,15000,80,640,1200,0,0,0,0,,,,,,,,
9,9,,8h,,22500,90,810,1300,0,0,0,0,,,,,,,,
10,10,,12h,,30000,100,1000,1400,0,0,0,0,,,,,,,,
,
Supply Factory
,
Level
1,1,Coins,10s,1h,150,10,10,500,0,0,0,0,,0,0,0,0,0,10,10
2,2,,1m,,300,20,40,600,0,0,0,0,,,,,,,,
3,3,,5m,,600,30,90,700,0,0,0,0,,,,,,,,
4,4,,15m,,1200,40,160,800,0,0,0,0,,,,,,,,
5,5,,30m,,2250,50,250,900,0,0,0,0,,,,,,,,
6,6,,1h,,4500,60,360,1000,0,0,0,0,,,,,,,,
7,7,,2h,,9000,70,490,1100,0,0,0,0,,,,,,,,
8,8,,4h,,15000,80,640,1200,0,0,0,0,,,,,,,,
9,9,,8h,,22500,90,810,1300,0,0,0,0,,,,,,,,
10,10,,12h,,30000,100,1000,1400,0,0,0,0,,,,,,,,
,
Vault
,
Level
1,1,Supplies,10s,,300,0,10,1200,0,0,0,0,,0,0,0,0,0,10,10
2,2,,1m,,600,0,40,1440,0,0,0,0,,,,,,,,
3,3,,5m,,1200,0,90,1680,0,0,0,0,,,,,,,,
4,4,,15m,,2400,0,160,1920,0,0,0,0,,,,,,,,
5,6,,30m,,4500,0,250,2160,0,0,0,0,,,,,,,,
6,7,,1h,,9000,0,360,2400,0,0,0,0,,,,,,,,
7,8,,2h,,18000,0,490,2640,0,0,0,0,,,,,,,,
8,9,,4h,,30000,0,640,2880,0,0,0,0,,,,,,,,
9,10,,8h,,45000,0,810,3120,0,0,0,0,,,,,,,,
,
Supply Depot
,
Level
1,1,Coins,10s,,300,0,10,1200,0,0,0,0,,0,0,0,0,0,10,10
2,2,,1m,,600,0,40,1440,0,0,0,0,,,,,,,,
3,3,,5m,,1200,0,90,1680,0,0,0,0,,,,,,,,
4,4,,15m,,2400,0,160,1920,0,0,0,0,,,,,,,,
5,6,,30m,,4500,0,250,2160,0,0,0,0,,,,,,,,
6,7,,1h,,9000,0,360,2400,0,0,0,0,,,,,,,,
7,8,,2h,,18000,0,490,2640,0,0,0,0,,,,,,,,
8,9,,4h,,30000,0,640,2880,0,0,0,0,,,,,,,,
9,10,,8h,,45000,0,810,3120,0,0,0,0,,,,,,,,
,
Barracks
,
Level
1,1,Supplies,10s,1h,200,10,10,800,0,0,0,0,,0,0,0,0,0,10,10
2,4,,1m,,400,20,40,960,0,0,0,0,,,,,,,,
3,7,,5m,,800,30,90,1120,0,0,0,0,,,,,,,,
4,10,,15m,,1600,40,160,1280,0,0,0,0,,,,,,,,
,
Vehicle Factory
,
Level
1,3,Supplies,10s,1h,2000,10,10,1000,0,0,0,0,,0,0,0,0,0,10,10
2,5,,1m,,4000,20,40,1200,0,0,0,0,,,,,,,,
3,8,,5m,,8000,30,90,1400,0,0,0,0,,,,,,,,
4,10,,15m,,16000,40,160,1600,0,0,0,0,,,,,,,,
,
Hangar
,
Level
1,5,Supplies,10s,1h,10000,10,10,1000,0,0,0,0,,0,0,0,0,0,10,10
2,8,,1m,,20000,20,40,1200,0,0,0,0,,,,,,,,
3,10,,5m,,40000,30,90,1400,0,0,0,0,,,,,,,,
,
Elite Barracks
,
Level
1,7,Supplies,10s,1h,50000,10,10,1200,0,0,0,0,,0,0,0,0,0,10,10
2,10,,1m,,100000,20,40,1440,0,0,0,0,,,,,,,,
,
Technology Center
,
Level
1,2,Coins,10s,1h,1500,10,10,900,0,0,0,0,,0,0,0,0,0,10,10
2,3,,1m,,3000,20,40,1080,0,0,0,0,,,,,,,,
3,5,,5m,,6000,30,90,1260,0,0,0,0,,,,,,,,
4,6,,15m,,12000,40,160,1440,0,0,0,0,,,,,,,,
5,7,,30m,,22500,50,250,1620,0,0,0,0,,,,,,,,
6,9,,1h,,45000,60,360,1800,0,0,0,0,,,,,,,,
7,10,,2h,,90000,70,490,1980,0,0,0,0,,,,,,,,
,
Research Center
,
Level
1,4,Coins,10s,,20000,0,10,1000,0,0,0,0,,0,0,0,0,0,10,10
2,6,,1m,,40000,0,40,1200,0,0,0,0,,,,,,,,
3,7,,5m,,80000,0,90,1400,0,0,0,0,,,,,,,,
4,9,,15m,,160000,0,160,1600,0,0,0,0,,,,,,,,
5,10,,30m,,300000,0,250,1800,0,0,0,0,,,,,,,,
,
Reserve
,
Level
1,3,Coins,10s,1h,5000,10,10,1500,0,0,0,0,SpawnEnemy,0,0,0,12,0,10,15
2,5,,1m,,10000,20,40,1800,0,0,0,0,,,,,,,,
3,7,,5m,,20000,30,90,2100,0,0,0,0,,,,,,,,
4,8,,15m,,40000,40,160,2400,0,0,0,0,,,,,,,,
5,10,,30m,,75000,50,250,2700,0,0,0,0,,,,,,,,
,
Bunker
,
Level
1,1,Coins,10s,1h,250,10,10,1200,20,0,0,0,Bullet,1,0,0,9,0,10,15
2,2,,1m,,500,20,40,1440,23,0,0,0,,,,,,,,
3,3,,5m,,1000,30,90,1680,26,0,0,0,,,,,,,,
4,4,,15m,,2000,40,160,1920,29,0,0,0,,,,,,,,
5,6,,30m,,3750,50,250,2160,32,0,0,0,,,,,,,,
6,7,,1h,,7500,60,360,2400,35,0,0,0,,,,,,,,
7,8,,2h,,15000,70,490,2640,38,0,0,0,,,,,,,,
8,9,,4h,,25000,80,640,2880,41,0,0,0,,,,,,,,
9,10,,8h,,37500,90,810,3120,44,0,0,0,,,,,,,,
,
Turret
,
Level
1,1,Coins,10s,1h,400,10,10,800,12,0,0,0,TurretBullet,0.2,3,1.5,8,0,10,15
2,4,,1m,,800,20,40,960,14,0,0,0,,,,,,,,
3,7,,5m,,1600,30,90,1120,16,0,0,0,,,,,,,,
4,10,,15m,,3200,40,160,1280,17,0,0,0,,,,,,,,
,
Sniper Tower
,
Level
1,1,Coins,10s,1h,250,10,10,700,60,0,0,0,SniperBullet,2.5,0,0,13,0,10,15
2,2,,1m,,500,20,40,840,69,0,0,0,,,,,,,,
3,3,,5m,,1000,30,90,980,78,0,0,0,,,,,,,,
4,4,,15m,,2000,40,160,1120,87,0,0,0,,,,,,,,
5,5,,30m,,3750,50,250,1260,96,0,0,0,,,,,,,,
6,6,,1h,,7500,60,360,1400,105,0,0,0,,,,,,,,
7,7,,2h,,15000,70,490,1540,114,0,0,0,,,,,,,,
8,8,,4h,,25000,80,640,1680,123,0,0,0,,,,,,,,
9,9,,8h,,37500,90,810,1820,132,0,0,0,,,,,,,,
10,10,,12h,,50000,100,1000,1960,141,0,0,0,,,,,,,,
,
AT-Gun
,
Level
1,3,Coins,10s,1h,2000,10,10,1000,80,0,0,0,AntiTank,3,0,0,11,0,10,15
2,4,,1m,,4000,20,40,1200,92,0,0,0,,,,,,,,
3,5,,5m,,8000,30,90,1400,104,0,0,0,,,,,,,,
4,6,,15m,,16000,40,160,1600,116,0,0,0,,,,,,,,
5,7,,30m,,30000,50,250,1800,128,0,0,0,,,,,,,,
6,7,,1h,,60000,60,360,2000,140,0,0,0,,,,,,,,
7,8,,2h,,120000,70,490,2200,152,0,0,0,,,,,,,,
8,9,,4h,,200000,80,640,2400,164,0,0,0,,,,,,,,
9,10,,8h,,300000,90,810,2600,176,0,0,0,,,,,,,,
,
Mortar
,
Level
1,4,Coins,10s,1h,5000,10,10,900,50,0,0,0,MortarBomb,4,0,0,15,2.5,10,15
2,5,,1m,,10000,20,40,1080,57,0,0,0,,,,,,,,
3,6,,5m,,20000,30,90,1260,65,0,0,0,,,,,,,,
4,6,,15m,,40000,40,160,1440,72,0,0,0,,,,,,,,
5,7,,30m,,75000,50,250,1620,80,0,0,0,,,,,,,,
6,8,,1h,,150000,60,360,1800,88,0,0,0,,,,,,,,
7,9,,2h,,300000,70,490,1980,95,0,0,0,,,,,,,,
8,9,,4h,,500000,80,640,2160,102,0,0,0,,,,,,,,
9,10,,8h,,750000,90,810,2340,110,0,0,0,,,,,,,,
,
SAM
,
Level
1,5,Coins,10s,1h,10000,10,10,900,60,0,0,0,AAMissile,2,0,0,13,0,10,15
2,6,,1m,,20000,20,40,1080,69,0,0,0,,,,,,,,
3,6,,5m,,40000,30,90,1260,78,0,0,0,,,,,,,,
4,7,,15m,,80000,40,160,1440,87,0,0,0,,,,,,,,
5,8,,30m,,150000,50,250,1620,96,0,0,0,,,,,,,,
6,8,,1h,,300000,60,360,1800,105,0,0,0,,,,,,,,
7,9,,2h,,600000,70,490,1980,114,0,0,0,,,,,,,,
8,9,,4h,,1000000,80,640,2160,123,0,0,0,,,,,,,,
9,10,,8h,,1500000,90,810,2340,132,0,0,0,,,,,,,,
,
Tesla
,
Level
1,7,Coins,10s,1h,50000,10,10,1000,100,150,1.5,2000,LightningBolt,2,0,0,9,0,10,15
2,8,,1m,,100000,20,40,1200,110,170,1.5,4000,,,,,,,,
3,9,,5m,,200000,30,90,1400,130,200,1.5,6000,,,,,,,,
4,10,,15m,,400000,40,160,1600,140,220,1.5,8000,,,,,,,,
,
AP-Mine
,
Level
1,2,Coins,10s,,200,0,10,100,150,0,0,50,APMine,0,0,0,2,2,10,15
2,4,,1m,,400,0,40,120,170,0,0,100,,,,,,,,
3,6,,5m,,800,0,90,140,200,0,0,150,,,,,,,,
4,8,,15m,,1600,0,160,160,220,0,0,200,,,,,,,,
5,10,,30m,,3000,0,250,180,240,0,0,250,,,,,,,,
,
AT-Mine
,
Level
1,3,Coins,10s,,500,0,10,100,300,0,0,100,ATMine,0,0,0,2,2,10,15
2,5,,1m,,1000,0,40,120,340,0,0,200,,,,,,,,
3,7,,5m,,2000,0,90,140,390,0,0,300,,,,,,,,
4,8,,15m,,4000,0,160,160,440,0,0,400,,,,,,,,
5,10,,30m,,7500,0,250,180,480,0,0,500,,,,,,,,
,
AA-Mine
,
Level
1,5,Coins,10s,,1500,0,10,100,200,0,0,200,AAMine,0,0,0,3,2.5,10,15
2,6,,1m,,3000,0,40,120,230,0,0,400,,,,,,,,
3,8,,5m,,6000,0,90,140,260,0,0,600,,,,,,,,
4,9,,15m,,12000,0,160,160,290,0,0,800,,,,,,,,
5,10,,30m,,22500,0,250,180,320,0,0,1000,,,,,,,,
,
EMP-Mine
,
Level
1,7,Coins,10s,,10000,0,10,100,0,0,0,500,,0,0,0,3,4,10,15
2,8,,1m,,20000,0,40,120,0,0,0,1000,,,,,,,,
3,9,,5m,,40000,0,90,140,0,0,0,1500,,,,,,,,
4,9,,15m,,80000,0,160,160,0,0,0,2000,,,,,,,,
5,10,,30m,,150000,0,250,180,0,0,0,2500,,,,,,,,
,
Single Player Building Small W
,
Level
1,0,Coins,10s,,0,0,10,600,0,0,0,0,,0,0,0,0,0,10,10
,
Single Player Building Small S
,
Level
1,0,Coins,10s,,0,0,10,600,0,0,0,0,,0,0,0,0,0,10,10
,
Single Player Building Large W
,
Level
1,0,Coins,10s,,0,0,10,1200,0,0,0,0,,0,0,0,0,0,10,10
,
Single Player Building Large S
,
Level
1,0,Coins,10s,,0,0,10,1200,0,0,0,0,,0,0,0,0,0,10,10
,";

	/// <summary>
	/// CSVType.BuildingsAmount: the maximum count of each building and decoration at HQ levels 1 to
	/// 10, level 10 last (ParseBuildingAmountCSV).
	/// </summary>
	public const string buildingsAmountCSV = @"HQ level,HQ,Workshop,Alliance Building,Oil Well,Supply Factory,Vault,Supply Depot,Barracks,Vehicle Factory,Hangar,Elite Barracks,Technology Center,Research Center,Reserve,Bunker,Turret,Sniper Tower,AT-Gun,Mortar,SAM,Tesla,AP-Mine,AT-Mine,AA-Mine,EMP-Mine,Single Player Building Small W,Single Player Building Small S,Single Player Building Large W,Single Player Building Large S,DecorationRock01,DecorationRock02,DecorationRuins01,DecorationTree01,DecorationTree02,DecorationTree03,DecorationTree04,DecorationTreeStump01,DecorationBlackFlag,DecorationFlagAustralia,DecorationFlagBrazil,DecorationFlagCanada,DecorationFlagChina,DecorationFlagFinland,DecorationFlagFrance,DecorationFlagGermany,DecorationFlagHongkong,DecorationFlagItaly,DecorationFlagJapan,DecorationFlagKorea,DecorationFlagNetherlands,DecorationFlagRussia,DecorationFlagSingapore,DecorationFlagSpain,DecorationFlagSweden,DecorationFlagSwitzerland,DecorationFlagTaiwan,DecorationFlagThailand,DecorationFlagUK,DecorationFlagUSA,DecorationBasketball,DecorationFountain,DecorationLightpost,DecorationObelisk,DecorationSign01,DecorationSkeleton,DecorationSkull,DecorationSoldierStatue,DecorationToilet,DecorationTorch,DecorationWindbag,DecorationChickenFlag
1,1,5,1,1,1,1,1,1,0,0,0,0,0,0,1,1,1,0,0,0,0,0,0,0,0,0,0,0,0,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,1
2,1,5,1,2,2,1,1,1,0,0,0,1,0,0,1,2,1,0,0,0,0,2,0,0,0,0,0,0,0,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,1
3,1,5,1,2,2,2,2,1,1,0,0,1,0,1,2,2,2,1,0,0,0,2,2,0,0,0,0,0,0,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,1
4,1,5,1,3,3,2,2,2,1,0,0,1,1,1,2,3,2,1,1,0,0,4,2,0,0,0,0,0,0,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,1
5,1,5,1,3,3,2,2,2,1,1,0,1,1,1,2,3,2,2,1,1,0,4,4,2,0,0,0,0,0,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,1
6,1,5,1,4,4,3,3,2,2,1,0,1,1,1,3,4,3,2,2,1,0,6,4,2,0,0,0,0,0,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,1
7,1,5,1,4,4,3,3,3,2,1,1,1,1,1,3,4,3,2,2,2,1,6,6,4,2,0,0,0,0,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,1
8,1,5,1,5,5,3,3,3,2,2,1,1,1,1,3,5,3,3,2,2,1,8,6,4,2,0,0,0,0,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,1
9,1,5,1,5,5,4,4,3,2,2,1,1,1,1,4,5,4,3,3,2,2,8,8,6,4,0,0,0,0,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,1
10,1,5,1,6,6,4,4,3,2,2,1,1,1,1,4,6,4,3,3,3,2,10,8,6,4,0,0,0,0,2,2,2,2,2,2,2,2,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,1";

	/// <summary>
	/// CSVType.GeneralData: every key InitGeneralDataProperties looks up, in its order: a block key
	/// with its values in the rows below it, a single key with its value beside it
	/// (ParseGeneralDataCSV).
	/// </summary>
	public const string generalDataCSV = @"oilWellMaxCapacity
500
1000
2000
4000
7000
10000
15000
20000
30000
40000
supplyFactoryMaxCapacity
500
1000
2000
4000
7000
10000
15000
20000
30000
40000
oilWellProductionRatePerHour
200
400
600
800
1000
1300
1600
2000
2500
3000
supplyFactoryProductionRatePerHour
200
400
600
800
1000
1300
1600
2000
2500
3000
vaultStoreAmount
2000
5000
10000
25000
50000
100000
200000
400000
800000
supplyDepotStoreAmount
2000
5000
10000
25000
50000
100000
200000
400000
800000
allianceBuildingStoreAmount
100
200
400
700
1000
1500
2000
3000
5000
oilWellShowCollectButtonPercentage
1
1
1
1
1
1
1
1
1
1
supplyFactoryShowCollectButtonPercentage
1
1
1
1
1
1
1
1
1
1
Construction yard price in medals
0
250
500
1000
2000
BattleTimeOn battle rank
0,180
1000,170
2000,160
3000,150
4000,140
Price Of Find Next Enemy on HQ Level
1,50
2,100
3,150
4,250
5,400
6,600
7,800
8,1000
9,1250
10,1500
Terrain price
0,0
1,500
2,1000
3,1500
battleCardSlotsAmount
1
2
3
3
4
4
5
5
5
5
unitSlotsAmount
4
5
6
7
8
9
10
11
12
13
storageStealPercentageOnHqLevel
0.25
0.25
0.2
0.2
0.2
0.15
0.15
0.15
0.1
0.1
storageStealCapOnHqLevel
5000
10000
20000
40000
60000
80000
100000
150000
200000
250000
War battle steel return percent
25
50
75
Reserve building level
1,5,0,0
2,6,3,0
3,8,4,2
4,10,5,3
5,12,6,4
priceToCreateAlliance,1000
likeUsInFacebookRewardMedals,10
personalBreakTimeoutInMinutes,30
rewardMedalsByVideo,5
maxVideosPerDay,5
useOldBuildingDamageCommands,0
Battle End Delay,3
ReserveTroopsHealthFactor,1
achieving3BulletVictoryInMultiPlayerExperienceAmount,50
achieving3BulletVictoryInSinglePlayerExperienceAmount,25
muzzleAnimationPlaybackFPS,30
unitsObservationDistance,15
paratroopersResourceBuildingDamageFactor,1.5
droneResourceBuildingDamageFactor,1.5
jetPackResourceBuildingDamageFactor,1.5
jetpackDefenceBuildingDamageFactor,0.5
jumpSpeedFactor,1.5
teslaSingleHitLoadDecrease,1
teslaMultipleHitLoadDecrease,2
teslaLoadedAmountMax,20
maxBlueprintsInBattle,3
normalBuildingBlueprintProbability,5
hqBlueprintProbability,50
blueprintsNeededForConvertingToGold,10
goldBlueprintProbability,1
dailyMissionsLengthHours,24
dailyMissionsCooldownHours,4
cooldownBRBoostInHours,24
damageFactorBulletToInfantry,1
damageFactorTurretBulletToInfantry,1
damageFactorAntiTankToInfantry,0.5
damageFactorSniperBulletToInfantry,1.5
damageFactorMortarBombToInfantry,1.5
damageFactorAAMineToInfantry,0
damageFactorAPMineToInfantry,1
damageFactorATMineToInfantry,0
damageFactorAAMissileToInfantry,0
damageFactorSpawnEnemyToInfantry,1
damageFactorTroopMissileToInfantry,0.5
damageFactorTroopGrenadeToInfantry,1.5
damageFactorTroopShellToInfantry,1
damageFactorBombRobotExplosionToInfantry,1
damageFactorHelicopterBulletToInfantry,1
damageFactorFireToInfantry,1.5
damageFactorLightningBoltToInfantry,1.5
damageFactorBulletToVehicle,0.5
damageFactorTurretBulletToVehicle,0.7
damageFactorAntiTankToVehicle,2
damageFactorSniperBulletToVehicle,0.5
damageFactorMortarBombToVehicle,1
damageFactorAAMineToVehicle,0
damageFactorAPMineToVehicle,0
damageFactorATMineToVehicle,1
damageFactorAAMissileToVehicle,0
damageFactorSpawnEnemyToVehicle,1
damageFactorTroopMissileToVehicle,1.5
damageFactorTroopGrenadeToVehicle,0.7
damageFactorTroopShellToVehicle,1
damageFactorBombRobotExplosionToVehicle,1
damageFactorHelicopterBulletToVehicle,1
damageFactorFireToVehicle,0.7
damageFactorLightningBoltToVehicle,1
damageFactorBulletToAircraft,0.5
damageFactorTurretBulletToAircraft,0.5
damageFactorAntiTankToAircraft,0
damageFactorSniperBulletToAircraft,0.5
damageFactorMortarBombToAircraft,0
damageFactorAAMineToAircraft,1
damageFactorAPMineToAircraft,0
damageFactorATMineToAircraft,0
damageFactorAAMissileToAircraft,2
damageFactorSpawnEnemyToAircraft,1
damageFactorTroopMissileToAircraft,1
damageFactorTroopGrenadeToAircraft,0
damageFactorTroopShellToAircraft,0
damageFactorBombRobotExplosionToAircraft,0
damageFactorHelicopterBulletToAircraft,1
damageFactorFireToAircraft,0.5
damageFactorLightningBoltToAircraft,1
damageFactorBulletToBuilding,1
damageFactorTurretBulletToBuilding,1
damageFactorAntiTankToBuilding,1
damageFactorSniperBulletToBuilding,1
damageFactorMortarBombToBuilding,1
damageFactorAAMineToBuilding,1
damageFactorAPMineToBuilding,1
damageFactorATMineToBuilding,1
damageFactorAAMissileToBuilding,1
damageFactorSpawnEnemyToBuilding,1
damageFactorTroopMissileToBuilding,1.5
damageFactorTroopGrenadeToBuilding,1.5
damageFactorTroopShellToBuilding,1.5
damageFactorBombRobotExplosionToBuilding,3
damageFactorHelicopterBulletToBuilding,1
damageFactorFireToBuilding,1
damageFactorLightningBoltToBuilding,1
dyingPhysicsDistanceFactorAntiTank,1.5
dyingPhysicsDistanceFactorBullet,0.5
dyingPhysicsDistanceFactorAAMine,1.5
dyingPhysicsDistanceFactorAPMine,2
dyingPhysicsDistanceFactorATMine,2
dyingPhysicsDistanceFactorTurretBullet,0.5
dyingPhysicsDistanceFactorSniperBullet,1
dyingPhysicsDistanceFactorMortarBomb,1.5
dyingPhysicsDistanceFactorTroopMissile,1.5
dyingPhysicsDistanceFactorTroopGrenade,1.5
dyingPhysicsDistanceFactorTroopShell,1.5
dyingPhysicsDistanceFactorHelicopterBullet,0.5
dyingPhysicsDistanceFactorBombRobot,2.5
dyingPhysicsDistanceFactorDefault,1
dyingPhysicsDistanceFactorFire,0.5
dyingPhysicsDistanceFactorLightningBolt,1
dyingPhysicsHeightFactorAntiTank,1.5
dyingPhysicsHeightFactorBullet,0.5
dyingPhysicsHeightFactorAAMine,2
dyingPhysicsHeightFactorAPMine,2
dyingPhysicsHeightFactorATMine,2
dyingPhysicsHeightFactorTurretBullet,0.5
dyingPhysicsHeightFactorSniperBullet,1
dyingPhysicsHeightFactorMortarBomb,1.5
dyingPhysicsHeightFactorTroopMissile,1.5
dyingPhysicsHeightFactorTroopGrenade,1.5
dyingPhysicsHeightFactorTroopShell,1.5
dyingPhysicsHeightFactorHelicopterBullet,0.5
dyingPhysicsHeightFactorBombRobot,2.5
dyingPhysicsHeightFactorDefault,1
dyingPhysicsHeightFactorFire,0.5
dyingPhysicsHeightFactorLightningBolt,1";

	/// <summary>
	/// CSVType.BattleCards: one row per card (level 1) followed by its rows Upgrade 1 to Upgrade 9
	/// (ParseBattleCardCSV).
	/// </summary>
	public const string battleCardsCSV = @"Card,Cost type,Price,Development time,Duration,Effect,Area radius,Upgrade Price,Upgrade Factor
Artillery Strike,Coins,1000,10m,0s,1000,5,,
Upgrade 1,,1250,,,,,10000,1150
Upgrade 2,,1500,,,,,20000,1300
Upgrade 3,,1750,,,,,30000,1450
Upgrade 4,,2000,,,,,40000,1600
Upgrade 5,,2250,,,,,50000,1750
Upgrade 6,,2500,,,,,60000,1900
Upgrade 7,,2750,,,,,70000,2050
Upgrade 8,,3000,,,,,80000,2200
Upgrade 9,,3250,,,,,90000,2350
Assault,Coins,800,10m,10s,0.5,6,,
Upgrade 1,,1000,,,,,8000,11
Upgrade 2,,1200,,,,,16000,12
Upgrade 3,,1400,,,,,24000,13
Upgrade 4,,1600,,,,,32000,14
Upgrade 5,,1800,,,,,40000,15
Upgrade 6,,2000,,,,,48000,16
Upgrade 7,,2200,,,,,56000,17
Upgrade 8,,2400,,,,,64000,18
Upgrade 9,,2600,,,,,72000,19
Medic,Coins,800,10m,10s,20,6,,
Upgrade 1,,1000,,,,,8000,11
Upgrade 2,,1200,,,,,16000,12
Upgrade 3,,1400,,,,,24000,13
Upgrade 4,,1600,,,,,32000,14
Upgrade 5,,1800,,,,,40000,15
Upgrade 6,,2000,,,,,48000,16
Upgrade 7,,2200,,,,,56000,17
Upgrade 8,,2400,,,,,64000,18
Upgrade 9,,2600,,,,,72000,19
EMP,Coins,1500,15m,5s,0,6,,
Upgrade 1,,1875,,,,,15000,6
Upgrade 2,,2250,,,,,30000,7
Upgrade 3,,2625,,,,,45000,8
Upgrade 4,,3000,,,,,60000,9
Upgrade 5,,3375,,,,,75000,10
Upgrade 6,,3750,,,,,90000,11
Upgrade 7,,4125,,,,,105000,12
Upgrade 8,,4500,,,,,120000,13
Upgrade 9,,4875,,,,,135000,14
Armour,Coins,1000,10m,10s,0.3,6,,
Upgrade 1,,1250,,,,,10000,11
Upgrade 2,,1500,,,,,20000,12
Upgrade 3,,1750,,,,,30000,13
Upgrade 4,,2000,,,,,40000,14
Upgrade 5,,2250,,,,,50000,15
Upgrade 6,,2500,,,,,60000,16
Upgrade 7,,2750,,,,,70000,17
Upgrade 8,,3000,,,,,80000,18
Upgrade 9,,3250,,,,,90000,19
Speed,Coins,600,5m,10s,0.5,6,,
Upgrade 1,,750,,,,,6000,0.55
Upgrade 2,,900,,,,,12000,0.6
Upgrade 3,,1050,,,,,18000,0.65
Upgrade 4,,1200,,,,,24000,0.7
Upgrade 5,,1350,,,,,30000,0.75
Upgrade 6,,1500,,,,,36000,0.8
Upgrade 7,,1650,,,,,42000,0.85
Upgrade 8,,1800,,,,,48000,0.9
Upgrade 9,,1950,,,,,54000,0.95
Nuke,Coins,5000,30m,0s,3000,8,,
Upgrade 1,,6250,,,,,50000,3500
Upgrade 2,,7500,,,,,100000,4000
Upgrade 3,,8750,,,,,150000,4500
Upgrade 4,,10000,,,,,200000,5000
Upgrade 5,,11250,,,,,250000,5500
Upgrade 6,,12500,,,,,300000,6000
Upgrade 7,,13750,,,,,350000,6500
Upgrade 8,,15000,,,,,400000,7000
Upgrade 9,,16250,,,,,450000,7500";

	/// <summary>
	/// CSVType.Campaigns: one block per campaign: its name, a sub-header row, one row per mission and
	/// a blank row (ParseCampaignCSV).
	/// </summary>
	public const string campaignsCSV = @"Campaign,Level name,Max coins,Max supplies
Campaign 1
Mission,Level name,Max coins,Max supplies
1,level1,1000,1000
2,level2,2000,2000
3,level3,3000,3000
4,level4,4000,4000
5,level5,5000,5000
6,level6,6000,6000
7,level7,7000,7000
8,level8,8000,8000
9,level9,9000,9000
10,level10,10000,10000

Campaign 2
Mission,Level name,Max coins,Max supplies
1,level1,6000,6000
2,level2,7000,7000
3,level3,8000,8000
4,level4,9000,9000
5,level5,10000,10000
6,level6,11000,11000
7,level7,12000,12000
8,level8,13000,13000
9,level9,14000,14000
10,level10,15000,15000

Campaign 3
Mission,Level name,Max coins,Max supplies
1,level1,11000,11000
2,level2,12000,12000
3,level3,13000,13000
4,level4,14000,14000
5,level5,15000,15000
6,level6,16000,16000
7,level7,17000,17000
8,level8,18000,18000
9,level9,19000,19000
10,level10,20000,20000

Campaign 4
Mission,Level name,Max coins,Max supplies
1,level1,16000,16000
2,level2,17000,17000
3,level3,18000,18000
4,level4,19000,19000
5,level5,20000,20000
6,level6,21000,21000
7,level7,22000,22000
8,level8,23000,23000
9,level9,24000,24000
10,level10,25000,25000

Campaign 5
Mission,Level name,Max coins,Max supplies
1,level1,21000,21000
2,level2,22000,22000
3,level3,23000,23000
4,level4,24000,24000
5,level5,25000,25000
6,level6,26000,26000
7,level7,27000,27000
8,level8,28000,28000
9,level9,29000,29000
10,level10,30000,30000

Campaign 6
Mission,Level name,Max coins,Max supplies
1,level1,26000,26000
2,level2,27000,27000
3,level3,28000,28000
4,level4,29000,29000
5,level5,30000,30000
6,level6,31000,31000
7,level7,32000,32000
8,level8,33000,33000
9,level9,34000,34000
10,level10,35000,35000
";

	/// <summary>
	/// CSVType.UnitUpdates: three columns per unit (ParseUnitUpdateCSV renames them with the unit's
	/// number); eleven damage, health and speed level rows with their increase in percent, five size
	/// level rows.
	/// </summary>
	public const string unitUpdatesCSV = @"Update,Rifleman,,,Grenadier,,,Missile Trooper,,,Paratrooper,,,Striker,,,Viper,,,Big Boy,,,Cobra,,,Hydra,,,Griffin,,,Hornet,,,Firestorm,,,Jetpack,,,Hovercraft,,
Level,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time,Price,Amount,Time
Damage,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
1,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0
2,500,,1h,1000,,1h,1000,,1h,1000,,1h,2000,,1h,3000,,1h,2500,,1h,5000,,1h,6000,,1h,5000,,1h,2000,,1h,10000,,1h,1500,,1h,4000,,1h
3,1000,,2h,2000,,2h,2000,,2h,2000,,2h,4000,,2h,6000,,2h,5000,,2h,10000,,2h,12000,,2h,10000,,2h,4000,,2h,20000,,2h,3000,,2h,8000,,2h
4,1500,,3h,3000,,3h,3000,,3h,3000,,3h,6000,,3h,9000,,3h,7500,,3h,15000,,3h,18000,,3h,15000,,3h,6000,,3h,30000,,3h,4500,,3h,12000,,3h
5,2000,,4h,4000,,4h,4000,,4h,4000,,4h,8000,,4h,12000,,4h,10000,,4h,20000,,4h,24000,,4h,20000,,4h,8000,,4h,40000,,4h,6000,,4h,16000,,4h
6,2500,,5h,5000,,5h,5000,,5h,5000,,5h,10000,,5h,15000,,5h,12500,,5h,25000,,5h,30000,,5h,25000,,5h,10000,,5h,50000,,5h,7500,,5h,20000,,5h
7,3000,,6h,6000,,6h,6000,,6h,6000,,6h,12000,,6h,18000,,6h,15000,,6h,30000,,6h,36000,,6h,30000,,6h,12000,,6h,60000,,6h,9000,,6h,24000,,6h
8,3500,,7h,7000,,7h,7000,,7h,7000,,7h,14000,,7h,21000,,7h,17500,,7h,35000,,7h,42000,,7h,35000,,7h,14000,,7h,70000,,7h,10500,,7h,28000,,7h
9,4000,,8h,8000,,8h,8000,,8h,8000,,8h,16000,,8h,24000,,8h,20000,,8h,40000,,8h,48000,,8h,40000,,8h,16000,,8h,80000,,8h,12000,,8h,32000,,8h
10,4500,,9h,9000,,9h,9000,,9h,9000,,9h,18000,,9h,27000,,9h,22500,,9h,45000,,9h,54000,,9h,45000,,9h,18000,,9h,90000,,9h,13500,,9h,36000,,9h
11,5000,,10h,10000,,10h,10000,,10h,10000,,10h,20000,,10h,30000,,10h,25000,,10h,50000,,10h,60000,,10h,50000,,10h,20000,,10h,100000,,10h,15000,,10h,40000,,10h
Damage increase %,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
10,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
Health,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
1,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0,0,,0
2,500,,1h,1000,,1h,1000,,1h,1000,,1h,2000,,1h,3000,,1h,2500,,1h,5000,,1h,6000,,1h,5000,,1h,2000,,1h,10000,,1h,1500,,1h,4000,,1h
3,1000,,2h,2000,,2h,2000,,2h,2000,,2h,4000,,2h,6000,,2h,5000,,2h,10000,,2h,12000,,2h,10000,,2h,4000,,2h,20000,,2h,3000,,2h,8000,,2h
4,1500,,3h,3000,,3h,3000,,3h,3000,,3h,6000,,3h,9000,,3h,7500,,3h,15000,,3h,18000,,3h,15000,,3h,6000,,3h,30000,,3h,4500,,3h,12000,,3h
5,2000,,4h,4000,,4h,4000,,4h,4000,,4h,8000,,4h,12000,,4h,10000,,4h,20000,,4h,24000,,4h,20000,,4h,8000,,4h,40000,,4h,6000,,4h,16000,,4h
6,2500,,5h,5000,,5h,5000,,5h,5000,,5h,10000,,5h,15000,,5h,12500,,5h,25000,,5h,30000,,5h,25000,,5h,10000,,5h,50000,,5h,7500,,5h,20000,,5h
7,3000,,6h,6000,,6h,6000,,6h,6000,,6h,12000,,6h,18000,,6h,15000,,6h,30000,,6h,36000,,6h,30000,,6h,12000,,6h,60000,,6h,9000,,6h,24000,,6h
8,3500,,7h,7000,,7h,7000,,7h,7000,,7h,14000,,7h,21000,,7h,17500,,7h,35000,,7h,42000,,7h,35000,,7h,14000,,7h,70000,,7h,10500,,7h,28000,,7h
9,4000,,8h,8000,,8h,8000,,8h,8000,,8h,16000,,8h,24000,,8h,20000,,8h,40000,,8h,48000,,8h,40000,,8h,16000,,8h,80000,,8h,12000,,8h,32000,,8h
10,4500,,9h,9000,,9h,9000,,9h,9000,,9h,18000,,9h,27000,,9h,22500,,9h,45000,,9h,54000,,9h,45000,,9h,18000,,9h,90000,,9h,13500,,9h,36000,,9h
11,5000,,10h,10000,,10h,10000,,10h,10000,,10h,20000,,10h,30000,,10h,25000,,10h,50000,,10h,60000,,10h,50000,,10h,20000,,10h,100000,,10h,15000,,10h,40000,,10h
Health increase %,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
10,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
Speed,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
1,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
2,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
3,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
4,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
5,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
6,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
7,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
8,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
9,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
10,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
11,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
Speed increase %,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
0,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
Size,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,,
1,0,4,0,0,3,0,0,3,0,0,3,0,0,2,0,0,1,0,0,1,0,0,1,0,0,1,0,0,1,0,0,2,0,0,1,0,0,2,0,0,1,0
2,2000,5,2h,4000,4,2h,4000,4,2h,4000,4,2h,8000,2,2h,12000,2,2h,10000,1,2h,20000,1,2h,24000,1,2h,20000,1,2h,8000,3,2h,40000,1,2h,6000,3,2h,16000,1,2h
3,4000,6,4h,8000,5,4h,8000,5,4h,8000,5,4h,16000,3,4h,24000,2,4h,20000,2,4h,40000,2,4h,48000,2,4h,40000,2,4h,16000,3,4h,80000,1,4h,12000,4,4h,32000,2,4h
4,6000,7,6h,12000,6,6h,12000,6,6h,12000,6,6h,24000,3,6h,36000,3,6h,30000,2,6h,60000,2,6h,72000,2,6h,60000,2,6h,24000,4,6h,120000,2,6h,18000,5,6h,48000,2,6h
5,8000,8,8h,16000,7,8h,16000,7,8h,16000,7,8h,32000,4,8h,48000,3,8h,40000,3,8h,80000,3,8h,96000,3,8h,80000,3,8h,32000,4,8h,160000,2,8h,24000,6,8h,64000,3,8h";

	/// <summary>
	/// CSVType.UnitPrices: the supplies a slot of each unit costs (the row starting with 3) and its
	/// increase in percent per size level (ParseUnitPricesCSV).
	/// </summary>
	public const string unitPricesCSV = @"Unit,Rifleman,Grenadier,Missile Trooper,Paratrooper,Striker,Viper,Big Boy,Cobra,Hydra,Griffin,Hornet,Firestorm,Jetpack,Hovercraft
3,100,200,300,300,500,800,800,1500,1800,1500,600,3000,400,1200
Price increase multiplier,20,20,20,20,20,20,20,20,20,20,20,20,20,20";

	/// <summary>
	/// CSVType.Achievements: per achievement, in AchievementType order: its index, then the limit,
	/// medal and experience rows of its three levels (ParseAchievementsCSV).
	/// </summary>
	public const string achievementsCSV = @"Name,1 Bullet,2 Bullet,3 Bullet
0,High Command
Limit,3,6,10
Medals,5,10,25
XP,25,50,100
1,Vault Dweller
Limit,3,6,9
Medals,5,10,25
XP,25,50,100
2,Heavy Metal
Limit,3,6,9
Medals,5,10,25
XP,25,50,100
3,Money Grab
Limit,10000,100000,1000000
Medals,5,10,25
XP,25,50,100
4,Steal Steel
Limit,10000,100000,1000000
Medals,5,10,25
XP,25,50,100
5,Bunker Buster
Limit,10,100,500
Medals,5,10,25
XP,25,50,100
6,Critical Strike
Limit,10,100,500
Medals,5,10,25
XP,25,50,100
7,Anti Anti Air
Limit,10,50,250
Medals,5,10,25
XP,25,50,100
8,Tower Toppler
Limit,10,50,250
Medals,5,10,25
XP,25,50,100
9,Strategist
Limit,10,100,500
Medals,5,10,25
XP,25,50,100
10,Veteran
Limit,25,250,1000
Medals,5,10,25
XP,25,50,100
11,Defender
Limit,10,100,500
Medals,5,10,25
XP,25,50,100
12,My Campaign
Limit,10,50,150
Medals,5,10,25
XP,25,50,100
13,Great Ally
Limit,100,1000,10000
Medals,5,10,25
XP,25,50,100
14,Level Up
Limit,5,15,30
Medals,5,10,25
XP,25,50,100
15,Battle Rank
Limit,500,1500,3000
Medals,5,10,25
XP,25,50,100
16,Democracy
Limit,1,5,10
Medals,5,10,25
XP,25,50,100
17,Joint Operations
Limit,5,25,100
Medals,5,10,25
XP,25,50,100
18,Token Raider
Limit,100,1000,10000
Medals,5,10,25
XP,25,50,100
19,Tour Of Duty
Limit,5,50,250
Medals,5,10,25
XP,25,50,100
20,I Met Edison
Limit,5,50,250
Medals,5,10,25
XP,25,50,100
21,Blueprint Hoarder
Limit,10,50,200
Medals,5,10,25
XP,25,50,100
22,Chicken
Limit,10,50,100
Medals,5,10,25
XP,25,50,100";

	/// <summary>
	/// CSVType.Destroyables: one row per obstacle type (ParseDestroyablesCSV).
	/// </summary>
	public const string destroyablesCSV = @"Id,Cost Type,Size,Remove Price,Remove Time In Seconds,Xp,Start Count,Respawns
Rock01,Coins,5,500,30,10,2,No
Rock02,Coins,4,400,30,8,2,No
Ruins01,Coins,5,1000,60,15,1,No
Tree01,Supplies,3,100,10,3,3,Yes
Tree02,Supplies,3,100,10,3,3,Yes
Tree03,Supplies,4,200,15,5,2,Yes
Tree04,Supplies,4,200,15,5,2,Yes
TreeStump01,Supplies,3,50,5,2,2,Yes";

	/// <summary>
	/// CSVType.UnitUpgradeHq: the highest health, damage and size level of each unit per HQ level:
	/// three tables of ten rows, each after an HQ lvl row (ParseUnitUpgradeHqCSV).
	/// </summary>
	public const string unitUpgradeHqCSV = @"HQ lvl,Rifleman,Grenadier,Missile Trooper,Paratrooper,Striker,Viper,Big Boy,Cobra,Hydra,Griffin,Hornet,Firestorm,Jetpack,Hovercraft
1,2,2,2,2,2,2,2,2,2,2,2,2,2,2
2,3,3,3,3,3,3,3,3,3,3,3,3,3,3
3,4,4,4,4,4,4,4,4,4,4,4,4,4,4
4,5,5,5,5,5,5,5,5,5,5,5,5,5,5
5,6,6,6,6,6,6,6,6,6,6,6,6,6,6
6,7,7,7,7,7,7,7,7,7,7,7,7,7,7
7,8,8,8,8,8,8,8,8,8,8,8,8,8,8
8,9,9,9,9,9,9,9,9,9,9,9,9,9,9
9,10,10,10,10,10,10,10,10,10,10,10,10,10,10
10,11,11,11,11,11,11,11,11,11,11,11,11,11,11
HQ lvl,Rifleman,Grenadier,Missile Trooper,Paratrooper,Striker,Viper,Big Boy,Cobra,Hydra,Griffin,Hornet,Firestorm,Jetpack,Hovercraft
1,2,2,2,2,2,2,2,2,2,2,2,2,2,2
2,3,3,3,3,3,3,3,3,3,3,3,3,3,3
3,4,4,4,4,4,4,4,4,4,4,4,4,4,4
4,5,5,5,5,5,5,5,5,5,5,5,5,5,5
5,6,6,6,6,6,6,6,6,6,6,6,6,6,6
6,7,7,7,7,7,7,7,7,7,7,7,7,7,7
7,8,8,8,8,8,8,8,8,8,8,8,8,8,8
8,9,9,9,9,9,9,9,9,9,9,9,9,9,9
9,10,10,10,10,10,10,10,10,10,10,10,10,10,10
10,11,11,11,11,11,11,11,11,11,11,11,11,11,11
HQ lvl,Rifleman,Grenadier,Missile Trooper,Paratrooper,Striker,Viper,Big Boy,Cobra,Hydra,Griffin,Hornet,Firestorm,Jetpack,Hovercraft
1,1,1,1,1,1,1,1,1,1,1,1,1,1,1
2,2,2,2,2,2,2,2,2,2,2,2,2,2,2
3,2,2,2,2,2,2,2,2,2,2,2,2,2,2
4,3,3,3,3,3,3,3,3,3,3,3,3,3,3
5,3,3,3,3,3,3,3,3,3,3,3,3,3,3
6,4,4,4,4,4,4,4,4,4,4,4,4,4,4
7,4,4,4,4,4,4,4,4,4,4,4,4,4,4
8,5,5,5,5,5,5,5,5,5,5,5,5,5,5
9,5,5,5,5,5,5,5,5,5,5,5,5,5,5
10,5,5,5,5,5,5,5,5,5,5,5,5,5,5";

	/// <summary>
	/// CSVType.BattleCardsUpgradeHq: the highest level of each card per HQ level, ten rows
	/// (ParseBattleCardUpgradeHqCSV).
	/// </summary>
	public const string battleCardsUpgradeHqCSV = @"HQ lvl,Artillery Strike,Assault,Medic,EMP,Armour,Speed,Nuke
1,1,1,1,1,1,1,1
2,2,2,2,2,2,2,2
3,3,3,3,3,3,3,3
4,4,4,4,4,4,4,4
5,5,5,5,5,5,5,5
6,6,6,6,6,6,6,6
7,7,7,7,7,7,7,7
8,8,8,8,8,8,8,8
9,9,9,9,9,9,9,9
10,10,10,10,10,10,10,10";

	/// <summary>
	/// CSVType.Decorations: one row per decoration, named without its Decoration prefix
	/// (ParseDecorationsCSV).
	/// </summary>
	public const string decorationsCSV = @"Decoration,Cost Type,Price,Xp level requirement
Rock01,Coins,2000,2
Rock02,Coins,2000,2
Ruins01,Coins,2000,2
Tree01,Coins,2000,2
Tree02,Coins,2000,2
Tree03,Coins,2000,2
Tree04,Coins,2000,2
TreeStump01,Coins,2000,2
BlackFlag,Medals,100,5
FlagAustralia,Coins,10000,3
FlagBrazil,Coins,10000,3
FlagCanada,Coins,10000,3
FlagChina,Coins,10000,3
FlagFinland,Coins,10000,3
FlagFrance,Coins,10000,3
FlagGermany,Coins,10000,3
FlagHongkong,Coins,10000,3
FlagItaly,Coins,10000,3
FlagJapan,Coins,10000,3
FlagKorea,Coins,10000,3
FlagNetherlands,Coins,10000,3
FlagRussia,Coins,10000,3
FlagSingapore,Coins,10000,3
FlagSpain,Coins,10000,3
FlagSweden,Coins,10000,3
FlagSwitzerland,Coins,10000,3
FlagTaiwan,Coins,10000,3
FlagThailand,Coins,10000,3
FlagUK,Coins,10000,3
FlagUSA,Coins,10000,3
Basketball,Coins,5000,4
Fountain,Coins,20000,6
Lightpost,Coins,5000,4
Obelisk,Coins,50000,8
Sign01,Coins,3000,3
Skeleton,Coins,15000,7
Skull,Coins,15000,7
SoldierStatue,Coins,50000,10
Toilet,Coins,8000,5
Torch,Coins,8000,5
Windbag,Coins,5000,4
ChickenFlag,Medals,100,5";

	/// <summary>
	/// CSVType.LeagueValues: the war leagues' divisions, lowest first: the battle rank they need and
	/// the rewards of the first three alliances; a league's name stands above its divisions, the first
	/// one in the header (ParseLeaguesCSV).
	/// </summary>
	public const string leagueValuesCSV = @"Rookie,Battle rank,1st tokens,1st medals,2nd tokens,2nd medals,3rd tokens,3rd medals
1,0,100,10,66,6,33,3
2,250,200,20,133,13,66,6
3,500,300,30,200,20,100,10
Bronze
1,750,400,40,266,26,133,13
2,1000,500,50,333,33,166,16
3,1250,600,60,400,40,200,20
Silver
1,1500,700,70,466,46,233,23
2,1750,800,80,533,53,266,26
3,2000,900,90,600,60,300,30
Gold
1,2250,1000,100,666,66,333,33
2,2500,1100,110,733,73,366,36
3,2750,1200,120,800,80,400,40
Champion
1,3000,1300,130,866,86,433,43";

	/// <summary>
	/// CSVType.Reinforcement: armour levels 1 to 20: HQ level needed, armour points and price in
	/// medals (ParseReinforcementCSV).
	/// </summary>
	public const string reinforcementCSV = @"Reinforcement level,HQ lvl,Armour points,Price
1,1,100,5
2,1,200,10
3,2,300,15
4,2,400,20
5,3,500,25
6,3,600,30
7,4,700,35
8,4,800,40
9,5,900,45
10,5,1000,50
11,6,1100,55
12,6,1200,60
13,7,1300,65
14,7,1400,70
15,8,1500,75
16,8,1600,80
17,9,1700,85
18,9,1800,90
19,10,1900,95
20,10,2000,100";

	/// <summary>
	/// CSVType.DailyMissions: per DailyMissionType, in its order: the limits table, a separator row
	/// and the rewards table (ParseDailyMissionsCSV).
	/// </summary>
	public const string dailyMissionsCSV = @"Mission type,Limit
StealCoins,5000
StealSteel,5000
DestroyCollectors,5
DestroyStorageBuildings,3
DestroyDefenciveBuildings,5
DestroyHQs,2
GainBullets,6
TapChickens,5
,
Mission type,Reward
StealCoins,10
StealSteel,10
DestroyCollectors,10
DestroyStorageBuildings,10
DestroyDefenciveBuildings,10
DestroyHQs,15
GainBullets,15
TapChickens,5";

	/// <summary>
	/// CSVType.BlueprintBonus: per BlueprintBonusType, in its order: one row, or three level rows
	/// whose first names end in 1, 2 and 3 (ParseBluePrintCSV).
	/// </summary>
	public const string blueprintBonusCSV = @"Bonus,Duration (h),Currency / Blueprint,Price,Upgrade currency,Upgrade price,Increase %,Research Center lvl
Gold Mine Boost 1,24,Red,5,Coins,0,10,1
Gold Mine Boost 2,,,,,5000,20,2
Gold Mine Boost 3,,,,,20000,30,4
Steel Mill Boost 1,24,Green,5,Coins,0,10,1
Steel Mill Boost 2,,,,,5000,20,2
Steel Mill Boost 3,,,,,20000,30,4
Attack Boost 1,4,Blue,5,Coins,0,10,1
Attack Boost 2,,,,,5000,15,3
Attack Boost 3,,,,,20000,20,5
Defence Boost 1,24,Blue,5,Coins,0,10,1
Defence Boost 2,,,,,5000,15,3
Defence Boost 3,,,,,20000,20,5
Loot Bonus 1,4,Gold,3,Coins,0,10,2
Loot Bonus 2,,,,,5000,20,3
Loot Bonus 3,,,,,20000,30,5
Attack Time Increase,4,Red,3,Coins,0,20,2
Blueprint Find,4,Green,3,Coins,0,50,3
Double Battle Rank,24,Gold,1,Coins,0,100,4";
}
