/*
 * Names the database providers a data tool can target.
 */
namespace LiveChat.ToolKit
{
    public enum DataBaseType
    {
        Sql,
        Oracle,
        OleDb,
        ODBC,
        MySql
    }
}
