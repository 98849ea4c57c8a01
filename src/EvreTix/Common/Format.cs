/*
 * Static helpers for ASP.NET pages: reading and rewriting request parameters, escaping and
 * unescaping text for storage and display, hashing, cookies, alert scripts, mail, keyword links,
 * width-based truncation, DNS and IP checks and encoding conversion. Request is the main entry
 * path: it fetches a raw value from the form, query string or combined request collection, then
 * FormatSql rewrites it according to the validate code and EstopString turns script-related words
 * into hex character references. StrToASCII supplies those references and ASCIIToString reverses
 * them. Methods that touch HttpContext.Current, such as Request, the cookie helpers and the
 * message writers, only work while a request is being handled.
 */
using System;
using System.Security.Cryptography;
using System.Data;
using System.Text;
using System.Web;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace EvreTix.Common
{
    /// <summary>
    /// Format 的摘要说明
    /// </summary>
    public class Format
    {
        #region 重要参数设置
        /// <summary>
        /// 参数优化，减少内存消耗
        /// </summary>
        /// <returns>处理后的结果</returns>
        public static string Request(string parameter, int validate, string method)
        {
            string resStr;
            // The method name is compared case-sensitively, so only "post" and "get" pick a single
            // collection; any other value, including "POST", uses Request[parameter], which
            // searches query string, form, cookies and server variables.
            if (method == "post")
            {
                try
                {

                    // A missing key returns null and ToString then throws, which the catch turns
                    // into a null result; null is returned without formatting.
                    resStr = HttpContext.Current.Request.Form[parameter].ToString();
                }
                catch
                {
                    resStr = null;
                }
            }
            else if (method == "get")
            {
                try
                {
                    resStr = HttpContext.Current.Request.QueryString[parameter].ToString();
                }
                catch
                {
                    resStr = null;
                }
            }
            else
            {
                try
                {
                    resStr = HttpContext.Current.Request[parameter].ToString();
                }
                catch
                {
                    resStr = null;
                }
            }
            if (resStr != null)
            {
                resStr = FormatSql(resStr, validate);
            }
            return resStr;
        }
        /// <summary>
        /// 格式化字符串并防止SQL注入
        /// </summary>
        /// <param name="Strs">格式化的字符串</param>
        /// <param name="validate">0：字符串,1：Int,2:字符串,但是不允许转换</param>
        /// <returns>格式化后的SQL语句</returns>
        private static string FormatSql(string Strs, int validate)
        {

            // Mode 0 doubles single quotes and escapes angle brackets before turning CRLF into
            // "<br>", so the inserted tag itself is not escaped; e.g. "a'<b>\r\n" becomes
            // "a''&lt;b&gt;<br>".
            if (validate == 0) //常用字符串
            {
                Strs = Strs.Replace("'", "''");
                Strs = Strs.Replace("<", "&lt;");
                Strs = Strs.Replace(">", "&gt;");
                Strs = Strs.Replace("\r\n", "<br>");
            }
            else if (validate == 1) //int型
            {
                try
                {
                    // Convert.ToInt64 accepts an optional sign and surrounding spaces, so " +42 "
                    // becomes "42"; text such as "1.5", "abc" or a value beyond the Int64 range
                    // makes the method return null.
                    Strs = Convert.ToInt64(Strs).ToString();
                }
                catch
                {
                    return null;
                }
            }
            else if (validate == 2) //字符串型,但是不允许强制转换
            {
                Strs = Strs.Replace("'", "''");
            }
            // Every mode other than a failed mode 1 ends here, including unknown codes, which skip
            // the rewriting above.
            return EstopString(Strs);
        }
        /// <summary>
        /// 防止跨站脚本
        /// </summary>
        /// <param name="Strs">参数</param>
        /// <returns>处理后的结果</returns>
        private static string EstopString(string Strs)
        {
            string[] scriptCharacter ={ "script", "ifram", "javascript" };
            for (int i = 0; i < scriptCharacter.Length; i++)
            {
                // Matches are case-insensitive and become lowercase hex character references, e.g.
                // "SCRIPT" becomes "&#x73;&#x63;&#x72;&#x69;&#x70;&#x74;"; "ifram" also matches
                // the start of "iframe".
                Strs = Regex.Replace(Strs, scriptCharacter[i], StrToASCII(scriptCharacter[i]), ////开启忽略大小写
            RegexOptions.IgnoreCase);
            }
            return Strs;
        }

        public static string RemoveHtmlTag(string source)
        {
            int first_p, end_p;
            string code = null;

            first_p = source.IndexOf("<");
            end_p = source.IndexOf(">");

            // Each pass cuts from the first "<" through the first ">" and removes every copy of
            // that exact text; for "a<b>c<b>d" the first pass removes both "<b>" and leaves "acd".
            while (first_p >= 0 && end_p > 0)
            {
                first_p = source.IndexOf("<");
                end_p = source.IndexOf(">");
                // When a ">" comes before the first "<", the cut starts at index 0 instead, so
                // "x>y<z>" loses "x>" first and then "<z>", leaving "y".
                if (first_p >= end_p)
                    first_p = 0;

                // end_p becomes the tag length minus one here, and the loop condition then tests
                // these adjusted values before they are recomputed.
                end_p = end_p - first_p;
                try
                {
                    code = source.Substring(first_p, end_p + 1);
                }
                catch
                {
                }

                if (code != "")
                {
                    source = source.Replace(code, "");
                }
            }

            // Entities are decoded only after the tags are gone, so a decoded "&gt;" is never
            // stripped; "&amp;" goes last, so "&amp;gt;" gives "&gt;", not ">".
            source = source.Replace("&nbsp;", " ");
            source = source.Replace("&gt;", ">");
            source = source.Replace("&amp;", "&");
            return source;
        }

        public static string StrInt(string strint)
        {
            // Strips quotes, semicolons, hyphens and percent signs outright, e.g. "-12%" gives
            // "12"; StrChr below keeps them as full-width or typographic look-alikes instead.
            string result = strint.Replace("'", "");
            result = result.Replace(";", "");
            result = result.Replace("-", "");
            result = result.Replace("%", "");
            return result;

        }


        public static string StrChr(string strchar)
        {
            string result = strchar.Replace("'", "‘");
            result = result.Replace(";", "；");
            result = result.Replace("-", "－");
            result = result.Replace("%", "％");
            return result;
        }

        public static string TextToDataBase(string content)
        {
            // Single quotes become double quotes before HTML encoding, so they are stored as
            // "&quot;".
            string f3 = content.Replace("'", "\"");
            return HttpContext.Current.Server.HtmlEncode(f3);
        }

        public static string DataBaseToText(string content)
        {
            // Placeholder tokens are mapped back before HtmlDecode, and the quote step runs before
            // it too, so an encoded "&#39;" comes out as a plain apostrophe.
            string f1 = content.Replace("[$yinghao]", "’");
            f1=f1.Replace("[$beifenhao]", "%");
            f1 = f1.Replace("[$henxian]", "-");
            f1 = f1.Replace("[$fenhao]", ";");
            f1=f1.Replace("'", "\"");
            f1 = HttpContext.Current.Server.HtmlDecode(f1);
            return f1;
        }

        public static string StrToASCII(string str)
        {
            string rst = "";
            string[] ic = "0,1,2,3,4,5,6,7,8,9,a,b,c,d,e,f".Split(',');
            // Encoding.ASCII turns any non-ASCII character into '?' (0x3f); each byte is written
            // as two lowercase hex digits, e.g. "ab" gives "&#x61;&#x62;".
            byte[] ebytes = Encoding.ASCII.GetBytes(str);

            for (int i = 0; i < ebytes.Length; i++)
            {

                // Integer division and remainder split each byte into its two hex digits, e.g.
                // 0x3f (63) gives ic[3] and ic[15], "3f".
                rst += "&#x" + ic[ebytes[i] / 16] + ic[ebytes[i] % 16] + ";";
            }
            return rst;
        }

        public static string ASCIIToString(string str)
        {
            // The reverse of StrToASCII: each "&#xhh;" becomes its character again, e.g.
            // "&#x61;&#x62;" gives "ab".
            return Regex.Replace(str, "&#x([0-9a-fA-F]{2});", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        public static string MD5(string str)
        {
            //实例化一个md5对像
            MD5 md5 = new MD5CryptoServiceProvider();

            // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择 
            byte[] pwd = Encoding.Default.GetBytes(str);
            byte[] pass = md5.ComputeHash(pwd);
            md5.Clear();
            string s = "";
            // 通过使用循环，将字节类型的数组转换为字符串，此字符串是常规字符格式化所得 
            for (int i = 0; i < pass.Length; i++)
            {
                // 将得到的字符串使用十六进制类型格式。格式后的字符是小写的字母，如果使用大写（X）则格式后的字符是大写字符  
                s += pass[i].ToString("x").PadLeft(2, '0');

            }
            return s;
        }

        public static string MakeRandom()
        {
            // The GUID's string form is hashed, giving 32 lowercase hex characters with no
            // hyphens.
            return MD5(Convert.ToString(System.Guid.NewGuid()));

        }

        public static void MessageAndUrl(string msg, string url)
        {
            // JavaScriptStringEncode escapes quotes and control characters so msg and url stay
            // inside their single-quoted literals; the script is written straight into the
            // response body.
            HttpContext.Current.Response.Write("<script language=javascript>alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');window.location='" + HttpUtility.JavaScriptStringEncode(url) + "'</script>");
        }

        public static void message(string msg)
        {
            HttpContext.Current.Response.Write("<script language=javascript>alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');</script>");
        }
        /// <summary>
        /// 邮件发送
        /// </summary>
        /// <param name="ToMail">收件人邮箱</param>
        /// <param name="MailSubject">邮件主题</param>
        /// <param name="MailBody">邮件正文</param>
        /// <param name="FromMailUn">发送人邮箱账户</param>
        /// <param name="FromMailpwd">发送人邮箱密码</param>
        /// <param name="Smtp">发送人邮箱smtp地址</param>
        /// <returns>是否OK</returns>
        public static bool SendMail(string ToMail, string FromMail, string MailSubject, string MailBody, string FromMailUn, string FromMailpwd, string Smtp)
        {
            MailMessage mail = new MailMessage();
            // To.Add and the MailAddress constructor sit outside the try, so a malformed address
            // throws to the caller instead of returning false.
            mail.To.Add(ToMail);
            mail.From = new MailAddress(FromMail, "", Encoding.UTF8);
            mail.Subject = MailSubject;
            mail.SubjectEncoding = Encoding.UTF8;
            mail.Body = MailBody;
            mail.BodyEncoding = Encoding.UTF8;
            mail.IsBodyHtml = true;
            mail.Priority = MailPriority.Normal;
            SmtpClient client = new SmtpClient();
            client.Credentials = new System.Net.NetworkCredential(FromMailUn, FromMailpwd);
            client.Host = Smtp;
            try
            {
                client.Send(mail);
                return true;

            }
            catch (System.Net.Mail.SmtpException)
            {
                return false;
            }
            finally
            {
                mail.Dispose();
                client.Dispose();
            }
        }
        #endregion

        #region　HttpCookie类型通用方法
        /// <summary>  
        /// 通用Cookie保存方法  
        /// </summary>  
        /// <param name="CookieName">键名如：UserName</param>  
        /// <param name="CookieValue">值如：Tom</param>  
        /// <param name="CookieTime">Cookie保存时间(天)如：365指保存365天</param>  
        public static void SaveCookie(string CookieName, string CookieValue, double CookieTime)
        {
            HttpCookie saveCookie = new HttpCookie(CookieName);
            DateTime dt = System.DateTime.Now;
            saveCookie.Value = HttpUtility.UrlEncode(CookieValue);
            // A CookieTime of 0 sets no Expires, so the browser keeps the cookie only for its
            // session; 365 expires it 365 days from server local time, and a negative value gives
            // a past date.
            if (CookieTime != 0)
            {
                saveCookie.Expires = dt.AddDays(CookieTime);
                // Any cookie of the same name already queued on the response is removed first, so
                // the response carries a single value for it.
                if (HttpContext.Current.Response.Cookies[CookieName] != null)
                {
                    HttpContext.Current.Response.Cookies.Remove(CookieName);
                }
                HttpContext.Current.Response.Cookies.Add(saveCookie);
            }
            else
            {
                if (HttpContext.Current.Response.Cookies[CookieName] != null)
                {
                    HttpContext.Current.Response.Cookies.Remove(CookieName);
                }
                HttpContext.Current.Response.Cookies.Add(saveCookie);
            }   
        }

        /// <summary>        
        /// 获取Cookie        
        /// </summary>        
        /// <param name="CookieName">Cookie的键名</param>        
        /// <returns>键值</returns>   
        public static string GetCookie(string CookieName)
        {   
            HttpCookie getCookie = HttpContext.Current.Request.Cookies[CookieName];   
            if (getCookie != null)   
            {   
                // Reverses the UrlEncode applied in SaveCookie; null means the request sent no
                // cookie of that name.
                return HttpUtility.UrlDecode(getCookie.Value);   
            }   
            return null; 
        } 
        /// <summary> 
        /// 通用Cookie清空方法
        /// </summary>
        /// <param name="CookieName">Cookie的键名</param>
        public static void ClearCookie(string CookieName)
        {
            HttpCookie clearCookie = new HttpCookie(CookieName);
            DateTime dt = System.DateTime.Now;
            // A fresh empty cookie dated a year back replaces the client's copy, which makes the
            // browser discard it; the request's own cookie collection is left as it is.
            clearCookie.Expires = dt.AddYears(-1);
            HttpContext.Current.Response.Cookies.Add(clearCookie);
        }
        #endregion 

        #region 关键字替换
        /// <summary>
        /// 关键字替换
        /// </summary>
        /// <param name="str">文章内容</param>
        /// <returns></returns>
        public static string KeyChange(string str)
        {
            string url = "/";
            // Entries are pairs: an even index holds the word and the next the path after "/", so
            // "电影" becomes "<a href='/movie' target='_blank'>电影</a>"; the first pair's empty path
            // links to "/".
            string[] keywords = new string[]{"明星","","电影","movie","视频","movie/rec","音乐","music","相册","album","图片","album"};
            string content =str;
            for(int i=0;i<keywords.Length;i+=2)
            {
                content= content.Replace(keywords[i], "<a href='"+ url + keywords[i + 1]+ "' target='_blank'>" + keywords[i] + "</a>");
            }
            return content;
        }
        #endregion

        #region 字符串截断处理
        /// <summary>
        /// 截取字符串长度为length的串,汉字长度为2,英文长度为1，
        /// 将截断的字符以endstr代替
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <param name="length">截取的长度</param>
        /// <param name="endstr">超出长度后用什么代替</param>
        /// <returns>截取后的串</returns>
        public static string CutString(string str, int length,string endstr)
        {
            int l = 0;
            int k = 0;
            foreach( char c in str)
            {
                // Characters above 127 count as two units, others one; the cut falls before the
                // first character that takes the total past length, e.g. "ab中文" with length 4
                // keeps "ab中" and appends endstr.
                if (c > 127)
                {
                    l += 2;
                }
                else
                {
                    l++;
                }
                if (l > length)
                {
                    str = str.Substring(0, k);
                    break;
                }
                k++;
            }
            // l only exceeds length when the loop broke, so a string that fits exactly is returned
            // unchanged, without endstr.
            if (l > length)
            {
                return str + endstr;
            }
            return str;
        }
        #endregion

        #region 域名和IP地址相互转换
        /// <summary>
        /// 域名转换成IP地址
        /// </summary>
        /// <param name="str">域名地址</param>
        /// <returns>Ip地址</returns>
        public static string DomainToIp(string str)
        {
            string IP = "";
            try
            {
                System.Net.IPHostEntry host = System.Net.Dns.GetHostEntry(str);
                // Returns only the first resolved address; on failure it returns "".
                IP = host.AddressList[0].ToString();
            }
            catch (Exception)
            {
            }
            return IP;
        }

        /// <summary>
        /// 判断Ip地址是否合法
        /// </summary>
        /// <param name="ip">Ip地址</param>
        /// <returns>是否为Ip地址判断</returns>
        public static bool IpValidate(string ip)
        {
            Match ss = System.Text.RegularExpressions.Regex.Match(ip, @"^((25[0-5]|2[0-4]\d|1?\d?\d)\.){3}(25[0-5]|2[0-4]\d|1?\d?\d)$");
            if (ss.Success)
                return true;
            return false;
        }
        #endregion

        #region　字符串编码转换（针对不同编码之间转换的问题，默认转换后为utf-8编码）
        /// <summary>
        /// 字符串编码转换
        /// </summary>
        /// <param name="str">要编码转换的字符串</param>
        /// <param name="From">要转换前的字符类型</param>
        /// <param name="To">要转换后的字符类型</param>
        /// <returns>转换后的字符串</returns>
        public static string ReEncoding(string str, string From, string To)
        {
            // Text is encoded with From, converted to To and decoded with To, so characters From
            // cannot represent are lost; an unknown encoding name makes Encoding.GetEncoding
            // throw.
            byte[] utf = Encoding.GetEncoding(From).GetBytes(str); //获得转换前的数据字节流
            utf = Encoding.Convert(Encoding.GetEncoding(From), Encoding.GetEncoding(To), utf);
             //输出转换后的字符串
            return Encoding.GetEncoding(To).GetString(utf);//返回转换后的字符
        }
        #endregion

        #region  根据不同编码对URl进行编码后的转换
        /// <summary>
        /// 根据不同编码对URl进行编码后的转换
        /// </summary>
        /// <param name="url">对URl的字符串进行编码</param>
        /// <param name="encode">所要用到的编码</param>
        /// <returns>转换后的URL字符</returns>
        public static string UrlEncode(string url, string encode)
        {
            // The same text yields different escapes per charset, e.g. "中" becomes three %XX bytes
            // in utf-8 but two in gb2312.
            return HttpUtility.UrlEncode(url, Encoding.GetEncoding(encode));
        }
        #endregion
    }
}
