/*
 * Database row pairing a combat message text with its type and officer personality.
 */
using UnityEngine;

namespace HonorStatic
{
    public class CCombatMessageData : DatabaseObject
    {
        public eOfficerPersonality m_officerPersonality;
        public eCombatMessageType  m_type;
        public string              m_message;
    }
}
