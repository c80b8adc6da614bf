using System.Collections;
using System.IO;

namespace ERToDB.Configuration
{
	public class HibernateProperties
	{
		/// <summary>
		/// Reads key=value lines of NHibernate settings; blank lines, # lines and lines without '='
		/// are skipped. Only the first '=' splits, so values such as connection strings keep theirs.
		/// </summary>
		public IDictionary LoadProperties(string cfgFile)
		{
			IDictionary props = new Hashtable();
			foreach (string text in File.ReadAllLines(cfgFile))
			{
				string line = text.Trim();
				int split = line.IndexOf('=');
				if (line.Length == 0 || line.StartsWith("#") || split < 0)
				{
					continue;
				}
				props[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
			}
			return props;
		}
	}
}
