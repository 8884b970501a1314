/*
 * Reads the DcServiceName setting from the Processor configuration section, falling back to
 * "RefNetService" when the key is absent.
 */
using Microsoft.Extensions.Configuration;
using Processor.Interfaces;

namespace Processor
{
    public class Config : IConfig
    {
        private readonly IConfiguration _configuration;
        private const string NameOfBlock = "Processor";
        public string DcServiceName => _configuration.GetValue("DcServiceName", "RefNetService");

        public Config(IConfiguration configuration)
        {
            _configuration = configuration.GetSection(NameOfBlock);
        }
    }
}
