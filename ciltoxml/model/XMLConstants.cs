/*
 * Holds the element, attribute, visibility and stereotype names used in the XML output, plus two
 * helpers that turn reflection types into the type strings written there.
 */
using System;

namespace ciltoxml.model
{
  public class XMLConstants
  {
    /// <summary>
    /// Element names for the output; NODE_ROOT is the document root and the others name package,
    /// class, member and type nodes.
    /// </summary>
    public const String NODE_ROOT      = "IRModel";
    public const String NODE_CLASS     = "IRClass";
    public const String NODE_PACKAGE   = "IRPackage";
    public const String NODE_OPERATION = "IROperation";
    public const String NODE_ATTRIBUTE = "IRAttribute";
    public const String NODE_PARAMETER = "IRParameter";
    public const String NODE_SUPERCLASSES = "SuperClasses";
    public const String NODE_SUPERINTERFACES = "SuperInterfaces";

    public const String NODE_IR_PROPERTY          = "IRProperty";
    public const String NODE_TEMPLATE_PARAMETER   = "IRTemplateParameter";
    public const String NODE_TYPE                 = "Type";

    public const String NODE_IR_STEREOTYPES   = "IRStereotypes";
    public const String NODE_IR_STEREOTYPE    = "IRStereotype";

    public const String ATTR_NAME          = "name";
    public const String ATTR_ABSTRACT      = "abstract";
    public const String ATTR_FINAL         = "final";
    public const String ATTR_VISIBILITY    = "visibility";
    public const String ATTR_TYPE          = "type";
    public const String ATTR_STATIC        = "static";
    public const String ATTR_IN            = "in";
    public const String ATTR_OUT           = "out";
    public const String ATTR_INITIAL_VALUE = "initialValue";
    public const String ATTR_DEFAULT_VALUE = "defaultValue";
    public const String ATTR_REF           = "ref";

    public const String ATTR_HAS_GETTER        = "hasGetter";
    public const String ATTR_HAS_SETTER        = "hasSetter";
    public const String ATTR_TEMPLATE_INFO     = "templateInfo";
    public const String ATTR_TYPE_MODIFIER     = "typeModifier";

    public const String ATTR_VALUE = "value";

    /// <summary>
    /// Visibility strings, matching the literal values the model writers set.
    /// </summary>
    public const String VIS_UNSPECIFIED = "Unspecified";
    public const String VIS_PRIVATE     = "private";
    public const String VIS_PACKAGE     = "package";
    public const String VIS_PUBLIC      = "public";
    public const String VIS_PROTECTED   = "protected";
    public const String VIS_INTERNAL    = "internal";

    public const String STEREOTYPE_INTERFACE = "interface";
    public const String STEREOTYPE_STRUCT = "struct";

    public const String E = "a";

    /// <summary>
    /// Replaces each '+' with '.', so a nested type name Outer+Inner becomes Outer.Inner; null and
    /// empty strings are returned as given.
    /// </summary>
    public static String getModelType(String type) {
        if (type != null && type.Length > 0)
            return type.Replace('+', '.');

        return type;
    }

    /// <summary>
    /// Maps a type to the name written in the XML: listed primitives, void, decimal and string
    /// become C# keywords, a type without a full name uses its ToString text, and anything else
    /// keeps its full name.
    /// </summary>
    public static String toCommonCodeType(Type type)
    {
      // Primitives not listed below, such as System.UInt32 or System.IntPtr, keep their full
      // names.
      if (type.IsPrimitive)
      {
        // Compared by full name, so System.Int32 becomes int and System.Single becomes float.
        String s = type.FullName;
        // from mscorlib
        if (s == "System.Int32")
          s = "int";
        else if (s == "System.Int64")
          s = "long";
        else if (s == "System.Int16")
          s = "short";
        else if (s == "System.Boolean")
          s = "bool";
        else if (s == "System.Double")
          s = "double";
        else if (s == "System.Char")
          s = "char";
        else if (s == "System.String")
          s = "string";
        else if (s == "System.Byte")
          s = "byte";
        else if (s == "System.Decimal")
          s = "decimal";
        else if (s == "System.Single")
          s = "float";

        // Decimal and String are not CLR primitives, so the branches after this return map them; a
        // generic parameter T has no FullName and is written through ToString as T.
        return s;
      }
      else if (type.FullName == "System.Void")
        return "void";
      else if (type.FullName == "System.Decimal")
        return "decimal";
      else if (type.FullName == "System.String")
        return "string";
      else if (type.FullName == null || type.FullName == "")
        return type.ToString();
      else
        return type.FullName;
    }
  }
}
