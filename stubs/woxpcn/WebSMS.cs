// 替身 (stand-in): the woxpcn cloud SMS web service cannot be reached from here. This class keeps
// only the members that SendWebSMS calls and does the work locally: messages are written to an
// outbox file (appSettings SMSOutbox, relative to the site's root), and the account's credit is
// appSettings SMSCredit less the messages already in that file.
using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace woxpcn
{
    public class SendResult
    {
        public int RetCode { get; set; }
    }

    public class WebSMS
    {
        static string Outbox
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["SMSOutbox"]); }
        }

        /// <summary>身份标识：有账号和密码时非空，否则为 ""</summary>
        public string GetIdentityMark(int eid, string uid, string pwd, int gateId)
        {
            if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(pwd))
                return "";
            return eid + "-" + uid + "-" + gateId;
        }

        /// <summary>余额：设置的额度减去已发送的条数</summary>
        public int GetMoney(string identityMark)
        {
            if (string.IsNullOrEmpty(identityMark))
                return 0;
            int sent = File.Exists(Outbox) ? File.ReadAllLines(Outbox).Length : 0;
            return int.Parse(ConfigurationManager.AppSettings["SMSCredit"]) - sent;
        }

        /// <summary>发送：号码以逗号分隔，每条写入发件箱一行；返回条数，标识为空返回 -1，号码不全是数字返回 -2</summary>
        public SendResult FastSend(string identityMark, string sendNo, string memo, string sendTime, string extNo)
        {
            if (string.IsNullOrEmpty(identityMark))
                return new SendResult { RetCode = -1 };
            string[] numbers = sendNo.Split(',');
            if (numbers.Any(n => n.Length == 0 || !n.All(char.IsDigit)))
                return new SendResult { RetCode = -2 };
            File.AppendAllLines(Outbox, numbers.Select(n => n + "\t" + memo));
            return new SendResult { RetCode = numbers.Length };
        }
    }
}
