/*
 * Loads one assembly file, or every .dll file directly inside a directory, builds an IRModel from
 * all of them and saves that model as an XML document at the second path. Main checks the
 * arguments and hands both paths to the constructor, which does all the work and reports the
 * outcome on the console as OK or FAIL.
 */
using System;
using System.Reflection;
using ciltoxml.model;
using System.Xml;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Policy;

namespace ciltoxml
{
  // It just simply export all types in a assembly to XML, no filter, and no library/correctness check
  class CILToXML
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      // A single argument "check" only prints OK, so a caller can probe that the tool starts
      // without converting anything.
      if (args.Length == 1 && args[0] == "check")
      {
        Console.WriteLine("OK");
        return;
      }
      else if (args.Length == 2){ 
        new CILToXML(args[0], args[1]);
      }
      else {
        Console.WriteLine("FAIL");
        return;
      }
    }

    public CILToXML(String assemblyPath, String xmlPath)
    {
      try
      {
        ArrayList list = new ArrayList();
        if (Directory.Exists(assemblyPath))
          processDir(assemblyPath, list);
        else
          list.Add(loadAssembly(assemblyPath));

        // The list holds only Assembly objects, so the typed ToArray yields the Assembly[] the
        // model expects.
        IRModel irModel = new IRModel((Assembly[])list.ToArray(typeof(Assembly)));

        XmlDocument xdoc = new XmlDocument();
        XmlDeclaration xmldecl = xdoc.CreateXmlDeclaration("1.0", "", "");
        // The declaration is prepended before writeXML appends the root element, so it comes first
        // in the saved file.
        xdoc.PrependChild(xmldecl);

        irModel.writeXML(xdoc);

        xdoc.Save(xmlPath);

        Console.WriteLine("OK");
      }
      catch (Exception e)
      {
        System.Diagnostics.Trace.WriteLine(e);
        Console.WriteLine("FAIL");
        Console.WriteLine(e.Message);
        Console.WriteLine(e.StackTrace);
        Console.WriteLine(e.Source);

        // Assembly.GetTypes, called while the model is built, throws this when some types cannot
        // be loaded; its LoaderExceptions give the individual causes.
        if (e is ReflectionTypeLoadException)
        {
          ReflectionTypeLoadException rtle = (ReflectionTypeLoadException)e;
          Exception[] ers = rtle.LoaderExceptions;
          foreach(Exception er in ers)
          {
            Console.WriteLine(er.Message);
          }
        }
      }
    }

    private void processDir(String dir, ArrayList list)
    {
      // The pattern search lists only files directly in this directory, not in its subdirectories.
      String[] files = Directory.GetFiles(dir, "*.dll");
      if (files != null){
        foreach (String s in files)
          list.Add(loadAssembly(s));
      }
    }

    private Assembly loadAssembly(String path)
    {
      Assembly assembly = Assembly.LoadFrom(path);

      try
      {
        // to trigger the reference to another assembly it depends
        assembly.GetReferencedAssemblies();
      }
      catch (Exception)
      {
      }
      return assembly;
    }

    private void handleType(Type type, XmlElement element, XmlDocument xdoc, bool handleChild)
    {
    }
  }
}
