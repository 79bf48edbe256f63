/*
 * Plain row classes that BaseDAO<T> reads and writes. The table name is the class name, and each
 * column is matched to the property of the same name. On the way out, Save turns a list of rows
 * into a DataTable and drops the EntityState and EntityKey columns inherited from EntityObject.
 * Each table's key columns are passed to the BaseDAO<T> constructors of the DAOs. Save deletes and
 * updates by those keys. Five columns (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo,
 * tsbDecideSeq) name one decision line and tie tsbDecideDtl to tsbPrePayDtl, tsbEstimate and the
 * carry-over records.
 */
using System;
using System.Data.Objects.DataClasses;

namespace DBModel
{
    // Rows of the budget tables, one class per table, one property per column.

    public class tsbApply : EntityObject
    {
        /// <summary>
        /// Together with tsbApplyNo this is the key tsbApplyDAO reads and saves an application by.
        /// tsbApplyDAO.getSystemNo hands out tsbApplyNo per year as the year's largest number plus
        /// one.
        /// </summary>
        public short tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public short? tsbTSBYear { get; set; }
        /// <summary>
        /// The carry-over search matches this as a substring, and CarryOverData shows it for each
        /// listed line.
        /// </summary>
        public string tsbTrustSubsidyName { get; set; }
        /// <summary>
        /// An exact-match filter of the carry-over search, used when the search value is not blank.
        /// </summary>
        public string tsbPlanCode { get; set; }
        public short? tsbBgtYear { get; set; }
        public short? tsbBgtMonth { get; set; }
        public string tsbBgtUnitNo { get; set; }
        /// <summary>
        /// The carry-over search matches this as a substring. For example, a search for 123 also
        /// finds A1234. The list shows it as tsbApplyWordNum.
        /// </summary>
        public string tsbApplyWordNum { get; set; }
        public string tsbLastApplyWordNum { get; set; }
        public DateTime? tsbMarkDate { get; set; }
        public string tsbMarkUnitNo { get; set; }
        public string tsbMarkUserNo { get; set; }
        /// <summary>
        /// This and tsbWorkUserNo are exact-match filters of the carry-over search, applied after
        /// trimming the searched value.
        /// </summary>
        public string tsbWorkUnitNo { get; set; }
        public string tsbWorkUserNo { get; set; }
        public decimal? tsbMoney { get; set; }
        public string tsbMemo { get; set; }
        public string tsbSubMemo { get; set; }
        public DateTime? tsbCreateDTime { get; set; }
        public string tsbCreateUser { get; set; }
        public DateTime? tsbModifyDTime { get; set; }
        public string tsbModifyUser { get; set; }
        public string tsbPassFlag { get; set; }
        public DateTime? tsbPassDTime { get; set; }
        public string tsbPassUser { get; set; }
        public string IsTransfer { get; set; }
        public string IsInterest { get; set; }
        public string tsbKindNum { get; set; }
        public string tsbSubEntKind { get; set; }
    }

    /// <summary>
    /// A decision on an application, keyed by tsbYear, tsbApplyNo and tsbDecideNo.
    /// tsbDecideDAO.getSystemNo numbers decisions afresh inside each application.
    /// </summary>
    public class tsbDecide : EntityObject
    {
        public short tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbDecideNo { get; set; }
        /// <summary>
        /// When the carry-over search has a date, only lines whose decision is dated on or before
        /// it are listed. A NULL date fails that comparison, so such lines drop out whenever a date
        /// is given.
        /// </summary>
        public DateTime? tsbDecideDate { get; set; }
        public string tsbMarkUnitNo { get; set; }
        public string tsbMarkUserNo { get; set; }
        public string tsbWorkUnitNo { get; set; }
        public string tsbWorkUserNo { get; set; }
        public decimal? tsbMoney { get; set; }
        public string tsbMemo { get; set; }
        public string tsbSubMemo { get; set; }
        public DateTime? tsbCreateDTime { get; set; }
        public string tsbCreateUser { get; set; }
        public DateTime? tsbModifyDTime { get; set; }
        public string tsbModifyUser { get; set; }
        public string tsbPassFlag { get; set; }
        public DateTime? tsbPassDTime { get; set; }
        public string tsbPassUser { get; set; }
        public string tsbDecideFlag { get; set; }
    }

    /// <summary>
    /// A line of an application, keyed by tsbYear, tsbApplyNo and tsbApplySeq.
    /// </summary>
    public class tsbApplyDtl : EntityObject
    {
        public short tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbApplySeq { get; set; }
        public short? tsbBgtYear { get; set; }
        public short? tsbBgtMonth { get; set; }
        public short? tsbOutlayYear { get; set; }
        public string tsbOutlayCode { get; set; }
        public string tsbBgtSourceCode { get; set; }
        public string tsbAccKind { get; set; }
        public string tsbBizCode { get; set; }
        public decimal? tsbMoney { get; set; }
        public decimal? tsbMoney1 { get; set; }
        public string tsbMemo { get; set; }
        public string tsbPlanCode { get; set; }
        public string tsbMemOfLegislative { get; set; }
        public string tsbBgtDepCode { get; set; }
        public string tsbCaseKind { get; set; }
    }

