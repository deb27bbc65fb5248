using System.Collections.Generic;

namespace CommonStatic
{
    /// <summary>
    /// An outpost that trades with the player, and the items it offers.
    /// </summary>
    public class COutpostData : DatabaseObject
    {
        public List<COutpostItem> m_items;

        /// <summary>Takes the items of itemList that belong to this outpost.</summary>
        public void CreateItemLists(List<COutpostItem> itemList)
        {
            m_items = itemList.FindAll(item => item.m_outpostID == key);
        }
    }

    /// <summary>
    /// An item offered at an outpost.
    /// </summary>
    public class COutpostItem : DatabaseObject
    {
        public int m_outpostID;
    }
}
