/*
 * Plain data holders: a serializable record of one folder's path, ids, item count, mail id list
 * and download state, plus the credentials passed in and the authentication result returned for
 * one row index.
 */
using System;
using System.Collections.Generic;
using TORTEZA.SysMessagingItems;

namespace Office_365_Import.Classes
{
    /// <summary>
    /// Serializable, so every field type, including FolderID, must itself be serializable for this
    /// class to serialize.
    /// </summary>
    [Serializable]
    public class FolderEntry
    {
        public List<string> MailIDList;
        public string FolderPath = "";
        public string Folder_id = "";
        public bool IsFolderDownloadCompleted;
        public FolderID Folder_ID;
        public long FolderItemCount;
        public FolderEntry()
        {
            
        }
    }

    public class BGThreadParams
    {
        public bool IsO365Admin;
        public int intRowIndex;
        public string O365AdminID { get; set; }
        public string Password { get; set; }
        public string O365UserID { get; set; }
        
    }

    public class BGThreadResults
    {
        public int intRowIndex;
        public bool IsAuthenticated;
    }
}
