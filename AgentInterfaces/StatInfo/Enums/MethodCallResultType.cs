namespace StatInfo.Interfaces.Enums
{
    /// <summary>
    /// Outcome of one method call, as the processor judges it.
    /// </summary>
    public enum MethodCallResultType
    {
        Success,
        Error,
        Canceled,
        UnsupportedMethod
    }
}
