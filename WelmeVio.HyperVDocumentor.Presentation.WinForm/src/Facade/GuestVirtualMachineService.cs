using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using WelmeVio.HyperVDocumentor.Business;
using WelmeVio.HyperVDocumentor.Persistance;

namespace WelmeVio.HyperVDocumentor.Facade
{
    public static class GuestVirtualMachineService
    {
        /// <summary>
        /// A configuration per XML file of the folder; "" reads those of this Hyper-V host.
        /// </summary>
        public static List<GuestVmConfig> GetGuestVmConfig(string folder)
        {
            List<GuestVmConfig> configs = new List<GuestVmConfig>();
            string[] files = Directory.GetFiles(folder == "" ? HyperVHost.VirtualMachinesFolder : folder, "*.xml");
            // In the order of their files, as Windows lists them.
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
                configs.Add(new GuestVmConfig(file));
            return configs;
        }

        /// <summary>
        /// A security settings file per XML file of the folder; "" reads those of this Hyper-V host.
        /// </summary>
        public static List<HostSecurityFile> GetHostSecuritySetting(string folder)
        {
            List<HostSecurityFile> files = new List<HostSecurityFile>();
            foreach (string file in Directory.GetFiles(folder == "" ? HyperVHost.StoreFolder : folder, "*.xml"))
                files.Add(new HostSecurityFile(file));
            return files;
        }

        /// <summary>
        /// Builds the report XML, HyperVReport with the host name, a VirtualMachine per configuration
        /// and, when security settings are given, HostSecurity with a File for each; each stylesheet
        /// turns it into HTML that takes the place of {Report} and {HostSecurityReport} in the template.
        /// </summary>
        public static string GenerateHtmlReport(List<GuestVmConfig> vms, List<HostSecurityFile> hostSecurity, XslCompiledTransform vmXslt, XslCompiledTransform hostXslt, string templateHtml, string hostName)
        {
            XmlDocument report = new XmlDocument();
            XmlElement root = (XmlElement)report.AppendChild(report.CreateElement("HyperVReport"));
            root.SetAttribute("host", hostName);
            foreach (GuestVmConfig vm in vms)
                root.AppendChild(report.CreateElement("VirtualMachine")).AppendChild(report.ImportNode(vm.Configuration.DocumentElement, true));
            string hostHtml = "";
            if (hostSecurity != null)
            {
                XmlNode security = root.AppendChild(report.CreateElement("HostSecurity"));
                foreach (HostSecurityFile file in hostSecurity)
                {
                    XmlElement element = report.CreateElement("File");
                    element.SetAttribute("name", file.FileName);
                    security.AppendChild(element).AppendChild(report.ImportNode(file.Content.DocumentElement, true));
                }
                hostHtml = Transform(hostXslt, report);
            }
            return templateHtml.Replace("{Report}", Transform(vmXslt, report)).Replace("{HostSecurityReport}", hostHtml);
        }

        private static string Transform(XslCompiledTransform xslt, XmlDocument report)
        {
            StringWriter html = new StringWriter();
            xslt.Transform(report, null, html);
            return html.ToString();
        }
    }
}
