/*
 * Tests a database connection with NHibernate. It builds driver-based connection settings from
 * three command-line values, opens one connection, closes it, and prints whether the attempt
 * succeeded.
 */
using System;
using System.Data;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Connection;
using NHibernate.Cfg;

namespace ORMTool.ORMTool
{
	public class TestDotNetORMTool
	{

		public TestDotNetORMTool(String dialect, String connString, String driverClass)
		{


			IDbConnection connection = null;
			IConnectionProvider connProvider = null;


			IDictionary<string, string> props = new Dictionary<string, string>();
			props.Add("connection.provider", "NHibernate.Connection.DriverConnectionProvider");
			props.Add("dialect", dialect);
			props.Add("connection.connection_string", connString);
			props.Add("connection.driver_class",driverClass);

			try
			{
				connProvider = ConnectionProviderFactory.NewConnectionProvider(props);
				connection = connProvider.GetConnection();
				connection.Close();
			}

			catch(Exception e)
			{
				// When the exception wraps another one, only the inner exception's message and
				// trace are printed, and only one level deep.
				Exception e1 = (e.InnerException==null)?e:e.InnerException;
				Console.WriteLine(e1.Message);
				Console.WriteLine(e1.StackTrace);
				
				Console.WriteLine("Fail to Connect");
				return;
			}

			Console.WriteLine("Success to Connect");


		}

		public static void Main(string[] args)
		{
			
			// With fewer than three arguments, this line throws outside the constructor's try, so
			// no failure message is printed.
			new TestDotNetORMTool(args[0], args[1], args[2]);

		}
	}
}
