/*
 * GetExtVersion request; adds nothing beyond its inherited base fields.
 */
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Initialization.GetExtVersion
{
    public class GetExtVersionInputDto: MinimalInputUniversalObjectDto
    {
    }
}
