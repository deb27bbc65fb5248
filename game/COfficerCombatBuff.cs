/*
 * Lays out one officer bonus row. Setup chooses the officer portrait from the bonus's system type
 * and sizes the title label to its printed width. A free bonus hides the cost widgets, shows the
 * normal background and centres the title. A bonus with a prestige cost shows the cost, the
 * prestige icon and the gold background, placing icon, cost and title from right to left. The
 * bonus and click callback go to the first CUIEventReceiver among the children.
 */
using UnityEngine;

using HonorStatic;

public class COfficerCombatBuff : MonoBehaviour
{
	public UISprite m_officerIcon;
	public UILabel m_buffTitle;
    public BoxCollider m_collider;
    public UILabel m_prestigeCostLabel;
    public UISprite m_prestigeIcon;
    public UISprite m_normalBackground;
    public UISprite m_goldBackground;

    /// <summary>
    /// Pixel gaps: between the prestige icon and the cost text, and between the cost text and the
    /// title.
    /// </summary>
    private int m_prestigeCostSpacerWidth = 10;
    private int m_titleCostSpacerWidth = 15;

    public void Setup(OfficerBonusDef bonus,
         UIEventDelegate clickedCallback)
    {
        // kNone has no officer of its own, so the engineering officer supplies the icon.
        if (bonus.m_bonusData.m_systemType != CStaticDataCache.eShipSystemTypes.kNone)
            CUtilFunctions.SetSprite(m_officerIcon, CHonorGlobals.Singleton.PlayerData.GetOfficer((int)bonus.m_bonusData.m_systemType).m_data.m_spriteName);
        else
            CUtilFunctions.SetSprite(m_officerIcon, CHonorGlobals.Singleton.PlayerData.GetOfficer((int)eOfficerType.kEngineering).m_data.m_spriteName);

        int prestigeIconWidth = m_prestigeIcon.width;

        m_buffTitle.text = Language.Get(bonus.m_bonusData.m_name, "MissionText");
        // UpdateNGUIText loads this label's font settings into NGUIText, so CalculatePrintedSize
        // must come after it to measure with the title's font.
        m_buffTitle.UpdateNGUIText();
        Vector2 titleSize = NGUIText.CalculatePrintedSize(m_buffTitle.text);
        m_buffTitle.width = (int)titleSize.x;

        if (bonus.m_bonusData.m_prestigeCost == 0)
        {
            m_prestigeCostLabel.gameObject.SetActive(false);
            m_prestigeIcon.gameObject.SetActive(false);
            m_normalBackground.gameObject.SetActive(true);
            m_goldBackground.gameObject.SetActive(false);
            m_buffTitle.pivot = UIWidget.Pivot.Center;
        }
        else
        {
            string prestigeText = string.Format("{0:n0}", bonus.m_bonusData.m_prestigeCost);
            // Same step for the cost label; the title was measured before its settings were
            // replaced.
            m_prestigeCostLabel.UpdateNGUIText();
            Vector2 prestigeSize = NGUIText.CalculatePrintedSize(prestigeText);

            // Example: icon 30, gaps 10 and 15, title 100 and cost 40 give a total of 195. Halving
            // truncates to position 97, so the group runs from roughly -97 to +97.
            int total = prestigeIconWidth + m_prestigeCostSpacerWidth + m_titleCostSpacerWidth + (int)titleSize.x + (int)prestigeSize.x;
            int position = (int)((float)total * 0.5f);

            m_prestigeCostLabel.gameObject.SetActive(true);
            m_prestigeIcon.gameObject.SetActive(true);
            m_normalBackground.gameObject.SetActive(false);
            m_goldBackground.gameObject.SetActive(true);

            m_prestigeCostLabel.text = prestigeText;

            m_buffTitle.pivot = UIWidget.Pivot.Right;

            Vector3 pos = m_prestigeIcon.transform.localPosition;
            // The icon's centre is placed half its width left of position; in the example, 97 - 15
            // = 82 puts its right edge at 97.
            pos.x = position - (float)prestigeIconWidth * 0.5f;
            m_prestigeIcon.transform.localPosition = pos;

            pos = m_prestigeCostLabel.transform.localPosition;
            // In the example, 97 - 30 - 10 puts the cost label at 57.
            pos.x = position - prestigeIconWidth - m_prestigeCostSpacerWidth;
            m_prestigeCostLabel.transform.localPosition = pos;

            pos = m_buffTitle.transform.localPosition;
            // With the Right pivot this x is the title's right edge. In the example, 57 - 40 - 15
            // = 2, so the 100-wide title ends near -98.
            pos.x = position - prestigeIconWidth - m_prestigeCostSpacerWidth - (int)prestigeSize.x - m_titleCostSpacerWidth;
            m_buffTitle.transform.localPosition = pos;
        }

        CUIEventReceiver receiver = GetComponentInChildren<CUIEventReceiver>();
        if (receiver != null)
        {
            receiver.m_storedData = bonus;
            receiver.m_clickedCallback = clickedCallback;
        }
    }
}
