/*
 * Writes one property as an IRProperty element with getter and setter flags, a simplified type
 * name and a visibility taken from its accessors.
 */
using System;
using System.Xml;
using System.Reflection;
using ciltoxml.model;

namespace ciltoxml.model
{
  public class IRProperty:IRElement
  {
    private PropertyInfo _propertyInfo;

    public IRProperty(PropertyInfo pi)
    {
      _propertyInfo = pi;
    }
    #region IRElement Members

    public void writeXML(XmlDocument xdoc, XmlElement parentElement)
    {
      XmlElement elem = xdoc.CreateElement("IRProperty");
      parentElement.AppendChild(elem);
      elem.SetAttribute("name", _propertyInfo.Name);
      elem.SetAttribute("hasGetter", _propertyInfo.CanRead.ToString());
      elem.SetAttribute("hasSetter", _propertyInfo.CanWrite.ToString());
      
      // Unlike fields, the type name comes from Type.ToString, so int stays System.Int32 and no
      // keyword mapping applies.
      String typeName = _propertyInfo.PropertyType.ToString();
      int genIndex = typeName.IndexOf("[]");
      // An array such as System.String[] is written as System.String with typeModifier "[]".
      if (genIndex > 0) {
          typeName = typeName.Substring(0, genIndex);
          elem.SetAttribute("typeModifier", "[]");
      }

      genIndex = typeName.IndexOf('`');
      if (genIndex > 0) {
          typeName = typeName.Substring(0, genIndex);
      }

      Type[] obt = _propertyInfo.PropertyType.GetGenericArguments();
      // Generic arguments are re-added by short name after the backtick cut, so a List<int>
      // property gets System.Collections.Generic.List<Int32>.
      for (int j = 0; j < obt.Length; j++) {
          if (j == 0)
              typeName += "<";

          if (j > 0)
              typeName += ",";

          typeName += obt[j].Name;

          if (j == (obt.Length - 1))
              typeName += ">";
      }

      elem.SetAttribute("type", XMLConstants.getModelType(typeName));

      // GetAccessors without arguments returns only public accessors, so a property whose
      // accessors are all non-public has none and is written as package.
      MethodInfo[] accessors = _propertyInfo.GetAccessors();
      int max = accessors.Length;
      if (max > 0) {
          for (int i = 0; i < max; i++) {
              // Every pass reads accessors[0], so the visibility comes from the first accessor
              // returned.
              if (accessors[0] != null) {
                  MethodInfo mi = accessors[0];
                  if (mi.IsPublic)
                      elem.SetAttribute("visibility", "public");
                  else if (mi.IsPrivate)
                      elem.SetAttribute("visibility", "private");
                  else if (mi.IsFamily)
                      elem.SetAttribute("visibility", "protected");
                  else if (mi.IsAssembly)
                      elem.SetAttribute("visibility", "internal");
                  else
                      elem.SetAttribute("visibility", "package");
              }
              else
                  elem.SetAttribute("visibility", "package");
          }
      }
      else
          elem.SetAttribute("visibility", "package");
    }
    #endregion
  }

}
