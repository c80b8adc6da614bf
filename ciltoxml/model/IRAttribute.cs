/*
 * Writes one field of a type as an IRAttribute element, with its name, a simplified type name, its
 * static flag and its visibility.
 */
using System;
using System.Xml;
using System.Reflection;

namespace ciltoxml.model
{
  public class IRAttribute: IRElement
  {
    private FieldInfo _fieldInfo;

    public IRAttribute(FieldInfo field) 
    {
      _fieldInfo = field;
    }

    #region IRElement Members

    public void writeXML(XmlDocument xdoc, XmlElement parentElement){
      XmlElement elem = xdoc.CreateElement("IRAttribute");
      parentElement.AppendChild(elem);

      String typeName = XMLConstants.toCommonCodeType(_fieldInfo.FieldType);
      int genIndex = typeName.IndexOf("[]");
      // An array type such as System.Int32[] is written as type System.Int32 with typeModifier
      // "[]".
      if (genIndex > 0) {
          typeName = typeName.Substring(0, genIndex);
          elem.SetAttribute("typeModifier", "[]");
      }

      elem.SetAttribute("name", _fieldInfo.Name);
      String type = typeName;
      genIndex = typeName.IndexOf('`');
      if (genIndex > 0) {
          type = typeName.Substring(0, genIndex);
      }
      Type[] obt = _fieldInfo.FieldType.GetGenericArguments();
      // Generic arguments are appended by their short names, so a List<int> field becomes
      // System.Collections.Generic.List<Int32>.
      for (int j = 0; j < obt.Length; j++) {
          if (j == 0)
              type += "<";

          if (j > 0)
              type += ",";

          type += obt[j].Name;

          if (j == (obt.Length - 1))
              type += ">";
      }

      // getModelType turns nested-type '+' separators into dots.
      elem.SetAttribute("type", XMLConstants.getModelType(type));
      elem.SetAttribute("static", _fieldInfo.IsStatic.ToString());

      // Checks run in order and the first match wins; protected internal fields and other
      // unmatched cases fall through to package.
      if (_fieldInfo.IsPublic)
        elem.SetAttribute("visibility", "public");
      else if (_fieldInfo.IsPrivate)
        elem.SetAttribute("visibility", "private");
      else if (_fieldInfo.IsFamily)
        elem.SetAttribute("visibility", "protected");
      else if (_fieldInfo.IsAssembly)
        elem.SetAttribute("visibility", "internal");
      else
        elem.SetAttribute("visibility", "package");
    }
    #endregion
  }
}
