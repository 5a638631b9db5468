/*
 * A resource manager whose lookups always return the requested name unchanged, whatever the
 * culture, shared through one static instance.
 */
namespace Belveren.Util
{
	public class NullResourceManager : System.Resources.ResourceManager
	{
		private static NullResourceManager instance = new NullResourceManager();

		public static System.Resources.ResourceManager ResourceManager
		{
			get { return instance; }
		}

		public override string GetString(string name, System.Globalization.CultureInfo culture)
		{
			return name;
		}

		public override string GetString(string name)
		{
			return name;
		}
	}
}
