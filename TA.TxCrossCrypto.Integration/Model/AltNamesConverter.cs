using System.Collections.Generic;
using System.Linq;
using Processor.Interfaces.DTO.CertOperation.CreateCertificateRequest;
using TxCrossCrypto.Interface.Data.ReenroleManager;

namespace TA.TxCrossCrypto.Integration.Model
{
    public static class AltNamesConverter
    {
        /// <summary>
        /// The request's alternative names as the library takes them; none for null.
        /// </summary>
        public static List<SubjectAltName> ConvertAltNames(List<AltName> altNames) =>
            altNames?.Select(a => new SubjectAltName { Name = a.Name, Value = a.Value }).ToList() ?? new List<SubjectAltName>();
    }
}
