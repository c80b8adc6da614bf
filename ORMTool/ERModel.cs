using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace ERModel
{
	/// <summary>
	/// An ER model as read from an .erd file: &lt;erd&gt; holding &lt;entity name=".."&gt; elements, each
	/// holding &lt;column name=".." type="DbType name" length=".." nullable="true|false"
	/// primaryKey="true|false" references="entity"/&gt; elements. A column with references holds the
	/// primary key of the entity that it names.
	/// </summary>
	[XmlRoot("erd")]
	public class ERModel
	{
		[XmlElement("entity")]
		public List<EREntity> Entities { get; set; } = new List<EREntity>();
	}

	public class EREntity
	{
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlElement("column")]
		public List<ERColumn> Columns { get; set; } = new List<ERColumn>();
	}

	public class ERColumn
	{
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("type")]
		public DbType Type { get; set; }

		/// <summary>0 when the type takes no length.</summary>
		[XmlAttribute("length")]
		public int Length { get; set; }

		[XmlAttribute("nullable")]
		public bool Nullable { get; set; } = true;

		[XmlAttribute("primaryKey")]
		public bool PrimaryKey { get; set; }

		[XmlAttribute("references")]
		public string References { get; set; }
	}
}
