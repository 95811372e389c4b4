/*
 * A distribution list item and its ID, which adds a list ID string to the inherited folder ID.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class DistListID : ItemID
    {
        public string strDistributionListID;
    }

    [Serializable]
    public class DistListItem : GenericMessageItem
    {
        public DistListID DistList_ID { get; set; }
    }
}
