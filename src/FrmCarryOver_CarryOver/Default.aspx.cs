/*
 * Runs a year-end carry-over screen that copies selected funding decision details into the
 * following year and can remove such copies again. Page_Load checks menu permission and fills the
 * search controls, and Page_PreRender requeries GridView1 on every request from the search panel
 * values kept in Session. btnCarryOver_Click calls AddData for each ticked row of GridView1 inside
 * one TransactionScope. AddData builds next-year head, detail, budget, transfer, prepay and
 * estimate records, then calls CheckMainMoney to reset the head amounts from the details.
 * btnDelete_Click runs DelData for ticked GridView2 rows, using the tsbTransfer link that AddData
 * wrote to find what to undo.
 */
using System.Transactions;
using Core.BaseForm;
using CarryOver.Web.ViewModels.FrmCarryOver_CarryOver;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls.Expressions;
using ShareTable.DAO;
using MyLibrary;
using ToolsFun;
using DBModel;
using shareFunction01;
using ShareFunc;
using System.Web.Configuration;
using System.Web.Script.Serialization;

namespace CarryOver.Web.FrmCarryOver_CarryOver
{
    public partial class Default : basePage
    {
        /// <summary>
        /// Held in ViewState, so the value returned by checkMenu stays with this page across
        /// postbacks; Page_Load reloads it on every request anyway.
        /// </summary>
        public string Mod
        {
            get { return this.ViewState["Mod"] as string; }
            set { this.ViewState["Mod"] = value; }
        }
        /// <summary>
        /// Session-backed year that Page_Load compares to DateTime.Now.Year after adding 1911, so
        /// it is held 1911 below the calendar year, e.g. 113 matches 2024; DBConver.ToInt converts
        /// the stored object.
        /// </summary>
        private int Year
        {
            get { return DBConver.ToInt(Session["default_Year"]); }
            set { Session["default_Year"] = value; }
        }
        /// <summary>
        /// Search criteria shared through Session so they survive navigation to other pages; the
        /// getter returns null until something has stored a dictionary, and that null is what
        /// SetSearchValue and get_List receive in that case.
        /// </summary>
        private Dictionary<string, string> SearchValue
        {
            get { return Session["SearchValue"] != null ? (Dictionary<string, string>)Session["SearchValue"] : null; }
            set { Session["SearchValue"] = value; }
        }

        /// <summary>
        /// A plain auto-property on the page instance, so it is null at the start of each request
        /// and Page_Load loads it again every time.
        /// </summary>
        public DefaultPageSettingViewModel PageSetting { get; set; }
        /// <summary>
        /// Runs on every request, postbacks included: the permission check comes first, then the
        /// settings load, and only a first GET binds the plan dropdown and sets up the search
        /// panel.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //檢查目前頁面使用的MenuID、功能權限
            string menuID = Request.QueryString["MenuID"];
            Int16 UserSysNo = DBConver.ToShort(Session["default_UserSysNo"]);
            using (sysMenuBaseDAO dao = new sysMenuBaseDAO())
            {
                // checkMenu gets the MenuID from the query string and the user number from
                // Session; its result becomes Mod, and an empty result means the user has no
                // access to this menu.
                this.Mod = dao.checkMenu(menuID, UserSysNo);
            }
            // With no permission the page shows a message and Response.End stops the request, so
            // nothing below this point and no event handler runs.
            if (string.IsNullOrWhiteSpace(Mod))
            {
                WebMsgFun.Show("您沒有權限進入此單元。");
                Response.End();
            }
            // Keeps the MenuID in a hidden field so that client script and later posts can send it
            // back.
            this.hdfMenuID.Value = menuID;

            // The settings are looked up by the base type's name, which is the page class that
            // ASP.NET derives from this code-behind.
            if (this.PageSetting == null)
            {
                //讀取設定
                this.PageSetting = WebPage.GetPageSettingsByModel<DefaultPageSettingViewModel>(GetType().BaseType.Name);
            }

            if (!IsPostBack)
            {
                #region [部會別]
                // Binds the plan-code dropdown with the codes for DefYear, once on the first load;
                // on postbacks the dropdown keeps its items through view state.
                using (codPlanCodeDAO daoPlan = new codPlanCodeDAO())
                {
                    DataTable dtData = daoPlan.getList(DBConver.ToShort(this.DefYear)).ToDataTable();
                    TmbmFunc.BindPlanDDL(ddltsbPlanCode, dtData, "", "", true);
                }
                #endregion

                // A query string with "selectedIndex" or "WIN" marks a return to this page, so the
                // work-unit dropdown is bound before SetSearchCtrls writes the saved criteria back
                // into the search controls.
                if ((Request.Url.Query.IndexOf("selectedIndex") > -1) || (Request.Url.Query.IndexOf("WIN") > -1))
                {
                    ddltsbWorkUnitNo.DataBind();
                    DataFunc.SetSearchCtrls(pnlSearch.Controls, SearchValue, 3);
                }
                else
                {
                    // Defaults the date filter to today in ROC form only when the session year is
                    // the current calendar year and the month is not December, e.g. Year 113 in
                    // March 2024; in December, or for another year, the box stays empty.
                    if ((DateTime.Now.Year == Year+1911) && !(DateTime.Now.Month == 12))
                        txttsbDate.Text = DBConver.ToRocDate(DateTime.Now);
                    // A fresh entry clears old criteria in place, so the dictionary object stays
                    // in Session and PreRender starts from the blank panel values.
                    if (SearchValue != null && SearchValue.Count > 0)
                        SearchValue.Clear();
                }
            }
        }

