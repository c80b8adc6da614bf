/*
 * Loads an entity-relationship model and a properties file, then calls DDLGenerator to create,
 * drop, or drop and recreate the schema. Main only picks the arguments by their count; the
 * constructor does all of the work.
 */
using System;
using Orm;
using ERModel;
using System.Collections;
using ERToDB;
using ERToDB.Configuration;

namespace ORMTool.ORMTool
{
	public class ORMTool
	{
		public ORMTool(String cfgFile, String erdFile, String operation, String export, String writeDDL)
		{

			try
			{

				ERModel.ERModel erModel = ORMDatabaseInitiator.LoadERModel(erdFile);
				DDLGenerator ddlGenerator =new DDLGenerator();

				
				ERToDB.Configuration.HibernateProperties hibernateConfig = new ERToDB.Configuration.HibernateProperties();
				
				IDictionary props = hibernateConfig.LoadProperties(cfgFile);
				
				bool bExport =false;

				// Only the exact lowercase string "true" enables export; anything else
				// means false.
				if(export.Equals("true")) 
				{
					bExport = true;
				}
				else
				{
					bExport = false;
				}


				// The operation must exactly match one of the three case-sensitive names. Any
				// other value falls through every branch, so nothing is generated and the exit
				// code stays 0.
				if(operation.Equals("Create"))
				{
					ddlGenerator.createSchema(erModel, props,writeDDL, bExport);
				}

				else if(operation.Equals("Drop"))
				{
					ddlGenerator.DropSchema(erModel, props, writeDDL, bExport);
				}
	
				else if(operation.Equals("DropAndCreate"))
				{
					ddlGenerator.DropAndCreateSchema(erModel, props, writeDDL, bExport);
				}

			}
			catch(Exception e)
			{
				// Failures print the message and the stack trace, and the process exits with 1.
				Console.WriteLine(e.Message);
				Console.WriteLine(e.StackTrace);
				Environment.ExitCode = 1;
			}



		}

		[STAThread]
		public static void Main(string[] args)
		{
		
			String cfgFile = null;
			String erdFile = null;
			String operation = null;
			String export = null;
			String txtWriteDDL =null;


			// With five arguments, the fifth is the writeDDL path. With four arguments, writeDDL
			// is passed as null.
			if(args.Length==5) 
			{

				cfgFile = args[0];
				erdFile = args[1];
				operation = args[2];
				export = args[3]; 

				txtWriteDDL = args[4];

				new ORMTool(cfgFile, erdFile, operation, export,txtWriteDDL);
			}


			else if(args.Length==4) 
			{


				cfgFile = args[0];
				erdFile = args[1];
				operation = args[2];
				export = args[3]; 

				txtWriteDDL =null;

				new ORMTool(cfgFile, erdFile, operation, export,txtWriteDDL);

			}

			else
			{


				// Any other argument count only prints this usage line, and the exit code is left
				// at its default of 0.
				Console.WriteLine("<cfg> <erd> <operation \"Create\", \"Drop\", \"DropAndCreate\"> <export :true|false> <writeDDL path>");
			}

		}

	}
}
