using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kinds of item, stored by name with each imported item.
    /// </summary>
    public enum ItemType
    {
        MAIL,
        CONTACT,
        CALENDAR,
        TASK
    }

    /// <summary>
    /// The base of every item a reader hands on; Size is the item's size in bytes.
    /// </summary>
    [Serializable]
    public class GenericMessageItem
    {
        public long Size { get; set; }
    }

    /// <summary>
    /// The part every item ID shares: the ID of the folder the item is in.
    /// </summary>
    [Serializable]
    public class ItemID
    {
        public FolderID m_objFolderID;
    }
}
