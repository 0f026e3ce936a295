/*
 * Implements the data tool over the SQL Server ADO.NET provider by overriding the base class's
 * command-level execute methods. The string-based ExecuteReader overloads build a command from
 * CreateCommand, add any parameters and funnel into ExecuteSqlDataReader, which also backs the
 * base's ExecuteDbDataReader hook. Each command-level method binds the command to this tool's
 * SqlConnection first. Non-query and scalar calls close a connection they opened, while reader and
 * XML reader calls leave it open for the caller. Static GetSqlDbType helpers map a CLR value or
 * type name to a SqlDbType.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Xml;

namespace LiveChat.ToolKit 
{
    public class SqlDataTool : DataTool
    {
        /// <summary>
        /// No connection is set here, so Connection must be assigned before any execute call.
        /// </summary>
        public SqlDataTool()
        {
            this.DataBaseType = DataBaseType.Sql;
        }

        public SqlDataTool(string connectionString)
        {
            this.Connection = new SqlConnection(connectionString);
            this.DataBaseType = DataBaseType.Sql;
        }

        public SqlDataTool(SqlConnection connection)
        {
            this.Connection = connection;
            this.DataBaseType = DataBaseType.Sql;
        }

        /// <summary>
        /// Hides the base Connection with a SqlConnection-typed view of the same stored value; if
        /// the base holds some other IDbConnection, the as cast makes the getter return null.
        /// </summary>
        public SqlConnection Connection
        {
            get
            {
                return base.Connection as SqlConnection;
            }
            set
            {
                base.Connection = value;
            }
        }

        /// <summary>
        /// Commands come from the current SqlConnection, so they are SqlCommand instances as the
        /// casts in the overrides below require.
        /// </summary>
        public SqlCommand CreateCommand()
        {
            return this.Connection.CreateCommand();
        }

        public override int ExecuteNonQuery(IDbCommand command)
        {
            // The command must be a SqlCommand, or the cast yields null and the next line throws;
            // assigning Connection rebinds it to this tool's connection whatever it was created
            // with.
            SqlCommand sqlCmd = command as SqlCommand;
            sqlCmd.Connection = this.Connection;
            // Recording the prior state means only a connection opened here is closed again in the
            // finally block, even when execution throws; a caller's already open connection stays
            // open.
            bool isOpen = this.Connection.State == ConnectionState.Open;
            if (!isOpen)
            {
                this.Connection.Open();
            }

            int retval;
            try
            {
                retval = sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                if (!isOpen)
                {
                    this.Connection.Close();
                }
            }

            return retval;
        }

        public SqlDataReader ExecuteReader(string commandText)
        {
            // Passing null selects the params overload with a null array, which the null check
            // before the parameter loop skips.
            return this.ExecuteReader(commandText, null);
        }

        public SqlDataReader ExecuteReader(string commandText, params IDbDataParameter[] parameters)
        {
            return this.ExecuteReader(commandText, CommandType.Text, parameters);
        }

        public SqlDataReader ExecuteReader(string commandText, CommandType commandType, params IDbDataParameter[] parameters)
        {
            SqlDataReader retval;
            using (DbCommand sqlCmd = this.CreateCommand())
            {
                sqlCmd.CommandText = commandText;
                sqlCmd.CommandType = commandType;

                if (parameters != null)
                {
                    foreach (IDbDataParameter param in parameters)
                    {
                        sqlCmd.Parameters.Add(param);
                    }
                }

                // Goes through the IDbCommand overload, so the reader is returned with the
                // connection still open.
                retval = this.ExecuteReader(sqlCmd);
            }

            return retval;
        }

        public SqlDataReader ExecuteReader(IDbCommand command)
        {
            return this.ExecuteSqlDataReader(command);
        }

        /// <summary>
        /// Backs the base class's DbDataReader hook with the same SQL Server reader path.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(IDbCommand command)
        {
            return ExecuteSqlDataReader(command);
        }

        private SqlDataReader ExecuteSqlDataReader(IDbCommand command)
        {
            SqlCommand sqlCmd = command as SqlCommand;
            sqlCmd.Connection = this.Connection;
            // The connection is opened if needed but never closed here, because the returned
            // reader still reads from it; closing falls to the caller.
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }

            SqlDataReader retval = sqlCmd.ExecuteReader();

            return retval;
        }

        public override XmlReader ExecuteXmlReader(IDbCommand command)
        {
            SqlCommand sqlCmd = command as SqlCommand;
            sqlCmd.Connection = this.Connection;
            // As with the data reader, the connection stays open for the returned XmlReader.
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }

            XmlReader retval = sqlCmd.ExecuteXmlReader();

            return retval;
        }

        public override DataTable ExecuteDataTable(IDbCommand command)
        {
            // Takes the first table of the filled DataSet; a command that yields no result set
            // leaves Tables empty and the index throws.
            DataTable retval = this.ExecuteDataSet(command).Tables[0];

            return retval;
        }

        public override DataSet ExecuteDataSet(IDbCommand command)
        {
            DataSet retval = new DataSet();
            using (SqlDataAdapter sqlDA = new SqlDataAdapter())
            {
                sqlDA.SelectCommand = command as SqlCommand;
                sqlDA.SelectCommand.Connection = this.Connection;
                // Fill opens a closed connection itself and closes it when done, so no open or
                // close handling is written here.
                sqlDA.Fill(retval);
            }

            return retval;
        }

        public override object ExecuteScalar(IDbCommand command)
        {
            SqlCommand sqlCmd = command as SqlCommand;
            sqlCmd.Connection = this.Connection;
            bool isOpen = this.Connection.State == ConnectionState.Open;
            if (!isOpen)
            {
                this.Connection.Open();
            }

            object retval;
            try
            {
                retval = sqlCmd.ExecuteScalar();
            }
            finally
            {
                if (!isOpen)
                {
                    this.Connection.Close();
                }
            }

            return retval;
        }

        #region GetSqlDbType
        /// <summary>
        /// Null throws. A string longer than 8000 characters maps to Text: a 9000-character string
        /// gives Text, while a 100-character one falls through to its type name String and gives
        /// VarChar. Other values map by their runtime type name.
        /// </summary>
        public static SqlDbType GetSqlDbType(object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value is string)
                if (((string)value).Length > 8000)
                    return SqlDbType.Text;

            string typeName = value.GetType().Name;
            if (typeName.StartsWith("Nullable"))
                return GetSqlDbType(value.GetType().GetGenericArguments()[0].Name);

            return GetSqlDbType(value.GetType().Name);
        }

        /// <summary>
        /// Matches the short CLR Type.Name: 12L has Int64 and gives BigInt, and a byte array has
        /// Byte[] and gives Binary. Any name not listed, such as Char, falls back to VarChar.
        /// </summary>
        public static SqlDbType GetSqlDbType(string typeName)
        {
            if (typeName == null)
                throw new ArgumentNullException("typeName");

            switch (typeName)
            {
                case "Int64":
                    return SqlDbType.BigInt;
                case "Byte":
                    return SqlDbType.TinyInt;
                case "Boolean":
                    return SqlDbType.Bit;
                case "String":
                    return SqlDbType.VarChar;
                case "DateTime":
                    return SqlDbType.DateTime;
                case "Decimal":
                    return SqlDbType.Decimal;
                case "Double":
                    return SqlDbType.Float;
                case "Int32":
                    return SqlDbType.Int;
                case "Single":
                    return SqlDbType.Real;
                case "Int16":
                    return SqlDbType.SmallInt;
                case "XML":
                    return SqlDbType.Xml;
                case "Guid":
                    return SqlDbType.UniqueIdentifier;
                case "Byte[]":
                    return SqlDbType.Binary;
                default:
                    return SqlDbType.VarChar;
            }
        }
        #endregion
    }
}
