/*
 * Turns each table of the DataSet into one INSERT, UPDATE or DELETE statement built from the
 * table's name and column names, then runs that statement once per row through Execute. Execute
 * binds every column of the row to a parameter named after the column. Update sets the non-key
 * columns and matches rows on the keys, while delete matches on the keys alone. Each row opens its
 * own connection and runs on its own, with no transaction around the batch, so rows written before
 * a failing row stay written.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySqlConnector;

namespace shareFunction01
{
    /// <summary>Writes the rows of a DataSet's tables into the tables of the same names, one command per row.</summary>
    public static class DBfun
    {
        public static void InsertDataFromDataTable(string connStr, DataSet ds)
        {
            foreach (DataTable dt in ds.Tables)
            {
                List<string> columns = Columns(dt);
                // For a table t with columns a and b, this builds: INSERT INTO `t` (`a`, `b`)
                // VALUES (@a, @b).
                Execute(connStr, dt, "INSERT INTO `" + dt.TableName + "` (" + string.Join(", ", columns.Select(c => "`" + c + "`"))
                    + ") VALUES (" + string.Join(", ", columns.Select(c => "@" + c)) + ")");
            }
        }

        public static void UpdateDataFromDataTable(string connStr, DataSet ds, List<string> keys)
        {
            // With keys [id] and columns id and name, this gives UPDATE `t` SET `name`=@name WHERE
            // `id`=@id, and the key is still bound as @id by Execute.
            foreach (DataTable dt in ds.Tables)
                Execute(connStr, dt, "UPDATE `" + dt.TableName + "` SET " + string.Join(", ", Columns(dt).Except(keys).Select(c => "`" + c + "`=@" + c)) + Where(keys));
        }

        public static void DelDataFromDataTable(string connStr, DataSet ds, List<string> keys)
        {
            foreach (DataTable dt in ds.Tables)
                Execute(connStr, dt, "DELETE FROM `" + dt.TableName + "`" + Where(keys));
        }

        private static List<string> Columns(DataTable dt)
        {
            return dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
        }

        private static string Where(List<string> keys)
        {
            return " WHERE " + string.Join(" AND ", keys.Select(k => "`" + k + "`=@" + k));
        }

        private static void Execute(string connStr, DataTable dt, string sql)
        {
            List<string> columns = Columns(dt);
            foreach (DataRow row in dt.Rows)
            {
                using (MySqlConnection conn = new MySqlConnection(connStr))
                using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                {
                    // Every column is bound, even when the statement uses only some of them, as a
                    // DELETE does.
                    foreach (string column in columns)
                        cmd.Parameters.AddWithValue("@" + column, row[column]);
                    // The connection is opened and disposed once per row, not shared across rows.
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
