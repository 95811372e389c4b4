// Stand-in for SYSLocalLibrary, the maker's resource library: ClassResourceManager reads the
// interface texts through System.Resources.ResourceManager from the resource named when it is made.
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace SYSLocalLibrary
{
    public class ClassResourceManager
    {
        private readonly ResourceManager m_objResourceManager;

        public ClassResourceManager(string p_strBaseName, Assembly p_objAssembly)
        {
            m_objResourceManager = new ResourceManager(p_strBaseName, p_objAssembly);
        }

        public string GetString(string p_strKey, string p_strCulture)
        {
            return m_objResourceManager.GetString(p_strKey, new CultureInfo(p_strCulture));
        }
    }
}
