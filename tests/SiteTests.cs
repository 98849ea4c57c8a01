/*
 * Provides a Context helper that installs a fake HttpContext for a query and returns its response
 * writer, and tests BasePage's signed user cookie, XML config readers, group pictures, MS Ajax
 * detection, compression and name checks.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using EvreTix.Common;
using TeltaLin.common;
using Xunit;

// Tests that set HttpContext.Current share one collection, so they do not run side by side.
[Collection("HttpContext")]
public class SiteTests
{
    /// <summary>Sets HttpContext.Current to a request for the query; the response is written to the returned writer.</summary>
    internal static StringWriter Context(string query)
    {
        // Mono's web configuration, read by Page and HttpCookie, needs the paths that a host sets.
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
        // The fake response writes into this writer, so callers can read what a page produced.
        StringWriter output = new StringWriter();
        // The URL is fixed to Default.aspx, and only the query string changes between calls.
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/Default.aspx", query), new HttpResponse(output));
        return output;
    }

    [Fact]
    public void CurrentUserComesFromTheSignedUserStateCookie()
    {
        Context("");
        BasePage page = new BasePage();
        // With no UserState cookie, the current user is 0.
        Assert.Equal(0, page.currentUser);
        page.currentUser = 5;
        // Setting currentUser writes a signed UserState cookie, whose value is taken from the
        // response.
        string signed = HttpContext.Current.Response.Cookies["UserState"].Value;
        // A fresh context makes the next read use only the request cookie added below.
        Context("");
        HttpContext.Current.Request.Cookies.Add(new HttpCookie("UserState", signed));
        Assert.Equal(5, page.currentUser);
        Context("");
        // A plain cookie without a valid signature must not be accepted, so the user falls back to
        // 0.
        HttpContext.Current.Request.Cookies.Add(new HttpCookie("UserState", "UserID=5"));
        Assert.Equal(0, page.currentUser);
    }

    [Fact]
    public void XmlConfigsListTheNamesOfTheirElements()
    {
        string file = Path.GetTempFileName();
        // FriendGroup elements sit at two depths, and one has no name attribute.
        File.WriteAllText(file, "<root><FriendGroup name=\"同学\"/><g><FriendGroup name=\"同事\"/><FriendGroup/></g>"
            + "<Grade name=\"一年级\"/><Subject name=\"语文\"/></root>");
        // Names are collected at any depth in document order, and the element without a name is
        // skipped.
        Assert.Equal(new[] { "同学", "同事" }, InitFriendGroup.GetInitFriendGroup(file));
        // Asking for Subject ignores the Grade element.
        Assert.Equal(new[] { "语文" }, UserRegConfig.GetInitUserReg(file, "Subject"));
        File.Delete(file);
    }

    [Fact]
    public void GroupPicturesFollowTypeAndGroup()
    {
        GroupPic pic = new GroupPic();
        Assert.Equal("~/images/Memder/Gold.png", pic.GetGroupPic("User", 4));
        // User group 4 maps to Gold and group 9 to General.
        Assert.Equal("~/images/Memder/General.png", pic.GetGroupPic("User", 9));
        Assert.Equal("~/images/Memder/Manager.jpg", pic.GetGroupPic("Manager", 4));
        // An unknown type gives an empty path.
        Assert.Equal("", pic.GetGroupPic("Guest", 4));
    }

    /// <summary>
    /// A worker request carrying an extra X-MicrosoftAjax: Delta=true header, which a plain
    /// HttpRequest cannot set.
    /// </summary>
    class AjaxRequest : SimpleWorkerRequest
    {
        public AjaxRequest() : base("/", Path.GetTempPath(), "Default.aspx", "", new StringWriter()) { }
        public override string[][] GetUnknownRequestHeaders()
        {
            // Each inner array is one header as a name and value pair.
            return new[] { new[] { "X-MicrosoftAjax", "Delta=true" } };
        }
    }

    [Fact]
    public void MsAjaxCallbackIsToldByItsHeader()
    {
        Assert.True(Utils.IsMsAjaxCallback(new HttpContext(new AjaxRequest()).Request));
        Assert.False(Utils.IsMsAjaxCallback(new HttpRequest("", "http://localhost/", "")));
        // A null request must return false, not throw.
        Assert.False(Utils.IsMsAjaxCallback(null));
    }

    [Fact]
    public void DecompressGivesBackWhatCompressTook()
    {
        // 5000 copies of one character compress well, so the packed form must come out shorter.
        byte[] data = Encoding.UTF8.GetBytes(new string('压', 5000) + "end");
        byte[] packed = Utils.Compress(data);
        Assert.True(packed.Length < data.Length);
        // Decompress must give back the exact original bytes.
        Assert.Equal(data, Utils.Decompress(packed));
    }

    [Fact]
    public void NamesWithReservedCharactersAreRefused()
    {
        Assert.True(ValidationUtil.CheckName("张三_01"));
        // A dot and a double quote each make a name invalid, while CJK characters, digits and
        // underscore are allowed.
        Assert.False(ValidationUtil.CheckName("a.b"));
        Assert.False(ValidationUtil.CheckName("a\"b"));
    }
}
