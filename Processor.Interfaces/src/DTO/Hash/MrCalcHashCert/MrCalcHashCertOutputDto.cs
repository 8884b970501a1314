using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Hash.MrCalcHashCert
{
    /// <summary>
    /// Выходной класс интерфейса MrCalcHashCert
    /// </summary>
    public class MrCalcHashCertOutputDto : MrHashBase
    {
    }
}
