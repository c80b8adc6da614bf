/*
 * Represents one type as an IRClass element. The constructor that takes the model first registers
 * the instance with the package named after the type's namespace, or with the root package, then
 * reflects over the type's declared properties, fields, nested types, methods and public
 * constructors into an ordered child list. Nested types become child IRClass objects through the
 * second constructor, which skips package registration. writeXML later emits the base class,
 * implemented interfaces, stereotypes and generic parameters before asking each child, in list
 * order, to write itself.
 */
using System;
using System.Xml;
using System.Collections;
using System.Reflection;
using ciltoxml.model;

namespace ciltoxml.model
{
  public class IRClass:IRContainer, IRElement
  {
    private Type _type = null;
    /// <summary>
    /// Holds IRElement objects in the order initMember adds them: properties, fields, nested types,
    /// methods, then constructors; writeXML emits them in this order.
    /// </summary>
    private ArrayList _child = new ArrayList();

    public IRClass(IRModel irModel, Type type)
    {
      _type = type;

      if (type.Namespace != null && type.Namespace.Length > 0)
      {
        IRPackage irPackage = irModel.getIRPackageByName(type.Namespace);
        irPackage.addIRClass(this);
      }
      else
      { // handle the ROOT package
        irModel._rootPackage.addIRClass(this);
      }

      initMember();
    }

    /// <summary>
    /// Used for nested types: the instance is added only to its outer class's child list, not to
    /// any package.
    /// </summary>
    public IRClass(Type type, String unused)
    {
      _type = type;
      initMember();
    }

