/*
 * GetHashTyped response, carrying only HashBase's inherited base64 hash field.
 */
namespace Processor.Interfaces.DTO.Hash.GetHashTyped
{
    public class GetHashTypedOutputDto : HashBase
    {
    }
}
