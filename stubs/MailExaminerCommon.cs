// Stand-in for TORTEZA.MailExaminerCommon, the maker's shared library: the scan and filter
// settings handed to a reader, and FileProtection. The reader and writer settings files are
// the maker's encrypted files; this FileProtection decodes nothing and returns nothing.
using System;
using System.Collections.Generic;

namespace TORTEZA.MailExaminerCommon
{
    public class FileProtection
    {
        /// <summary>
        /// Decodes nothing: gives null, so no reader or writer is named.
        /// </summary>
        public string DecryptXMLFile(string p_strFilePath)
        {
            return null;
        }
    }

    public enum Mode { SOURCE }

    public enum ScanType { FRESHSCAN }

    public enum ExceptionTypes { NETWORK_NOT_AVAILABLE, WEB_EXCEPTION, OTHERS, NO_ERROR, LOGIN_FAILED, PAUSE }

    public class ScanParams
    {
        public GetParams m_objGetParams;
        public Mode m_objMode;
        public ScanType m_objScanType;
        public CheckItemType m_ObjScanObjectList;
    }

    public class GetParams
    {
        public AttachFilterOptions AttachFilter;
        public FilterOption ObjectFilter;
    }

    public class AttachFilterOptions
    {
        public bool ExcludeAll;
    }

    public class FilterOption
    {
        public bool bIsEmailFilter;
        public bool bIsCalFilter;
        public bool bIsTaskFilter;
        public bool bIsJournalFilter;
        public DateTime ObjDateMailFrom;
        public DateTime ObjDateMailTo;
        public DateTime ObjDateCalFrom;
        public DateTime ObjDateCalTo;
        public DateTime ObjDateTaskFrom;
        public DateTime ObjDateTaskTo;
        public DateTime ObjJournalFrom;
        public DateTime ObjJournalTo;
        public bool bIsIncludeFolder;
        public List<string> IncludeFoldList;
        public CheckItemType ObjChkItemType;
        public bool bExcludeDelItem;
        public bool bExcludeSentItem;
    }

    public class CheckItemType
    {
        public bool bCkhMail;
        public bool bCkhCalendar;
        public bool bCkhContact;
        public bool bCkhJournal;
        public bool bCkhTask;
        public bool bCkhDistList;
    }

    public class ClsFolderCompletion
    {
        public object m_objFolderID;
        public UInt32 m_uiFolderItemsCnt;
    }

    public class CreateParam
    {
        public string m_strSourcePath;
        public string m_strFileType;
        public string m_strDestinationPath;
        public bool m_IsDemoVersion;
    }
}
