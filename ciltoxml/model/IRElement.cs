/*
 * Lets each model node append its own XML element under a given parent.
 */
using System.Xml;

namespace ciltoxml.model
{
  public interface IRElement
  {
    void writeXML(XmlDocument xdoc, XmlElement parentElement);
  }
}
