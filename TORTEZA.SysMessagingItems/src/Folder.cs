using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kinds of folder a reader reports; the import skips these kinds when fetching items.
    /// </summary>
    public enum FolderType
    {
        Search,
        System,
        UnknownFolder,
        Archive
    }

    /// <summary>
    /// Marked serializable because folder entries that hold it are stored and restored.
    /// </summary>
    [Serializable]
    public class FolderID
    {
        public string m_strFolderID;
    }

    /// <summary>
    /// One folder of a mailbox: its path (backslash separated), ID, kind and item count.
    /// </summary>
    [Serializable]
    public class Folder
    {
        public string m_folderPath;
        public FolderID m_objFolderID;
        public FolderType m_FolderType;

        public long FolderItemCount { get; set; }
    }
}
