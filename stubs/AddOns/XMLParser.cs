// Stand-in for the XMLParser add-on (XMLParser, XMLNode, XMLNodeList; global namespace), parsing
// with System.Xml. The result is a tree addressed by paths of '>'-separated steps: an element
// name gives the list of child elements of that name, a number picks one of a list, "@attr" an
// attribute value. The parse result is a document node holding its root element, so for
// <root><Item id="7"/></root>: GetNodeList("root>0>Item") is the Item list and
// GetValue("root>0>Item>0>@id") is "7". A path that leads nowhere gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class XMLParser
{
    public XMLNode Parse(string content)
    {
        XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
        XmlDocument doc = new XmlDocument { XmlResolver = null };
        using (XmlReader reader = XmlReader.Create(new StringReader((content ?? string.Empty).TrimStart('\uFEFF')), settings))
        {
            doc.Load(reader);
        }
        XMLNode top = new XMLNode();
        if (doc.DocumentElement != null)
        {
            top.AddChild(doc.DocumentElement.Name, Convert(doc.DocumentElement));
        }
        return top;
    }

    private static XMLNode Convert(XmlElement element)
    {
        XMLNode node = new XMLNode();
        foreach (XmlAttribute a in element.Attributes)
        {
            node.Values["@" + a.Name] = a.Value;
        }
        foreach (XmlNode child in element.ChildNodes)
        {
            XmlElement e = child as XmlElement;
            if (e != null)
            {
                node.AddChild(e.Name, Convert(e));
            }
        }
        return node;
    }
}

public class XMLNode
{
    internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

    internal void AddChild(string name, XMLNode child)
    {
        object existing;
        XMLNodeList list;
        if (Values.TryGetValue(name, out existing) && existing is XMLNodeList)
        {
            list = (XMLNodeList)existing;
        }
        else
        {
            list = new XMLNodeList();
            Values[name] = list;
        }
        list.Add(child);
    }

    public XMLNodeList GetNodeList(string path)
    {
        return Walk(path) as XMLNodeList;
    }

    public string GetValue(string path)
    {
        return Walk(path) as string;
    }

    private object Walk(string path)
    {
        object cur = this;
        foreach (string step in (path ?? string.Empty).Split('>'))
        {
            XMLNode node = cur as XMLNode;
            XMLNodeList list = cur as XMLNodeList;
            object next = null;
            if (node != null)
            {
                node.Values.TryGetValue(step, out next);
            }
            else if (list != null)
            {
                int index;
                if (int.TryParse(step, out index) && index >= 0 && index < list.Count)
                {
                    next = list[index];
                }
            }
            if (next == null)
            {
                return null;
            }
            cur = next;
        }
        return cur;
    }
}

public class XMLNodeList : List<XMLNode>
{
}
