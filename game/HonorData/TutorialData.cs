using DataEditor;

namespace HonorData
{
    /// <summary>
    /// One step of the tutorial (a child of the HonorTutorialData project, in order): the window it
    /// waits on, the target it points at, and what ends it. A click on the step's target ends it
    /// through the handlers below.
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

        /// <summary>What ends a step: a click on its target, its event, or its end window opening.</summary>
        public enum eEndCondition
        {
            kTargetClicked,
            kEvent,
            kWindow
        }

        /// <summary>The step begins once this window is open.</summary>
        public eWindow m_window;
        public eEndCondition m_endCondition;
        /// <summary>The target flashed and hooked while a kTargetClicked step is on.</summary>
        public eTarget m_target;
        public eEvent m_endEvent;
        public eWindow m_endWindow;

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
