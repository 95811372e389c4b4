/*
 * Keeps per-folder item counts for an export and writes them as a CSV report, and records imported
 * items in a SQLite table so a later incremental run can skip them. Either constructor opens the
 * report file and writes the header at once, but the rows gathered by AddRow and UpdateCount are
 * written only when SaveFolderReport runs, and that method then closes the stream, so it belongs
 * at the end. The five-argument constructor also opens or creates IncrementalDB.db and a table
 * named from an MD5 of the source path and destination id. AddFolderEntry loads one folder's
 * recorded items into memory for IsItemImported to search, and UpdateCount adds new item records
 * to the database. Most methods log exceptions and return a default value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Office_365_Import;
using PrinoVex.Archiving.Engine;
using System.Data;
using System.Collections;
using PrinoVex;
using System.Security.Cryptography;
using TORTEZA.SysMessagingItems;

namespace Office_365_Import.Classes
{
    class FoldExportReport
    {
        /// <summary>
        /// Prefix for every log message written by this class.
        /// </summary>
        static string CLASS_NAME = "WizardWriterManager";
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("WizardWriterManager");
        /// <summary>
        /// One row per folder id, holding its path, user id and the three counters that
        /// SaveFolderReport writes out.
        /// </summary>
        DataTable m_objFolderReportDT;
        /// <summary>
        /// Open from construction until SaveFolderReport closes it in its finally block.
        /// </summary>
        StreamWriter m_objFoldReportStream;
        /// <summary>
        /// Per folder id, the item records read from the database table, which IsItemImported
        /// searches instead of querying the database each time.
        /// </summary>
        Dictionary<string, DataTable> m_objImportedItemsColl;
        DataAccessLayer m_objDBLayer;
        /// <summary>
        /// Holds the directory passed to CreateDatabase and then the full path of the database file
        /// once the file name is appended.
        /// </summary>
        string m_DBPath = "";
        /// <summary>
        /// "TBL_" followed by 32 hex characters, set by CreateDatabase; empty until then.
        /// </summary>
        string m_TableName = "";
        /// <summary>
        /// Report-only constructor: m_objDBLayer stays null, so the database methods fail and only
        /// log an error.
        /// </summary>
        public FoldExportReport(string p_strFilePath)
        {
            m_objImportedItemsColl = new Dictionary<string, DataTable>();
            initFolderReportDataTable(p_strFilePath, "");
        }
        public FoldExportReport(string p_strFilePath, string p_strPSTPath, string p_strDestID, string p_strDBPath, bool p_IsIncrementalImport)
        {
            m_objImportedItemsColl = new Dictionary<string, DataTable>();
            // The report is set up before the database, so a database failure still leaves a
            // working report.
            initFolderReportDataTable(p_strFilePath, p_strDestID);
            CreateDatabase(p_strPSTPath, p_strDestID, p_strDBPath, p_IsIncrementalImport);
        }
        /// <summary>
        /// Opening the StreamWriter replaces any existing file at p_strFilePath. If it fails, the
        /// stream stays null and SaveFolderReport writes no rows.
        /// </summary>
        void initFolderReportDataTable(string p_strFilePath, string p_strDestID)
        {
            string strMethodName = "initFolderReportDataTable";
            try
            {
                if (m_objFolderReportDT == null)
                {
                    m_objFolderReportDT = new DataTable();
                }
                m_objFolderReportDT.Columns.Add("FolderId", typeof(string));
                m_objFolderReportDT.Columns.Add("FolderPath", typeof(string));
                m_objFolderReportDT.Columns.Add("O365UserID", typeof(string));
                m_objFolderReportDT.Columns.Add("TotalItemCount", typeof(long));
                m_objFolderReportDT.Columns.Add("ExportCount", typeof(long));
                m_objFolderReportDT.Columns.Add("FailCount", typeof(long));
                m_objFoldReportStream = new StreamWriter(p_strFilePath);
                // Five header fields matching row[1] to row[5] in SaveFolderReport; the FolderId
                // column is not written.
                m_objFoldReportStream.WriteLine("Folder Path, Office 365 User Id, Folder Count, Export Count, Fail Count");
                m_objFoldReportStream.Flush();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        /// <summary>
        /// The first call for a folder id wins; a later call with the same id is ignored, including
        /// its counts.
        /// </summary>
        public void AddRow(string p_strFolderID, string p_strFolderPath, string p_strDestId, long p_lngTotalCount, long p_lngExportCount, long p_lngFailCount)
        {
            try
            {
                // The folder id is put between single quotes to form the DataTable filter
                // expression.
                DataRow[] drow = m_objFolderReportDT.Select("FolderId='" + p_strFolderID + "'");
                if (drow.Length == 0)
                {
                    // Trailing backslashes are trimmed and commas become underscores so the path
                    // cannot split the CSV row, e.g. "Inbox\Work, Old\" becomes "Inbox\Work_ Old".
                    p_strFolderPath = p_strFolderPath.TrimEnd('\\');
                    p_strFolderPath = p_strFolderPath.Replace(",", "_");
                    m_objFolderReportDT.Rows.Add(p_strFolderID, p_strFolderPath, p_strDestId, p_lngTotalCount, p_lngExportCount, p_lngFailCount);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AddRow : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the folder's accumulated ExportCount, or 0 when the folder has no row or the
        /// lookup fails.
        /// </summary>
        public long GetItemCount(string p_strFolderID)
        {
            long lngExportItemCount = 0;
            try
            {
                DataRow[] drow = m_objFolderReportDT.Select("FolderId='" + p_strFolderID + "'");
                if (drow.Length > 0)
                {
                    lngExportItemCount = (long)drow[0]["ExportCount"];
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->UpdateCount : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return lngExportItemCount;
        }

        /// <summary>
        /// TotalItemCount is replaced when the new value is positive, while ExportCount and
        /// FailCount are added to; values of zero or less leave a column alone. For example,
        /// ExportCount 5 plus p_lngExportCount 3 gives 8. A folder without an AddRow entry gets no
        /// change and no item record.
        /// </summary>
        public void UpdateCount(string p_strFolderID, long p_lngTotalCount, long p_lngExportCount, long p_lngFailCount, string p_strItemID,ItemType p_strItemType)
        {
            try
            {
                DataRow[] drow = m_objFolderReportDT.Select("FolderId='" + p_strFolderID + "'");
                if (drow.Length > 0)
                {
                    if (p_lngTotalCount > 0)
                    {
                        drow[0]["TotalItemCount"] = p_lngTotalCount;
                    }
                    if (p_lngExportCount > 0)
                    {
                        drow[0]["ExportCount"] = (long)drow[0]["ExportCount"] + p_lngExportCount;
                    }
                    if (p_lngFailCount > 0)
                    {
                        drow[0]["FailCount"] = (long)drow[0]["FailCount"] + p_lngFailCount;
                    }
                    if (string.IsNullOrEmpty(p_strItemID) == false)
                    {
                        // The key is item id, underscore, folder id, e.g. "A1" in folder "F7"
                        // gives "A1_F7", the same form IsItemImported searches for. The key is the
                        // primary key, so inserting it a second time conflicts.
                        InsertToAccountTable(p_strItemID + "_" + p_strFolderID, p_strFolderID, p_strItemType);
                        
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->UpdateCount : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        void addItemEntry(string p_strFoldID, string p_strItemID)
        {

        }
        
        /// <summary>
        /// Writes every row in the order added and flushes after each one, then closes the stream
        /// even on error, so a second call cannot write again.
        /// </summary>
        public void SaveFolderReport()
        {
            try
            {
                foreach (DataRow row in m_objFolderReportDT.Rows)
                {
                    if(m_objFoldReportStream != null)
                    {
                        m_objFoldReportStream.WriteLine(row[1] + "," + row[2] + "," + row[3] + "," + row[4] + "," + row[5]);
                        m_objFoldReportStream.Flush();
                    }
                }
                
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->SaveFolderReport : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            finally
            {
                if (m_objFoldReportStream != null)
                {
                    m_objFoldReportStream.Close();
                }
            }
        }


        /// <summary>
        /// MD5 yields 16 bytes, each written as two uppercase hex digits, so the result is always
        /// 32 characters long and can serve as a fixed-length table name.
        /// </summary>
        public string CreateMD5HashCode(string p_strKeyCode)
        {
            StringBuilder sb = null;
            try
            {
                sb = new StringBuilder();

                MD5 md5Hasher = MD5.Create();

                // UTF-8 keeps non-ASCII characters apart, and gives the same bytes as ASCII for
                // an ASCII path, so existing tables keep their names.
                byte[] data = Encoding.UTF8.GetBytes(p_strKeyCode);

                byte[] buffer = md5Hasher.ComputeHash(data);

                for (int i = 0; i < buffer.Length; ++i)
                {
                    sb.Append(buffer[i].ToString("X2"));
                }
                data = null;
                buffer = null;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CreateMD5HashCode : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Both branches re-read from the database, so calling again for a loaded folder refreshes
        /// its cached records with items inserted since.
        /// </summary>
        public void AddFolderEntry(string p_strFolderID)
        {
            try
            {
                if(m_objImportedItemsColl.ContainsKey(p_strFolderID) == false)
                {
                    // ReadTable returns null on error. The null is stored, and IsItemImported then
                    // fails on it, logs the error and returns false.
                    DataTable dtbl = ReadTable(p_strFolderID);
                    m_objImportedItemsColl.Add(p_strFolderID, dtbl);
                }
                else
                {
                    DataTable dtbl = ReadTable(p_strFolderID);
                    m_objImportedItemsColl[p_strFolderID] = dtbl;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->addFolderEntry : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// True only when the folder was loaded by AddFolderEntry and its cached records hold the
        /// item-folder key. An unloaded folder always gives false.
        /// </summary>
        public bool IsItemImported(string p_strFolderID, string p_strItemID)
        {
            bool blnExists = false;
            try
            {
                if (m_objImportedItemsColl.ContainsKey(p_strFolderID))
                {
                    string uniqueCode = p_strItemID + "_" + p_strFolderID;
                    DataRow[] drow = m_objImportedItemsColl[p_strFolderID].Select(TableFields.m_ItemID+"='"+ uniqueCode + "'");
                    if (drow.Length > 0)
                    {
                        blnExists = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->IsItemImported : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return blnExists;
        }

        /// <summary>
        /// Hashing source path plus destination id gives each source and destination pair its own
        /// table in one shared database file. A non-incremental run empties an existing table so
        /// earlier records cannot cause items to be skipped, while an incremental run keeps them.
        /// </summary>
        public bool CreateDatabase(string p_strSourceFilePath, string p_strDestinationID, string p_strDBPath, bool p_IsIncrementalImport)
        {
            bool blnExists = false;
            string strTableName = null;
            try
            {
                m_objDBLayer = new DataAccessLayer();
                m_DBPath = p_strDBPath;
                strTableName = CreateMD5HashCode(p_strSourceFilePath + "_" + p_strDestinationID);
                if (!String.IsNullOrEmpty(strTableName))
                {
                    m_TableName = "TBL_" + strTableName;
                    // p_strDBPath is taken as a directory; the file name is appended with a
                    // backslash.
                    m_DBPath += "\\IncrementalDB.db";
                    if (!File.Exists(m_DBPath))
                    {
                        m_objDBLayer.createDatabase(m_DBPath, "", DataAccessLayer.StoreType.DB_SQL_Lite);
                    }
                    else
                    {
                        // An existing file is opened through the connection string alone, with
                        // New=false so it is not recreated.
                        m_objDBLayer.ConnectionString = "Data Source=" + m_DBPath + ";Version=3;New=false;";
                    }
                    if (!checkIfTableExists(m_TableName))
                    {
                        createAccountTable();
                    }
                    else
                    {
                        if(p_IsIncrementalImport == false)
                        {
                            // DELETE removes the rows but keeps the table and its primary key.
                            string strSqlQuery = "DELETE FROM " + m_TableName;
                            Object objOut;
                            m_objDBLayer.ExecuteScalar(new StringBuilder(strSqlQuery), out objOut);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CreateDatabase : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return blnExists;
        }
        /// <summary>
        /// Reads the item records of one folder from the current table. Single quotes in the folder
        /// id are doubled for the SQL literal, e.g. O'Neil becomes O''Neil, and a null id matches
        /// the empty string.
        /// </summary>
        public DataTable ReadTable(string p_strFolderID)
        {
            DataTable tempTable = null;
            try
            {
                String[] aFields = { TableFields.m_ItemID, TableFields.m_FolderID, TableFields.m_ItemType };
                String strCond = TableFields.m_FolderID + "='" + (p_strFolderID ?? "").Replace("'", "''") + "'";
                DataSet dset = m_objDBLayer.ReadRecords(m_TableName, aFields, strCond);
                tempTable = dset.Tables[0];
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ReadTable : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return tempTable;
        }

        /// <summary>
        /// Counts sqlite_master entries of type table with the current table name. Any count above
        /// zero means the table exists; an error leaves the answer false, so creating the table is
        /// attempted.
        /// </summary>
        private bool checkIfTableExists(string p_strTableName)
        {
            bool blnExists = false;
            try
            {
                Object objOut;
                string strSqlQuery = "SELECT count(*) FROM sqlite_master WHERE type='table' AND name='" + m_TableName + "'";
                m_objDBLayer.ExecuteScalar(new StringBuilder(strSqlQuery), out objOut);
                
                int intCount = Convert.ToInt32(objOut);
                if(intCount >0)
                {
                    blnExists = true;
                }
                

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->isTableAllreadyExists : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return blnExists;
        }

        /// <summary>
        /// Three text columns. The item-folder key is the primary key, so each key is stored at
        /// most once.
        /// </summary>
        private void createAccountTable()
        {
            try
            {
                ArrayList myArrayList = new ArrayList();
                myArrayList.Add(TableFields.m_ItemID + " TEXT PRIMARY KEY");
                myArrayList.Add(TableFields.m_FolderID + " TEXT");
                myArrayList.Add(TableFields.m_ItemType + " TEXT");
                m_objDBLayer.CreateTable(m_TableName, myArrayList);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->createAccountTable : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        /// <summary>
        /// The item type is stored as its enum member name, through ToString.
        /// </summary>
        public void InsertToAccountTable(string p_ItemID, string p_FolderID, ItemType p_ItemType)
        {
            try
            {
                int iRetValue = 0;
                String[] aFields = { TableFields.m_ItemID, TableFields.m_FolderID ,TableFields.m_ItemType};
                String[] aValues = { p_ItemID, p_FolderID, p_ItemType.ToString() };
                m_objDBLayer.CreateRecord(m_TableName, aFields, aValues, out iRetValue);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->insertToAccountTable : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }


        

    }
}
