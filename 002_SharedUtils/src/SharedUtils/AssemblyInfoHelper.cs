using System;
using System.IO;
using System.Reflection;

namespace SharedUtils
{
    internal class AssemblyInfoHelper
    {
        public AssemblyInfoHelper(Assembly assembly)
        {
            if (assembly == null)
                throw new ArgumentNullException("assembly");
            this.assembly = assembly;
        }
        public string ProductTitle
        {
            get
            {
                return GetAttributeValue<AssemblyTitleAttribute>(a => a.Title, Path.GetFileNameWithoutExtension(assembly.CodeBase));
            }
        }
        public string Version
        {
            get
            {
                var ver = assembly.GetName().Version;
                // An assembly name without a version yields the fixed string below instead of
                // null.
                if (ver != null)
                    return ver.ToString();
                return "1.0.0.0";
            }
        }
        public string Description
        {
            get
            {
                return GetAttributeValue<AssemblyDescriptionAttribute>(a => a.Description);
            }
        }
        public string Product
        {
            get
            {
                return GetAttributeValue<AssemblyProductAttribute>(a => a.Product);
            }
        }
        public string Copyright
        {
            get
            {
                return GetAttributeValue<AssemblyCopyrightAttribute>(a => a.Copyright);
            }
        }
        public string Company
        {
            get
            {
                return GetAttributeValue<AssemblyCompanyAttribute>(a => a.Company);
            }
        }
        /// <summary>
        /// Only the first matching attribute is read. When none is present the result is
        /// defaultResult, which is null unless a caller passes one, and only ProductTitle does.
        /// </summary>
        protected string GetAttributeValue<TAttr>(Func<TAttr, string> resolveFunc, string defaultResult = null) where TAttr : Attribute
        {
            var attributes = assembly.GetCustomAttributes(typeof(TAttr), false);
            if (attributes.Length > 0)
            {
                return resolveFunc((TAttr)attributes[0]);
            }
            return defaultResult;
        }
        private readonly Assembly assembly;
    }
}
