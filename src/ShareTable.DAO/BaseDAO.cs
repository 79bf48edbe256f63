using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Objects.DataClasses;
using System.Linq;
using Dapper;
using MyLibrary;
using MySqlConnector;
using shareFunction01;

namespace ShareTable.DAO
{
    /// <summary>
    /// Base of the DAOs. Every call opens its own connection and closes it again, so that inside
    /// one TransactionScope all calls run in the one enlisted session.
    /// </summary>
    public abstract class BaseDAO : IDisposable
    {
        protected static string ConnStr
        {
            get { return ConfigExt.GetConnectionString("SqlDbConnStr"); }
        }

        protected static List<T> Query<T>(string sql, object param)
        {
            using (var conn = new MySqlConnection(ConnStr))
                return conn.Query<T>(sql, param).ToList();
        }

        protected static T Scalar<T>(string sql, object param)
        {
            using (var conn = new MySqlConnection(ConnStr))
                return conn.ExecuteScalar<T>(sql, param);
        }

        protected static void Execute(string sql, object param)
        {
            using (var conn = new MySqlConnection(ConnStr))
                conn.Execute(sql, param);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A DAO of one table. Rows it reads are tracked; Add and Del queue rows; Save deletes the
    /// queued rows, updates the tracked ones by the table's keys, then inserts the added ones.
    /// </summary>
    public abstract class BaseDAO<T> : BaseDAO where T : EntityObject
    {
        private readonly List<string> keys;
        private readonly List<T> tracked = new List<T>();
        private readonly List<T> added = new List<T>();
        private readonly List<T> deleted = new List<T>();

        protected BaseDAO(params string[] keys)
        {
            this.keys = keys.ToList();
        }

        /// <summary>The rows whose columns equal the filter's properties, by name.</summary>
        protected List<T> Find(object filter)
        {
            string where = string.Join(" AND ", filter.GetType().GetProperties().Select(p => p.Name + "=@" + p.Name));
            List<T> rows = Query<T>("SELECT * FROM " + typeof(T).Name + (where == "" ? "" : " WHERE " + where), filter);
            tracked.AddRange(rows);
            return rows;
        }

        public void Add(T entity)
        {
            added.Add(entity);
        }

        public void Del(T entity)
        {
            deleted.Add(entity);
        }

        public void Save()
        {
            Run(deleted, ds => DBfun.DelDataFromDataTable(ConnStr, ds, keys));
            tracked.RemoveAll(deleted.Contains);
            Run(tracked, ds => DBfun.UpdateDataFromDataTable(ConnStr, ds, keys));
            Run(added, ds => DBfun.InsertDataFromDataTable(ConnStr, ds));
            tracked.AddRange(added);
            added.Clear();
            deleted.Clear();
        }

        private static void Run(List<T> rows, Action<DataSet> action)
        {
            if (rows.Count == 0) return;
            DataTable dt = DataToEntity.LinqQueryToDataTable(rows);
            dt.Columns.Remove("EntityState");
            dt.Columns.Remove("EntityKey");
            dt.TableName = typeof(T).Name;
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            action(ds);
        }
    }
}
