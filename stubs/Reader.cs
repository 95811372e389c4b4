// Stand-in for TORTEZA.Reader, the maker's reader interface: the events a reader raises and
// IReader2. No reader ships: the program loads one only by the name in its encrypted settings.
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader
{
    /// <summary>
    /// Declares callback types for found items, progress and folder completion, and IReader2, which
    /// exposes them as events alongside its scan, folder-fetch and stop calls.
    /// </summary>
    public delegate void MailboxFound(object p_obj);
    public delegate void FolderFound(object p_obj);
    public delegate void MailFound(object p_obj);
    public delegate void TaskFound(TaskItem p_objTask);
    public delegate void JournalFound(JournalItem p_objJournal);
    public delegate void DistributionListFound(DistListItem p_objDistList);
    public delegate void ContactFound(ContactItem p_objContact);
    public delegate void CalendarFound(AppointmentItem p_objAppointment);
    public delegate void UpdatePercentage(int p_iPercentage);
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objCompletion);
}

namespace TORTEZA.Reader.Reader2
{
    public interface IReader2
    {
        event MailboxFound eGetMailbox;
        event FolderFound eGetFolder;
        event MailFound eGetMail;
        event TaskFound eventTaskFound;
        event JournalFound eventJournalFound;
        event DistributionListFound eventDistListFound;
        event ContactFound eventContactFound;
        event CalendarFound eventCalendarFound;
        event UpdatePercentage eGetPercentage;
        event FolderItemsCompletion eFolderItemsCompletion;

        void Scan(ScanParams p_objScanParams);
        void Reset();
        void GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderID);
        void StopProcess();
    }
}
