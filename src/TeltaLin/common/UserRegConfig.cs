/*
 * Loads an XML file and collects the name attribute of every element whose tag equals a given
 * name.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml;

namespace TeltaLin.common
{
    /// <summary>
    /// 教师注册(INIConfig)
    /// </summary>
    public class UserRegConfig
    {
        public static List<string> GetInitUserReg(string xmlurl,string Jname)
        {
            List<string> names = new List<string>();
            XmlDataDocument xmldoc = new XmlDataDocument();
            // A null XmlResolver stops the loader from fetching external DTDs or entities that the
            // file references.
            xmldoc.XmlResolver = null;
            xmldoc.Load(xmlurl);
            XmlReader userRd = new XmlNodeReader(xmldoc);
            while (userRd.Read())
            {
                // Matching elements without a name attribute are skipped. For example, three
                // matching elements, two of them named, yield a list of two in document order.
                if (userRd.NodeType == XmlNodeType.Element & userRd.Name == Jname)
                {
                    if (userRd.MoveToAttribute("name"))
                    {
                        names.Add(userRd.Value);
                    }
                }
            }
            return names;
        }
    }
}
