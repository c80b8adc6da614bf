/*
 * A namespace segment in the package tree, holding IRClass objects and child packages in one list.
 * The constructor turns a dotted name into a chain of nested packages, one per segment, and
 * getIRPackageByName walks that chain segment by segment, creating the missing part, so repeated
 * lookups of one namespace reach the same package.
 */
using System;
using System.Xml;
using System.Collections;

namespace ciltoxml.model
{
  public class IRPackage:IRContainer, IRElement
  {
    // can contain IRClass, subpackage
    protected ArrayList _irContainer = new ArrayList();

    public IRPackage(IRModel model, String fullname)
    {
      // extract the name
      if (fullname != null)
      {
        // Only the first segment is kept as this package's name; the rest becomes a child built
        // recursively, so A.B.C gives A containing B containing C.
        int pos = fullname.IndexOf('.');
        String name = fullname;
        String child = null;
        if (pos >= 0)
        {
          name = fullname.Substring(0, pos);
          child = fullname.Substring(pos + 1);
        }
        setName(name);

        if (child != null)
        {
          IRPackage c = new IRPackage(model, child);
          _irContainer.Add(c);
        }
      }
      else
        setName("ROOT");
    }

    public IRPackage getIRPackageByName(IRModel model, String fullname)
    {
      int pos = fullname.IndexOf('.');
      String name = fullname;
      String child = null;
      if (pos >= 0)
      {
        name = fullname.Substring(0, pos);
        child = fullname.Substring(pos + 1);
      }

      foreach (Object o in _irContainer)
      {
        if (o is IRPackage)
        {
          IRPackage ip = (IRPackage)o;
          if (ip.getName() == name)
          {
            if (child != null)
              return ip.getIRPackageByName(model, child);
            else
              return ip;
          }
        }
      }

      // not found, create a new one
      IRPackage newP = new IRPackage(model, fullname);
      // The new package already contains the chain for the remaining segments, so the second
      // search below finds it and descends into that chain; for A.B.C on an empty root it builds
      // A, B and C and returns C.
      _irContainer.Add(newP);

      foreach (Object o in _irContainer)
      {
        if (o is IRPackage)
        {
          IRPackage ip = (IRPackage)o;
          if (ip.getName() == name)
          {
            if (child != null)
              return ip.getIRPackageByName(model, child);
            else
              return ip;
          }
        }
      }

      return newP;
    }

    public void addIRClass(IRClass c)
    {
      _irContainer.Add(c);
    }

    public void writeXML(XmlDocument xdoc, XmlElement parentElement)
    {
      XmlElement elem = xdoc.CreateElement(XMLConstants.NODE_PACKAGE);
      parentElement.AppendChild(elem);
      elem.SetAttribute("name", getName());

      if (_irContainer.Count > 0)
      {
        foreach (IRElement irElement in _irContainer)
        {
          irElement.writeXML(xdoc, elem);
        }
      }
    }
  }
}
