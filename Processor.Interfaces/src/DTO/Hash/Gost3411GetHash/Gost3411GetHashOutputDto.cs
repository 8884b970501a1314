namespace Processor.Interfaces.DTO.Hash.Gost3411GetHash
{
    /// <summary>
    /// Выходной класс интерфейса Gost3411GetHash
    /// </summary>
    public class Gost3411GetHashOutputDto: HashBase
    {
    }
}
