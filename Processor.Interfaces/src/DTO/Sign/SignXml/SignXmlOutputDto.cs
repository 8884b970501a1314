/*
 * SignXml response; inherits its only field, SignContent, from SignResultDto.
 */
using Processor.Interfaces.DTO.Sign.Common;

namespace Processor.Interfaces.DTO.Sign.SignXml
{
    public class SignXmlOutputDto : SignResultDto
    {
    }
}
