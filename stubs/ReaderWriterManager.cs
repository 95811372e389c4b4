// Stand-in for TORTEZA.ReaderManager and TORTEZA.WriterManager, the maker's loaders: each loads
// the assembly at the path given and creates the named class with the arguments. With no names
// (the settings decode to nothing here) the load fails and the caller logs it.
using System;
using System.Reflection;

namespace TORTEZA.ReaderManager
{
    public class ReaderManager
    {
        public object GetReader(string p_strDllPath, string p_strClassName, object[] p_objArgs)
        {
            return Activator.CreateInstance(Assembly.LoadFrom(p_strDllPath).GetType(p_strClassName, true), p_objArgs);
        }
    }
}

namespace TORTEZA.WriterManager
{
    public class WriterManager
    {
        public object GetWriter(string p_strDllPath, string p_strClassName, object[] p_objArgs)
        {
            return new TORTEZA.ReaderManager.ReaderManager().GetReader(p_strDllPath, p_strClassName, p_objArgs);
        }
    }
}
