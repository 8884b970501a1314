/*
 * GetHashObject request; adds no fields beyond its inherited base.
 */
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Hash.GetHashObject
{
    public class GetHashObjectInputDto : MinimalInputUniversalObjectDto
    {
    }
}
