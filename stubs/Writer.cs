// Stand-in for TORTEZA.Writer, the maker's writer interface: IWriter, its events and the
// parameters a writer is created with. No writer ships: the program loads one only by the name
// in its encrypted settings.
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Writer
{
    public delegate void ExportDriveFull();
    public delegate void ExportFailure(ItemInfo p_objItemInfo);
    public delegate void ExportSuccess(ItemInfo p_objItemInfo);

    public class ItemInfo
    {
        public string ExportedEntryID;
        public string FolderPath;
        public string Subject;
    }

    public class CreateParams
    {
        public GenericMessageItem objGenericMsgItem;
    }

    public interface IWriter
    {
        event ExportDriveFull OnExportDriveFull;
        event ExportFailure OnExportFailure;
        event ExportSuccess OnExportSuccess;

        void AddFolder(Folder p_objFolder);
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        void Release();
    }

    public static class SysWriterCommon
    {
        public class CreateWriterParams
        {
        }

        public class CreateMailboxWriterParams : CreateWriterParams
        {
            public GenericUserInfo userInfo;
            public string tempPath;
            public bool ISOffice365UserImpersonation;
        }

        public class GenericUserInfo
        {
        }

        public class ExchangeUserCredentials : GenericUserInfo
        {
            public Credentials UserAdmin;
            public string SamAccountName;
        }

        public class Credentials
        {
            public string UserName;
            public string Password;

            public Credentials(string p_strUserName, string p_strPassword)
            {
                UserName = p_strUserName;
                Password = p_strPassword;
            }
        }
    }
}
