/*
 * Builds the package tree from assemblies: each top-level type becomes an IRClass that registers
 * itself under its namespace package, and writeXML emits that tree beneath an IRModel root
 * element.
 */
using System;
using System.Xml;
using System.Reflection;

namespace ciltoxml.model
{
  public class IRModel
  {
    public IRPackage _rootPackage;

    public IRModel(Assembly[] assemblies)
    {
      // The root package, named ROOT, receives types without a namespace.
      _rootPackage = new IRPackage(this, null);

      foreach (Assembly assembly in assemblies)
      {
        // handle both public and non-public Types
        Type[] types = assembly.GetTypes();
        if (types != null && types.Length > 0)
        {
          int max2 = types.Length;
          for (int j = 0; j < max2; j++)
          {
            // Nested types of every accessibility are skipped here because their outer IRClass
            // adds them as children.
            if (!types[j].IsNestedPrivate
              && !types[j].IsNestedPublic
              && !types[j].IsNestedAssembly
              && !types[j].IsNestedFamANDAssem
              && !types[j].IsNestedFamily
              && !types[j].IsNestedFamORAssem)
            {
              new IRClass(this, types[j]);
            }
          }
        }
      }
    }

    public IRPackage getIRPackageByName(String name)
    {
      return _rootPackage.getIRPackageByName(this, name);
    }

    public void writeXML(XmlDocument xdoc)
    {
      XmlElement elem = xdoc.CreateElement(XMLConstants.NODE_ROOT);
      xdoc.AppendChild(elem);

      _rootPackage.writeXML(xdoc, elem);
    }
  }
}
