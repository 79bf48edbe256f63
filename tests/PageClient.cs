/*
 * Sends HTTP requests to the served page with a cookie-keeping client, so the session set up by
 * SignIn stays in place for later Get and Post calls. Every Get or Post replaces Html, and Field,
 * Selected, Alerts and Rows read that last response with regular expressions. Post builds its form
 * from the current Html, so a page must be fetched before it is called. Db works on the page's
 * database directly: Seed resets it before a test, and its Rows joins values with | in the same
 * way PageClient.Rows joins cells.
 */
using System.Net;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace CarryOver.Tests;

/// <summary>Drives the served page as a browser does: signs in through the stand-in, then posts the form back.</summary>
public class PageClient
{
    const string Site = "http://127.0.0.1:8080";
    public const string PageUrl = "/src/FrmCarryOver_CarryOver/Default.aspx?MenuID=M01";
    /// <summary>
    /// The cookie container keeps the session cookie, which is what lets SignIn's session carry
    /// over to every later request.
    /// </summary>
    readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() });

    public string Html { get; private set; } = "";

    /// <summary>
    /// A null userName leaves the UserName parameter out of the query string entirely.
    /// </summary>
    public void SignIn(string? userName = "tester", int userSysNo = 1) =>
        Get($"/stubs/SignIn.aspx?UserSysNo={userSysNo}&Year=114&MenuID=M01" + (userName == null ? "" : "&UserName=" + userName));

    public void Get(string path) => Html = http.GetStringAsync(Site + path).Result;

    /// <summary>Presses the button, with the form's fields as they stand and the given ones changed.</summary>
    public void Post(string button, params (string Name, string Value)[] fields)
    {
        var form = new Dictionary<string, string>();
        // Hidden and text inputs are carried over as they stand. Submit buttons are left out so
        // that only the pressed button is sent, and checkboxes are left out so that a box counts
        // as ticked only when it is passed in fields.
        foreach (Match input in Regex.Matches(Html, "<input([^>]*)>"))
        {
            string attrs = input.Groups[1].Value, type = Attr(attrs, "type");
            if (type != "submit" && type != "checkbox")
                form[Attr(attrs, "name")] = WebUtility.HtmlDecode(Attr(attrs, "value"));
        }
        // Each select sends its selected option's value, or an empty string when no option is
        // marked as selected.
        foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]+)\""))
            form[select.Groups[1].Value] = Selected(select.Groups[1].Value);
        foreach (var (name, value) in fields)
            form[name] = value;
        // The pressed button is posted with its name as both key and value.
        form[button] = button;
        Html = http.PostAsync(Site + PageUrl, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Row 0 of GridView1 gives ("GridView1$ctl02$chkSelect", "on"), and row 1 gives ctl03.
    /// </summary>
    public static (string, string) Tick(string grid, int row) => ($"{grid}$ctl{row + 2:00}$chkSelect", "on");

    /// <summary>
    /// Returns an empty string when no input has that name or the input has no value.
    /// </summary>
    public string Field(string name) => WebUtility.HtmlDecode(Attr(Regex.Match(Html, $"<input[^>]*name=\"{name}\"[^>]*>").Value, "value"));

    /// <summary>
    /// Matches only markup that writes selected="selected" before value.
    /// </summary>
    public string Selected(string name) =>
        Regex.Match(Regex.Match(Html, $"<select name=\"{name}\".*?</select>", RegexOptions.Singleline).Value, "selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;

    /// <summary>
    /// Returns the text inside each alert('...') exactly as written in the page, with any
    /// JavaScript escaping left in.
    /// </summary>
    public List<string> Alerts => Regex.Matches(Html, @"alert\('(.*?)'\);").Select(m => m.Groups[1].Value).ToList();

    /// <summary>The grid's data rows, each as its cells' texts joined by |.</summary>
    public List<string> Rows(string grid) =>
        Regex.Matches(Regex.Match(Html, $"<table[^>]*id=\"{grid}\".*?</table>", RegexOptions.Singleline).Value, "<tr>(.*?)</tr>", RegexOptions.Singleline)
            .Select(tr => Regex.Matches(tr.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline)
                .Select(td => WebUtility.HtmlDecode(Regex.Replace(td.Groups[1].Value, "<[^>]*>", "")).Trim()))
            .Where(cells => cells.Any())
            .Select(cells => string.Join("|", cells)).ToList();

    /// <summary>
    /// The \b keeps a search for name from matching inside a longer attribute name. Returns an
    /// empty string when the attribute is absent.
    /// </summary>
    static string Attr(string attrs, string name) => Regex.Match(attrs, $"\\b{name}=\"([^\"]*)\"").Groups[1].Value;
}

/// <summary>The page's database in MariaDB.</summary>
public static class Db
{
    const string ConnStr = "Server=127.0.0.1;Database=carryover;User ID=carryover;Password=carryover";

    /// <summary>Empties every table and loads seed.sql.</summary>
    public static void Seed()
    {
        // Every table SHOW TABLES lists is emptied before the seed is loaded.
        foreach (var table in Rows("SHOW TABLES"))
            Execute("DELETE FROM " + table);
        // seed.sql is read from the test output folder and sent as a single command.
        Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.sql")));
    }

    public static void Execute(string sql)
    {
        using var conn = new MySqlConnection(ConnStr);
        conn.Open();
        new MySqlCommand(sql, conn).ExecuteNonQuery();
    }

    /// <summary>The rows of the query, each as its values joined by |.</summary>
    public static List<string> Rows(string sql)
    {
        using var conn = new MySqlConnection(ConnStr);
        conn.Open();
        using var reader = new MySqlCommand(sql, conn).ExecuteReader();
        var rows = new List<string>();
        while (reader.Read())
            rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i)))));
        return rows;
    }
}
