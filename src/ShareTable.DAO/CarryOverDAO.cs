/*
 * Finds the decision lines that still hold prepaid or estimated money and have no carry-over
 * record, and adds or removes those records. get_List builds one SQL statement: correlated
 * subqueries over tsbPrePayDtl and tsbEstimate total each line's money, and a NOT EXISTS on
 * tsbCarryOver drops lines already carried. Optional filters are appended from the search
 * dictionary. insertActData and deleteActData write and delete the tsbCarryOver row on the same
 * five columns, which is what moves a line out of, and back into, that list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dapper;
using ToolsFun;

namespace ShareTable.DAO
{
    /// <summary>A decision line that still holds prepaid or estimated money.</summary>
    public class CarryOverData
    {
        /// <summary>
        /// Dapper fills these properties by the column aliases in get_List's SELECT list. Renaming
        /// a property needs the matching alias renamed too.
        /// </summary>
        public short tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbApplySeq { get; set; }
        public int tsbDecideNo { get; set; }
        public short tsbDecideSeq { get; set; }
        public string tsbApplyWordNum { get; set; }
        public string tsbTrustSubsidyName { get; set; }
        public string tsbPayeeName { get; set; }
        /// <summary>
        /// Null rather than 0 when the line has no prepay detail, because SUM over no rows gives
        /// NULL.
        /// </summary>
        public decimal? tsbPreMoney { get; set; }
        public decimal? tsbEstimateMoney { get; set; }
    }

    public class CarryOverDAO : BaseDAO
    {
        /// <summary>
        /// The decision lines of the year (tsbYear) with prepaid or estimated money that are not
        /// carried over yet, narrowed by each search field that is not blank.
        /// </summary>
        public IEnumerable<CarryOverData> get_List(Dictionary<string, string> search)
        {
            // Each line's prepay and estimate totals come from subqueries on the five
            // decision-line columns. Lines come from tsbDecideDtl joined to their application
            // header and decision, and the NOT EXISTS leaves out lines that already have a
            // tsbCarryOver row.
            StringBuilder sql = new StringBuilder(@"SELECT d.tsbYear, d.tsbApplyNo, d.tsbApplySeq, d.tsbDecideNo, d.tsbDecideSeq,
 a.tsbApplyWordNum, a.tsbTrustSubsidyName, d.tsbPayeeName,
 (SELECT SUM(p.tsbMoney) FROM tsbPrePayDtl p WHERE p.tsbYear=d.tsbYear AND p.tsbApplyNo=d.tsbApplyNo AND p.tsbApplySeq=d.tsbApplySeq AND p.tsbDecideNo=d.tsbDecideNo AND p.tsbDecideSeq=d.tsbDecideSeq) tsbPreMoney,
 (SELECT SUM(e.tsbEstimateMoney) FROM tsbEstimate e WHERE e.tsbYear=d.tsbYear AND e.tsbApplyNo=d.tsbApplyNo AND e.tsbApplySeq=d.tsbApplySeq AND e.tsbDecideNo=d.tsbDecideNo AND e.tsbDecideSeq=d.tsbDecideSeq) tsbEstimateMoney
FROM tsbDecideDtl d
JOIN tsbApply a ON a.tsbYear=d.tsbYear AND a.tsbApplyNo=d.tsbApplyNo
JOIN tsbDecide c ON c.tsbYear=d.tsbYear AND c.tsbApplyNo=d.tsbApplyNo AND c.tsbDecideNo=d.tsbDecideNo
WHERE d.tsbYear=@tsbYear AND NOT EXISTS (SELECT 1 FROM tsbCarryOver o WHERE o.tsbYear=d.tsbYear AND o.tsbApplyNo=d.tsbApplyNo AND o.tsbApplySeq=d.tsbApplySeq AND o.tsbDecideNo=d.tsbDecideNo AND o.tsbDecideSeq=d.tsbDecideSeq)");
            DynamicParameters param = new DynamicParameters();
            // search must hold the key tsbYear, or the indexer throws KeyNotFoundException. A
            // blank or non-numeric value becomes 0 through DBConver.ToInt.
            param.Add("tsbYear", DBConver.ToShort(search["tsbYear"]));
            // Each entry is a table alias plus a column. Cutting off the first two characters
            // gives the dictionary key and the parameter name. For example, a.tsbPlanCode gives
            // tsbPlanCode.
            foreach (string field in new[] { "a.tsbApplyWordNum", "a.tsbTrustSubsidyName", "d.tsbPayeeName", "a.tsbWorkUnitNo", "a.tsbWorkUserNo", "a.tsbPlanCode" })
            {
                string name = field.Substring(2), value;
                // Missing keys and blank or whitespace-only values add no condition, so an empty
                // search lists the whole year.
                if (!search.TryGetValue(name, out value) || string.IsNullOrWhiteSpace(value)) continue;
                // Name and WordNum columns match as substrings. For example, tsbPayeeName "abc"
                // becomes d.tsbPayeeName LIKE CONCAT('%', @tsbPayeeName, '%'). The unit, user and
                // plan columns must match exactly.
                bool contains = field.EndsWith("Name") || field.EndsWith("WordNum");
                sql.Append(" AND " + field + (contains ? " LIKE CONCAT('%', @" + name + ", '%')" : "=@" + name));
                param.Add(name, value.Trim());
            }
            string date;
            if (search.TryGetValue("tsbDate", out date) && !string.IsNullOrWhiteSpace(date))
            {
                // A ROC date such as 114/12/31: the decision is dated on or before it.
                string[] parts = date.Trim().Split('/');
                sql.Append(" AND c.tsbDecideDate<=@tsbDate");
                // 114/12/31 gives 114+1911 = 2025, so the date is 2025-12-31. The value must be
                // three slash-separated numbers: a part that is not a number throws
                // FormatException, and fewer than three parts throw IndexOutOfRangeException.
                param.Add("tsbDate", new DateTime(int.Parse(parts[0]) + 1911, int.Parse(parts[1]), int.Parse(parts[2])));
            }
            // With no GROUP BY, MySQL applies this HAVING to each row and lets it use the select
            // aliases. A line is kept when either total is above zero; a NULL total fails its own
            // test.
            sql.Append(" HAVING tsbPreMoney>0 OR tsbEstimateMoney>0 ORDER BY d.tsbApplyNo, d.tsbDecideNo, d.tsbApplySeq, d.tsbDecideSeq");
            // Query opens its own connection and materializes the rows into a List before
            // returning.
            return Query<CarryOverData>(sql.ToString(), param);
        }

        /// <summary>Records that the old line is carried over.</summary>
        public void insertActData(int tsbYear, int tsbApplyNo, int tsbApplySeq, int tsbDecideNo, int tsbDecideSeq, string userName)
        {
            // tsbCreateDTime is taken from the database clock by NOW(), not from the web server,
            // and userName is stored as the creator. Once this row exists, get_List no longer
            // returns the line.
            Execute("INSERT INTO tsbCarryOver (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbCreateUser, tsbCreateDTime) VALUES (@tsbYear, @tsbApplyNo, @tsbApplySeq, @tsbDecideNo, @tsbDecideSeq, @userName, NOW())",
                new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, userName });
        }

        /// <summary>Removes the old line's carry-over record, so that it is listed again.</summary>
        public void deleteActData(int tsbYear, int tsbApplyNo, int tsbApplySeq, int tsbDecideNo, int tsbDecideSeq)
        {
            // All five columns must match. When no row matches, the statement deletes nothing and
            // raises no error.
            Execute("DELETE FROM tsbCarryOver WHERE tsbYear=@tsbYear AND tsbApplyNo=@tsbApplyNo AND tsbApplySeq=@tsbApplySeq AND tsbDecideNo=@tsbDecideNo AND tsbDecideSeq=@tsbDecideSeq", new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq });
        }
    }
}
