/*
 * A contact item and its ID, which adds a contact ID string to the folder ID.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class ContactID : ItemID
    {
        public string strContactID;
    }

    [Serializable]
    public class ContactItem : GenericMessageItem
    {
        public ContactID Contact_ID { get; set; }
    }
}
