using System.IO;
using System.Xml;

namespace WelmeVio.HyperVDocumentor.Business
{
    /// <summary>
    /// A security settings file of the Hyper-V host, such as its authorization store
    /// InitialStore.xml, with the roles and their members.
    /// </summary>
    public class HostSecurityFile
    {
        public readonly string FileName;
        public readonly XmlDocument Content = new XmlDocument();

        public HostSecurityFile(string file)
        {
            FileName = Path.GetFileName(file);
            Content.Load(file);
        }
    }
}
