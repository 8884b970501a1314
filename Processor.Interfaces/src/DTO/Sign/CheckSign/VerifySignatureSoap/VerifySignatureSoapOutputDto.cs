/*
 * VerifySignatureSoap response; reuses CheckSignBaseDto's signature count, overall result and
 * per-signature list.
 */
using Processor.Interfaces.DTO.Sign.Common;

namespace Processor.Interfaces.DTO.Sign.CheckSign.VerifySignatureSoap
{
    public class VerifySignatureSoapOutputDto : CheckSignBaseDto
    {
    }
}