    private void initMember()
    {
      // ok, need to handle the templated class
      String name = _type.Name;
      // Generic type names carry an arity suffix, so Dictionary`2 is stored as Dictionary; that
      // trimmed name is also passed to each constructor.
      int genIndex = _type.Name.IndexOf('`');
      if (genIndex > 0)
      {
        name = name.Substring(0, genIndex);
      }
      setName(name);

      // handle the properties first as a marker
      ArrayList list = new ArrayList();
      PropertyInfo[] properties = _type.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance |  BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
      int max = properties.Length;
      for (int i = 0; i < max; i++)
      {
        PropertyInfo pi = properties[i];
        handleProperty(pi);
        // Property types are collected so that fields of the same type can be skipped below.
        list.Add(pi.PropertyType);
      }

      // then, the fields or attributes
      FieldInfo[] fields = _type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
      max = fields.Length;
      for (int i = 0; i < max; i++)
      {
        FieldInfo fi = fields[i];
        if (fi.Name.StartsWith("<>")) {      // starts with <> is fields of event declared in C#
            continue;
        }
        // Any field whose type equals the type of any property of this class is left out, not only
        // a property's own backing field.
        if (!list.Contains(fi.FieldType))
        {
          handleField(fi);
        }
      }

      Type[] types = _type.GetNestedTypes(BindingFlags.DeclaredOnly | BindingFlags.Instance |  BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
      max = types.Length;
      for (int i = 0; i < max; i++)
      {
        Type t = types[i];
        handleType(t);
      }

      MethodInfo[] methods = _type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
      max = methods.Length;
      for (int i = 0; i < max; i++)
      {
        MethodInfo method = methods[i];
        // A method is skipped only when its name starts with '<' and has a '>' after the first
        // character; every other name passes.
        if (!method.Name.StartsWith("<")
            || method.Name.IndexOf(">") <= 0)
        { // filter out such as <AssemblyInfo>b__0
          // Property get and set accessors are already represented by IRProperty, so they are not
          // written again as operations.
          if (!isPropertyMethod(properties, method.Name))
          {
            handleMethod(method);
          }
        }
      }

      // handle constructors as well. But, note the constructor never be inherited
      ConstructorInfo[] constructors = _type.GetConstructors();
      max = constructors.Length;
      // GetConstructors without flags returns only public instance constructors, so private and
      // static constructors are not listed.
      for (int i = 0; i < max; i++)
      {
        ConstructorInfo c = constructors[i];
        handleConstructor(c, name);
      }
    }

    /// <summary>
    /// Returns true when the name equals any accessor name of any given property; GetAccessors
    /// without arguments reports only public accessors, so non-public accessor methods still pass
    /// as operations.
    /// </summary>
    private bool isPropertyMethod(PropertyInfo[] properties, String methodName)
    {
      int max = properties.Length;
      for (int i = 0; i < max; i++)
      {
        MethodInfo[] mis = properties[i].GetAccessors();

        int max2 = mis.Length;
        for (int j = 0; j < max2; j++)
        {
          if (methodName.Equals(mis[j].Name))
            return true;
        }
      }
      return false;
    }

    private void handleType(Type type)
    {

      IRClass c = new IRClass(type, "");
      _child.Add(c);
    }

    private void handleMethod(MethodInfo method)
    {
      IROperation op = new IROperation(method);
      _child.Add(op);
    }

    private void handleConstructor(ConstructorInfo constructor, String classname)
    {
      IRConstructor c = new IRConstructor(constructor, classname);
      _child.Add(c);
    }

    private void handleField(FieldInfo field)
    {
      IRAttribute attr = new IRAttribute(field);
      _child.Add(attr);
    }

    private void handleProperty(PropertyInfo property)
    {
      IRProperty attr = new IRProperty(property);
      _child.Add(attr);
    }

    public void writeXML(XmlDocument xdoc, XmlElement parentElement)
    {
      XmlElement elem = xdoc.CreateElement(XMLConstants.NODE_CLASS);
      parentElement.AppendChild(elem);

      // handle super classes and interfaces
      writeSuperClassesXML(xdoc, elem);
      writeSuperInterfaceXML(xdoc, elem);

      bool isInterface = false;

      elem.SetAttribute("name", getName());

      // Enums get a stereotype attribute, while structs and interfaces get an IRStereotypes child
      // element through setStereotype.
      if (_type.IsEnum) {
        elem.SetAttribute("stereotype", "enum");
      }

      // A sealed value type that is neither an enum nor a primitive is written as a struct.
      if (_type.IsValueType && !_type.IsEnum && _type.IsSealed && !_type.IsPrimitive)
        setStereotype(xdoc, elem, XMLConstants.STEREOTYPE_STRUCT);

      if (_type.IsInterface) {
        setStereotype(xdoc, elem, XMLConstants.STEREOTYPE_INTERFACE);
        isInterface = true;
      }

      // Type.IsPublic is false for nested types, so every nested class, even a public one, is
      // written with package visibility.
      if (_type.IsPublic) {
        elem.SetAttribute("visibility", "public");
      } else {
        elem.SetAttribute("visibility", "package");
      }

      // Interfaces get no abstract attribute at all.
      if (!isInterface)
        elem.SetAttribute("abstract", _type.IsAbstract.ToString());

      // for template parameters
      Type[] tbt = _type.GetGenericArguments();
      for (int i = 0; i < tbt.Length; i++) {   // this is to handle <T>, <V> ...for generic classes
          XmlElement templateNode = xdoc.CreateElement(XMLConstants.NODE_TEMPLATE_PARAMETER);
          elem.AppendChild(templateNode);
          templateNode.SetAttribute("name", tbt[i].Name);

          Type[] interfaces = tbt[i].GetInterfaces();
          object[] attributes = tbt[i].GetCustomAttributes(true);
          // A parameter gets a constraint type only when it implements interfaces; one with only a
          // base class constraint or custom attributes gets an empty type.
          if (tbt[i].BaseType != typeof(object) || interfaces.Length + attributes.Length > 0) { // handle the ones having extends
              if (interfaces.Length > 0) {
                  // The type attribute is overwritten for each interface, so the last one returned
                  // wins; for T : IComparable<T> the value is System.IComparable<T>.
                  for (int j = 0; j < interfaces.Length; j++) {
                      String fullName = interfaces[j].Name;
                      String templateParamName = "";
                      String templateParamName2 = "";
                      int index = fullName.IndexOf('`');
                      if (index > 0) {
                          fullName = fullName.Substring(0, index);
                          Type[] obt = interfaces[j].GetGenericArguments();
                          for (int k = 0; k < obt.Length; k++) {
                              if (k > 0 && templateParamName2.Length > 0)
                                  templateParamName2 += ",";

                              templateParamName2 += obt[k].Name;
                          }
                      }

                      templateParamName = interfaces[j].Namespace + "." + fullName;
                      if (templateParamName2 != null && templateParamName2.Length > 0)
                          templateParamName += "<" + templateParamName2 + ">";

                      if (templateParamName != null && templateParamName.Length > 0) {
                          templateNode.SetAttribute("type", templateParamName);
                      } else {
                          templateNode.SetAttribute("type", "");
                      }
                  }
              } else {
                  templateNode.SetAttribute("type", "");
              }
          } else {
              templateNode.SetAttribute("type", "");
          }
      }

      if (_child.Count > 0)
      {
        foreach (IRElement irElement in _child)
          irElement.writeXML(xdoc, elem);
      }
    }

    /// <summary>
    /// Wraps a single IRStereotype carrying the given value in a new IRStereotypes element.
    /// </summary>
    private void setStereotype(XmlDocument xdoc, XmlElement elem, String stereotype)
    {
      XmlElement se = xdoc.CreateElement("IRStereotypes");
      elem.AppendChild(se);
      XmlElement c = xdoc.CreateElement("IRStereotype");
      se.AppendChild(c);
      c.SetAttribute(XMLConstants.ATTR_VALUE, stereotype);
    }

    private void writeSuperClassesXML(XmlDocument xdoc, XmlElement parentElement){
      // Nothing is written for classes deriving directly from System.Object or having no base
      // type, such as interfaces.
      if (_type.BaseType != null && _type.BaseType != Type.GetType("System.Object"))
      {
        XmlElement elem = xdoc.CreateElement(XMLConstants.NODE_SUPERCLASSES);
        parentElement.AppendChild(elem);

        XmlElement e1 = xdoc.CreateElement(XMLConstants.NODE_TYPE);
        elem.AppendChild(e1);
        // A base type built on open generic parameters, as in class Foo<T> : Bar<T>, has no
        // FullName, so its ToString text up to the backtick is used.
        if (_type.BaseType.FullName == null || _type.BaseType.FullName.Length == 0) {
            String name = XMLConstants.toCommonCodeType(_type.BaseType);
            int genIndex = name.IndexOf('`');
            if (genIndex > 0) {
                name = name.Substring(0, genIndex);
            }
            e1.SetAttribute("name", name);
        } else
            e1.SetAttribute("name", getClassName(_type.BaseType.FullName));

        //for handling templated class
        String templateInfo = "";
        Type[] obt = _type.BaseType.GetGenericArguments();
        // Argument names are concatenated without a separator: a base Pair<K,V> gives templateInfo
        // KV.
        for (int i = 0; i < obt.Length; i++) {
            templateInfo += obt[i].Name;
        }
        if (templateInfo != null && templateInfo.Length > 0) {
            e1.SetAttribute("templateInfo", templateInfo);
        }
      }
    }

    private void writeSuperInterfaceXML(XmlDocument xdoc, XmlElement parentElement)
    {
      // The topmost class below System.Object in this type's chain; an interface whose full name
      // equals it is not written.
      Type root = getRootParentType(_type);
      Type[] interfaces = _type.GetInterfaces();

      if (interfaces != null && interfaces.Length > 0)
      {
        XmlElement elem = xdoc.CreateElement(XMLConstants.NODE_SUPERINTERFACES);
        parentElement.AppendChild(elem);

        int max = interfaces.Length;
        for (int i = 0; i < max; i++)
        {
          // Interfaces already implemented by any base class are skipped, so only ones added at
          // this level are listed; the SuperInterfaces element stays even if every entry is
          // skipped.
          if (!parentsHasInterface(_type, interfaces[i].FullName) 
              && interfaces[i].FullName != root.FullName) {
            XmlElement e1 = xdoc.CreateElement(XMLConstants.NODE_TYPE);
            elem.AppendChild(e1);
            e1.SetAttribute("name", getClassName(interfaces[i].FullName));
            try {
                Type[] obt = interfaces[i].GetGenericArguments();
                // Each argument overwrites templateInfo, leaving the name of the last one.
                for (int j = 0; j < obt.Length; j++) {
                    e1.SetAttribute("templateInfo", obt[j].Name);
                }
            } catch (Exception) {
            }
          }
        }
      }
    }

    /// <summary>
    /// Walks the base class chain upward and returns true at the first ancestor whose GetInterface
    /// finds the name; a null or blank name returns false.
    /// </summary>
    private bool parentsHasInterface(Type type, String fullName)
    {
      Type baseType = type.BaseType;
      if (baseType != null && fullName != null && fullName.Trim().Length > 0)
      {
        Type ret = baseType.GetInterface(fullName);
        if (ret != null)
          return true;
        else
          return parentsHasInterface(baseType, fullName);
      }
      return false;
    }

    /// <summary>
    /// For C : B : A : object it recurses from C to B to A and returns A; a type with no base, or
    /// with object as its base, returns itself.
    /// </summary>
    private Type getRootParentType(Type childType)
    {
      if (childType != null) {
          Type t = childType.BaseType;
          if (t != null) {
              if (t != Type.GetType("System.Object")) {
                  return getRootParentType(t);
              }

              return childType;
          }

          return childType;
      }

      return childType;
    }

    /// <summary>
    /// Cuts the name at the first backtick, then at the first '&lt;', so
    /// System.Collections.Generic.IList`1 becomes System.Collections.Generic.IList; null or empty
    /// input is returned unchanged.
    /// </summary>
    private String getClassName(String fullName) {
        String s = fullName;
        if (s != null && s.Length > 0) {
            int index = s.IndexOf('`');
            if (index > 0) {
                s = fullName.Substring(0, index);
            }

            index = s.IndexOf('<');
            if (index > 0) {
                s = s.Substring(0, index);
            }
        }

        return s;
    }
  }
}