        /// <summary>
        /// Page_PreRender runs after every event handler, so GridView1 always ends up bound to the
        /// current search panel, including after carry-over, delete or clear.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //預設內容
            }
            // Copies the panel's control values into the session dictionary, using DefYear as the
            // year string, before get_List queries with that same dictionary.
            DataFunc.SetSearchValue(SearchValue, pnlSearch, this.DefYear.ToString());
            using (CarryOverDAO dao = new CarryOverDAO())
                GridView1.DataSource = dao.get_List(SearchValue).ToList();
            GridView1.DataBind();
        }

        /// <summary>
        /// Runs the same query as PreRender and adds a script that releases the client-side blockUI
        /// overlay; on failure ShowErrorMsg reports the exception under the search action.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                DataFunc.SetSearchValue(SearchValue, pnlSearch, this.DefYear.ToString());
                using (CarryOverDAO dao = new CarryOverDAO())
                    GridView1.DataSource = dao.get_List(SearchValue).ToList();
                GridView1.DataBind();

                // Registered as a client script block so that $.unblockUI runs when the response
                // loads and the overlay shown during the postback is removed.
                String scriptStr = @"$.unblockUI();";
                ScriptManager.RegisterClientScriptBlock(this, GetType(), "unblockUI", scriptStr, true);
            }
            catch (Exception ex)
            {
                ShowErrorMsg("查詢", ex);
            }
        }

        /// <summary>
        /// Carries over every ticked GridView1 row inside one TransactionScope. Only when every row
        /// has gone through AddData does ts.Complete run; an exception goes to ShowErrorMsg, and
        /// the scope is then disposed without Complete, so work enlisted in it is rolled back.
        /// </summary>
        protected void btnCarryOver_Click(object sender, EventArgs e)
        {
            // One scope covers all selected rows, so enlisted inserts from earlier rows are
            // committed or dropped together with the later ones.
            using (var ts = new TransactionScope())
            {
                String scriptStr;
                try
                {
                    foreach (GridViewRow row in GridView1.Rows)
                    {
                        // Each row template has to supply the chkSelect checkbox and the hidden
                        // fields and labels read below; a cast or a FindControl that fails throws
                        // and lands in the catch.
                        CheckBox chk = (CheckBox)row.FindControl("chkSelect");
                        if (chk.Checked)
                        {
                            // The year, apply number, apply seq and decide number come from hidden
                            // fields, while the decide seq and both amounts are read from the
                            // label text shown in the row.
                            String tsbYear = ((HiddenField)row.FindControl("hdftsbYear")).Value;
                            String tsbApplyNo = ((HiddenField)row.FindControl("hdftsbApplyNo")).Value;
                            String tsbApplySeq = ((HiddenField)row.FindControl("hdftsbApplySeq")).Value;
                            String tsbDecideNo = ((HiddenField)row.FindControl("hdftsbDecideNo")).Value;
                            String tsbDecideSeq = ((Label)row.FindControl("lbltsbDecideSeq")).Text;
                            String tsbPreMoney = ((Label)row.FindControl("lbltsbPreMoney")).Text;
                            String tsbEstimateMoney = ((Label)row.FindControl("lbltsbEstimateMoney")).Text;

                            // DBConver.ToInt turns the strings into the old-year key and the two
                            // amounts AddData uses; AddData takes the larger amount as the carried
                            // money.
                            AddData(DBConver.ToInt(tsbYear), DBConver.ToInt(tsbApplyNo), DBConver.ToInt(tsbApplySeq), DBConver.ToInt(tsbDecideNo), DBConver.ToInt(tsbDecideSeq), DBConver.ToInt(tsbPreMoney), DBConver.ToInt(tsbEstimateMoney));
                        }
                    }
                    scriptStr = @"$.unblockUI();";
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), "unblockUI", scriptStr, true);

                    JavaScriptExt.Alert("資料結轉成功！");
                    GridView1.DataBind();
                    GridView2.DataBind();
                    // Complete is called only after the success alert and rebinding have been set
                    // up, so a throw in any earlier step keeps the scope from committing.
                    ts.Complete();
                }
                catch (Exception ex)
                {
                    // The catch reports the exception under the carry-over action; the scope is
                    // left uncompleted here.
                    ShowErrorMsg("結轉", ex);
                }
            }
        }

        /// <summary>
        /// Removes carried-over records for each ticked GridView2 row inside one TransactionScope,
        /// and stops at the first row that already has a payment detail.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            using (var ts = new TransactionScope())
            {
                String scriptStr;
                try
                {
                    // GridView2 lists the next-year records that AddData created, so the keys read
                    // here are new-year keys, which DelData expects.
                    foreach (GridViewRow row in GridView2.Rows)
                    {
                        CheckBox chk = (CheckBox)row.FindControl("chkSelect");
                        if (chk.Checked)
                        {
                            String tsbYear = ((HiddenField)row.FindControl("hdftsbYear")).Value;
                            String tsbApplyNo = ((HiddenField)row.FindControl("hdftsbApplyNo")).Value;
                            String tsbApplySeq = ((HiddenField)row.FindControl("hdftsbApplySeq")).Value;
                            String tsbDecideNo = ((HiddenField)row.FindControl("hdftsbDecideNo")).Value;
                            String tsbDecideSeq = ((Label)row.FindControl("lbltsbDecideSeq")).Text;
                            tsbPayDtlDAO tsbPayDtlDAO = new tsbPayDtlDAO();
                            // Looks up payment details by year, apply number, decide number and
                            // decide seq; the apply seq is read from the row but is not part of
                            // this lookup.
                            tsbPayDtl tsbPayDtl = tsbPayDtlDAO.getData(DBConver.ToShort(tsbYear), DBConver.ToInt(tsbApplyNo), DBConver.ToInt(tsbDecideNo), DBConver.ToInt(tsbDecideSeq));
                            tsbPayDtlDAO.Dispose();
                            // A payment detail means the carried record is already in use. The
                            // method returns without calling Complete, so deletes already made for
                            // earlier ticked rows in this click, if enlisted, are rolled back, and
                            // the user gets an alert instead.
                            if (tsbPayDtl != null)
                            {
                                scriptStr = @"$.unblockUI();";
                                ScriptManager.RegisterClientScriptBlock(this, GetType(), "unblockUI", scriptStr, true);
                                JavaScriptExt.Alert("已有核銷資料存在，無法刪除！(請先至隔年刪除已存在的核銷資料。)");
                                return;
                            }

                            // The row has passed the payment check, so DelData removes its
                            // details, budget, transfer, estimate and prepay rows, and the head
                            // records too when this was the last carried row.
                            DelData(DBConver.ToInt(tsbYear), DBConver.ToInt(tsbApplyNo), DBConver.ToInt(tsbApplySeq), DBConver.ToInt(tsbDecideNo), DBConver.ToInt(tsbDecideSeq));
                        }
                    }
                    scriptStr = @"$.unblockUI();";
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), "unblockUI", scriptStr, true);

                    JavaScriptExt.Alert("結轉資料已成功刪除！");
                    GridView1.DataBind();
                    GridView2.DataBind();
                    // Completed only after every ticked row has been deleted without a throw or an
                    // early return.
                    ts.Complete();
                }
                catch (Exception ex)
                {
                    ShowErrorMsg("刪除", ex);
                }
            }
        }

        /// <summary>
        /// Resets the search controls to their defaults for DefYear; PreRender then requeries
        /// GridView1 with the cleared values.
        /// </summary>
        protected void btnSearchClear_Click(object sender, EventArgs e)
        {
            DataFunc.ClearCtrlsData(pnlSearch.Controls, DefYear);
        }

        /// <summary>
        /// Copies one old-year decision detail into year tsbYear + 1. It creates the next-year
        /// apply and decide heads, or reuses those from an earlier carry-over of the same
        /// application, then writes the details, a budget row, the transfer link, and optional
        /// prepay and estimate rows. Last it logs the act data and resets the head amounts from the
        /// details.
        /// </summary>
        private void AddData(int tsbYear, int tsbApplyNo, int tsbApplySeq, int tsbDecideNo, int tsbDecideSeq, int tsbPreMoney, int tsbEstimateMoney)
        {
            #region [各別宣告]
            tsbTransferDAO tsbTransferDAO = new tsbTransferDAO();
            // The target year is the next one, e.g. 112 becomes 113; the cast to Int16 matches the
            // key type used by the DAOs.
            Int16 newYear = (Int16)(tsbYear + 1);
            // This connection string is used by the DBfun DataTable inserts; the DAOs run their
            // own Add and Save work.
            String SystemString = ConfigExt.GetConnectionString("SqlDbConnStr");

            // 取額大的金額
            decimal? newMoney;
            // The carried amount is the larger of the prepaid and the estimated money, e.g. pre
            // 30000 and estimate 50000 give 50000; when the two are equal the estimate value is
            // used, which is the same number.
            if (tsbPreMoney > tsbEstimateMoney) newMoney = tsbPreMoney;
            else newMoney = tsbEstimateMoney;

            tsbApplyDAO daoApply = new tsbApplyDAO();
            tsbDecideDAO daoDecide = new tsbDecideDAO();

            tsbApply tsbApply = daoApply.getData(tsbYear, tsbApplyNo);
            tsbDecide tsbDecide = daoDecide.getData(tsbYear, tsbApplyNo, tsbDecideNo);
            // A transfer record with kind "2" for this old application means an earlier carry-over
            // already built next-year heads for it; tsbTransfer rows written below use that same
            // kind.
            tsbTransfer tsbTransferOld = tsbTransferDAO.getOldData(tsbYear, tsbApplyNo, "2");

            tsbApply newtsbApply = new tsbApply();
            tsbDecide newtsbDecide = new tsbDecide();
            #endregion

            #region [tsbApply & tsbDecide 用途別]
            // First carry-over of this application: new apply and decide heads are built in
            // newYear, with their money set to this row's newMoney until CheckMainMoney
            // recalculates it.
            if (tsbTransferOld == null)
            {
                newtsbApply.tsbYear = newYear; //tsbYear
                // getSystemNo issues the next apply number for newYear, and the decide number and
                // every detail below are keyed to it.
                newtsbApply.tsbApplyNo = daoApply.getSystemNo(newYear, SystemString); //tsbApplyNo
                newtsbApply.tsbTSBYear = 0; //tsbTSBYear
                newtsbApply.tsbTrustSubsidyName = tsbApply.tsbTrustSubsidyName; //tsbTrustSubsidyName
                newtsbApply.tsbPlanCode = tsbApply.tsbPlanCode; //tsbPlanCode
                newtsbApply.tsbBgtYear = tsbApply.tsbBgtYear; //tsbBgtYear
                newtsbApply.tsbBgtMonth = tsbApply.tsbBgtMonth; //tsbBgtMonth
                newtsbApply.tsbBgtUnitNo = tsbApply.tsbBgtUnitNo; //tsbBgtUnitNo
                newtsbApply.tsbApplyWordNum = tsbApply.tsbApplyWordNum; //tsbApplyWordNum
                // The new head starts with no previous word number, while the old word number is
                // kept in tsbApplyWordNum and is also logged on the transfer row.
                newtsbApply.tsbLastApplyWordNum = null; //tsbLastApplyWordNum
                newtsbApply.tsbMarkDate = tsbApply.tsbMarkDate; //tsbMarkDate
                newtsbApply.tsbMarkUnitNo = tsbApply.tsbMarkUnitNo; //tsbMarkUnitNo
                newtsbApply.tsbMarkUserNo = tsbApply.tsbMarkUserNo; //tsbMarkUserNo
                newtsbApply.tsbWorkUnitNo = tsbApply.tsbWorkUnitNo; //tsbWorkUnitNo
                newtsbApply.tsbWorkUserNo = tsbApply.tsbWorkUserNo; //tsbWorkUserNo
                newtsbApply.tsbMoney = newMoney; //tsbMoney ^^^
                newtsbApply.tsbMemo = tsbApply.tsbMemo; //tsbMemo
                newtsbApply.tsbSubMemo = tsbApply.tsbSubMemo; //tsbSubMemo
                newtsbApply.tsbCreateDTime = DateTime.Now; //tsbCreateDTime
                newtsbApply.tsbCreateUser = this.UserName; //tsbCreateUser
                newtsbApply.tsbModifyDTime = DateTime.Now; //tsbModifyDTime
                newtsbApply.tsbModifyUser = this.UserName; //tsbModifyUser
                newtsbApply.tsbPassFlag = "1"; //tsbPassFlag
                // The pass date is set by DBConver.ToNewYearDay for the new year rather than
                // today; the same date is used for the decide, budget, prepay and estimate rows
                // below.
                newtsbApply.tsbPassDTime = DBConver.ToNewYearDay(newYear); //tsbPassDTime
                newtsbApply.tsbPassUser = tsbApply.tsbPassUser; //tsbPassUser
                // Marks the new head as produced by carry-over; the value "2" matches the kind
                // written on the tsbTransfer row.
                newtsbApply.IsTransfer = "2";
                newtsbApply.IsInterest = tsbApply.IsInterest;//因應結轉案件轉墊付利息，能順利新增至tsbPrePayTotalList所用。
                newtsbApply.tsbKindNum = tsbApply.tsbKindNum;
                newtsbApply.tsbSubEntKind = "1";
                // Convert tsbApply to DataTable
                List<DBModel.tsbApply> tsbApplyList = new List<DBModel.tsbApply>();
                tsbApplyList.Add(newtsbApply);

                // The single entity is turned into a DataTable, and the EntityState and EntityKey
                // columns that come from the entity object are dropped so that only field columns
                // go to the insert.
                System.Data.DataTable dt1 = shareFunction01.DataToEntity.LinqQueryToDataTable<DBModel.tsbApply>(tsbApplyList);
                dt1.Columns.Remove("EntityState");
                dt1.Columns.Remove("EntityKey");

                System.Data.DataSet ds1 = new System.Data.DataSet();
                ds1.Tables.Add(dt1);
                // The table name given to the DataSet is what InsertDataFromDataTable gets for
                // this insert, so it has to match the database table.
                ds1.Tables[0].TableName = "tsbApply";

                shareFunction01.DBfun.InsertDataFromDataTable(SystemString, ds1);


                daoApply.Dispose();


                newtsbDecide.tsbYear = newYear; //tsbYear
                newtsbDecide.tsbApplyNo = newtsbApply.tsbApplyNo; //tsbApplyNo
                // The decide number is issued under the new apply number, so the apply head must
                // exist first.
                newtsbDecide.tsbDecideNo = daoDecide.getSystemNo(newYear, newtsbApply.tsbApplyNo); //tsbDecideNo
                newtsbDecide.tsbDecideDate = DBConver.ToNewYearDay(newYear); //tsbDecideDate
                newtsbDecide.tsbMarkUnitNo = tsbDecide.tsbMarkUnitNo; //tsbMarkUnitNo
                newtsbDecide.tsbMarkUserNo = tsbDecide.tsbMarkUserNo; //tsbMarkUserNo
                newtsbDecide.tsbWorkUnitNo = tsbDecide.tsbWorkUnitNo; //tsbWorkUnitNo
                newtsbDecide.tsbWorkUserNo = tsbDecide.tsbWorkUserNo; //tsbWorkUserNo
                newtsbDecide.tsbMoney = newMoney; //tsbMoney ^^^
                newtsbDecide.tsbMemo = tsbDecide.tsbMemo; //tsbMemo
                newtsbDecide.tsbSubMemo = tsbDecide.tsbSubMemo; //tsbSubMemo
                newtsbDecide.tsbCreateDTime = DateTime.Now; //tsbCreateDTime
                newtsbDecide.tsbCreateUser = this.UserName; //tsbCreateUser
                newtsbDecide.tsbModifyDTime = DateTime.Now; //tsbModifyDTime
                newtsbDecide.tsbModifyUser = this.UserName; //tsbModifyUser
                newtsbDecide.tsbPassFlag = "1"; //tsbPassFlag
                newtsbDecide.tsbPassDTime = DBConver.ToNewYearDay(newYear); //tsbPassDTime
                newtsbDecide.tsbPassUser = tsbDecide.tsbPassUser; //tsbPassUser
                newtsbDecide.tsbDecideFlag = tsbDecide.tsbDecideFlag;//判斷為AP或SQL所做

                // The decide head goes through the DAO with Add and Save, unlike the apply head,
                // which went through DBfun.
                daoDecide.Add(newtsbDecide);
                daoDecide.Save();
                daoDecide.Dispose();
            }
            else
            {
                // Later carry-overs of the same application reuse the next-year heads that the
                // transfer record points to, so several old detail rows end up under one new
                // application and decision.
                newtsbApply = daoApply.getData(tsbTransferOld.tsbNewYear, tsbTransferOld.tsbNewApplyNo);
                newtsbDecide = daoDecide.getData(tsbTransferOld.tsbNewYear, tsbTransferOld.tsbNewApplyNo, tsbTransferOld.tsbNewDecideNo);
                daoApply.Dispose();
                daoDecide.Dispose();
            }
            #endregion

            #region [明細檔]
            tsbApplyDtlDAO tsbApplyDtlDAO = new tsbApplyDtlDAO();
            tsbDecideDtlDAO tsbDecideDtlDAO = new tsbDecideDtlDAO();

            tsbApplyDtl newtsbApplyDtl = new tsbApplyDtl();
            tsbDecideDtl newtsbDecideDtl = new tsbDecideDtl();
            // The old apply detail and decide detail supply the fields copied below; the new
            // detail keys come from newtsbApply and newtsbDecide.
            tsbApplyDtl oldtsbApplyDtl = tsbApplyDtlDAO.getData(tsbYear, tsbApplyNo, tsbApplySeq);
            tsbDecideDtl oldtsbDecideDtl = tsbDecideDtlDAO.getData(tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq);

            newtsbApplyDtl.tsbYear = newYear; //tsbYear
            newtsbApplyDtl.tsbApplyNo = newtsbApply.tsbApplyNo; //tsbApplyNo
            // The new apply seq is the old decide seq, e.g. old decide seq 3 gives apply seq 3 and
            // decide seq 3, which keeps the new apply and decide detail pairs aligned.
            newtsbApplyDtl.tsbApplySeq = oldtsbDecideDtl.tsbDecideSeq; //tsbApplySeq
            newtsbApplyDtl.tsbBgtYear = oldtsbApplyDtl.tsbBgtYear; //tsbBgtYear
            newtsbApplyDtl.tsbBgtMonth = oldtsbApplyDtl.tsbBgtMonth; //tsbBgtMonth
            newtsbApplyDtl.tsbOutlayYear = oldtsbApplyDtl.tsbOutlayYear; //tsbOutlayYear
            newtsbApplyDtl.tsbOutlayCode = oldtsbApplyDtl.tsbOutlayCode; //tsbOutlayCode
            newtsbApplyDtl.tsbBgtSourceCode = oldtsbApplyDtl.tsbBgtSourceCode; //tsbBgtSourceCode
            newtsbApplyDtl.tsbAccKind = oldtsbApplyDtl.tsbAccKind; //tsbAccKind
            newtsbApplyDtl.tsbBizCode = oldtsbApplyDtl.tsbBizCode; //tsbBizCode
            newtsbApplyDtl.tsbMoney = newMoney; //tsbMoney
            // The carried money goes into tsbMoney and the second amount starts at zero in the new
            // year.
            newtsbApplyDtl.tsbMoney1 = 0; //tsbMoney1
            newtsbApplyDtl.tsbMemo = oldtsbApplyDtl.tsbMemo; //tsbMemo
            newtsbApplyDtl.tsbPlanCode = oldtsbApplyDtl.tsbPlanCode; //tsbPlanCode
            newtsbApplyDtl.tsbMemOfLegislative = oldtsbApplyDtl.tsbMemOfLegislative; //tsbMemOfLegislative
            newtsbApplyDtl.tsbBgtDepCode = oldtsbApplyDtl.tsbBgtDepCode; //tsbBgtDepCode
            
            // Case kind mapping: old "0" becomes "4", old "1" becomes "3", and any other value,
            // null included, becomes "4"; the decide detail below uses the same mapping.
            if (oldtsbDecideDtl.tsbCaseKind =="0") //tsbCaseKind
                newtsbApplyDtl.tsbCaseKind = "4";
            else if (oldtsbDecideDtl.tsbCaseKind =="1")
                newtsbApplyDtl.tsbCaseKind = "3";
            else
                newtsbApplyDtl.tsbCaseKind = "4";

            // Convert tsbApplyDtl to DataTable
            List<DBModel.tsbApplyDtl> tsbApplyDtlList = new List<DBModel.tsbApplyDtl>();
            tsbApplyDtlList.Add(newtsbApplyDtl);

            System.Data.DataTable dt2 = shareFunction01.DataToEntity.LinqQueryToDataTable<DBModel.tsbApplyDtl>(tsbApplyDtlList);
            dt2.Columns.Remove("EntityState");
            dt2.Columns.Remove("EntityKey");

            System.Data.DataSet ds2 = new System.Data.DataSet();
            ds2.Tables.Add(dt2);
            ds2.Tables[0].TableName = "tsbApplyDtl";

            // The apply detail is inserted through the DataTable route under the table name
            // "tsbApplyDtl", like the head insert above.
            shareFunction01.DBfun.InsertDataFromDataTable(SystemString, ds2);
                       

            tsbApplyDtlDAO.Dispose();

            // The decide detail joins the new head's keys to the apply seq chosen above and the
            // old decide seq.
            newtsbDecideDtl.tsbYear = newYear; //tsbYear
            newtsbDecideDtl.tsbApplyNo = newtsbApply.tsbApplyNo; //tsbApplyNo
            newtsbDecideDtl.tsbApplySeq = newtsbApplyDtl.tsbApplySeq; //tsbApplySeq
            newtsbDecideDtl.tsbDecideNo = newtsbDecide.tsbDecideNo; //tsbDecideNo
            newtsbDecideDtl.tsbDecideSeq = oldtsbDecideDtl.tsbDecideSeq; //tsbDecideSeq
            // The budget kind on the new decide detail is set to "2" rather than copied; the
            // estimate row further down takes the old detail's kind instead.
            newtsbDecideDtl.tsbBgtKind = "2"; //tsbBgtKind
            newtsbDecideDtl.tsbBgtYear = oldtsbDecideDtl.tsbBgtYear; //tsbBgtYear
            newtsbDecideDtl.tsbBgtMonth = oldtsbDecideDtl.tsbBgtMonth; //tsbBgtMonth
            newtsbDecideDtl.tsbPayeeNo = oldtsbDecideDtl.tsbPayeeNo; //tsbPayeeNo
            newtsbDecideDtl.tsbPayeeName = oldtsbDecideDtl.tsbPayeeName; //tsbPayeeName
            newtsbDecideDtl.tsbPayeeKind = oldtsbDecideDtl.tsbPayeeKind; //tsbPayeeKind
            newtsbDecideDtl.tsbOutlayYear = oldtsbDecideDtl.tsbOutlayYear; //tsbOutlayYear
            newtsbDecideDtl.tsbOutlayCode = oldtsbDecideDtl.tsbOutlayCode; //tsbOutlayCode
            newtsbDecideDtl.tsbBgtSourceCode = oldtsbDecideDtl.tsbBgtSourceCode; //tsbBgtSourceCode
            newtsbDecideDtl.tsbAccKind = oldtsbDecideDtl.tsbAccKind; //tsbAccKind
            newtsbDecideDtl.tsbBizCode = oldtsbDecideDtl.tsbBizCode; //tsbBizCode
            newtsbDecideDtl.tsbMoney = newMoney; //tsbMoney
            newtsbDecideDtl.tsbMoney1 = 0; //tsbMoney1
            // The total equals the carried money, because the second amount was set to zero.
            newtsbDecideDtl.tsbMoneyTotal = newMoney; //tsbMoneyTotal
            newtsbDecideDtl.tsbMemo = oldtsbDecideDtl.tsbMemo; //tsbMemo
            newtsbDecideDtl.tsbContractDTime = oldtsbDecideDtl.tsbContractDTime; //tsbContractDTime
            newtsbDecideDtl.tsbPlanCode = oldtsbDecideDtl.tsbPlanCode; //tsbPlanCode
            newtsbDecideDtl.tsbHostName = oldtsbDecideDtl.tsbHostName; //tsbHostName
            
            if (oldtsbDecideDtl.tsbCaseKind=="0") //tsbCaseKind
                newtsbDecideDtl.tsbCaseKind = "4";
            else if(oldtsbDecideDtl.tsbCaseKind =="1")
                newtsbDecideDtl.tsbCaseKind = "3";
            else
                newtsbDecideDtl.tsbCaseKind = "4";
            newtsbDecideDtl.tsbBgtDepCode = oldtsbDecideDtl.tsbBgtDepCode; //tsbBgtDepCode
            newtsbDecideDtl.inspect = oldtsbDecideDtl.inspect; //inspect
            newtsbDecideDtl.acmNo1 = oldtsbDecideDtl.acmNo1; //acmNo1

            // The decide detail is saved before the budget section, which reads its outlay, plan,
            // source, department and account fields.
            tsbDecideDtlDAO.Add(newtsbDecideDtl);
            tsbDecideDtlDAO.Save();
            tsbDecideDtlDAO.Dispose();
            #endregion

            #region [預算檔]
            // Adds a budget row in newYear for the carried amount; its number is stored on the
            // transfer row so that DelData can find and delete it.
            bgtBudgetDAO bgtBudgetDAO = new bgtBudgetDAO();
            bgtBudget bgtBudget = new bgtBudget();
            bgtBudget.bgtYear = newYear; //bgtYear
            // getNewNo issues the budget number within newYear.
            bgtBudget.bgtNo = bgtBudgetDAO.getNewNo(newYear);
            bgtBudget.bgtMarkUserNo = newtsbApply.tsbMarkUserNo; //bgtMarkUserNo
            bgtBudget.bgtMarkUnitNo = newtsbApply.tsbMarkUnitNo; //bgtMarkUnitNo
            bgtBudget.bgtOutlayYear = newtsbDecideDtl.tsbOutlayYear; //bgtOutlayYear
            bgtBudget.bgtOutlayCode = newtsbDecideDtl.tsbOutlayCode; //bgtOutlayCode
            bgtBudget.bgtPlanCode = newtsbDecideDtl.tsbPlanCode; //bgtPlanCode
            bgtBudget.bgtBgtSourceCode = newtsbDecideDtl.tsbBgtSourceCode; //bgtBgtSourceCode
            bgtBudget.bgtDepCode = newtsbDecideDtl.tsbBgtDepCode; //bgtDepCode
            bgtBudget.bgtAccKind = newtsbDecideDtl.tsbAccKind; //bgtAccKind
            bgtBudget.bgtKind = "3"; //bgtKind
            bgtBudget.bgtIndepFlag = "2"; //bgtIndepFlag
            bgtBudget.bgtMoney = newMoney; //bgtMoney
            bgtBudget.bgtDate = newtsbApply.tsbMarkDate; //bgtMarkDate
            bgtBudget.PassFlag = "1"; //PassFlag
            bgtBudget.PassDTime = DBConver.ToNewYearDay(newYear); //PassDTime
            bgtBudget.PassUser = newtsbApply.tsbPassUser; //PassUser
            bgtBudget.CreateDTime = DateTime.Now.Date; //CreateDTime
            bgtBudget.CreateUser = this.UserName; //CreateUser
            // acmYear and acmNo point the budget row at the new application's year and apply
            // number.
            bgtBudget.acmYear = newtsbDecideDtl.tsbYear; //acmYear
            bgtBudget.acmNo = newtsbDecideDtl.tsbApplyNo; //acmNo

            bgtBudgetDAO.Add(bgtBudget);
            bgtBudgetDAO.Save();
            bgtBudgetDAO.Dispose();
            #endregion

            #region [tsbTransfer代收轉出入檔]
            // The transfer row links the full old key to the full new key; AddData's getOldData
            // and DelData's getNewData and getCount both read these rows.
            tsbTransfer tsbTransfer = new tsbTransfer();
            tsbTransfer.tsbOldYear = (Int16)tsbYear;
            tsbTransfer.tsbOldApplyNo = tsbApplyNo;
            tsbTransfer.tsbOldApplySeq = tsbApplySeq;
            tsbTransfer.tsbOldDecideNo = tsbDecideNo;
            tsbTransfer.tsbOldDecideSeq = (Int16)tsbDecideSeq;
            tsbTransfer.tsbOldApplyWordNum = tsbApply.tsbApplyWordNum;

            tsbTransfer.tsbNewYear = newtsbDecideDtl.tsbYear;
            tsbTransfer.tsbNewApplyNo = newtsbDecideDtl.tsbApplyNo;

            tsbTransfer.tsbNewApplySeq = newtsbDecideDtl.tsbApplySeq;
            tsbTransfer.tsbNewDecideNo = newtsbDecideDtl.tsbDecideNo;
            tsbTransfer.tsbNewDecideSeq = newtsbDecideDtl.tsbDecideSeq;
            tsbTransfer.tsbNewApplyWordNum = newtsbApply.tsbApplyWordNum;
            // The new budget number kept here is the only link DelData uses to find the budget row
            // to delete.
            tsbTransfer.tsbNewBgtNo = bgtBudget.bgtNo;
            tsbTransfer.tsbKind = "2";
            tsbTransferDAO.Add(tsbTransfer);
            tsbTransferDAO.Save();
            tsbTransferDAO.Dispose();
            #endregion

            #region [tsbPrePay & tsbPrePayDtl 用途別預付檔]
            // A prepay is carried only when the row has a positive prepaid amount and a prepay
            // detail exists for the old key; with no detail found, nothing is written even though
            // the amount is positive.
            if (tsbPreMoney > 0)
            {
                tsbPrePayDAO tsbPrePayDAO = new tsbPrePayDAO();
                tsbPrePayDtlDAO tsbPrePayDtlDAO = new tsbPrePayDtlDAO();

                // Only the first prepay detail for the old key is used as the template.
                var cur = tsbPrePayDtlDAO.getList((Int16)tsbYear,
                                                 tsbApplyNo,
                                                 tsbApplySeq,
                                                 tsbDecideNo,
                                                 tsbDecideSeq).FirstOrDefault();

                if (cur != null)
                {
                    tsbPrePayDtl tsbPrePayDtl = new tsbPrePayDtl();
                    tsbPrePayDtl.tsbYear = newtsbDecideDtl.tsbYear; //tsbYear
                    tsbPrePayDtl.tsbPrePayYear = cur.tsbPrePayYear; //tsbPrePayYear
                    // The new prepay detail always uses prepay number 1 under the new keys, and
                    // keeps the original prepay year.
                    tsbPrePayDtl.tsbPrePayNo = 1; //tsbPrePayNo
                    tsbPrePayDtl.tsbApplyNo = newtsbDecideDtl.tsbApplyNo; //tsbApplyNo
                    tsbPrePayDtl.tsbApplySeq = newtsbDecideDtl.tsbApplySeq; //tsbApplySeq
                    tsbPrePayDtl.tsbDecideNo = newtsbDecideDtl.tsbDecideNo; //tsbDecideNo
                    tsbPrePayDtl.tsbDecideSeq = newtsbDecideDtl.tsbDecideSeq; //tsbDecideSeq
                    tsbPrePayDtl.tsbPayeeNo = cur.tsbPayeeNo; //tsbPayeeNo
                    tsbPrePayDtl.tsbPayeeName = cur.tsbPayeeName; //tsbPayeeName
                    tsbPrePayDtl.tsbOutlayYear = cur.tsbOutlayYear; //tsbOutlayYear
                    tsbPrePayDtl.tsbOutlayCode = cur.tsbOutlayCode; //tsbOutlayCode
                    tsbPrePayDtl.tsbBgtSourceCode = cur.tsbBgtSourceCode; //tsbBgtSourceCode
                    tsbPrePayDtl.tsbAccKind = cur.tsbAccKind; //tsbAccKind
                    tsbPrePayDtl.tsbBizCode = cur.tsbBizCode; //tsbBizCode
                    // The amount is the row's prepaid money, not newMoney.
                    tsbPrePayDtl.tsbMoney = tsbPreMoney; //tsbMoney
                    tsbPrePayDtl.tsbMemo = cur.tsbMemo; //tsbMemo
                    tsbPrePayDtl.tsbPlanCode = cur.tsbPlanCode; //tsbPlanCode
                    tsbPrePayDtl.tsbPayNoMapping = cur.tsbPayNoMapping; //tsbPayNoMapping
                    tsbPrePayDtl.FK_VisaNo = cur.FK_VisaNo; //FK_VisaNo
                    tsbPrePayDtl.FK_DetailNo = cur.FK_DetailNo; //FK_DetailNo
                    tsbPrePayDtl.tsbExchNo = cur.tsbExchNo; //tsbExchNo
                    tsbPrePayDtl.tsbExchMakeDate = DBConver.ToNewYearDay(newYear); //tsbExchMakeDate
                    tsbPrePayDtl.tsbExchPassDate = DBConver.ToNewYearDay(newYear); //tsbExchPassDate
                    tsbPrePayDtl.tsbBgtDepCode = cur.tsbBgtDepCode; //tsbBgtDepCode
                    tsbPrePayDtl.tsbGroupNo = cur.tsbGroupNo; //tsbGroupNo

                    tsbPrePayDtlDAO.Add(tsbPrePayDtl);

                    // The old prepay header, found through the template's prepay year and number,
                    // supplies the mark, work, memo and pass-user fields if a new header has to be
                    // created.
                    tsbPrePay oldPrePay = tsbPrePayDAO.getData((Int16)tsbYear,
                                                 tsbApplyNo,
                                                 tsbDecideNo,
                                                 cur.tsbPrePayYear,
                                                 cur.tsbPrePayNo);
                    // The new-year header for prepay number 1 may already exist when an earlier
                    // row of the same decision brought a prepay over.
                    tsbPrePay tsbPrePay = tsbPrePayDAO.getData(tsbPrePayDtl.tsbYear,
                                                tsbPrePayDtl.tsbApplyNo,
                                                tsbPrePayDtl.tsbDecideNo,
                                                tsbPrePayDtl.tsbPrePayYear,
                                                tsbPrePayDtl.tsbPrePayNo);
                    // No header yet: one is created from the old header, with the date from
                    // ToNewYearDay and the detail's amount as its money.
                    if (tsbPrePay == null)
                    {
                        tsbPrePay = new tsbPrePay();
                        tsbPrePay.tsbYear = tsbPrePayDtl.tsbYear;
                        tsbPrePay.tsbApplyNo = tsbPrePayDtl.tsbApplyNo;
                        tsbPrePay.tsbDecideNo = tsbPrePayDtl.tsbDecideNo;
                        tsbPrePay.tsbPrePayYear = tsbPrePayDtl.tsbPrePayYear;
                        tsbPrePay.tsbPrePayNo = tsbPrePayDtl.tsbPrePayNo;
                        tsbPrePay.tsbMarkDate = DBConver.ToNewYearDay(newYear);
                        tsbPrePay.tsbMarkUnitNo = oldPrePay.tsbMarkUnitNo;
                        tsbPrePay.tsbMarkUserNo = oldPrePay.tsbMarkUserNo;
                        tsbPrePay.tsbWorkUnitNo = oldPrePay.tsbWorkUnitNo;
                        tsbPrePay.tsbWorkUserNo = oldPrePay.tsbWorkUserNo;
                        tsbPrePay.tsbMoney = tsbPrePayDtl.tsbMoney;
                        tsbPrePay.tsbMemo = oldPrePay.tsbMemo;
                        tsbPrePay.tsbSubMemo = oldPrePay.tsbSubMemo;
                        tsbPrePay.tsbCreateDTime = DateTime.Now;
                        tsbPrePay.tsbCreateUser = this.UserName;
                        tsbPrePay.tsbModifyDTime = DateTime.Now;
                        tsbPrePay.tsbModifyUser = this.UserName;
                        tsbPrePay.tsbPassFlag = "1";
                        tsbPrePay.tsbPassDTime = DBConver.ToNewYearDay(newYear);
                        tsbPrePay.tsbPassUser = oldPrePay.tsbPassUser;
                        tsbPrePayDAO.Add(tsbPrePay);
                    }
                    else
                    {
                        // An existing header adds the new detail's amount, e.g. 20000 plus 5000
                        // gives 25000; DelData subtracts it again when this detail is removed.
                        tsbPrePay.tsbMoney = tsbPrePay.tsbMoney + tsbPrePayDtl.tsbMoney;
                    }
                    // The header DAO is saved before the detail DAO, each through its own Save
                    // call.
                    tsbPrePayDAO.Save();
                    tsbPrePayDAO.Dispose();

                    tsbPrePayDtlDAO.Save();
                    tsbPrePayDtlDAO.Dispose();
                }
            }
            #endregion

            #region [tsbPayEstimate 預估檔]
            // An estimate is carried only when the row has a positive estimate and at least one
            // estimate already exists for the old key.
            if (tsbEstimateMoney > 0)
            {
                tsbEstimateDAO tsbEstimateDAO = new tsbEstimateDAO();
                // The latest old estimate, the one with the highest tsbEstimateNo, supplies the
                // outlay code, type, exchange and key fields.
                var cur = tsbEstimateDAO.getList((Int16)tsbYear,
                                                 tsbApplyNo,
                                                 tsbApplySeq,
                                                 tsbDecideNo,
                                                 tsbDecideSeq).OrderByDescending(x => x.tsbEstimateNo).FirstOrDefault();

                if (cur != null)
                {
                    tsbEstimate tsbEstimate = new tsbEstimate();
                    tsbEstimate.tsbYear = newtsbDecideDtl.tsbYear; //tsbYear
                    // The estimate number is issued for the new detail keys, which were saved
                    // above.
                    tsbEstimate.tsbEstimateNo = tsbEstimateDAO.getNewEstimateNo(newtsbDecideDtl.tsbYear,
                                                                                newtsbDecideDtl.tsbApplyNo,
                                                                                newtsbDecideDtl.tsbApplySeq,
                                                                                newtsbDecideDtl.tsbDecideNo,
                                                                                newtsbDecideDtl.tsbDecideSeq); //tsbEstimateNo
                    tsbEstimate.tsbApplyNo = newtsbDecideDtl.tsbApplyNo; //tsbApplyNo
                    tsbEstimate.tsbApplySeq = newtsbDecideDtl.tsbApplySeq; //tsbApplySeq
                    tsbEstimate.tsbDecideNo = newtsbDecideDtl.tsbDecideNo; //tsbDecideNo
                    tsbEstimate.tsbDecideSeq = newtsbDecideDtl.tsbDecideSeq; //tsbDecideSeq
                    tsbEstimate.tsbBgtKind = oldtsbDecideDtl.tsbBgtKind; //tsbBgtKind
                    tsbEstimate.tsbBgtYear = oldtsbDecideDtl.tsbBgtYear; //tsbBgtYear
                    tsbEstimate.tsbBgtMonth = oldtsbDecideDtl.tsbBgtMonth; //tsbBgtMonth
                    tsbEstimate.tsbPayeeNo = oldtsbDecideDtl.tsbPayeeNo; //tsbPayeeNo
                    tsbEstimate.tsbPayeeName = oldtsbDecideDtl.tsbPayeeName; //tsbPayeeName
                    tsbEstimate.tsbPlanCode = oldtsbDecideDtl.tsbPlanCode; //tsbPlanCode
                    tsbEstimate.tsbOutlayYear = oldtsbDecideDtl.tsbOutlayYear; //tsbOutlayYear
                    tsbEstimate.tsbOutlayCode = cur.tsbOutlayCode; //tsbOutlayCode
                    tsbEstimate.tsbBgtSourceCode = oldtsbDecideDtl.tsbBgtSourceCode; //tsbBgtSourceCode
                    tsbEstimate.tsbAccKind = oldtsbDecideDtl.tsbAccKind; //tsbAccKind
                    tsbEstimate.tsbBizCode = oldtsbDecideDtl.tsbBizCode; //tsbBizCode
                    tsbEstimate.tsbPassFlag = "1"; //tsbPassFlag
                    tsbEstimate.tsbPassDTime = DateTime.Now.Date; //tsbPassDTime
                    // Pass, create and modify users come from the session user name here, whereas
                    // the other tables use this.UserName.
                    tsbEstimate.tsbPassUser = Session["default_UserName"].ToString(); //tsbPassUser
                    tsbEstimate.tsbEstimateDate = DBConver.ToNewYearDay(newYear); //tsbEstimateDate
                    tsbEstimate.tsbCreateDTime = DateTime.Now; //tsbCreateDTime
                    tsbEstimate.tsbCreateUser = Session["default_UserName"].ToString(); //tsbCreateUser
                    tsbEstimate.tsbModifyDTime = DateTime.Now; //tsbModifyDTime
                    tsbEstimate.tsbModifyUser = Session["default_UserName"].ToString(); //tsbModifyUser
                    tsbEstimate.tsbEstimateType = cur.tsbEstimateType; //tsbEstimateType
                    // The estimate carries the row's estimated amount, not newMoney.
                    tsbEstimate.tsbEstimateMoney = tsbEstimateMoney; //tsbEstimateMoney
                    tsbEstimate.tsbBgtDepCode = oldtsbDecideDtl.tsbBgtDepCode; //tsbBgtDepCode
                    tsbEstimate.FK_VisaNo = cur.FK_VisaNo; //FK_VisaNo
                    tsbEstimate.FK_DetailNo = cur.FK_DetailNo; //FK_DetailNo
                    tsbEstimate.tsbExchNo = cur.tsbExchNo; //tsbExchNo
                    tsbEstimate.tsbExchMakeDate = DBConver.ToNewYearDay(newYear); //tsbExchMakeDate
                    tsbEstimate.tsbExchPassDate = DBConver.ToNewYearDay(newYear); //tsbExchPassDate
                    tsbEstimate.tsbApplyKeys = cur.tsbApplyKeys; //tsbApplyKeys
                    tsbEstimate.tsbDecideKeys = cur.tsbDecideKeys; //tsbDecideKeys
                    tsbEstimate.tsbPrePayKeys = cur.tsbPrePayKeys; //tsbPrePayKeys

                    tsbEstimateDAO.Add(tsbEstimate);
                    tsbEstimateDAO.Save();
                    tsbEstimateDAO.Dispose();
                }
            }
            #endregion

            // insertActData gets the old key and the current user.
            using (CarryOverDAO tsbCarryOverDAO = new CarryOverDAO())
            {
                tsbCarryOverDAO.insertActData(tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, this.UserName);
            }
            // The head amounts are recalculated from the new-year details, so after a reused head
            // they follow every carried detail and not just the first row's newMoney.
            CheckMainMoney(newtsbDecideDtl.tsbYear, newtsbDecideDtl.tsbApplyNo, newtsbDecideDtl.tsbApplySeq, newtsbDecideDtl.tsbDecideNo, newtsbDecideDtl.tsbDecideSeq);
        }

        /// <summary>
        /// Undoes one AddData result given its new-year key: detail rows, budget, act data,
        /// estimates, the transfer link and prepay rows. It removes the heads when this was the
        /// only transfer under the application, and otherwise recalculates the head amounts.
        /// </summary>
        private void DelData(int tsbYear, int tsbApplyNo, int tsbApplySeq, int tsbDecideNo, int tsbDecideSeq)
        {
            #region [各別宣告]
            tsbApplyDtlDAO tsbApplyDtlDAO = new tsbApplyDtlDAO();
            // The apply detail is loaded through the DAO, but it is removed through the DBfun
            // DataTable delete below.
            tsbApplyDtl tsbApplyDtlDel = tsbApplyDtlDAO.getData(tsbYear, tsbApplyNo, tsbApplySeq);

            // Convert tsbApplyDtl to DataTable
            string SystemString = ConfigExt.GetConnectionString("SqlDbConnStr");
            List<DBModel.tsbApplyDtl> tsbApplyDtlList = new List<DBModel.tsbApplyDtl>();
            tsbApplyDtlList.Add(tsbApplyDtlDel);

            System.Data.DataTable dt2 = shareFunction01.DataToEntity.LinqQueryToDataTable<DBModel.tsbApplyDtl>(tsbApplyDtlList);
            dt2.Columns.Remove("EntityState");
            dt2.Columns.Remove("EntityKey");

            System.Data.DataSet ds2 = new System.Data.DataSet();
            ds2.Tables.Add(dt2);
            ds2.Tables[0].TableName = "tsbApplyDtl";

            // The delete matches rows on year, apply number and apply seq, the apply detail's key.
            List<string> keyColumn = new List<string>();
            keyColumn.Add("tsbYear");
            keyColumn.Add("tsbApplyNo");
            keyColumn.Add("tsbApplySeq");

            shareFunction01.DBfun.DelDataFromDataTable(SystemString, ds2, keyColumn);


            tsbApplyDtlDAO.Save();
            tsbApplyDtlDAO.Dispose();


            tsbDecideDtlDAO tsbDecideDtlDAO = new tsbDecideDtlDAO();
            // The decide detail is found by the full five-part key and removed with the DAO's Del
            // and Save.
            tsbDecideDtl tsbDecideDtlDel = tsbDecideDtlDAO.getData(tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq);


            tsbDecideDtlDAO.Del(tsbDecideDtlDel);
            tsbDecideDtlDAO.Save();
            tsbDecideDtlDAO.Dispose();


            tsbTransferDAO tsbTransferDAO = new tsbTransferDAO();
            // The transfer row is found by its new-side key and is needed next for the budget
            // number and the old key, so it has to be read before those deletes.
            tsbTransfer tsbTransferDel = tsbTransferDAO.getNewData(tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq);

            bgtBudgetDAO bgtBudgetDAO = new bgtBudgetDAO();
            // The budget row is found in the new year by the number AddData saved on the transfer
            // row.
            bgtBudget bgtBudgetDel = bgtBudgetDAO.getData(tsbYear, (int)tsbTransferDel.tsbNewBgtNo);

            bgtBudgetDAO.Del(bgtBudgetDel);
            bgtBudgetDAO.Save();
            bgtBudgetDAO.Dispose();

            using (CarryOverDAO tsbCarryOverDAO = new CarryOverDAO())
            {
                // The act data is deleted by the old key stored on the transfer row, which mirrors
                // insertActData in AddData.
                tsbCarryOverDAO.deleteActData(tsbTransferDel.tsbOldYear, tsbTransferDel.tsbOldApplyNo, tsbTransferDel.tsbOldApplySeq, tsbTransferDel.tsbOldDecideNo, tsbTransferDel.tsbOldDecideSeq);
            }

            tsbEstimateDAO tsbEstimateDAO = new tsbEstimateDAO();
            // Every estimate under the new key is removed, not just the one AddData wrote.
            var cur2 = tsbEstimateDAO.getList((Int16)tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq);
            foreach (tsbEstimate item in cur2)
            {
                tsbEstimateDAO.Del(item);
            }
            tsbEstimateDAO.Save();
            tsbEstimateDAO.Dispose();


            // The transfer count for the application is read before this transfer is deleted, so a
            // count of 1 means this row was the last carried detail under the heads.
            int count = tsbTransferDAO.getCount(tsbYear, tsbApplyNo);
            tsbTransferDAO.Del(tsbTransferDel);
            tsbTransferDAO.Save();
            tsbTransferDAO.Dispose();



            tsbPrePayDAO tsbPrePayDAO = new tsbPrePayDAO();
            tsbPrePayDtlDAO tsbPrePayDtlDAO = new tsbPrePayDtlDAO();
            // For each prepay detail of the new key, the header it belongs to loses this detail's
            // amount or is deleted.
            var cur = tsbPrePayDtlDAO.getList((Int16)tsbYear,
                                                 tsbApplyNo,
                                                 tsbApplySeq,
                                                 tsbDecideNo,
                                                 tsbDecideSeq);
            foreach (tsbPrePayDtl item in cur)
            {
                // Counts the details that share this detail's prepay header, found by year, apply
                // number, decide number, prepay year and prepay number.
                var cur3 = tsbPrePayDtlDAO.getList((Int16)tsbYear,
                                                 tsbApplyNo,
                                                 tsbDecideNo,
                                                 item.tsbPrePayYear,
                                                 item.tsbPrePayNo);
                int i = cur3.Count;
                tsbPrePay tsbPrePay = tsbPrePayDAO.getData((Int16)tsbYear,
                                                 tsbApplyNo,
                                                 tsbDecideNo,
                                                 item.tsbPrePayYear,
                                                 item.tsbPrePayNo);
                // A lone detail takes its header with it; otherwise its amount is subtracted, e.g.
                // 25000 less 5000 leaves 20000.
                if (i == 1) tsbPrePayDAO.Del(tsbPrePay);
                else tsbPrePay.tsbMoney = tsbPrePay.tsbMoney - item.tsbMoney;
                tsbPrePayDtlDAO.Del(item);
            }
            // Header changes are saved before the detail deletions, as in AddData.
            tsbPrePayDAO.Save();
            tsbPrePayDAO.Dispose();

            tsbPrePayDtlDAO.Save();
            tsbPrePayDtlDAO.Dispose();


            // The last transfer under this application is gone, so the next-year apply and decide
            // heads created by AddData are removed as well.
            if (count == 1)
            {
                tsbApplyDAO tsbApplyDAO = new tsbApplyDAO();
                tsbApply tsbApply = tsbApplyDAO.getData(tsbYear, tsbApplyNo);

                // Convert tsbApply to DataTable
                List<DBModel.tsbApply> tsbApplyList = new List<DBModel.tsbApply>();
                tsbApplyList.Add(tsbApply);

                System.Data.DataTable dt1 = shareFunction01.DataToEntity.LinqQueryToDataTable<DBModel.tsbApply>(tsbApplyList);
                dt1.Columns.Remove("EntityState");
                dt1.Columns.Remove("EntityKey");

                System.Data.DataSet ds1 = new System.Data.DataSet();
                ds1.Tables.Add(dt1);
                ds1.Tables[0].TableName = "tsbApply";

                // The head delete matches rows on year and apply number.
                List<string> keyColumn1 = new List<string>();
                keyColumn1.Add("tsbYear");
                keyColumn1.Add("tsbApplyNo");

                shareFunction01.DBfun.DelDataFromDataTable(SystemString, ds1, keyColumn1);


                tsbApplyDAO.Dispose();

                tsbDecideDAO tsbDecideDAO = new tsbDecideDAO();
                tsbDecide tsbDecide = tsbDecideDAO.getData(tsbYear, tsbApplyNo, tsbDecideNo);

                // The decide head is removed through the DAO, by year, apply number and decide
                // number.
                tsbDecideDAO.Del(tsbDecide);
                tsbDecideDAO.Save();
                tsbDecideDAO.Dispose();
            }
            else
            {
                // Other carried details remain, so only the head amounts are recalculated from
                // what is left.
                CheckMainMoney(tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq);
            }
            #endregion
        }

        /// <summary>
        /// Sets the apply and decide head money to the amount getMoney returns for the decision's
        /// details. The apply head is written through a DBfun update keyed by year and apply
        /// number, and the decide head through its DAO's Save.
        /// </summary>
        private void CheckMainMoney(int tsbYear, int tsbApplyNo, int tsbApplySeq, int tsbDecideNo, int tsbDecideSeq)
        {
            tsbApplyDAO tsbApplyDAO = new tsbApplyDAO();
            tsbDecideDAO tsbDecideDAO = new tsbDecideDAO();
            tsbApply tsbApply = tsbApplyDAO.getData(tsbYear, tsbApplyNo);
            tsbDecide tsbDecide = tsbDecideDAO.getData(tsbYear, tsbApplyNo, tsbDecideNo);

            #region 更新gtsbApply.tsbMoney與tsbDecide.tsbMoney
            // getMoney is asked for the amount of the decide details under this decision, and that
            // value replaces the apply head money.
            using (tsbDecideDtlDAO tsbDecideDtlDAO = new tsbDecideDtlDAO())
                tsbApply.tsbMoney = tsbDecideDtlDAO.getMoney(tsbDecide.tsbYear, tsbDecide.tsbApplyNo, tsbDecide.tsbDecideNo);
            // The decide head gets the same value, so the two heads agree after every carry-over
            // or delete.
            tsbDecide.tsbMoney = tsbApply.tsbMoney;
            #endregion

            // Convert tsbApply to DataTable
            string SystemString = ConfigExt.GetConnectionString("SqlDbConnStr");
            List<DBModel.tsbApply> tsbApplyList = new List<DBModel.tsbApply>();
            tsbApplyList.Add(tsbApply);

            System.Data.DataTable dt1 = shareFunction01.DataToEntity.LinqQueryToDataTable<DBModel.tsbApply>(tsbApplyList);
            dt1.Columns.Remove("EntityState");
            dt1.Columns.Remove("EntityKey");

            System.Data.DataSet ds1 = new System.Data.DataSet();
            ds1.Tables.Add(dt1);
            ds1.Tables[0].TableName = "tsbApply";

            List<string> keyColumn1 = new List<string>();
            keyColumn1.Add("tsbYear");
            keyColumn1.Add("tsbApplyNo");

            // The apply head is updated by year and apply number through the DataTable route, so
            // tsbApplyDAO is disposed without a Save.
            shareFunction01.DBfun.UpdateDataFromDataTable(SystemString, ds1, keyColumn1);
                     

            tsbApplyDAO.Dispose();

            // The decide head was loaded through this DAO, so Save writes the new tsbMoney set
            // above.
            tsbDecideDAO.Save();
            tsbDecideDAO.Dispose();
        }
    }
}
