using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace shareFunction01
{
    public static class DataToEntity
    {
        /// <summary>A table with a column per public property of T and a row per item.</summary>
        public static DataTable LinqQueryToDataTable<T>(IEnumerable<T> query)
        {
            DataTable dt = new DataTable();
            PropertyInfo[] props = typeof(T).GetProperties();
            foreach (PropertyInfo prop in props)
                dt.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (T item in query)
                dt.Rows.Add(props.Select(prop => prop.GetValue(item, null) ?? DBNull.Value).ToArray());
            return dt;
        }
    }
}
