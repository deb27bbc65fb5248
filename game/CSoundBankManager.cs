using System.Collections.Generic;
using UnityEngine;

public class CSoundBankManager
{
    public List<CSoundBank> m_soundBanks;

    /// <summary>
    /// Clears the list but keeps existing bank assets loaded; call it before AddBank, since
    /// m_soundBanks starts null.
    /// </summary>
    public void Init()
    {
        if (m_soundBanks == null)
        {
            m_soundBanks = new List<CSoundBank>();
        }
        else
        {
            m_soundBanks.Clear();
        }

        DebugMessage("CSoundBankManager::Init()");
    }

    // loads a new bank, placing it on our lust
    public CSoundBank AddBank(string bankObjName)
    {
        string bankPath;

        // first check for a custom folder (from another project) which will also prevail over the default
        bankPath = "Audio/Banks/" + bankObjName;

        DebugMessage("Attempting to load bank: " + bankPath);
        CSoundBank bank = (CSoundBank)Resources.Load(bankPath);
        if (bank)
        {
            DebugMessage("Found bank: " + bankPath);
            bank.Load();
            m_soundBanks.Add(bank);
        }
        else
        {
            // go to the shared bank path
            bankPath = "Audio/" + bankObjName;
            bank = (CSoundBank)Resources.Load(bankPath);
            if (bank)
            {
                DebugMessage("Found bank: " + bankPath);
                bank.Load();
                m_soundBanks.Add(bank);
            }
            else
            {
                DebugMessage("Could not find bank: " + bankPath);
            }
        }

        return bank;
    }

    public void AddBank(string bankObjName, CSoundBank bank)
    {
        if (bank == null)
        {
            return;
        }

        // see if it's alreasy been loaded
        CSoundBank actualBank = GetBank(bankObjName);

        if (actualBank)
        {
            // the bank has already been loaded, ignoring the API call
            return;
        }

        DebugMessage("Adding bank " + bankObjName + " to the bank list");

        // not loaded yet, place on the list
        bank.Load();
        m_soundBanks.Add(bank);
    }

    public CSoundBank GetBank(string bankObjName)
    {
        for (int i = 0; i < m_soundBanks.Count; i++)
        {
            if (m_soundBanks[i].name == bankObjName)
            {
                return m_soundBanks[i];
            }
        }

        return null;
    }

    void DebugMessage(string msg)
    {
        CIdolDebug.Print(msg);
    }
}
