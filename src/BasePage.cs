using System.Web;
using System.Web.Security;
using EvreTix.Components;

public class BasePage : System.Web.UI.Page {
    public int currentUser {
        get {
            return (HttpContext.Current.Request.Cookies["UserState"] != null && HttpContext.Current.Request.Cookies["UserState"]["UserID"] != null) ? int.Parse(HttpContext.Current.Request.Cookies["UserState"]["UserID"]) : 0;
        }

        set {
            currentUser = value;
        }
    }
}
