/*
 * TokenGetCertificates request; adds nothing beyond its inherited base fields.
 */
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Token.TokenGetCertificates
{
    public class TokenGetCertificatesInputDto: MinimalInputUniversalObjectDto
    {
    }
}
