/*
 * Reads an .erd file into an ERModel with XmlSerializer and closes the file stream when done.
 */
using System.IO;
using System.Xml.Serialization;

namespace Orm
{
	public class ORMDatabaseInitiator
	{
		public static ERModel.ERModel LoadERModel(string erdFile)
		{
			using (Stream erd = File.OpenRead(erdFile))
			{
				return (ERModel.ERModel)new XmlSerializer(typeof(ERModel.ERModel)).Deserialize(erd);
			}
		}
	}
}
