/*
 * Shows a list of data objects as clones of one template item, laid out in a line from the
 * template's position and pooled for reuse. AddItem and RemoveItem move receivers between the
 * active list and the free stack. UpdateDisplaying activates and positions only the first
 * m_maxVisible active entries and leaves the rest hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CUIItemList : MonoBehaviour
{
    public CUIEventReceiver m_item;
    public int m_maxVisible;
    public Vector2 m_itemOffset;

    UIEventDelegate m_addDelegate;
    Stack<CUIEventReceiver> m_freeObjects = new Stack<CUIEventReceiver>();
    LinkedList<CUIEventReceiver> m_activeObjects = new LinkedList<CUIEventReceiver>();

    Vector3 m_firstPos;

    public int NumDisplayed
    {
        get
        {
            if (m_activeObjects.Count > m_maxVisible)
            {
                return m_maxVisible;
            }
            return m_activeObjects.Count;
        }
    }

    public void Awake()
    {
        // The template itself is hidden and never enters either collection; its position anchors
        // slot zero.
        m_item.gameObject.SetActive(false);
        m_firstPos = m_item.transform.localPosition;
    }

    public void Init(UIEventDelegate addDelegate)
    {
        m_addDelegate = addDelegate;
    }

    public bool AddItem(System.Object data)
    {
        // Duplicates are detected by reference equality on the stored object, so the same instance
        // cannot be listed twice.
        foreach (CUIEventReceiver item in m_activeObjects)
        {
            if (item.m_storedData == data)
            {
                return false;
            }
        }
        if (m_freeObjects.Count == 0)
        {
            GameObject newObj = CUtilFunctions.InstantiateSharedParent(m_item.gameObject);
            CUIEventReceiver newItem = newObj.GetComponent<CUIEventReceiver>();
            m_freeObjects.Push(newItem);
        }
        CUIEventReceiver newestItem = m_freeObjects.Pop();
        // Kept inactive while the add delegate configures it. UpdateDisplaying activates it only
        // if it falls within the visible count.
        newestItem.gameObject.SetActive(false);
        newestItem.name = "Item" + m_activeObjects.Count;

        newestItem.m_storedData = data;

        if (m_addDelegate != null)
        {
            m_addDelegate(newestItem);
        }

        m_activeObjects.AddLast(newestItem);

        UpdateDisplaying();

        return true;
    }

    public void UpdateDisplaying()
    {
        LinkedListNode<CUIEventReceiver> itemNode = m_activeObjects.First;
        int i;
        for (i = 0; itemNode != null && i < m_maxVisible; itemNode = itemNode.Next, ++i)
        {
            itemNode.Value.gameObject.SetActive(true);
            Vector3 newLoc = m_firstPos;
            // Slot i sits i offsets from the first position. For example, offset (0, -40) puts the
            // third item 80 units below the template.
            newLoc.x += i * m_itemOffset.x;
            newLoc.y += i * m_itemOffset.y;
            itemNode.Value.transform.localPosition = newLoc;
        }
    }

    public void RemoveItem(System.Object data)
    {
        CUIEventReceiver item = null;
        foreach (CUIEventReceiver search in m_activeObjects)
        {
            if (search.m_storedData == data)
            {
                item = search;
                break;
            }
        }
        if (item != null)
        {
            RemoveItem(item);
        }
    }
    public void RemoveItem(CUIEventReceiver item)
    {
        bool activeState = item.gameObject.activeSelf;
        m_activeObjects.Remove(item);
        item.gameObject.SetActive(false);
        m_freeObjects.Push(item);
        // Removing a hidden item cannot change the visible layout, so relayout happens only when
        // the removed item was showing. Later items then move up a slot.
        if (activeState)
        {
            UpdateDisplaying();
        }
    }

    public void Reset()
    {
        while (m_activeObjects.Count > 0)
        {
            m_activeObjects.Last.Value.gameObject.SetActive(false);
            m_freeObjects.Push(m_activeObjects.Last.Value);
            m_activeObjects.RemoveLast();
        }

    }
}
