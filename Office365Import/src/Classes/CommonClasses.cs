/*
 * Shared enums and string constants used across the importer. They cover the button and icon
 * choices that AlertMessage.SetFields reads, the column names of the per-account imported-item
 * table that FoldExportReport creates and queries, and schema and XML attribute key names. They
 * also hold the writer and reader keys and the settings object handed to an export worker thread.
 */
using static TORTEZA.Writer.SysWriterCommon;
using System;
namespace Office_365_Import.Classes
{
    /// <summary>
    /// YESNO gives Yes and No buttons in AlertMessage; OK, or any other value, gives a single OK
    /// button.
    /// </summary>
    public enum Choice { OK, YESNO }

    /// <summary>
    /// QUESTION shows the system question icon; every other value falls back to the information
    /// icon.
    /// </summary>
    public enum IconType { INFORMATION, QUESTION }

    public enum Source { PST }

    public enum Target { OFFICE365 }

    /// <summary>
    /// Indices of the two top levels of a folder path after the file name: the PST's root folder
    /// and the folder above the user's folders.
    /// </summary>
    public enum FolderCount { ACTUAL_PST_ROOT = 1, TOP_MOST_USER_FOLDER = 2 }

    /// <summary>
    /// Column names of the per-account imported-item table.
    /// </summary>
    public static class TableFields
    { 
        /// <summary>
        /// Rows under this column hold the item ID joined to the folder ID by an underscore. This
        /// column is the table's primary key, so an item is recorded once per folder.
        /// </summary>
        public static string m_ItemID = "ITEMID";
        public static string m_FolderID = "FOLDERID";
        public static string m_ItemType = "ITEMTYPE";
    }

    public static class Schema
    {
        public static string m_SchemaId = "SchemaId";
        public static string m_Fld_TableName = "Fld_TableName";
        public static string m_Fld_FieldName = "Fld_FieldName";
        public static string m_Fld_FieldType = "Fld_FieldType";
        public static string m_Fld_FieldSize = "Fld_FieldSize";
    }
    /// <summary>
    /// Settings passed to an export worker thread.
    /// </summary>
    class ExportThreadParams
    {
        public bool m_ISMaintainFolderHierarchy = false;
        public string DestFolderPath = "";
        public string SourceFilePath = "";
        public ExchangeUserCredentials m_objExchUsrCredentials = null;
        public bool m_ISOffice365UserImpersonation;
        public string O365UserID = "";
        public string O365UserPassword = "";
        public Filters FilterOptions;
    }
    public static class MessageClass
    {
        public static string WriterXmlFilePath = "Writer.xml";
        public static string WriterXMLTagName = "Writer";
        public static string ReaderXMLTagName = "Reader";
        public static string ReaderXmlFilePath = "Reader.xml";
    }
    static class RdrWriXMlAttributes
    {
        internal static string Name = "Name";
        internal static string Extensions = "Extensions";
        internal static string Dll = "Dll";
        internal static string ClassName = "ClassName";
        internal static string Version = "Version";
        internal static string Visibility = "Visibility";
        internal static string Description = "Description";

    }
    /// <summary>
    /// Writer type keys.
    /// </summary>
    public static class WriterNames
    {
        public static string PSTWriter = "PST";
        public static string EXCHANGEWriter = "EXCHANGE";
        public static string Office365Writer = "Office365";
        public static string MBOXWriter = "MBOX";
    }
    public static class ReaderNames
    {
        public static string PSTReader = "PSTReader";
    }
}
