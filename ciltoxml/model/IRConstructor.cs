/*
 * Writes one constructor as an IROperation element named after its class, with final, static and
 * visibility flags and one IRParameter per parameter.
 */
using System;
using System.Xml;
using System.Reflection;
using ciltoxml.model;

namespace ciltoxml.model
{
  public class IRConstructor: IRElement
  {
    private ConstructorInfo _constructorInfo;
    private String _classname;

    public IRConstructor(ConstructorInfo constructor, String classname)
    {
      _constructorInfo = constructor;
      _classname = classname;
    }

    public void writeXML(XmlDocument xdoc, XmlElement parentElement)
    {
      XmlElement elem = xdoc.CreateElement("IROperation");
      parentElement.AppendChild(elem);
      // The stored class name already has its generic arity suffix removed, so a constructor of
      // List`1 is named List.
      elem.SetAttribute("name", _classname);
      // Final unless it can be overridden, the same convention IROperation uses.
      elem.SetAttribute("final", (!_constructorInfo.IsVirtual || _constructorInfo.IsFinal).ToString());
      elem.SetAttribute("static", _constructorInfo.IsStatic + "");

      // Checks run in order and the first match wins; protected internal constructors and other
      // unmatched cases become package.
      if (_constructorInfo.IsPublic)
        elem.SetAttribute("visibility", "public");
      else if (_constructorInfo.IsPrivate)
        elem.SetAttribute("visibility", "private");
      else if (_constructorInfo.IsFamily)
        elem.SetAttribute("visibility", "protected");
      else if (_constructorInfo.IsAssembly)
        elem.SetAttribute("visibility", "internal");
      else
        elem.SetAttribute("visibility", "package");

      ParameterInfo[] plist = _constructorInfo.GetParameters();
      if (plist != null && plist.Length > 0)
      {
        int max = plist.Length;
        // from beginning
        for (int i = 0; i < max; i++)
        writeParameter(xdoc, elem, plist[i], "");
      }
    }

    /// <summary>
    /// Parameter types go through toCommonCodeType only, so nested-type '+' separators are kept
    /// here, unlike in IROperation.
    /// </summary>
    private void writeParameter(XmlDocument xdoc, XmlElement parentElement, ParameterInfo pi, String s)
    {
      XmlElement elem = xdoc.CreateElement("IRParameter");
      parentElement.AppendChild(elem);
      elem.SetAttribute("name", pi.Name);
      elem.SetAttribute("type", XMLConstants.toCommonCodeType(pi.ParameterType));
      // A parameter without a default value reports DBNull, whose ToString is empty, so such
      // parameters get an empty initialValue.
      elem.SetAttribute("initialValue", pi.DefaultValue != null ? pi.DefaultValue.ToString() : "");
    }
  }
}
