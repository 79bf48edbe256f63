/*
 * Runs xUnit tests against the served page and its database. Each test reseeds the database, signs
 * in, drives the page through PageClient, and then checks the alerts, the grid rows and the
 * database rows. Parallel runs are turned off because all tests share one server and one database.
 * GridView1 lists the lines that can be carried over, and GridView2 lists the lines already
 * carried into year 115.
 */
using Xunit;
using static CarryOver.Tests.PageClient;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CarryOver.Tests;

public class PageTests
{
    readonly PageClient page = new();
    /// <summary>
    /// Rows are written as PageClient.Rows returns them: the first cell is empty and the fourth
    /// holds the payee name. Line2's last cell, 18000, is the amount that ends up in year 115.
    /// </summary>
    static readonly string[] Line1 = ["|字第001號|甲協會|王小明|1|20000|"];
    static readonly string[] Line2 = ["|字第001號|甲協會|李小華|2|15000|18000"];
    static readonly string[] BothLines = [.. Line1, .. Line2];

    /// <summary>
    /// xUnit creates a new instance for each test, so this reseeds the database before every test.
    /// </summary>
    public PageTests() => Db.Seed();

    [Fact]
    public void Open_RefusesWithoutMenuRight_ListsTheYearWithIt()
    {
        // User 2 gets a single alert and no grid. Signing in again as the default user 1 then
        // shows the lists and both lines.
        page.SignIn(userSysNo: 2);
        Assert.Equal(["您沒有權限進入此單元。"], page.Alerts);
        Assert.DoesNotContain("GridView1", page.Html);

        page.SignIn();
        Assert.Contains(">計畫二</option>", page.Html);
        Assert.DoesNotContain("計畫九", page.Html);
        Assert.Contains(">第二科</option>", page.Html);
        Assert.Equal(BothLines, page.Rows("GridView1"));
    }

    /// <summary>
    /// A partial name match keeps one line, and unit U2 keeps none. The date keeps none at
    /// 114/05/31 and both lines at 114/06/01.
    /// </summary>
    [Theory]
    [InlineData("txttsbPayeeName", "小華", new[] { "李小華" })]
    [InlineData("ddltsbWorkUnitNo", "U2", new string[0])]
    [InlineData("txttsbDate", "114/05/31", new string[0])]
    [InlineData("txttsbDate", "114/06/01", new[] { "王小明", "李小華" })]
    public void Search_NarrowsTheList(string field, string value, string[] payees)
    {
        page.SignIn();
        page.Post("btnSearch", (field, value));
        // Index 3 of the split row is the payee name cell.
        Assert.Equal(payees, page.Rows("GridView1").Select(row => row.Split('|')[3]));
    }

    [Fact]
    public void SearchClear_EmptiesTheFieldsAndListsAllLines()
    {
        page.SignIn();
        page.Post("btnSearch", ("txttsbPayeeName", "小華"), ("ddltsbWorkUnitNo", "U1"));
        // The clear post still carries the filled-in fields, yet the response must show them empty
        // and list every line.
        page.Post("btnSearchClear");
        Assert.Equal(("", ""), (page.Field("txttsbPayeeName"), page.Selected("ddltsbWorkUnitNo")));
        Assert.Equal(BothLines, page.Rows("GridView1"));
    }

    [Fact]
    public void ReturnFromSubWindow_RestoresTheLastSearch()
    {
        page.SignIn();
        page.Post("btnSearch", ("txttsbPayeeName", "小華"), ("ddltsbWorkUnitNo", "U1"));
        // With WIN=1, a plain GET restores the last search fields and results from the session.
        // Without it, the full list comes back.
        page.Get(PageUrl + "&WIN=1");
        Assert.Equal(("小華", "U1"), (page.Field("txttsbPayeeName"), page.Selected("ddltsbWorkUnitNo")));
        Assert.Equal(Line2, page.Rows("GridView1"));

        page.Get(PageUrl);
        Assert.Equal(BothLines, page.Rows("GridView1"));
    }

    [Fact]
    public void CarryOver_MovesTheTickedLinesIntoTheNextYear()
    {
        page.SignIn();
        // After the first carry-over, Line1 leaves GridView1, so ticking row 0 again the second
        // time picks Line2.
        page.Post("btnCarryOver", Tick("GridView1", 0));
        Assert.Equal(["資料結轉成功！"], page.Alerts);
        Assert.Equal(Line2, page.Rows("GridView1"));
        page.Post("btnCarryOver", Tick("GridView1", 0));

        Assert.Empty(page.Rows("GridView1"));
        Assert.Equal(["|字第001號|1|1|115|1|1", "|字第001號|1|2|115|1|2"], page.Rows("GridView2"));
        // Both lines merge into apply number 1 of year 115. 20000 + 18000 gives tsbMoney 38000,
        // and the prepay total of 35000 is 20000 + 15000.
        Assert.Equal(["1|38000|2|2026-01-01"], Db.Rows("SELECT tsbApplyNo, tsbMoney, IsTransfer, DATE_FORMAT(tsbPassDTime, '%Y-%m-%d') FROM tsbApply WHERE tsbYear=115"));
        Assert.Equal(["1|1|38000"], Db.Rows("SELECT tsbApplyNo, tsbDecideNo, tsbMoney FROM tsbDecide WHERE tsbYear=115"));
        Assert.Equal(["1|20000|3", "2|18000|4"], Db.Rows("SELECT tsbApplySeq, tsbMoney, tsbCaseKind FROM tsbApplyDtl WHERE tsbYear=115"));
        Assert.Equal(["1|1|20000|3", "2|2|18000|4"], Db.Rows("SELECT tsbApplySeq, tsbDecideSeq, tsbMoney, tsbCaseKind FROM tsbDecideDtl WHERE tsbYear=115"));
        Assert.Equal(["1|20000", "2|18000"], Db.Rows("SELECT bgtNo, bgtMoney FROM bgtBudget WHERE bgtYear=115"));
        Assert.Equal(["114|1|1|1|1|115|1|1|1|1|1", "114|1|2|1|2|115|1|2|1|2|2"], Db.Rows(
            "SELECT tsbOldYear, tsbOldApplyNo, tsbOldApplySeq, tsbOldDecideNo, tsbOldDecideSeq, tsbNewYear, tsbNewApplyNo, tsbNewApplySeq, tsbNewDecideNo, tsbNewDecideSeq, tsbNewBgtNo FROM tsbTransfer WHERE tsbKind='2'"));
        Assert.Equal(["1|1|35000"], Db.Rows("SELECT tsbApplyNo, tsbDecideNo, tsbMoney FROM tsbPrePay WHERE tsbYear=115"));
        Assert.Equal(["1|20000", "2|15000"], Db.Rows("SELECT tsbApplySeq, tsbMoney FROM tsbPrePayDtl WHERE tsbYear=115"));
        Assert.Equal(["2|1|18000"], Db.Rows("SELECT tsbApplySeq, tsbEstimateNo, tsbEstimateMoney FROM tsbEstimate WHERE tsbYear=115"));
        Assert.Equal(["1|tester", "2|tester"], Db.Rows("SELECT tsbDecideSeq, tsbCreateUser FROM tsbCarryOver"));
    }

