/*
 * A journal item and its ID, which adds a journal ID string to the folder ID.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class JournalID : ItemID
    {
        public string strJournalID;
    }

    [Serializable]
    public class JournalItem : GenericMessageItem
    {
        public JournalID Journal_ID { get; set; }
    }
}
