using System.Collections.Generic;
using System.Linq;

using ZwXML;

namespace ZwSybleCore
{
	/// <summary>
	/// How often the synchronizer tells the user about its work.
	/// </summary>
	public enum AwareLevel
	{
		kNever
	}

	/// <summary>
	/// A named value of a section.
	/// </summary>
	public interface IConfigItemProtocol
	{
		string Value { get; set; }

		bool BoolValue { get; set; }
	}

	/// <summary>
	/// A named group of items and sections in the config document.
	/// </summary>
	public interface IConfigSectionProtocol
	{
		string Name { get; set; }

		/// <summary>
		/// Sets an attribute of the section, such as Extension's Ignore.
		/// </summary>
		string this[string attribute] { set; }

		IEnumerable<IConfigSectionProtocol> Sections { get; }

		IEnumerable<IConfigItemProtocol> Items { get; }

		int ItemCount { get; }

		IConfigSectionProtocol GetSectionByName(string name);

		IConfigSectionProtocol AddNewSection(string name);

		void RemoveSection(IConfigSectionProtocol section);

		void RemoveAll();

		IConfigItemProtocol GetItemByName(string name);

		string GetItemValue(string name);

		IConfigItemProtocol AddNewItem(string name);

		IConfigItemProtocol AddNewItem(string name, string prefix, string namespaceUri, string value);
	}

	/// <summary>
	/// A section over one XML element: every child element is a section, and a child element
	/// without children of its own is also an item, whose value is its text.
	/// </summary>
	public class ConfigSection : IConfigSectionProtocol
	{
		private readonly Element m_element;

		/// <param name="parent">the section that holds this one; null for the root</param>
		/// <param name="element">the element the section reads and writes</param>
		public ConfigSection(ConfigSection parent, Element element)
		{
			m_element = element;
		}

		public string Name
		{
			get { return m_element.Name; }
			set { m_element.Name = value; }
		}

		public string this[string attribute]
		{
			set { m_element.SetAttribute(attribute, value); }
		}

		public IEnumerable<IConfigSectionProtocol> Sections
		{
			get { return m_element.Children.Select(child => new ConfigSection(this, child)); }
		}

		public IEnumerable<IConfigItemProtocol> Items
		{
			get { return ItemElements.Select(child => new ConfigItem(child)); }
		}

		public int ItemCount
		{
			get { return ItemElements.Count(); }
		}

		private IEnumerable<Element> ItemElements
		{
			get { return m_element.Children.Where(child => !child.HasChildren); }
		}

		public IConfigSectionProtocol GetSectionByName(string name)
		{
			return Sections.FirstOrDefault(section => section.Name == name);
		}

		public IConfigSectionProtocol AddNewSection(string name)
		{
			return new ConfigSection(this, m_element.Document.AddElement(name, null, null, null, m_element));
		}

		/// <summary>
		/// Does nothing for null or for a section that is not a child of this one.
		/// </summary>
		public void RemoveSection(IConfigSectionProtocol section)
		{
			ConfigSection child = section as ConfigSection;
			if (child != null)
			{
				m_element.RemoveChild(child.m_element);
			}
		}

		/// <summary>
		/// Removes every item and section; the section's attributes stay.
		/// </summary>
		public void RemoveAll()
		{
			m_element.RemoveChildren();
		}

		public IConfigItemProtocol GetItemByName(string name)
		{
			Element item = ItemElements.FirstOrDefault(child => child.Name == name);
			return item == null ? null : new ConfigItem(item);
		}

		public string GetItemValue(string name)
		{
			IConfigItemProtocol item = GetItemByName(name);
			return item == null ? null : item.Value;
		}

		public IConfigItemProtocol AddNewItem(string name)
		{
			return AddNewItem(name, null, null, string.Empty);
		}

		public IConfigItemProtocol AddNewItem(string name, string prefix, string namespaceUri, string value)
		{
			return new ConfigItem(m_element.Document.AddElement(name, prefix, namespaceUri, value ?? string.Empty, m_element));
		}
	}

	/// <summary>
	/// An item over one XML element without children.
	/// </summary>
	public class ConfigItem : IConfigItemProtocol
	{
		private readonly Element m_element;

		public ConfigItem(Element element)
		{
			m_element = element;
		}

		public string Value
		{
			get { return m_element.Text; }
			set { m_element.Text = value; }
		}

		/// <summary>
		/// False for a value that is not "True" or "False".
		/// </summary>
		public bool BoolValue
		{
			get
			{
				bool value;
				return bool.TryParse(Value, out value) && value;
			}
			set { Value = value.ToString(); }
		}
	}
}