    /// <summary>
    /// A decided line, keyed by all five decision-line columns. Each carry-over row starts from one
    /// of these rows, joined to its tsbApply header and its tsbDecide row.
    /// </summary>
    public class tsbDecideDtl : EntityObject
    {
        public short tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbApplySeq { get; set; }
        public int tsbDecideNo { get; set; }
        public short tsbDecideSeq { get; set; }
        public string tsbBgtKind { get; set; }
        public short? tsbBgtYear { get; set; }
        public short? tsbBgtMonth { get; set; }
        public string tsbPayeeNo { get; set; }
        /// <summary>
        /// The carry-over search matches this as a substring and shows it as the payee of each
        /// listed line.
        /// </summary>
        public string tsbPayeeName { get; set; }
        public string tsbPayeeKind { get; set; }
        public short? tsbOutlayYear { get; set; }
        public string tsbOutlayCode { get; set; }
        public string tsbBgtSourceCode { get; set; }
        public string tsbAccKind { get; set; }
        public string tsbBizCode { get; set; }
        /// <summary>
        /// tsbDecideDtlDAO.getMoney adds these up over all lines of one decision. SUM skips NULLs,
        /// and the total is null when the decision has no lines.
        /// </summary>
        public decimal? tsbMoney { get; set; }
        public decimal? tsbMoney1 { get; set; }
        public decimal? tsbMoneyTotal { get; set; }
        public string tsbMemo { get; set; }
        public DateTime? tsbContractDTime { get; set; }
        public string tsbPlanCode { get; set; }
        public string tsbHostName { get; set; }
        public string tsbCaseKind { get; set; }
        public string tsbBgtDepCode { get; set; }
        public string inspect { get; set; }
        public string acmNo1 { get; set; }
    }

    /// <summary>
    /// Pairs an old decision line with a new one. tsbTransferDAO saves by the five tsbNew columns
    /// only, so the old-side columns are ordinary values that an update can change.
    /// </summary>
    public class tsbTransfer : EntityObject
    {
        /// <summary>
        /// getOldData and getList look rows up by this old-side year, tsbOldApplyNo and tsbKind.
        /// </summary>
        public short tsbOldYear { get; set; }
        public int tsbOldApplyNo { get; set; }
        public int tsbOldApplySeq { get; set; }
        public int tsbOldDecideNo { get; set; }
        public short tsbOldDecideSeq { get; set; }
        public string tsbOldApplyWordNum { get; set; }
        public short tsbNewYear { get; set; }
        public int tsbNewApplyNo { get; set; }
        public int tsbNewApplySeq { get; set; }
        public int tsbNewDecideNo { get; set; }
        public short tsbNewDecideSeq { get; set; }
        public string tsbNewApplyWordNum { get; set; }
        public int? tsbNewBgtNo { get; set; }
        /// <summary>
        /// getOldData and getList filter on this. getCount counts rows whatever their kind.
        /// </summary>
        public string tsbKind { get; set; }
    }

    /// <summary>
    /// A budget row keyed by bgtYear and bgtNo. bgtBudgetDAO.getNewNo numbers them per year as the
    /// largest bgtNo plus one, or 1 for a year with none.
    /// </summary>
    public class bgtBudget : EntityObject
    {
        public short bgtYear { get; set; }
        public int bgtNo { get; set; }
        public string bgtMarkUserNo { get; set; }
        public string bgtMarkUnitNo { get; set; }
        public short? bgtOutlayYear { get; set; }
        public string bgtOutlayCode { get; set; }
        public string bgtPlanCode { get; set; }
        public string bgtBgtSourceCode { get; set; }
        public string bgtDepCode { get; set; }
        public string bgtAccKind { get; set; }
        public string bgtKind { get; set; }
        public string bgtIndepFlag { get; set; }
        public decimal? bgtMoney { get; set; }
        public DateTime? bgtDate { get; set; }
        public string PassFlag { get; set; }
        public DateTime? PassDTime { get; set; }
        public string PassUser { get; set; }
        public DateTime? CreateDTime { get; set; }
        public string CreateUser { get; set; }
        public short? acmYear { get; set; }
        public int? acmNo { get; set; }
    }

    /// <summary>
    /// A prepay header keyed by tsbYear, tsbApplyNo, tsbDecideNo, tsbPrePayYear and tsbPrePayNo.
    /// </summary>
    public class tsbPrePay : EntityObject
    {
        public short tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbDecideNo { get; set; }
        public short tsbPrePayYear { get; set; }
        public short tsbPrePayNo { get; set; }
        public DateTime? tsbMarkDate { get; set; }
        public string tsbMarkUnitNo { get; set; }
        public string tsbMarkUserNo { get; set; }
        public string tsbWorkUnitNo { get; set; }
        public string tsbWorkUserNo { get; set; }
        public decimal? tsbMoney { get; set; }
        public string tsbMemo { get; set; }
        public string tsbSubMemo { get; set; }
        public DateTime? tsbCreateDTime { get; set; }
        public string tsbCreateUser { get; set; }
        public DateTime? tsbModifyDTime { get; set; }
        public string tsbModifyUser { get; set; }
        public string tsbPassFlag { get; set; }
        public DateTime? tsbPassDTime { get; set; }
        public string tsbPassUser { get; set; }
    }

