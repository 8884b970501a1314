/*
 * TokenInitialize request; adds nothing beyond its inherited base fields.
 */
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Token.TokenInitialize
{
    public class TokenInitializeInputDto: MinimalInputUniversalObjectDto
    {
    }
}
