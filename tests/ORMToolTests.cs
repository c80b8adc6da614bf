/*
 * Runs ORMTool and TestDotNetORMTool against a live PostgreSQL database, using the example
 * postgresql.cfg and shop.erd. Each test starts and ends with the customer, product and purchase
 * tables dropped and its temporary DDL file deleted. Tables reads which of those three exist, and
 * Output captures what the tools print to Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Npgsql;
using Xunit;
using Tool = ORMTool.ORMTool.ORMTool;
using ConnectionTool = ORMTool.ORMTool.TestDotNetORMTool;

namespace Tests
{
    /// <summary>Runs ORMTool and TestDotNetORMTool against the PostgreSQL that setup-postgresql.sh makes.</summary>
    public class ORMToolTests : IDisposable
    {
        /// <summary>
        /// Climbs four folders up from the test output folder to reach ORMTool/examples.
        /// </summary>
        static readonly string Examples = Path.GetFullPath(Path.Combine(Programs.Dir, "../../../../ORMTool/examples"));
        static readonly string Cfg = Path.Combine(Examples, "postgresql.cfg");
        static readonly string Erd = Path.Combine(Examples, "shop.erd");
        const string Connection = "Host=127.0.0.1;Database=ormtool;Username=ormtool;Password=ormtool";
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own file name.
        /// </summary>
        readonly string ddl = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sql");

        public ORMToolTests()
        {
            // Cleaning up first removes tables left over from an earlier run that stopped midway.
            Dispose();
        }

        public void Dispose()
        {
            using (var connection = new NpgsqlConnection(Connection))
            using (var command = new NpgsqlCommand("drop table if exists purchase, customer, product", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            // File.Delete does nothing when the file is absent.
            File.Delete(ddl);
        }

        static string[] Tables()
        {
            using (var connection = new NpgsqlConnection(Connection))
            using (var command = new NpgsqlCommand("select table_name from information_schema.tables where table_schema = 'public' and table_name = any(@names) order by table_name", connection))
            {
                command.Parameters.AddWithValue("names", new[] { "customer", "product", "purchase" });
                connection.Open();
                var tables = new List<string>();
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        tables.Add(reader.GetString(0));
                return tables.ToArray();
            }
        }

        static string Output(Action run)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            // Console.Out is restored even when run throws, so later output is not swallowed.
            try { run(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void DropAndCreateMakesTheTablesAndDropRemovesThem()
        {
            // The constructor does the work. Its arguments are the settings file, the model file,
            // the operation name, the export flag as a string, and the DDL path (null for none).
            new Tool(Cfg, Erd, "DropAndCreate", "true", null);
            Assert.Equal(new[] { "customer", "product", "purchase" }, Tables());

            new Tool(Cfg, Erd, "Drop", "true", null);
            Assert.Empty(Tables());
        }

        [Fact]
        public void CreateWritesReferencedTablesFirstWithoutTouchingTheDatabase()
        {
            new Tool(Cfg, Erd, "Create", "false", ddl);
            string[] lines = File.ReadAllLines(ddl);
            // customer references nothing and comes first, product second, and purchase, which
            // references customer, last. Export is "false", so no table is made.
            Assert.Equal("create table customer (id int4 not null, name varchar(100) not null, primary key (id));", lines[0]);
            Assert.StartsWith("create table product (", lines[1]);
            Assert.Contains("foreign key (customer_id) references customer (id)", lines[2]);
            Assert.Equal(3, lines.Length);
            Assert.Empty(Tables());
        }

        [Fact]
        public void UnknownOperationDoesNothing()
        {
            // An unknown operation prints nothing, writes no file and touches no table.
            Assert.Equal("", Output(() => new Tool(Cfg, Erd, "Update", "true", ddl)));
            Assert.False(File.Exists(ddl));
            Assert.Empty(Tables());
        }

        [Fact]
        public void MissingErdPrintsTheStackTrace()
        {
            // A missing .erd file is not thrown to the caller. The tool prints a stack trace that
            // passes through LoadERModel.
            Assert.Contains("Orm.ORMDatabaseInitiator.LoadERModel", Output(() => new Tool(Cfg, Erd + ".missing", "Create", "true", null)));
        }

        [Fact]
        public void TestDotNetORMToolConnectsOrFails()
        {
            const string dialect = "NHibernate.Dialect.PostgreSQL82Dialect", driver = "NHibernate.Driver.NpgsqlDriver";
            // On failure, the output carries the server's error text and ends with "Fail to
            // Connect".
            Assert.EndsWith("Success to Connect", Output(() => new ConnectionTool(dialect, Connection, driver)).Trim());

            string failed = Output(() => new ConnectionTool(dialect, Connection.Replace("Password=ormtool", "Password=wrong"), driver));
            Assert.Contains("password authentication failed", failed);
            Assert.EndsWith("Fail to Connect", failed.Trim());
        }
    }
}
