/*
 * Exposes the signed-in user ID to pages through a UserState cookie whose UserID value is
 * protected with MachineKey under the purpose string "UserState".
 */
using System.Text;
using System.Web;
using System.Web.Security;
using EvreTix.Components;

public class BasePage : System.Web.UI.Page {
    // UserState 中的 UserID 由 setter 经 MachineKey 签名加密写入；客户端改过或无法解开的值按未登录 (0) 处理
    public int currentUser {
        get {
            try {
                // The read reverses the setter: URL-token decode, Unprotect with the same purpose,
                // UTF-8 decode, then int.Parse. A missing cookie or key gives 0 without decoding.
                return (HttpContext.Current.Request.Cookies["UserState"] != null && HttpContext.Current.Request.Cookies["UserState"]["UserID"] != null) ? int.Parse(Encoding.UTF8.GetString(MachineKey.Unprotect(HttpServerUtility.UrlTokenDecode(HttpContext.Current.Request.Cookies["UserState"]["UserID"]), "UserState"))) : 0;
            } catch {
                return 0;
            }
        }

        set {
            HttpCookie cookie = new HttpCookie("UserState");
            // Writes a new cookie holding only UserID. For example, 42 becomes the UTF-8 bytes of
            // "42", which are protected and then URL-token encoded so they fit in a cookie value.
            cookie["UserID"] = HttpServerUtility.UrlTokenEncode(MachineKey.Protect(Encoding.UTF8.GetBytes(value.ToString()), "UserState"));
            HttpContext.Current.Response.Cookies.Add(cookie);
        }
    }
}
