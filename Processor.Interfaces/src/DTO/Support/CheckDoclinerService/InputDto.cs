/*
 * CheckDoclinerService request; adds no fields beyond its inherited base.
 */
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Support.CheckDoclinerService
{
    public class InputDto: MinimalInputUniversalObjectDto
    {
    }
}
