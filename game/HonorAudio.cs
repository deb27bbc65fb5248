/*
 * Holds a fixed set of string keys as public static fields on one class, so code reads them
 * without creating an instance. The class has no methods or other state; code names a field rather
 * than repeating the literal text.
 */
using UnityEngine;
using Splyt;

public class HonorAudio
{
	/// <summary>
	/// These fields are static but neither readonly nor const, so any code can reassign a key at
	/// run time and every later reader sees the new text.
	/// </summary>
	public static string COMP_POWER_DOWN = "CompPowerDown";
	public static string COMP_POWER_UP = "CompPowerUp";
	public static string COMP_INSTALL = "CompInstall";
	public static string CONDUIT_INSTALL = "ConduitInstall";
	public static string CONDUIT_UNINSTALL = "ConduitUninstall";
	public static string ENEMY_EXPLODE_BIG = "EnemyExplodeBig";
	/// <summary>
	/// This value is not simply the field name in PascalCase, unlike its neighbours, so code must
	/// use the field itself; building the string from the name gives a different key.
	/// </summary>
	public static string ENEMY_EXPLODE_SMALL = "EnemeyExplodeSmall";
	public static string MINIGAME_START = "MinigameStart";
	public static string MINIGAME_FIRE = "MinigameFire";
	public static string MINIGAME_EXTINGUISH_LOOP = "MinigameExtinguishLoop";
	public static string MINIGAME_EXTINGUISH_END = "MinigameExtinguishEnd";
	public static string MINIGAME_TILE_EXPLODE = "MinigameTileExplode";
	public static string PRESTIGE_COLLECTED = "PrestigeCollected";
	public static string CARGO_POD_OPEN = "CargoPodOpen";
	public static string LOOT_ITEM_ADDED = "LootItemAdded";

	public static string COMBAT_MUSIC = "CombatMusic";
	public static string BRIDGE_SCREEN_MUSIC = "BridgeScreenMusic";
	public static string START_ENCOUNTER_MUSIC = "StartEncounterMusic";
	public static string MINIGAME_MUSIC = "MinigameMusic";
	public static string ROOM_GENERATOR = "RoomGenerator";

	/// <summary>
	/// The ten level keys share one prefix plus a two-digit, zero-padded number from 01 to 10, so
	/// level 7 maps to "ComponentLevel07" and level 10 to "ComponentLevel10"; no key exists for 0
	/// or above 10.
	/// </summary>
	public static string COMPONENT_LEVEL_01 = "ComponentLevel01";
	public static string COMPONENT_LEVEL_02 = "ComponentLevel02";
	public static string COMPONENT_LEVEL_03 = "ComponentLevel03";
	public static string COMPONENT_LEVEL_04 = "ComponentLevel04";
	public static string COMPONENT_LEVEL_05 = "ComponentLevel05";
	public static string COMPONENT_LEVEL_06 = "ComponentLevel06";
	public static string COMPONENT_LEVEL_07 = "ComponentLevel07";
	public static string COMPONENT_LEVEL_08 = "ComponentLevel08";
	public static string COMPONENT_LEVEL_09 = "ComponentLevel09";
	public static string COMPONENT_LEVEL_10 = "ComponentLevel10";
	public static string SHIP_IDLE = "ShipIdle";
	public static string SPACE_AMBIENCE = "SpaceAmbience";
	public static string ALARM = "Alarm";
	public static string STORE_ENTER = "StoreEnter";
	public static string SECTOR_MAP_MUSIC = "SectorMapMusic";

	public static string COMPONENT_LEVEL_UP = "ComponentLevelUp";
	public static string SYSTEM_LEVEL_UP = "SystemLevelUp";
	public static string SYSTEM_LEVEL_DOWN = "SystemLevelDown";
	public static string MINIMIZE = "Minimize";
	public static string METAL_COLLECTED = "MetalCollected";
	public static string PLASMA_COLLECTED = "PlasmaCollected";
	public static string PAY_TO_FINISH_UPGRADE = "PayToFinishUpgrade";
	public static string SHIP_ROLL = "ShipRoll";
	public static string INVALID_BUTTON_PRESS = "InvalidButtonPress";
	public static string VALID_BUTTON_PRESS = "ValidButtonPress";


}
