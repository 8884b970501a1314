namespace Processor.Interfaces.DTO.Hash.GetHash
{
    /// <summary>
    /// Выходной класс интерфейса GetHash
    /// </summary>
    public class GetHashOutputDto : HashBase
    {
    }
}
