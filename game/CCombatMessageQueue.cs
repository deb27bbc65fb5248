/*
 * Shows short combat notices per officer, keeping a pooled set of message widgets of which only
 * the first m_numVisible in arrival order are shown while the rest wait hidden. AddMessage filters
 * by officer and message type, takes a widget from the free stack (cloning the template when the
 * stack is empty), appends it and calls ActivateMessages to show the front of the list.
 * DeactivateMessage and Reset return widgets to the free stack, and removing a shown widget
 * promotes the next waiting one.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCombatMessageQueue: MonoBehaviour
{
    #region Members

    // Public Members

    public CCombatMessageUI     m_message;
    public UITable              m_messageTable;

    /// <summary>
    /// How many widgets from the front of the active list are shown at once; the rest stay inactive
    /// until a shown one is removed.
    /// </summary>
    public int                  m_numVisible                = 1;

    // Private Members

    private Stack<CCombatMessageUI>         m_freeMessages      = new Stack<CCombatMessageUI>();
    private LinkedList<CCombatMessageUI>    m_activeMessages    = new LinkedList<CCombatMessageUI>();

    #endregion

    #region MonoBehaviour Functions

    /// <summary>
    /// The scene template becomes the first pooled widget, so the first message reuses it instead
    /// of cloning.
    /// </summary>
    public void Awake()
    {
        m_message.gameObject.SetActive(false);
        m_freeMessages.Push(m_message);
        Reset();
    }

    #endregion

    #region Public Functions

    public void AddMessage(eCombatMessageType messageType, CPlayerOfficer officer)
    {
        HonorStatic.CCombatMessageData message = officer.GetMessage(messageType);

        LinkedListNode<CCombatMessageUI> next;
        // next is read before the body runs because DeactivateMessage unlinks the current node.
        for (LinkedListNode<CCombatMessageUI> it = m_activeMessages.First; it != null; it = next)
        {
            next = it.Next;

            if (it.Value.Officer == officer)
            {
                // A message for the same officer whose type value is equal or lower wins and the
                // new one is dropped; a higher-valued one is only replaced while still waiting
                // hidden, while a shown one stays.
                if (it.Value.MessageType <= messageType)
                    return;

                if(!it.Value.gameObject.activeSelf)
                {
                    DeactivateMessage(it.Value);
                }
            }
        }

        if(m_freeMessages.Count == 0)
        {
            CCombatMessageUI newMessage;

            GameObject newMessageObject = CUtilFunctions.InstantiateSharedParent(m_message.gameObject);
            newMessage = newMessageObject.GetComponent<CCombatMessageUI>();
            m_freeMessages.Push(newMessage);
        }

        CCombatMessageUI messageInstance = m_freeMessages.Pop();
        
        messageInstance.gameObject.SetActive(false);
        // Zero padding keeps string order equal to queue order up to 99, e.g. "09Message" sorts
        // before "10Message".
        if (m_activeMessages.Count < 10)
            messageInstance.gameObject.name = "0" + m_activeMessages.Count + "Message";
        else
            messageInstance.gameObject.name = m_activeMessages.Count + "Message";

        messageInstance.SetMessage(message, officer);

        m_activeMessages.AddLast(messageInstance);

        ActivateMessages();
    }

    public void ActivateMessages()
    {
        LinkedListNode<CCombatMessageUI> it = m_activeMessages.First;
        // Stops at the end of the list or after m_numVisible entries; names are rewritten by
        // position so gaps left by removals close up.
        for (int i = 0; it != null && i < m_numVisible; it = it.Next, i++)
        {
            it.Value.gameObject.SetActive(true);
            if (i < 10)
                it.Value.gameObject.name = "0" + i + "Message";
            else
                it.Value.gameObject.name = i + "Message";
        }

        if (m_messageTable != null)
        {
            m_messageTable.Reposition();
        }
    }

    public void DeactivateMessage(CCombatMessageUI message)
    {
        // Visibility is read before hiding because only freeing a shown slot requires promoting a
        // waiting message.
        bool isVisible = message.gameObject.activeSelf;
        m_activeMessages.Remove(message);
        message.gameObject.SetActive(false);
        m_freeMessages.Push(message);

        if (isVisible)
            ActivateMessages();
    }

    public void Reset()
    {
        // Moves every active widget, hidden, back onto the free stack; pooled clones are kept, not
        // destroyed.
        while(m_activeMessages.Count > 0)
        {
            m_activeMessages.Last.Value.gameObject.SetActive(false);
            m_freeMessages.Push(m_activeMessages.Last.Value);
            m_activeMessages.RemoveLast();
        }
    }

    #endregion
}
