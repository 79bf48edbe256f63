/*
 * DAOs of the budget and code tables. Each BaseDAO<T> subclass passes its table's key columns to
 * the base constructor, and Save uses those keys for its UPDATE and DELETE statements. The getData
 * and getList methods hand Find an anonymous object whose property names become the WHERE columns,
 * so every row they return is also tracked for the next Save. The getSystemNo, getNewNo and
 * getNewEstimateNo methods give the largest existing number within the parent key plus one, or 1
 * when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using DBModel;
using MySqlConnector;

namespace ShareTable.DAO
{
    /// <summary>
    /// Derives from the non-generic BaseDAO, so it only runs queries and tracks no rows.
    /// </summary>
    public class sysMenuBaseDAO : BaseDAO
    {
        /// <summary>The user's mode on the menu; null when the user has no right on it.</summary>
        public string checkMenu(string menuID, short userSysNo)
        {
            // ExecuteScalar takes the first column of the first row returned.
            return Scalar<string>("SELECT MenuMod FROM sysMenuBase WHERE MenuID=@menuID AND UserSysNo=@userSysNo", new { menuID, userSysNo });
        }
    }

    public class codPlanCodeDAO : BaseDAO<codPlanCode>
    {
        /// <summary>
        /// The key columns Save updates and deletes plan code rows by.
        /// </summary>
        public codPlanCodeDAO() : base("PlanYear", "PlanCode") { }

        public List<codPlanCode> getList(short year)
        {
            // The property is named PlanYear so that Find produces WHERE PlanYear=@PlanYear.
            return Find(new { PlanYear = year });
        }
    }

    public class codDepartNameDAO : BaseDAO<codDepartName>
    {
        public codDepartNameDAO() : base("DepartNo") { }

        public List<codDepartName> getList()
        {
            // An object with no properties gives an empty WHERE, so the whole table is read, and
            // every row is tracked.
            return Find(new { });
        }
    }

    public class tsbApplyDAO : BaseDAO<tsbApply>
    {
        public tsbApplyDAO() : base("tsbYear", "tsbApplyNo") { }

        public tsbApply getData(int tsbYear, int tsbApplyNo)
        {
            // Null when nothing matches. A row that is found stays tracked, so changes made to it
            // are written by the next Save.
            return Find(new { tsbYear, tsbApplyNo }).FirstOrDefault();
        }

        /// <summary>The next application number of the year.</summary>
        public int getSystemNo(short tsbYear, string connStr)
        {
            // Uses the connection string passed in, not ConnStr. For example, applications 1, 2
            // and 5 in the year give 6, and a year with none gives 1 through IFNULL.
            using (var conn = new MySqlConnection(connStr))
                return conn.ExecuteScalar<int>("SELECT IFNULL(MAX(tsbApplyNo),0)+1 FROM tsbApply WHERE tsbYear=@tsbYear", new { tsbYear });
        }
    }

    public class tsbDecideDAO : BaseDAO<tsbDecide>
    {
        /// <summary>
        /// Decision key: year, application and decision number.
        /// </summary>
        public tsbDecideDAO() : base("tsbYear", "tsbApplyNo", "tsbDecideNo") { }

        public tsbDecide getData(int tsbYear, int tsbApplyNo, int tsbDecideNo)
        {
            return Find(new { tsbYear, tsbApplyNo, tsbDecideNo }).FirstOrDefault();
        }

        /// <summary>The next decision number of the application.</summary>
        public int getSystemNo(short tsbYear, int tsbApplyNo)
        {
            // Numbers restart per application. For example, an application with decisions 1 and 2
            // gets 3.
            return Scalar<int>("SELECT IFNULL(MAX(tsbDecideNo),0)+1 FROM tsbDecide WHERE tsbYear=@tsbYear AND tsbApplyNo=@tsbApplyNo", new { tsbYear, tsbApplyNo });
        }
    }

    public class tsbApplyDtlDAO : BaseDAO<tsbApplyDtl>
    {
        public tsbApplyDtlDAO() : base("tsbYear", "tsbApplyNo", "tsbApplySeq") { }

        public tsbApplyDtl getData(int tsbYear, int tsbApplyNo, int tsbApplySeq)
        {
            return Find(new { tsbYear, tsbApplyNo, tsbApplySeq }).FirstOrDefault();
        }
    }

    public class tsbDecideDtlDAO : BaseDAO<tsbDecideDtl>
    {
        /// <summary>
        /// The five-column decision-line key, the same columns the carry-over queries join on.
        /// </summary>
        public tsbDecideDtlDAO() : base("tsbYear", "tsbApplyNo", "tsbApplySeq", "tsbDecideNo", "tsbDecideSeq") { }

        public tsbDecideDtl getData(int tsbYear, int tsbApplyNo, int tsbApplySeq, int tsbDecideNo, int tsbDecideSeq)
        {
            return Find(new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq }).FirstOrDefault();
        }

        /// <summary>The sum of the money of the decision's details.</summary>
        public decimal? getMoney(int tsbYear, int tsbApplyNo, int tsbDecideNo)
        {
            // Null, not 0, when the decision has no lines.
            return Scalar<decimal?>("SELECT SUM(tsbMoney) FROM tsbDecideDtl WHERE tsbYear=@tsbYear AND tsbApplyNo=@tsbApplyNo AND tsbDecideNo=@tsbDecideNo", new { tsbYear, tsbApplyNo, tsbDecideNo });
        }
    }

    public class tsbTransferDAO : BaseDAO<tsbTransfer>
    {
        /// <summary>
        /// Keyed on the new side only, so Save matches rows by their new decision line.
        /// </summary>
        public tsbTransferDAO() : base("tsbNewYear", "tsbNewApplyNo", "tsbNewApplySeq", "tsbNewDecideNo", "tsbNewDecideSeq") { }

        public tsbTransfer getOldData(int tsbOldYear, int tsbOldApplyNo, string tsbKind)
        {
            // No ORDER BY is given, so when the old application has several matching rows,
            // whichever one the query returns first is used.
            return Find(new { tsbOldYear, tsbOldApplyNo, tsbKind }).FirstOrDefault();
        }

        public tsbTransfer getNewData(int tsbNewYear, int tsbNewApplyNo, int tsbNewApplySeq, int tsbNewDecideNo, int tsbNewDecideSeq)
        {
            return Find(new { tsbNewYear, tsbNewApplyNo, tsbNewApplySeq, tsbNewDecideNo, tsbNewDecideSeq }).FirstOrDefault();
        }

        /// <summary>How many carried lines the new application holds.</summary>
        public int getCount(int tsbNewYear, int tsbNewApplyNo)
        {
            // Counts every row of the new application, whatever its tsbKind.
            return Scalar<int>("SELECT COUNT(*) FROM tsbTransfer WHERE tsbNewYear=@tsbNewYear AND tsbNewApplyNo=@tsbNewApplyNo", new { tsbNewYear, tsbNewApplyNo });
        }

        /// <summary>The lines carried out of the year.</summary>
        public List<tsbTransfer> getList(short oldYear)
        {
            // The filter property is named tsbOldYear so that it matches the column. tsbKind is
            // always "2" here.
            return Find(new { tsbOldYear = oldYear, tsbKind = "2" });
        }
    }

    public class bgtBudgetDAO : BaseDAO<bgtBudget>
    {
        public bgtBudgetDAO() : base("bgtYear", "bgtNo") { }

        /// <summary>The next budget number of the year.</summary>
        public int getNewNo(short bgtYear)
        {
            // Numbers restart per year. For example, a year whose largest bgtNo is 41 gets 42.
            return Scalar<int>("SELECT IFNULL(MAX(bgtNo),0)+1 FROM bgtBudget WHERE bgtYear=@bgtYear", new { bgtYear });
        }

        public bgtBudget getData(int bgtYear, int bgtNo)
        {
            return Find(new { bgtYear, bgtNo }).FirstOrDefault();
        }
    }

    public class tsbPrePayDAO : BaseDAO<tsbPrePay>
    {
        /// <summary>
        /// Prepay header key: the decision's year, application and decision number plus the prepay
        /// year and number.
        /// </summary>
        public tsbPrePayDAO() : base("tsbYear", "tsbApplyNo", "tsbDecideNo", "tsbPrePayYear", "tsbPrePayNo") { }

        public tsbPrePay getData(short tsbYear, int tsbApplyNo, int tsbDecideNo, int tsbPrePayYear, short tsbPrePayNo)
        {
            return Find(new { tsbYear, tsbApplyNo, tsbDecideNo, tsbPrePayYear, tsbPrePayNo }).FirstOrDefault();
        }
    }

    public class tsbPrePayDtlDAO : BaseDAO<tsbPrePayDtl>
    {
        /// <summary>
        /// Seven-column key: the header's columns together with the decision line's.
        /// </summary>
        public tsbPrePayDtlDAO() : base("tsbYear", "tsbPrePayYear", "tsbPrePayNo", "tsbApplyNo", "tsbApplySeq", "tsbDecideNo", "tsbDecideSeq") { }

        /// <summary>The prepay details of a decision line.</summary>
        public List<tsbPrePayDtl> getList(short tsbYear, int tsbApplyNo, int tsbApplySeq, int tsbDecideNo, int tsbDecideSeq)
        {
            // This overload and the next differ only in the type of their last parameter, int here
            // and short there. An argument of type short for the fifth value therefore selects the
            // header overload.
            return Find(new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq });
        }

        /// <summary>The details of a prepay header.</summary>
        public List<tsbPrePayDtl> getList(short tsbYear, int tsbApplyNo, int tsbDecideNo, int tsbPrePayYear, short tsbPrePayNo)
        {
            // Lists by prepay header. tsbPrePayYear and tsbPrePayNo take the place of tsbApplySeq
            // and tsbDecideSeq.
            return Find(new { tsbYear, tsbApplyNo, tsbDecideNo, tsbPrePayYear, tsbPrePayNo });
        }
    }

    public class tsbEstimateDAO : BaseDAO<tsbEstimate>
    {
        /// <summary>
        /// Estimate key: the estimate number within the five decision-line columns.
        /// </summary>
        public tsbEstimateDAO() : base("tsbYear", "tsbEstimateNo", "tsbApplyNo", "tsbApplySeq", "tsbDecideNo", "tsbDecideSeq") { }

        public List<tsbEstimate> getList(short tsbYear, int tsbApplyNo, int tsbApplySeq, int tsbDecideNo, int tsbDecideSeq)
        {
            return Find(new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq });
        }

        /// <summary>The next estimate number of the decision line.</summary>
        public int getNewEstimateNo(short tsbYear, int tsbApplyNo, int tsbApplySeq, int tsbDecideNo, short tsbDecideSeq)
        {
            // Numbers restart per decision line. For example, a line with estimates 1 and 3 gets
            // 4.
            return Scalar<int>("SELECT IFNULL(MAX(tsbEstimateNo),0)+1 FROM tsbEstimate WHERE tsbYear=@tsbYear AND tsbApplyNo=@tsbApplyNo AND tsbApplySeq=@tsbApplySeq AND tsbDecideNo=@tsbDecideNo AND tsbDecideSeq=@tsbDecideSeq", new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq });
        }
    }

    public class tsbPayDtlDAO : BaseDAO<tsbPayDtl>
    {
        /// <summary>
        /// tsbApplySeq is not part of this key.
        /// </summary>
        public tsbPayDtlDAO() : base("tsbYear", "tsbApplyNo", "tsbDecideNo", "tsbDecideSeq") { }

        public tsbPayDtl getData(short tsbYear, int tsbApplyNo, int tsbDecideNo, int tsbDecideSeq)
        {
            // Null when nothing matches. A row that is found stays tracked for the next Save.
            return Find(new { tsbYear, tsbApplyNo, tsbDecideNo, tsbDecideSeq }).FirstOrDefault();
        }
    }
}
