using DataEditor;

namespace HonorData
{
    /// <summary>
    /// One step of the tutorial: the window it waits on, the target it points at, and the events
    /// that end it. A click on the step's target ends it through the handlers below.
    /// </summary>
    public class TutorialData : EditableDataObject
    {
        /// <summary>The game events a step can wait on (see CTutorialUtilities.CheckEventStatus).</summary>
        public enum eEvent
        {
            kCombatDamage,
            kComponentPlaced,
            kComponentPowered,
            kComponentUpgraded,
            kDefensesUsed,
            kEnemyLaserDefensesDamaged,
            kEnemyLaserDefensesRepaired,
            kFireExtinguished,
            kFlashComponentEnd,
            kFlashGemComponentEnd,
            kSystemDamage,
            kSystemRepaired,
            kTriggerMinigame,
            kFlyInComplete,
            kCargoPodOpened,
            kCombatBonusScreenVisible,
            kInventoryOpened,
            kInventoryClosed,
            kInventoryReady,
            kSystemInfoOpened,
            kUpgradeComponentOpened,
            kFirstConduitPlaced,
            kLastConduitPlaced,
            kUserHasPrestige,
            kMissilesEnteredUserDefense
        }

        /// <summary>The screens a step can wait on (see CTutorialUtilities.IsWindowOpen).</summary>
        public enum eWindow
        {
            kBridge,
            kCombat,
            kRoom,
            kSectorMap,
            kAfterCombat,
            kStore,
            kConfirmPurchaseDialog,
            kLogin
        }

        /// <summary>The buttons a step can point at (see CTutorialUtilities.GetUIButtonsOrEventReceivers).</summary>
        public enum eTarget
        {
            kBatteryButtons,
            kLoadMissileButton,
            kSystemButton,
            kInventoryButton,
            kInventoryComponentButton,
            kComponentInfoButton,
            kUpgradeComponentButton,
            kUpgradeGemComponentButton,
            kBridgeButton,
            kSectorMapButton,
            kWarpButton,
            kDamagedSystemButton,
            kExitSectorButton,
            kNextEncounterButton,
            kEmptyComponentPad,
            kPlacedComponentButton,
            kSystemInfoButton,
            kNextRoomButton,
            kPowerCenterpiece,
            kComponentNeighboringTile,
            kCurrencyBar,
            kExitStoreButton,
            kConfirmPurchaseButton,
            kTutorialPrestigeItem,
            kCashBar
        }

        /// <summary>True once the player has clicked the step's target.</summary>
        public bool m_endConditionSatisfied;
        /// <summary>A receiver's own click handler, kept while the step has replaced it.</summary>
        public UIEventDelegate m_cachedOnClickDelegate;

        public void UIButtonEndConditionSatisfied()
        {
            m_endConditionSatisfied = true;
        }

        public void CUIEventReceiverEndConditionSatisfied(CUIEventReceiver receiver)
        {
            m_endConditionSatisfied = true;
        }
    }
}
