/*
 * Base for model nodes that carry a name, which subclasses set through setName.
 */
using System;

namespace ciltoxml.model
{
  public abstract class IRContainer
  {
    private String _name;
    public IRContainer()
    {}

    protected void setName(String name)
    {
      _name = name;
    }

    public String getName()
    {
      return _name;
    }
  }
}
