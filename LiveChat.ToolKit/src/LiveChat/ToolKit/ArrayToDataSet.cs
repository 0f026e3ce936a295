/*
 * Turns an array of objects into a DataSet holding one table, named after the first element's
 * type, with one column per public property and one row per element. ObjectArrayToDataSet builds
 * the columns with CreateDataSet and then fills the rows with FillDataSet. FillDataSet reads each
 * value by column name through the first element's type, so the columns and the elements must
 * share those property names.
 */
using System;
using System.Data;
using System.Reflection;

namespace LiveChat.ToolKit
{
    public class ArrayToDataSet
    {
        public static DataSet ObjectArrayToDataSet(object[] objArr,object obj)
        {
            // An empty array gives null rather than an empty DataSet.
            if (objArr.Length == 0)
                return null;
            else
            {
                DataSet ds = CreateDataSet(objArr[0].GetType(),obj);
                ds  = FillDataSet(ds,objArr);
                return ds;
            }
        }

        public static DataSet CreateDataSet(Type t, object obj)
        {
            DataSet ds = new DataSet();
            DataTable myTable = new DataTable(t.Name);
            ds.Tables.Add(myTable);

            PropertyInfo[] properties = t.GetProperties();
            foreach (PropertyInfo properity in properties)
            {
                if (obj != null)
                {
                    // With obj given, a property is left out when its type's direct base type is
                    // exactly obj's runtime type. For example, passing new object() drops string
                    // properties (base type object) but keeps int ones (base type ValueType).
                    if (properity.PropertyType.BaseType != obj.GetType())
                    {
                        DataColumn mDC = new DataColumn(properity.Name, properity.PropertyType);
                        myTable.Columns.Add(mDC);
                    }
                }
                else
                {
                    DataColumn mDC = new DataColumn(properity.Name, properity.PropertyType);
                    myTable.Columns.Add(mDC);
                }
            }

            return ds;
        }

        public static DataSet FillDataSet(DataSet ds,object[] objArr)
        {
            DataColumnCollection coulmns = ds.Tables[0].Columns;

            Type t = objArr[0].GetType();
            foreach (object obj in objArr)
            {
                DataRow myRow = ds.Tables[0].NewRow();
                for (int i = 0; i < coulmns.Count; i++)
                {
                    // Column i is filled by reading the property with the same name through
                    // reflection.
                    myRow[i] = t.InvokeMember(coulmns[i].ColumnName, BindingFlags.GetProperty, null, obj, null);
                }
                ds.Tables[0].Rows.Add(myRow);
            }

            return ds;
        }
    }
}