    /// <summary>
    /// A prepay detail keyed by seven columns: the header's tsbYear, tsbPrePayYear and tsbPrePayNo
    /// plus the decision line's tsbApplyNo, tsbApplySeq, tsbDecideNo and tsbDecideSeq.
    /// tsbPrePayDtlDAO can list details either by decision line or by header.
    /// </summary>
    public class tsbPrePayDtl : EntityObject
    {
        public short tsbYear { get; set; }
        public short tsbPrePayYear { get; set; }
        public short tsbPrePayNo { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbApplySeq { get; set; }
        public int tsbDecideNo { get; set; }
        public short tsbDecideSeq { get; set; }
        public string tsbPayeeNo { get; set; }
        public string tsbPayeeName { get; set; }
        public short? tsbOutlayYear { get; set; }
        public string tsbOutlayCode { get; set; }
        public string tsbBgtSourceCode { get; set; }
        public string tsbAccKind { get; set; }
        public string tsbBizCode { get; set; }
        /// <summary>
        /// Summed per decision line into CarryOverData.tsbPreMoney. A line is listed for carry-over
        /// when this total or the estimate total is above zero.
        /// </summary>
        public decimal? tsbMoney { get; set; }
        public string tsbMemo { get; set; }
        public string tsbPlanCode { get; set; }
        public string tsbPayNoMapping { get; set; }
        public string FK_VisaNo { get; set; }
        public string FK_DetailNo { get; set; }
        public string tsbExchNo { get; set; }
        public DateTime? tsbExchMakeDate { get; set; }
        public DateTime? tsbExchPassDate { get; set; }
        public string tsbBgtDepCode { get; set; }
        public string tsbGroupNo { get; set; }
    }

    /// <summary>
    /// An estimate keyed by tsbYear, tsbEstimateNo and the decision line's other four columns.
    /// getNewEstimateNo numbers estimates afresh inside each decision line.
    /// </summary>
    public class tsbEstimate : EntityObject
    {
        public short tsbYear { get; set; }
        public int tsbEstimateNo { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbApplySeq { get; set; }
        public int tsbDecideNo { get; set; }
        public short tsbDecideSeq { get; set; }
        public string tsbBgtKind { get; set; }
        public short? tsbBgtYear { get; set; }
        public short? tsbBgtMonth { get; set; }
        public string tsbPayeeNo { get; set; }
        public string tsbPayeeName { get; set; }
        public string tsbPlanCode { get; set; }
        public short? tsbOutlayYear { get; set; }
        public string tsbOutlayCode { get; set; }
        public string tsbBgtSourceCode { get; set; }
        public string tsbAccKind { get; set; }
        public string tsbBizCode { get; set; }
        public string tsbPassFlag { get; set; }
        public DateTime? tsbPassDTime { get; set; }
        public string tsbPassUser { get; set; }
        public DateTime? tsbEstimateDate { get; set; }
        public DateTime? tsbCreateDTime { get; set; }
        public string tsbCreateUser { get; set; }
        public DateTime? tsbModifyDTime { get; set; }
        public string tsbModifyUser { get; set; }
        public string tsbEstimateType { get; set; }
        /// <summary>
        /// Summed per decision line into CarryOverData.tsbEstimateMoney. That total is null when
        /// the line has no estimates.
        /// </summary>
        public decimal? tsbEstimateMoney { get; set; }
        public string tsbBgtDepCode { get; set; }
        public string FK_VisaNo { get; set; }
        public string FK_DetailNo { get; set; }
        public string tsbExchNo { get; set; }
        public DateTime? tsbExchMakeDate { get; set; }
        public DateTime? tsbExchPassDate { get; set; }
        public string tsbApplyKeys { get; set; }
        public string tsbDecideKeys { get; set; }
        public string tsbPrePayKeys { get; set; }
    }

    /// <summary>
    /// Keyed by tsbYear, tsbApplyNo, tsbDecideNo and tsbDecideSeq. Unlike the other decision-line
    /// tables, tsbApplySeq is not part of this key.
    /// </summary>
    public class tsbPayDtl : EntityObject
    {
        public short tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbDecideNo { get; set; }
        public short tsbDecideSeq { get; set; }
    }

    /// <summary>
    /// Read per PlanYear by codPlanCodeDAO.getList. PlanCode and PlanName are the column names
    /// TmbmFunc.BindPlanDDL binds as item values and texts.
    /// </summary>
    public class codPlanCode : EntityObject
    {
        public short PlanYear { get; set; }
        public string PlanCode { get; set; }
        public string PlanName { get; set; }
    }

    /// <summary>
    /// Keyed by DepartNo alone. codDepartNameDAO.getList reads every row.
    /// </summary>
    public class codDepartName : EntityObject
    {
        public string DepartNo { get; set; }
        public string DepartName { get; set; }
    }
}
