/// <summary>
/// What a component or a system level does; the effect's value is looked up per component.
/// </summary>
public enum eSystemEffect
{
	kCurrency1Creator,
	kCurrency2Creator,
	kFasterCompUpgrades,
	kSystemBooster
}

/// <summary>
/// Rarity of loot, store items and cargo pods, in the order of CHonorUIRoot.s_rarityColorCodes.
/// </summary>
public enum eItemRarity
{
	kCommon,
	kUncommon,
	kRare,
	kVeryRare,
	kLegendary
}

/// <summary>
/// The manner of an officer's combat messages.
/// </summary>
public enum eOfficerPersonality
{
	kCalm,
	kExcitable
}

/// <summary>
/// Officer alerts in combat, most urgent first: the queue treats a lower value as more urgent.
/// </summary>
public enum eCombatMessageType
{
	kHullBreach,
	kComponentUnpowered,
	kNoCrew
}

/// <summary>
/// The officer in charge of each ship system, in the order of CStaticDataCache.eShipSystemTypes.
/// </summary>
public enum eOfficerType
{
	kWeapons,
	kBridge,
	kShields,
	kLaserDefense,
	kAMMDefense,
	kECMDefense,
	kEngineering
}

/// <summary>
/// The kinds of item the player keeps in the inventory.
/// </summary>
public enum eInventoryItemType
{
	kMissile,
	kComponent
}
