using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class MailID : ItemID
    {
        public string m_strMailID;
    }

    /// <summary>
    /// A mail, written out by the reader as an EML file at m_strEMLFilePath.
    /// </summary>
    [Serializable]
    public class Mail : GenericMessageItem
    {
        public MailID m_objMailID;
        public string m_strEMLFilePath;
    }
}
