using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.Sign.Common;

namespace Processor.Interfaces.DTO.Sign.MrSignAttach
{
    /// <summary>
    /// Выходные данные метода присоединенной подписи
    /// </summary>
    public class MrSignAttachOutputDto : SignResultDto
    {
    }
}
