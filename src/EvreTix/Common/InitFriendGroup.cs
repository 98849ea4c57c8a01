/*
 * Loads an XML document from the given path or URL, walks every node and collects the name
 * attribute of each FriendGroup element in document order. Elements without that attribute are
 * skipped, and a document with none gives an empty list.
 */
using System.Collections.Generic;
using System.Xml;
/// <summary>
/// 初始化组配置
/// </summary>

namespace EvreTix.Common
{
    public class InitFriendGroup
    {
        public static List<string> GetInitFriendGroup(string xmlurl)
        {
            List<string> groups =new List<string>();
            XmlDataDocument xmldoc = new XmlDataDocument();
            xmldoc.XmlResolver = null;
            xmldoc.Load(xmlurl);

            XmlReader reader = new XmlNodeReader(xmldoc);
            while (reader.Read()) //遍历所有节点(XmlReader)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "FriendGroup")
                {
                    if (reader.MoveToAttribute("name"))
                    {
                        groups.Add(reader.Value);
                    }
                }
            }
            return groups;
        }

    }
}
