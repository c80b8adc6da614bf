/*
 * Writes one method as an IROperation element with its name, return type, final, abstract, static
 * and visibility flags, followed by one IRParameter per parameter.
 */
using System;
using System.Xml;
using System.Reflection;

namespace ciltoxml.model
{
  public class IROperation: IRElement
  {
    private MethodInfo _methodInfo;

    public IROperation(MethodInfo method)
    {
      _methodInfo = method;
    }

    public void writeXML(XmlDocument xdoc, XmlElement parentElement)
    {
      XmlElement elem = xdoc.CreateElement("IROperation");
      parentElement.AppendChild(elem);
      elem.SetAttribute("name", _methodInfo.Name);
      // Non-virtual methods and sealed overrides count as final; an overridable virtual method
      // gives False.
      elem.SetAttribute("final", (!_methodInfo.IsVirtual || _methodInfo.IsFinal).ToString());
      elem.SetAttribute("type", XMLConstants.getModelType(XMLConstants.toCommonCodeType(_methodInfo.ReturnType)));

      // Methods declared on an interface are always written with abstract False.
      if (_methodInfo.DeclaringType.IsInterface)
        elem.SetAttribute("abstract", "false");
      else
        elem.SetAttribute("abstract", _methodInfo.IsAbstract + "");

      elem.SetAttribute("static", _methodInfo.IsStatic + "");
      // Checks run in order and the first match wins; protected internal methods and other
      // unmatched cases become package.
      if (_methodInfo.IsPublic)
        elem.SetAttribute("visibility", "public");
      else if (_methodInfo.IsPrivate)
        elem.SetAttribute("visibility", "private");
      else if (_methodInfo.IsFamily)
        elem.SetAttribute("visibility", "protected");
      else if (_methodInfo.IsAssembly)
        elem.SetAttribute("visibility", "internal");
      else
        elem.SetAttribute("visibility", "package");

      ParameterInfo[] plist = _methodInfo.GetParameters();
      if (plist != null && plist.Length > 0){
        int max = plist.Length;
        // from beginning
        for (int i = 0; i < max; i++)
          writeParameter(xdoc, elem, plist[i], "");
      }
    }

    private void writeParameter(XmlDocument xdoc, XmlElement parentElement, ParameterInfo pi, String s)
    {
      XmlElement elem = xdoc.CreateElement("IRParameter");
      parentElement.AppendChild(elem);
      elem.SetAttribute("name", pi.Name);
      // Parameter types get keywords for common primitives and have '+' turned into '.', so
      // Outer+Inner becomes Outer.Inner.
      elem.SetAttribute("type", XMLConstants.getModelType(XMLConstants.toCommonCodeType(pi.ParameterType)));
      // Without a default value, DefaultValue is DBNull, which prints as an empty string.
      elem.SetAttribute("initialValue", pi.DefaultValue != null ? pi.DefaultValue.ToString() : "");
    }
  }
}
