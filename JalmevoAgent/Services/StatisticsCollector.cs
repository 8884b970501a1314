/*
 * Counts method calls per pair of method name and result in a thread-safe dictionary.
 */
using System;
using System.Collections.Concurrent;
using StatInfo.Interfaces.Enums;
using StatInfo.Interfaces.Services;

namespace JalmevoAgent.Services
{
    /// <summary>
    /// Counts the calls of each method by their result.
    /// </summary>
    public class StatisticsCollector : IStatisticsCollector
    {
        private readonly ConcurrentDictionary<(string, MethodCallResultType), int> _counts = new();

        /// <summary>
        /// A new pair starts at 1 and each later call adds 1, so two successful calls of one method
        /// give a Count of 2.
        /// </summary>
        public void AddMethod(string methodName, TimeSpan elapsed, MethodCallResultType result) =>
            _counts.AddOrUpdate((methodName, result), 1, (_, count) => count + 1);

        /// <summary>
        /// A pair that was never added counts as zero.
        /// </summary>
        public int Count(string methodName, MethodCallResultType result) =>
            _counts.TryGetValue((methodName, result), out var count) ? count : 0;
    }
}
