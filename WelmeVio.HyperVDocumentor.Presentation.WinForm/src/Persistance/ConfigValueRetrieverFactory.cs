/*
 * Each call returns a new WmiConfigValueRetriever whatever type is passed; WMI is the enum's only
 * member.
 */
namespace WelmeVio.HyperVDocumentor.Persistance
{
    public enum ConfigValueRetrieverTypeEnum
    {
        WMI
    }

    public static class ConfigValueRetrieverFactory
    {
        public static IConfigValueRetriever GetRetierver(ConfigValueRetrieverTypeEnum type)
        {
            return new WmiConfigValueRetriever();
        }
    }
}
