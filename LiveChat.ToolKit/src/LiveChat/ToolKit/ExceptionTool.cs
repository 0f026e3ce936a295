/*
 * Records exceptions in a database table, a text file or both, using settings read from the
 * application configuration. Save chooses the order from ExceptionSaveType: "DBFirst" tries the
 * database and falls back to the file, "FileFirst" does the reverse, and "All" tries both
 * independently. Any other value, including a missing one, records nothing. Failures from either
 * target are swallowed, so Save does not throw because logging failed.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.IO;


namespace LiveChat.ToolKit
{
    public static class ExceptionTool
    {
        /// <summary>
        /// These static fields are read once, when the class is first used, so later configuration
        /// changes are not seen.
        /// </summary>
        private static string saveType  = ConfigurationManager.AppSettings["ExceptionSaveType"];
        private static string tableName = ConfigurationManager.AppSettings["ExceptionTableName"];
        private static string fileName  = ConfigurationManager.AppSettings["ExceptionFileName"];

        public static void Save(Exception ex)
        {
            // A null exception is ignored.
            if (ex == null)
            {
                return;
            }

            if (saveType == "DBFirst")
            {
                try { SaveInDatabase(ex); }
                catch
                {
                    try { SaveInTextFile(ex); }
                    catch
                    {
                    }
                }
            }
            else if (saveType == "FileFirst")
            {
                try { SaveInTextFile(ex); }
                catch
                {
                    try { SaveInDatabase(ex); }
                    catch
                    {
                    }
                }
            }
            else if (saveType == "All")
            {
                try
                {
                    SaveInDatabase(ex);
                }
                catch
                {
                }
                try
                {
                    SaveInTextFile(ex);
                }
                catch
                {
                }
            }
        }

        #region 工作方法集
        private static void SaveInDatabase(Exception ex)
        {
            // The name is placed inside [ ] in the SQL text, so a name holding a bracket is
            // refused. A missing or refused name throws, and Save treats that like any other
            // failure and falls back.
            if (string.IsNullOrEmpty(tableName) || tableName.IndexOf('[') != -1 || tableName.IndexOf(']') != -1)
            {
                throw new ConfigurationErrorsException("ExceptionTableName is missing or invalid.");
            }

            // Only the table name is concatenated into the SQL; the logged values go in through
            // parameters.
            string sql = "INSERT INTO [" + tableName + "] ([Source], [Time], [Message], [StackTrace]) VALUES (@Source, @Time, @Message, @StackTrace)";
            SqlParameter[] sps = GetParameters(ex);
            SqlDataTool dataTool = null;
            // The finally block disposes the tool even when the insert throws.
            try
            {
                // Uses the connection string entry named "Berlin"; if that entry is absent, this
                // line throws and Save's fallback applies.
                dataTool = new SqlDataTool(ConfigurationManager.ConnectionStrings["Berlin"].ConnectionString);
                dataTool.ExecuteNonQuery(sql, sps);
            }
            finally { if (dataTool != null) { dataTool.Dispose(); } }
        }
        private static SqlParameter[] GetParameters(Exception ex)
        {
            SqlParameter[] sps = new SqlParameter[4];
            sps[0] = new SqlParameter("@Source", System.Data.SqlDbType.VarChar, 1000);
            sps[1] = new SqlParameter("@Time", System.Data.SqlDbType.DateTime);
            sps[2] = new SqlParameter("@Message", System.Data.SqlDbType.Text);
            sps[3] = new SqlParameter("@StackTrace", System.Data.SqlDbType.Text);
            sps[0].Value = ex.Source;
            sps[1].Value = DateTime.Now;
            // ex.ToString() includes the exception type, message and stack trace, not just the
            // message.
            sps[2].Value = ex.ToString();
            sps[3].Value = ex.StackTrace;
            return sps;
        }
        private static void SaveInTextFile(Exception ex)
        {
            StreamWriter writer = null;
            // A missing ExceptionFileName setting makes this throw, which Save catches.
            FileInfo fileInfo = new FileInfo(fileName);
            try
            {
                // Creates the file on first use and appends to it afterwards.
                if (!fileInfo.Exists)
                {
                    writer = fileInfo.CreateText();
                }
                else
                {
                    writer = fileInfo.AppendText();
                }
                writer.WriteLine(ex.Source);
                writer.WriteLine(DateTime.Now);
                writer.WriteLine();
                writer.WriteLine(ex.ToString());
                writer.WriteLine();
                writer.WriteLine(ex.StackTrace);
                // A dashed line ends each entry so entries can be told apart in the file.
                writer.WriteLine("------------------------------------------------------------");
            }
            finally { if (writer != null) { writer.Close(); } }
        }
        #endregion
    }
}
