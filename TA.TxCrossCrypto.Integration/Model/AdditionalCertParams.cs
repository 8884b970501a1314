using Processor.Interfaces.DTO.BaseInfo;

namespace TA.TxCrossCrypto.Integration.Model
{
    /// <summary>
    /// The request's certificate checks.
    /// </summary>
    public class AdditionalCertParams
    {
        public bool CheckChain { get; set; }

        public bool CheckCrl { get; set; }

        public bool CheckTimeValidity { get; set; } = true;

        /// <summary>
        /// Only GOST certificates pass.
        /// </summary>
        public bool GostOnly { get; set; }

        /// <summary>
        /// The checks the request asks for; certificates of every algorithm unless gostOnly.
        /// </summary>
        public static AdditionalCertParams CreateDefaultInfoFromInputDto(MinimalInputUniversalObjectDto input, bool gostOnly = false)
        {
            return new AdditionalCertParams
            {
                CheckChain        = input.CheckChain,
                CheckCrl          = input.CheckCrl,
                CheckTimeValidity = input.CheckTimeValidity,
                GostOnly          = gostOnly
            };
        }
    }
}
