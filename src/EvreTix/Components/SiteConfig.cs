/*
 * Exposes account settings as static properties that read appSettings afresh on every access.
 */
using System.Configuration;

namespace EvreTix.Components
{
    /// <summary>
    /// 站点配置，取自 web.config 的 appSettings
    /// </summary>
    public static class SiteConfig
    {
        /// <summary>
        /// 云短信账户设置
        /// </summary>
        public static class SiteOption
        {
            /// <summary>
            /// Each of these returns null when its key is missing from appSettings, since no
            /// default is supplied.
            /// </summary>
            public static string G_uid { get { return ConfigurationManager.AppSettings["G_uid"]; } }
            public static string G_eid { get { return ConfigurationManager.AppSettings["G_eid"]; } }
            public static string G_pwd { get { return ConfigurationManager.AppSettings["G_pwd"]; } }
            public static string G_gate_id { get { return ConfigurationManager.AppSettings["G_gate_id"]; } }
        }
    }
}
