/*
 * Bundles six values describing one component: a display name, a component name, an assembly name,
 * its runtime Type, and a location and size. The constructor fills all six, and every property can
 * still be changed afterwards, so one packet can be updated in place.
 */
namespace Lordavio.Designer.Common
{
    
    using System;

    public class ComponentPacket
    {

        private string FName;
        private string FComponentName;
        private string FAssemblyName;
        private string FLocation;
        private string FSize;
        private Type FComponentType;

        public string Name {
            get { return FName; }
            set { this.FName = value; }
        }

        public string ComponentName {
            get { return FComponentName; }
            set { FComponentName = value; }
        }

        public string AssemblyName {
            get { return FAssemblyName; }
            set { FAssemblyName = value; }
        }

        /// <summary>
        /// Location and Size are stored as strings exactly as given; nothing here parses or checks
        /// their format.
        /// </summary>
        public string Location {
            get { return FLocation; }
            set { this.FLocation = value; }
        }

        public string Size {
            get { return FSize; }
            set { FSize = value; }
        }

        public Type ComponentType {
            get { return FComponentType; }
            set { FComponentType = value; }
       }

        /// <summary>
        /// Note the parameter order: componentType comes fourth, ahead of location and size. Each
        /// value goes straight through its setter without any check, so null values are stored as
        /// they are.
        /// </summary>
        public ComponentPacket(string name, string compName, string assyName, Type componentType, string location, string size)
        {
            this.Name = name;
            this.ComponentName = compName;
            this.AssemblyName = assyName;
            this.ComponentType = componentType;
            this.Location = location;
            this.Size = size;
        }
    }
}