    [Fact]
    public void CarryOver_KeepsNothingWithNothingTickedOrWhenTheUserNameIsLost()
    {
        page.SignIn();
        // With nothing ticked, no year-115 apply row is written.
        page.Post("btnCarryOver");
        Assert.Empty(Db.Rows("SELECT * FROM tsbApply WHERE tsbYear=115"));

        // Without a user name, the two-line carry-over alerts a failure and writes nothing at all.
        // Both lines stay listed, so the whole batch is undone, not just the failing line.
        page.SignIn(userName: null);
        page.Post("btnCarryOver", Tick("GridView1", 0), Tick("GridView1", 1));
        Assert.StartsWith("結轉失敗", Assert.Single(page.Alerts));
        Assert.Empty(Db.Rows("SELECT tsbYear FROM tsbApply WHERE tsbYear=115 UNION ALL SELECT tsbYear FROM tsbCarryOver"));
        Assert.Equal(BothLines, page.Rows("GridView1"));
    }

    [Fact]
    public void Delete_UndoesOneCarriedLineThenTheLast()
    {
        page.SignIn();
        page.Post("btnCarryOver", Tick("GridView1", 0), Tick("GridView1", 1));
        // Ticks the second carried line, which is Line2.
        page.Post("btnDelete", Tick("GridView2", 1));

        Assert.Equal(["結轉資料已成功刪除！"], page.Alerts);
        Assert.Equal(Line2, page.Rows("GridView1"));
        Assert.Equal(["|字第001號|1|1|115|1|1"], page.Rows("GridView2"));
        // After Line2 is undone, the year-115 totals drop back to 20000 with one detail row each.
        // The estimate is gone, while one budget row and one carry-over record stay.
        Assert.Equal(["20000|20000|20000|1|1|1|0|1"], Db.Rows(@"SELECT
            (SELECT tsbMoney FROM tsbApply WHERE tsbYear=115), (SELECT tsbMoney FROM tsbDecide WHERE tsbYear=115),
            (SELECT tsbMoney FROM tsbPrePay WHERE tsbYear=115), (SELECT COUNT(*) FROM tsbApplyDtl WHERE tsbYear=115),
            (SELECT COUNT(*) FROM tsbDecideDtl WHERE tsbYear=115), (SELECT COUNT(*) FROM bgtBudget),
            (SELECT COUNT(*) FROM tsbEstimate WHERE tsbYear=115), (SELECT COUNT(*) FROM tsbCarryOver)"));

        // Undoing the last carried line leaves no year-115 rows and no transfer records.
        page.Post("btnDelete", Tick("GridView2", 0));
        Assert.Equal(BothLines, page.Rows("GridView1"));
        Assert.Empty(page.Rows("GridView2"));
        Assert.Empty(Db.Rows(@"SELECT tsbYear FROM tsbApply WHERE tsbYear=115 UNION ALL SELECT tsbYear FROM tsbDecide WHERE tsbYear=115
            UNION ALL SELECT tsbYear FROM tsbPrePay WHERE tsbYear=115 UNION ALL SELECT tsbYear FROM tsbPrePayDtl WHERE tsbYear=115
            UNION ALL SELECT tsbNewYear FROM tsbTransfer"));
    }

    [Fact]
    public void Delete_StopsTheWholeBatchAtALineWithAPaymentDetail()
    {
        page.SignIn();
        page.Post("btnCarryOver", Tick("GridView1", 0), Tick("GridView1", 1));
        // Adds a payment detail row in year 115 before both carried lines are ticked for deletion.
        Db.Execute("INSERT INTO tsbPayDtl VALUES (115, 1, 1, 2)");
        page.Post("btnDelete", Tick("GridView2", 0), Tick("GridView2", 1));

        // A single alert is shown and neither line is removed, so one blocked line stops the whole
        // batch.
        Assert.StartsWith("已有核銷資料存在，無法刪除！", Assert.Single(page.Alerts));
        Assert.Equal(2, Db.Rows("SELECT * FROM tsbDecideDtl WHERE tsbYear=115").Count);
        Assert.Equal(2, page.Rows("GridView2").Count);
    }
}
