/*
 * Checks the Format helpers for request reading, text cleaning and conversion, hashing, alert
 * scripts, SMTP mail, cookies, IP checks and re-encoding, using SiteTests.Context to give each
 * test a fake HttpContext.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using EvreTix.Common;
using Xunit;

[Collection("HttpContext")]
public class FormatTests
{
    [Fact]
    public void RequestParametersAreReadAndCleanedByValidate()
    {
        // "+007" is decoded from the query as " 007", which mode 1 is expected to reduce to "7".
        SiteTests.Context("s=" + HttpUtility.UrlEncode("it's a<1 >\r\nx") + "&n=+007&bad=7a&js=SCRIPT");
        // Mode 0 doubles quotes, escapes < and > and turns CRLF into <br>.
        Assert.Equal("it''s a&lt;1 &gt;<br>x", Format.Request("s", 0, "get"));
        Assert.Equal("7", Format.Request("n", 1, "get"));
        Assert.Null(Format.Request("bad", 1, "get"));
        // Mode 2 only doubles quotes, and "any" reads the query too.
        Assert.Equal("it''s a<1 >\r\nx", Format.Request("s", 2, "any"));
        // Mode 3 lowercases the value and writes each character as a hex entity.
        Assert.Equal("&#x73;&#x63;&#x72;&#x69;&#x70;&#x74;", Format.Request("js", 3, "get"));
        // The request holds only a query string, so asking for post gives null.
        Assert.Null(Format.Request("s", 0, "post"));
        Assert.Null(Format.Request("missing", 0, "get"));
    }

    [Fact]
    public void TextIsCleanedAndConverted()
    {
        SiteTests.Context("");
        Assert.Equal("粗体x y>", Format.RemoveHtmlTag("<div><b>粗体</b>x</div>&nbsp;y&gt;"));
        // Text before a stray > is dropped along with the tags, leaving only "b".
        Assert.Equal("b", Format.RemoveHtmlTag("a>b<c>"));
        // Quote, semicolon, minus and percent are dropped, while digits and spaces stay.
        Assert.Equal("1 2", Format.StrInt("'1; -2%"));
        Assert.Equal("‘1；－2％", Format.StrChr("'1;-2%"));
        Assert.Equal("&quot;&lt;b&gt;", Format.TextToDataBase("'<b>"));
        // The four bracketed placeholders map to ’ % - ; in that order, and the single quote comes
        // back as a double quote.
        Assert.Equal("’%-;\"<", Format.DataBaseToText("[$yinghao][$beifenhao][$henxian][$fenhao]'&lt;"));
        // A character outside ASCII becomes '?', so 中 is written as &#x3f;.
        Assert.Equal("&#x61;&#x3f;", Format.StrToASCII("a中"));
        Assert.Equal("a?", Format.ASCIIToString(Format.StrToASCII("a中")));
        Assert.Equal("<a href='/movie' target='_blank'>电影</a>", Format.KeyChange("电影"));
        // CJK characters count as two: "ab中" is 4, adding 文 makes 6, which is over 5, so the text
        // is cut there and "..." appended; with a limit of 6 it fits whole.
        Assert.Equal("ab中...", Format.CutString("ab中文", 5, "..."));
        Assert.Equal("ab中文", Format.CutString("ab中文", 6, "..."));
    }

    [Fact]
    public void Md5IsLowercaseHexAndRandomTokensDiffer()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Format.MD5("abc"));
        Assert.Matches("^[0-9a-f]{32}$", Format.MakeRandom());
        // Two calls must give different tokens.
        Assert.NotEqual(Format.MakeRandom(), Format.MakeRandom());
    }

    [Fact]
    public void AlertScriptsAreWrittenWithEscapedText()
    {
        StringWriter output = SiteTests.Context("");
        Format.message("it's");
        Format.MessageAndUrl("ok", "/a'b");
        // The response is buffered, so it must be flushed before the StringWriter holds the
        // scripts.
        HttpContext.Current.Response.Flush();
        Assert.Equal("<script language=javascript>alert('it\\u0027s');</script>"
            + "<script language=javascript>alert('ok');window.location='/a\\u0027b'</script>", output.ToString());
    }

    [Fact]
    public async Task MailIsSentOverSmtpAndFailureGivesFalse()
    {
        // No listener is on port 25 yet, so sending must fail and return false.
        Assert.False(Format.SendMail("to@example.com", "from@example.com", "s", "b", "u", "p", "127.0.0.1"));
        // Binding port 25 on loopback may need elevated rights on the test machine.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 25);
        listener.Start();
        // The fake server starts on a background task before SendMail connects, so the connection
        // is accepted.
        Task<string> received = Task.Run(() => Receive(listener));
        Assert.True(Format.SendMail("to@example.com", "from@example.com", "主题", "正文 body", "u", "p", "127.0.0.1"));
        Assert.Contains("RCPT TO:<to@example.com>", await received);
        listener.Stop();
    }

    /// <summary>A loopback SMTP peer for one message; returns what the client sent.</summary>
    static string Receive(TcpListener listener)
    {
        // Collects every line the client sends, which the caller searches for the RCPT command.
        StringBuilder got = new StringBuilder();
        using (TcpClient client = listener.AcceptTcpClient())
        using (StreamReader reader = new StreamReader(client.GetStream()))
        using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
        {
            // An SMTP client waits for a 220 greeting before sending anything.
            writer.WriteLine("220 localhost");
            // While true, lines are message body, not commands, until a line holding only ".".
            bool data = false;
            for (string line; (line = reader.ReadLine()) != null; )
            {
                got.AppendLine(line);
                // A lone "." ends the body, and the 250 reply lets the client move on to QUIT.
                if (data) { if (line == ".") { data = false; writer.WriteLine("250 queued"); } }
                else if (line == "DATA") { data = true; writer.WriteLine("354 go on"); }
                else if (line == "QUIT") { writer.WriteLine("221 bye"); break; }
                else writer.WriteLine("250 ok");
            }
        }
        return got.ToString();
    }

    [Fact]
    public void CookiesAreSavedReadAndCleared()
    {
        SiteTests.Context("");
        Format.SaveCookie("name", "张 三", 1);
        // A second save under the same name leaves a single cookie holding the last, URL-encoded
        // value.
        Format.SaveCookie("name", "李四", 1);
        HttpCookieCollection cookies = HttpContext.Current.Response.Cookies;
        Assert.Single(cookies);
        Assert.Equal(HttpUtility.UrlEncode("李四"), cookies["name"].Value);
        Assert.True(cookies["name"].Expires > DateTime.Now);
        // The request cookie is stored encoded, as SaveCookie writes it, so GetCookie is expected
        // to decode it.
        HttpContext.Current.Request.Cookies.Add(new HttpCookie("name", HttpUtility.UrlEncode("张 三")));
        Assert.Equal("张 三", Format.GetCookie("name"));
        Assert.Null(Format.GetCookie("other"));
        // Clearing a cookie that was never set still adds one with an expiry in the past.
        Format.ClearCookie("gone");
        Assert.True(cookies["gone"].Expires < DateTime.Now);
    }

    [Fact]
    public void DomainsResolveAndIpsAreChecked()
    {
        Assert.True(Format.IpValidate(Format.DomainToIp("localhost")));
        // An unresolvable host must yield something IpValidate rejects.
        Assert.False(Format.IpValidate(Format.DomainToIp("no-such-host.invalid")));
        Assert.False(Format.IpValidate("1.2.3"));
        Assert.False(Format.IpValidate("999.1.1.1"));
        // The whole string must be an address; one embedded in other text is refused.
        Assert.False(Format.IpValidate("ip 1.2.3.4 ok"));
    }

    [Fact]
    public void TextIsReEncodedAndUrlEncoded()
    {
        Assert.Equal("中文", Format.ReEncoding("中文", "utf-8", "gb2312"));
        // Characters with no US-ASCII form become '?'.
        Assert.Equal("??", Format.ReEncoding("中文", "utf-8", "us-ascii"));
        Assert.Equal("%d6%d0", Format.UrlEncode("中", "gb2312"));
        // The same character gives two bytes in gb2312 and three in UTF-8, each written as
        // lowercase %xx.
        Assert.Equal("%e4%b8%ad", Format.UrlEncode("中", "utf-8"));
    }
}
