using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Support.GetCspVersion
{
    /// <summary>
    /// Входной класс интерфейса GetCspVersion
    /// </summary>
    public class GetCspVersionInputDto: MinimalInputUniversalObjectDto
    {
    }
}
