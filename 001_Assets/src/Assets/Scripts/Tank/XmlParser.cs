using System.Collections;

// One element of an xml document: its attribute values in document order, its child elements and its text.
public class XmlNode
{
	public string value = string.Empty;
	public ArrayList attrValues = new ArrayList();
	public ArrayList childs = new ArrayList();
}

// Reads an xml text into a tree of XmlNode (the data files of DataMgr).
public class XmlParser
{
	public XmlNode root = null;
	
	public void readString(string text)
	{
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.LoadXml(text);
		
		root = readNode(doc.DocumentElement);
	}
	
	protected XmlNode readNode(System.Xml.XmlElement e)
	{
		XmlNode node = new XmlNode();
		node.value = e.InnerText;
		
		foreach(System.Xml.XmlAttribute a in e.Attributes)
		{
			node.attrValues.Add(a.Value);
		}
		
		foreach(System.Xml.XmlNode child in e.ChildNodes)
		{
			System.Xml.XmlElement ce = child as System.Xml.XmlElement;
			if(ce != null) node.childs.Add(readNode(ce));
		}
		
		return node;
	}
}
