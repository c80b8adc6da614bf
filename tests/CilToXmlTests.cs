/*
 * Runs ciltoxml.exe under Mono and checks the XML model it writes. The types in Tests.Sample are
 * the input: they are compiled into Tests.dll, which the first test converts. Convert passes an
 * output path in the temp folder, requires the tool to print "OK", and then loads and removes the
 * file. Named finds elements by element name and name attribute at any depth.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests.Sample
{
    /// <summary>
    /// Each member kind is checked below: a field, a read-write and a get-only property, a
    /// constructor, a non-virtual and a virtual method, and a nested class.
    /// </summary>
    public class Outer
    {
        public long Count;
        public string Name { get; set; }
        public int Size { get { return (int)Count; } }
        public Outer(int count) { Count = count; }
        public void Run(string what) { }
        public virtual void Stop() { }
        public class Inner { }
    }

    /// <summary>
    /// Supplies a constrained generic parameter, which the tool writes as IRTemplateParameter.
    /// </summary>
    public class Box<T> where T : IComparable<T>
    {
        public T Item;
    }
}

namespace Tests
{
    public class CilToXmlTests
    {
        /// <summary>
        /// Descendants searches every depth, so callers use Single where exactly one match must
        /// exist.
        /// </summary>
        static XElement[] Named(XContainer root, string element, string name) =>
            root.Descendants().Where(e => e.Name == element && (string)e.Attribute("name") == name).ToArray();

        static XDocument Convert(string input)
        {
            string xml = Path.GetTempFileName();
            Assert.Equal("OK", Programs.Run("ciltoxml.exe", input, xml).Trim());
            var doc = XDocument.Load(xml);
            File.Delete(xml);
            return doc;
        }

        [Fact]
        public void WritesAnAssemblyAsIRModel()
        {
            var doc = Convert(Path.Combine(Programs.Dir, "Tests.dll"));

            // The namespace Tests.Sample becomes package Sample inside package Tests, under a root
            // package named ROOT.
            var sample = Named(doc, "IRPackage", "Sample").Single();
            Assert.Equal("Tests", (string)sample.Parent.Attribute("name"));
            Assert.Equal("ROOT", (string)sample.Parent.Parent.Attribute("name"));

            var outer = Named(sample, "IRClass", "Outer").Single();
            // The field's type is written as the keyword "long", while the Name property below
            // gets the full name "System.String".
            Assert.Equal("long", (string)Named(outer, "IRAttribute", "Count").Single().Attribute("type"));
            var name = Named(outer, "IRProperty", "Name").Single();
            Assert.Equal(new[] { "True", "True", "System.String" },
                new[] { "hasGetter", "hasSetter", "type" }.Select(a => (string)name.Attribute(a)));
            // Size has only a getter, so hasSetter is "False".
            Assert.Equal("False", (string)Named(outer, "IRProperty", "Size").Single().Attribute("hasSetter"));
            Assert.Equal("string", (string)Named(outer, "IROperation", "Run").Single().Element("IRParameter").Attribute("type"));
            // The constructor appears as an IROperation named after its class, with its parameter
            // name kept.
            Assert.Equal("count", (string)Named(outer, "IROperation", "Outer").Single().Element("IRParameter").Attribute("name"));
            Assert.Single(Named(outer, "IRClass", "Inner"));
            // final is "True" for the non-virtual Run and for the constructor, and "False" for the
            // virtual Stop.
            Assert.Equal(new[] { "True", "False", "True" },
                new[] { "Run", "Stop", "Outer" }.Select(m => (string)Named(outer, "IROperation", m).Single().Attribute("final")));

            var template = Named(sample, "IRClass", "Box").Single().Element("IRTemplateParameter");
            Assert.Equal("T", (string)template.Attribute("name"));
            // The constraint is written as a generic type that uses the parameter's own name.
            Assert.Equal("System.IComparable<T>", (string)template.Attribute("type"));
        }

        [Fact]
        public void WritesEveryAssemblyOfAFolder()
        {
            // Builds a fresh folder holding two assemblies and one text file. Convert still
            // requires "OK", so the non-assembly file must not make the run fail.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            foreach (string dll in new[] { "Lordavio.Attributes.dll", "Lordavio.Designer.Common.dll" })
                File.Copy(Path.Combine(Programs.Dir, dll), Path.Combine(dir, dll));
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "not a dll");

            var doc = Convert(dir);
            Directory.Delete(dir, true);

            // As with Tests.Sample, the last namespace segment names the package:
            // Lordavio.Attributes becomes Attributes.
            Assert.Single(Named(Named(doc, "IRPackage", "Attributes").Single(), "IRClass", "CxComponentNameAttribute"));
            Assert.Single(Named(Named(doc, "IRPackage", "Common").Single(), "IRClass", "ComponentPacket"));
        }

        [Fact]
        public void ChecksAndRefusesBadInput()
        {
            // A single "check" argument prints OK, and three arguments print FAIL.
            Assert.Equal("OK", Programs.Run("ciltoxml.exe", "check").Trim());
            Assert.Equal("FAIL", Programs.Run("ciltoxml.exe", "a", "b", "c").Trim());

            string notAssembly = Path.GetTempFileName();
            File.WriteAllText(notAssembly, "plain text");
            // Only the start of the output is checked. On a non-assembly input, no output file may
            // be left behind.
            Assert.StartsWith("FAIL", Programs.Run("ciltoxml.exe", notAssembly, notAssembly + ".xml"));
            Assert.False(File.Exists(notAssembly + ".xml"));
            File.Delete(notAssembly);
        }
    }
}
