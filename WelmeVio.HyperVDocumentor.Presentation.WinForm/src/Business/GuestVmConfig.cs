using System.Xml;

namespace WelmeVio.HyperVDocumentor.Business
{
    /// <summary>
    /// The configuration of one guest virtual machine, as Hyper-V keeps it: an XML file whose
    /// configuration/properties/name is the machine's name.
    /// </summary>
    public class GuestVmConfig
    {
        public readonly XmlDocument Configuration = new XmlDocument();

        public GuestVmConfig(string file)
        {
            Configuration.Load(file);
            XmlNode name = Configuration.SelectSingleNode("/configuration/properties/name");
            if (name == null)
                throw new XmlException(file + " is not a virtual machine configuration");
            Name = name.InnerText.Trim();
        }

        public string Name { get; private set; }
    }
}
