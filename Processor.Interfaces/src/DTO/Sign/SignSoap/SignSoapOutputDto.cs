/*
 * SignSoap response; the signed output arrives in the inherited SignContent.
 */
using Processor.Interfaces.DTO.Sign.Common;

namespace Processor.Interfaces.DTO.Sign.SignSoap
{
    public class SignSoapOutputDto : SignResultDto
    {
    }
}
