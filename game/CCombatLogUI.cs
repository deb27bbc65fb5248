/*
 * Keeps an on-screen list of combat messages in a grid and reuses their label objects: a label is
 * cloned from the template only when the free stack is empty, and removed labels are hidden and
 * pushed back. While m_messagesTimeOut is set, a three-second timer removes the oldest message
 * each time it elapses and restarts while any remain. RemoveMessage drops every message whose text
 * contains a given string, and Reset empties the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CCombatLogUI : MonoBehaviour
{
    [HideInInspector]
    public bool m_messagesTimeOut = true;
    public UIGrid m_grid;
    public UILabel m_message;

    private Stack<UILabel> m_freeList = new Stack<UILabel>();
    private LinkedList<UILabel> m_messageList = new LinkedList<UILabel>();
    private CTimer m_clearTimer = new CTimer();
    private float m_timerAmt = 3.0f;

    public void Awake()
    {
        // The template label stays hidden; only its clones show messages.
        m_message.gameObject.SetActive(false);
        m_clearTimer.Init(m_timerAmt);
    }

    public void Update()
    {
        if (m_messagesTimeOut)
        {
            m_clearTimer.Update(Time.deltaTime);

            if (m_clearTimer.IsElapsed)
            {
                RemoveFirst();
            }
        }
    }

    public void AddMessage(string message)
    {
        if (m_freeList.Count == 0)
        {
            GameObject obj = CUtilFunctions.InstantiateSharedParent(m_message.gameObject);
            m_freeList.Push(obj.GetComponent<UILabel>());
        }

        m_messageList.AddLast(m_freeList.Pop());

        // Each new label starts at the template's position before the grid repositions it.
        m_messageList.Last.Value.transform.localPosition = m_message.transform.localPosition;
        m_messageList.Last.Value.gameObject.SetActive(true);
        m_messageList.Last.Value.textKey = message;

        UpdateList();

        // Only the first message starts the timer; later ones wait for the running timer, and
        // RemoveFirst restarts it for the next.
        if (m_messageList.Count == 1)
        {
            m_clearTimer.Start();
        }
    }

    public void UpdateList()
    {
        int counter = 0;

        LinkedListNode<UILabel> node = m_messageList.First;
        while (node != null)
        {
            // Names the labels 00Message, 01Message and so on, so that the grid, if it sorts by
            // name, keeps them in list order for the first 100.
            node.Value.name = counter.ToString("D2") + "Message";
            node = node.Next;
            counter++;
        }

        m_grid.Reposition();
    }

    public void RemoveFirst()
    {
        RemoveNode(m_messageList.First);
        m_clearTimer.Reset();

        if (m_messageList.Count > 0)
            m_clearTimer.Start();

        m_grid.Reposition();
    }

    private void RemoveNode(LinkedListNode<UILabel> node)
    {
        node.Value.gameObject.SetActive(false);
        m_freeList.Push(node.Value);
        m_messageList.Remove(node);
    }

    public void RemoveMessage(string message)
    {
        LinkedListNode<UILabel> node = m_messageList.First;
        while (node != null)
        {
            // The next node is saved first because removal unlinks the current one.
            LinkedListNode<UILabel> next = node.Next;
            if (node.Value.text.Contains(message))
            {
                RemoveNode(node);
            }
            node = next;
        }

        m_grid.Reposition();
        if (m_messageList.Count == 0)
            m_clearTimer.Reset();
    }

    public void Reset()
    {
        while (m_messageList.Count > 0)
        {
            RemoveFirst();
        }
    }
}
