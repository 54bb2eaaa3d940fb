using System.Drawing;
using System.Globalization;
using System.Resources;

namespace ZwSybleResManager
{
	/// <summary>
	/// The library's localized strings and icons, read from Manager.resx in one culture.
	/// </summary>
	public class Manager
	{
		private static readonly ResourceManager sResources = new ResourceManager(typeof(Manager));
		private readonly CultureInfo m_culture;

		protected Manager(CultureInfo culture)
		{
			m_culture = culture;
		}

		/// <summary>
		/// Throws MissingManifestResourceException when no resources serve the culture.
		/// </summary>
		public static Manager LoadResource(CultureInfo culture)
		{
			sResources.GetResourceSet(culture, true, true);
			return new Manager(culture);
		}

		/// <summary>
		/// Null for a name that has no string.
		/// </summary>
		public string GetString(string name)
		{
			return sResources.GetString(name, m_culture);
		}

		public Icon GetIco(string name)
		{
			return (Icon)sResources.GetObject(name, m_culture);
		}
	}
}
