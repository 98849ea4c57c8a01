/*
 * Sends one text message through the WebSMS client, using account settings from SiteConfig, and
 * reports the outcome as a numeric code.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.Components;
using woxpcn;

public class SendWebSMS
{
	public SendWebSMS()
	{
	}
    /// <summary>
    /// The method returns 0 when the account balance is not above zero, 2 for an empty identity
    /// mark and 3 for a blank number or message. It returns 99 when the gateway's RetCode is
    /// positive and 4 otherwise.
    /// </summary>
    public static int Send(string t_sendNo, string t_sendMemo)
    {
        WebSMS WebSMS = new WebSMS();//云短信服务
        string G_uid = SiteConfig.SiteOption.G_uid;
        string G_eid = SiteConfig.SiteOption.G_eid;
        string G_pwd = SiteConfig.SiteOption.G_pwd;
        string G_gate_id = SiteConfig.SiteOption.G_gate_id;



        // G_eid and G_gate_id must be integer strings. int.Parse throws on anything else, and
        // nothing here catches it.
        string t_identityMark = WebSMS.GetIdentityMark(int.Parse(G_eid), G_uid, G_pwd, int.Parse(G_gate_id));
        if (WebSMS.GetMoney(t_identityMark) > 0)
        {


            if (null == WebSMS)
            {
                return 1;
            }
            if (null == t_identityMark || "" == t_identityMark)
            {
                return 2;
            }
            if ("" == t_sendNo.Trim() || "" == t_sendMemo.Trim())
            {
                return 3;
            }
            // Number and text are trimmed, and commas are stripped from the text before sending.
            // The two trailing arguments are empty strings.
            SendResult sendResult = WebSMS.FastSend(t_identityMark, t_sendNo.Trim(), t_sendMemo.Trim().Replace(",", ""), "", "");
            if (sendResult.RetCode > 0)
            {

                return 99;
            }
            else
            {
                return 4;

            }
        }
        return 0;

    }
}
