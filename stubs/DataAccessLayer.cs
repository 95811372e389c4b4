// Stand-in for PrinoVex.Archiving.Engine's DataAccessLayer, the maker's database layer, handed on
// to SQLite (Microsoft.Data.Sqlite). The SQL written here takes values as parameters; queries and
// conditions handed in run as given. Backslashes in the file path become this system's separator.
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace PrinoVex.Archiving.Engine
{
    public class DataAccessLayer
    {
        public enum StoreType { DB_SQL_Lite }

        /// <summary>
        /// Only its Data Source is used; other keys (Version, New) are left aside.
        /// </summary>
        public string ConnectionString { get; set; }

        public void createDatabase(string p_strPath, string p_strPassword, StoreType p_objStoreType)
        {
            ConnectionString = "Data Source=" + p_strPath + ";";
            using (Open())
            {
            }
        }

        /// <summary>
        /// Runs the query as given; its first value comes back in p_objResult. Gives 0, and an
        /// error throws to the caller.
        /// </summary>
        public int ExecuteScalar(StringBuilder p_strQuery, out object p_objResult)
        {
            using (SqliteConnection objConnection = Open())
            using (SqliteCommand objCommand = new SqliteCommand(p_strQuery.ToString(), objConnection))
            {
                p_objResult = objCommand.ExecuteScalar();
            }
            return 0;
        }

        public DataSet ReadRecords(string p_strTable, string[] p_strFields, string p_strCondition)
        {
            string strQuery = "SELECT " + string.Join(", ", p_strFields) + " FROM " + p_strTable;
            if (!string.IsNullOrEmpty(p_strCondition))
            {
                strQuery += " WHERE " + p_strCondition;
            }
            DataSet objDataSet = new DataSet();
            using (SqliteConnection objConnection = Open())
            using (SqliteCommand objCommand = new SqliteCommand(strQuery, objConnection))
            using (SqliteDataReader objReader = objCommand.ExecuteReader())
            {
                DataTable objTable = new DataTable(p_strTable);
                for (int i = 0; i < objReader.FieldCount; i++)
                {
                    objTable.Columns.Add(objReader.GetName(i), objReader.GetFieldType(i));
                }
                while (objReader.Read())
                {
                    object[] objValues = new object[objReader.FieldCount];
                    objReader.GetValues(objValues);
                    objTable.Rows.Add(objValues);
                }
                objDataSet.Tables.Add(objTable);
            }
            return objDataSet;
        }

        public void CreateTable(string p_strTable, ArrayList p_objColumns)
        {
            string strQuery = "CREATE TABLE " + p_strTable + " (" + string.Join(", ", p_objColumns.Cast<string>()) + ")";
            using (SqliteConnection objConnection = Open())
            using (SqliteCommand objCommand = new SqliteCommand(strQuery, objConnection))
            {
                objCommand.ExecuteNonQuery();
            }
        }

        public void CreateRecord(string p_strTable, string[] p_strFields, string[] p_strValues, out int p_iRowsAdded)
        {
            string[] strNames = p_strFields.Select((field, i) => "@p" + i).ToArray();
            string strQuery = "INSERT INTO " + p_strTable + " (" + string.Join(", ", p_strFields) + ") VALUES (" + string.Join(", ", strNames) + ")";
            using (SqliteConnection objConnection = Open())
            using (SqliteCommand objCommand = new SqliteCommand(strQuery, objConnection))
            {
                for (int i = 0; i < strNames.Length; i++)
                {
                    objCommand.Parameters.AddWithValue(strNames[i], p_strValues[i]);
                }
                p_iRowsAdded = objCommand.ExecuteNonQuery();
            }
        }

        private SqliteConnection Open()
        {
            DbConnectionStringBuilder objGiven = new DbConnectionStringBuilder();
            objGiven.ConnectionString = ConnectionString;
            SqliteConnectionStringBuilder objBuilder = new SqliteConnectionStringBuilder();
            objBuilder.DataSource = ((string)objGiven["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
            SqliteConnection objConnection = new SqliteConnection(objBuilder.ToString());
            objConnection.Open();
            return objConnection;
        }
    }
}
