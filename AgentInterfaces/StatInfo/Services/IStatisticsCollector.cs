using System;
using StatInfo.Interfaces.Enums;

namespace StatInfo.Interfaces.Services
{
    /// <summary>
    /// Collects call statistics per method.
    /// </summary>
    public interface IStatisticsCollector
    {
        void AddMethod(string methodName, TimeSpan elapsed, MethodCallResultType result);
    }
}
