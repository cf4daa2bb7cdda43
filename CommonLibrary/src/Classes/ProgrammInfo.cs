using System;
using System.Reflection;

namespace CommonLibrary.Classes
{
    /// <summary>
    /// The product name and version of the running program.
    /// </summary>
    public class ProgrammInfo
    {
        public static ProgrammInfo Instance { get; set; }

        public string Product { get; private set; }
        public string Version { get; private set; }

        /// <summary>
        /// Read from the assembly of the program's main form: its product attribute (else its
        /// name) and its version.
        /// </summary>
        public ProgrammInfo(Assembly assembly)
        {
            var product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            Product = product != null ? product.Product : assembly.GetName().Name;
            Version = assembly.GetName().Version.ToString();
        }
    }
}
