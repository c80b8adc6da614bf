/*
 * Turns an ERModel into DDL text through NHibernate's Dialect, then writes the text to a file,
 * runs it on the database, or both. The three public methods differ only in the statement builder
 * they hand to Apply. Apply converts the settings, builds the statements for the chosen dialect,
 * and then writes and executes them. CreationOrder visits entities depth first so that referenced
 * tables come before the tables that point at them. DropStatements uses the reverse of that order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using ERModel;
using NHibernate.Connection;
using NHibernate.Dialect;
using NHibernate.SqlTypes;

namespace ERToDB
{
	/// <summary>
	/// Builds the schema's DDL for the dialect that the settings name, writes it to writeDDL when
	/// one is given and runs it on the configured database when export is true.
	/// </summary>
	public class DDLGenerator
	{
		public void createSchema(ERModel.ERModel erModel, IDictionary props, string writeDDL, bool export)
		{
			Apply(props, writeDDL, export, dialect => CreateStatements(erModel, dialect));
		}

		public void DropSchema(ERModel.ERModel erModel, IDictionary props, string writeDDL, bool export)
		{
			Apply(props, writeDDL, export, dialect => DropStatements(erModel, dialect));
		}

		public void DropAndCreateSchema(ERModel.ERModel erModel, IDictionary props, string writeDDL, bool export)
		{
			// The drops run first, with referencing tables removed before the tables they
			// reference. The creates follow in the opposite order, so the build works whether or
			// not the tables already exist.
			Apply(props, writeDDL, export, dialect =>
			{
				List<string> statements = DropStatements(erModel, dialect);
				statements.AddRange(CreateStatements(erModel, dialect));
				return statements;
			});
		}

		private static void Apply(IDictionary props, string writeDDL, bool export, System.Func<Dialect, List<string>> build)
		{
			Dictionary<string, string> settings = new Dictionary<string, string>();
			foreach (DictionaryEntry entry in props)
			{
				// Every key and value must be a string, or this cast throws InvalidCastException.
				// The Hashtable from LoadProperties holds only strings.
				settings[(string)entry.Key] = (string)entry.Value;
			}
			List<string> statements = build(Dialect.GetDialect(settings));

			if (writeDDL != null)
			{
				// Each statement goes on its own line with a trailing ";", and any existing file
				// is overwritten. Statements sent to the database carry no semicolon.
				File.WriteAllLines(writeDDL, statements.ConvertAll(statement => statement + ";"));
			}
			if (export)
			{
				// The connection comes from the same settings as the dialect. Statements run one
				// at a time with no transaction, so if one throws, the statements before it stay
				// applied and the rest do not run.
				using (IConnectionProvider provider = ConnectionProviderFactory.NewConnectionProvider(settings))
				{
					DbConnection connection = provider.GetConnection();
					try
					{
						foreach (string statement in statements)
						{
							using (DbCommand command = connection.CreateCommand())
							{
								command.CommandText = statement;
								command.ExecuteNonQuery();
							}
						}
					}
					finally
					{
						// Runs even when a statement throws, so the connection is always handed
						// back to the provider.
						provider.CloseConnection(connection);
					}
				}
			}
		}

		private static List<string> CreateStatements(ERModel.ERModel erModel, Dialect dialect)
		{
			List<string> statements = new List<string>();
			foreach (EREntity entity in CreationOrder(erModel))
			{
				List<string> parts = new List<string>();
				foreach (ERColumn column in entity.Columns)
				{
					// A positive Length selects the sized SqlType. For example, a String column of
					// length 100 becomes "varchar(100)" with the PostgreSQL dialect, and an Int32
					// key becomes "int4".
					SqlType type = column.Length > 0 ? new SqlType(column.Type, column.Length) : new SqlType(column.Type);
					// Primary-key columns always get " not null", even when nullable keeps its
					// default of true.
					parts.Add(column.Name + " " + dialect.GetTypeName(type) + (column.Nullable && !column.PrimaryKey ? "" : " not null"));
				}
				// A composite key lists its columns in the order they are declared.
				List<string> keys = entity.Columns.FindAll(column => column.PrimaryKey).ConvertAll(column => column.Name);
				if (keys.Count > 0)
				{
					parts.Add("primary key (" + string.Join(", ", keys) + ")");
				}
				foreach (ERColumn column in entity.Columns.FindAll(column => column.References != null))
				{
					// The foreign key points at the first primary-key column of the referenced
					// entity. If that entity is not in the model, or it has no primary-key column,
					// this line throws NullReferenceException.
					parts.Add("foreign key (" + column.Name + ") references " + column.References + " (" + Referenced(erModel, column).Columns.Find(other => other.PrimaryKey).Name + ")");
				}
				// For example: "create table customer (id int4 not null, name varchar(100) not
				// null, primary key (id))".
				statements.Add(dialect.CreateTableString + " " + entity.Name + " (" + string.Join(", ", parts) + ")");
			}
			return statements;
		}

		private static List<string> DropStatements(ERModel.ERModel erModel, Dialect dialect)
		{
			List<EREntity> order = CreationOrder(erModel);
			// The order is reversed so each referencing table is dropped before the table it
			// references.
			order.Reverse();
			return order.ConvertAll(entity => dialect.GetDropTableString(entity.Name));
		}

		private static EREntity Referenced(ERModel.ERModel erModel, ERColumn column)
		{
			// Returns the first entity whose name matches exactly, or null when there is none.
			return erModel.Entities.Find(other => other.Name == column.References);
		}

		/// <summary>
		/// Referenced entities come before the entities that reference them.
		/// </summary>
		private static List<EREntity> CreationOrder(ERModel.ERModel erModel)
		{
			List<EREntity> order = new List<EREntity>();
			foreach (EREntity entity in erModel.Entities)
			{
				// Each root gets a fresh visiting set. Entities already in order are skipped by
				// Visit, so each entity appears only once.
				Visit(erModel, entity, order, new HashSet<EREntity>());
			}
			return order;
		}

		private static void Visit(ERModel.ERModel erModel, EREntity entity, List<EREntity> order, HashSet<EREntity> visiting)
		{
			// A reference cycle stops at the entity already being visited. For example, if A
			// references B and B references A, then starting from A gives the order B, A.
			if (order.Contains(entity) || !visiting.Add(entity))
			{
				return;
			}
			foreach (ERColumn column in entity.Columns.FindAll(column => column.References != null))
			{
				EREntity referenced = Referenced(erModel, column);
				// A reference to an unknown entity is skipped here, so ordering still finishes.
				if (referenced != null)
				{
					Visit(erModel, referenced, order, visiting);
				}
			}
			// The entity is added only after all the entities it references, which gives a
			// post-order.
			order.Add(entity);
		}
	}
}
