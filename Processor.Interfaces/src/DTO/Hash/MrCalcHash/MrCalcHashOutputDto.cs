namespace Processor.Interfaces.DTO.Hash.MrCalcHash
{
    /// <summary>
    /// Выходной класс интерфейса MrCalcHash
    /// </summary>
    public class MrCalcHashOutputDto: MrHashBase
    {
    }
}
