using System;
using System.Data;
using System.Data.Common;
using System.Xml;

namespace LiveChat.ToolKit
{
    public abstract class DataTool : IDataTool
    {
        private DataBaseType dataBaseType;
        private IDbConnection connection;

        public DataBaseType DataBaseType
        {
            get { return dataBaseType; }
            set { dataBaseType = value; }
        }

        public IDbConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        public IDbCommand CreateCommand()
        {
            return this.Connection.CreateCommand();
        }

        private IDbCommand CreateCommand(string commandText, CommandType commandType, IDbTransaction transaction, IDbDataParameter[] parameters)
        {
            IDbCommand command = this.CreateCommand();
            command.CommandText = commandText;
            command.CommandType = commandType;
            command.Transaction = transaction;
            if (parameters != null)
            {
                foreach (IDbDataParameter param in parameters)
                {
                    command.Parameters.Add(param);
                }
            }

            return command;
        }

        public int ExecuteNonQuery(string commandText)
        {
            return this.ExecuteNonQuery(commandText, CommandType.Text, null, (IDbDataParameter[])null);
        }

        public int ExecuteNonQuery(string commandText, params IDbDataParameter[] parameters)
        {
            return this.ExecuteNonQuery(commandText, CommandType.Text, null, parameters);
        }

        public int ExecuteNonQuery(string commandText, CommandType commandType, params IDbDataParameter[] parameters)
        {
            return this.ExecuteNonQuery(commandText, commandType, null, parameters);
        }

        public int ExecuteNonQuery(string commandText, CommandType commandType, IDbTransaction transaction, params IDbDataParameter[] parameters)
        {
            using (IDbCommand command = this.CreateCommand(commandText, commandType, transaction, parameters))
            {
                return this.ExecuteNonQuery(command);
            }
        }

        public abstract int ExecuteNonQuery(IDbCommand command);

        public IDataReader ExecuteReader(string commandText)
        {
            return this.ExecuteReader(commandText, CommandType.Text, null);
        }

        public IDataReader ExecuteReader(string commandText, params IDbDataParameter[] parameters)
        {
            return this.ExecuteReader(commandText, CommandType.Text, parameters);
        }

        public IDataReader ExecuteReader(string commandText, CommandType commandType, params IDbDataParameter[] parameters)
        {
            return this.ExecuteReader(this.CreateCommand(commandText, commandType, null, parameters));
        }

        public IDataReader ExecuteReader(IDbCommand command)
        {
            return this.ExecuteDbDataReader(command);
        }

        protected abstract DbDataReader ExecuteDbDataReader(IDbCommand command);

        public XmlReader ExecuteXmlReader(string commandText)
        {
            return this.ExecuteXmlReader(commandText, CommandType.Text, null);
        }

        public XmlReader ExecuteXmlReader(string commandText, params IDbDataParameter[] parameters)
        {
            return this.ExecuteXmlReader(commandText, CommandType.Text, parameters);
        }

        public XmlReader ExecuteXmlReader(string commandText, CommandType commandType, params IDbDataParameter[] parameters)
        {
            return this.ExecuteXmlReader(this.CreateCommand(commandText, commandType, null, parameters));
        }

        public abstract XmlReader ExecuteXmlReader(IDbCommand command);

        public DataTable ExecuteDataTable(string commandText)
        {
            return this.ExecuteDataTable(commandText, CommandType.Text, null);
        }

        public DataTable ExecuteDataTable(string commandText, params IDbDataParameter[] parameters)
        {
            return this.ExecuteDataTable(commandText, CommandType.Text, parameters);
        }

        public DataTable ExecuteDataTable(string commandText, CommandType commandType, params IDbDataParameter[] parameters)
        {
            using (IDbCommand command = this.CreateCommand(commandText, commandType, null, parameters))
            {
                return this.ExecuteDataTable(command);
            }
        }

        public abstract DataTable ExecuteDataTable(IDbCommand command);

        public DataSet ExecuteDataSet(string commandText)
        {
            return this.ExecuteDataSet(commandText, CommandType.Text, null);
        }

        public DataSet ExecuteDataSet(string commandText, params IDbDataParameter[] parameters)
        {
            return this.ExecuteDataSet(commandText, CommandType.Text, parameters);
        }

        public DataSet ExecuteDataSet(string commandText, CommandType commandType, params IDbDataParameter[] parameters)
        {
            using (IDbCommand command = this.CreateCommand(commandText, commandType, null, parameters))
            {
                return this.ExecuteDataSet(command);
            }
        }

        public abstract DataSet ExecuteDataSet(IDbCommand command);

        public object ExecuteScalar(string commandText)
        {
            return this.ExecuteScalar(commandText, CommandType.Text, null, (IDbDataParameter[])null);
        }

        public object ExecuteScalar(string commandText, params IDbDataParameter[] parameters)
        {
            return this.ExecuteScalar(commandText, CommandType.Text, null, parameters);
        }

        public object ExecuteScalar(string commandText, CommandType commandType, params IDbDataParameter[] parameters)
        {
            return this.ExecuteScalar(commandText, commandType, null, parameters);
        }

        public object ExecuteScalar(string commandText, CommandType commandType, IDbTransaction transaction, params IDbDataParameter[] parameters)
        {
            using (IDbCommand command = this.CreateCommand(commandText, commandType, transaction, parameters))
            {
                return this.ExecuteScalar(command);
            }
        }

        public abstract object ExecuteScalar(IDbCommand command);

        public void Dispose()
        {
            if (this.connection != null)
            {
                this.connection.Dispose();
                this.connection = null;
            }
        }
    }
}
