/*
 * Declares a provider-neutral contract for running commands against one IDbConnection, tagged with
 * a DataBaseType. Each kind of result has a family of overloads: affected-row count, data reader,
 * XML reader, DataTable, DataSet or scalar. The overloads run from plain command text, to text
 * plus parameters, to an explicit CommandType, to a ready-made IDbCommand. Only the non-query and
 * scalar families also take a transaction. Implementations are disposable, so callers should
 * dispose them when done.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Xml;

namespace LiveChat.ToolKit
{
    public interface IDataTool : IDisposable
    {
        DataBaseType DataBaseType { get; set; }
        /// <summary>
        /// The single connection every execute call on the tool works against.
        /// </summary>
        IDbConnection Connection { get; set; }

        /// <summary>
        /// Builds a command for the tool's provider so it can be filled in and passed to the
        /// IDbCommand overloads.
        /// </summary>
        IDbCommand CreateCommand();

        int ExecuteNonQuery(string commandText);
        int ExecuteNonQuery(string commandText, params IDbDataParameter[] parameters);
        int ExecuteNonQuery(string commandText, CommandType commandType, params IDbDataParameter[] parameters);
        /// <summary>
        /// Only ExecuteNonQuery and ExecuteScalar let a caller enlist the command in an existing
        /// transaction.
        /// </summary>
        int ExecuteNonQuery(string commandText, CommandType commandType, IDbTransaction transaction, params IDbDataParameter[] parameters);
        int ExecuteNonQuery(IDbCommand command);

        IDataReader ExecuteReader(string commandText);
        IDataReader ExecuteReader(string commandText, params IDbDataParameter[] parameters);
        IDataReader ExecuteReader(string commandText, CommandType commandType, params IDbDataParameter[] parameters);
        IDataReader ExecuteReader(IDbCommand command);

        XmlReader ExecuteXmlReader(string commandText);
        XmlReader ExecuteXmlReader(string commandText, params IDbDataParameter[] parameters);
        XmlReader ExecuteXmlReader(string commandText, CommandType commandType, params IDbDataParameter[] parameters);
        XmlReader ExecuteXmlReader(IDbCommand command);

        DataTable ExecuteDataTable(string commandText);
        DataTable ExecuteDataTable(string commandText, params IDbDataParameter[] parameters);
        DataTable ExecuteDataTable(string commandText, CommandType commandType, params IDbDataParameter[] parameters);
        DataTable ExecuteDataTable(IDbCommand command);

        DataSet ExecuteDataSet(string commandText);
        DataSet ExecuteDataSet(string commandText, params IDbDataParameter[] parameters);
        DataSet ExecuteDataSet(string commandText, CommandType commandType, params IDbDataParameter[] parameters);
        DataSet ExecuteDataSet(IDbCommand command);

        object ExecuteScalar(string commandText);
        object ExecuteScalar(string commandText, params IDbDataParameter[] parameters);
        object ExecuteScalar(string commandText, CommandType commandType, params IDbDataParameter[] parameters);
        object ExecuteScalar(string commandText, CommandType commandType, IDbTransaction transaction, params IDbDataParameter[] parameters);
        object ExecuteScalar(IDbCommand command);
    }
}
