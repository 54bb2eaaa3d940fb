// Stand-in for the maker's XML library (namespaces ZwXML and ZwXMLWin), doing its work with
// System.Xml: a document of elements, read from and written to a file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace ZwXML
{
	/// <summary>
	/// An XML document whose elements are handed out as <see cref="Element" />.
	/// </summary>
	public class Document : IDisposable
	{
		private XmlDocument m_xml = new XmlDocument();

		public Document(ZwXMLWin.ValidatorFactory validatorFactory)
		{
		}

		public Element Root
		{
			get { return m_xml.DocumentElement == null ? null : new Element(this, m_xml.DocumentElement); }
		}

		/// <summary>
		/// The encoding the document was made for; the serializer's own encoding is the one written.
		/// </summary>
		public Encoding Encoding { get; set; }

		/// <summary>
		/// Adds an element named name, with the given namespace prefix and URI, holding text when
		/// it is not null, as the last child of parent, or as the root when parent is null.
		/// </summary>
		public Element AddElement(string name, string prefix, string namespaceUri, string text, Element parent)
		{
			XmlElement node = m_xml.CreateElement(prefix ?? string.Empty, name, namespaceUri ?? string.Empty);
			if (text != null)
			{
				node.InnerText = text;
			}
			if (parent == null)
			{
				m_xml.AppendChild(node);
			}
			else
			{
				parent.Node.AppendChild(node);
			}
			return new Element(this, node);
		}

		public void Deserialize(ZwXMLWin.XMLFileDeserializer deserializer)
		{
			m_xml.Load(deserializer.Stream);
		}

		public void Serialize(ZwXMLWin.XMLFileSerializer serializer)
		{
			XmlWriterSettings settings = new XmlWriterSettings { Encoding = serializer.Encoding, Indent = true };
			using (XmlWriter writer = XmlWriter.Create(serializer.Stream, settings))
			{
				m_xml.Save(writer);
			}
		}

		public void Dispose()
		{
			m_xml = null;
		}
	}

	/// <summary>
	/// One element of a <see cref="Document" />.
	/// </summary>
	public class Element
	{
		internal Element(Document document, XmlElement node)
		{
			Document = document;
			Node = node;
		}

		public Document Document { get; private set; }

		internal XmlElement Node { get; private set; }

		/// <summary>
		/// Setting the name replaces the element by one of the new name that keeps its attributes
		/// and children.
		/// </summary>
		public string Name
		{
			get { return Node.Name; }
			set
			{
				XmlElement renamed = Node.OwnerDocument.CreateElement(value);
				while (Node.HasAttributes)
				{
					renamed.Attributes.Append(Node.Attributes[0]);
				}
				while (Node.HasChildNodes)
				{
					renamed.AppendChild(Node.FirstChild);
				}
				Node.ParentNode.ReplaceChild(renamed, Node);
				Node = renamed;
			}
		}

		public string Text
		{
			get { return Node.InnerText; }
			set { Node.InnerText = value ?? string.Empty; }
		}

		public IEnumerable<Element> Children
		{
			get { return Node.ChildNodes.OfType<XmlElement>().Select(child => new Element(Document, child)).ToList(); }
		}

		public bool HasChildren
		{
			get { return Node.ChildNodes.OfType<XmlElement>().Any(); }
		}

		public void SetAttribute(string name, string value)
		{
			Node.SetAttribute(name, value);
		}

		public void RemoveChild(Element child)
		{
			if (child != null && child.Node.ParentNode == Node)
			{
				Node.RemoveChild(child.Node);
			}
		}

		/// <summary>
		/// Removes the child nodes and keeps the attributes.
		/// </summary>
		public void RemoveChildren()
		{
			while (Node.HasChildNodes)
			{
				Node.RemoveChild(Node.FirstChild);
			}
		}
	}
}
