/*
 * Turns any sequence into a DataTable through DataToEntity.LinqQueryToDataTable, the same
 * conversion BaseDAO uses when saving.
 */
using System.Collections.Generic;
using System.Data;
using shareFunction01;

namespace MyLibrary
{
    public static class EnumerableExt
    {
        public static DataTable ToDataTable<T>(this IEnumerable<T> list)
        {
            return DataToEntity.LinqQueryToDataTable(list);
        }
    }
}
