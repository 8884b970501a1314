/*
 * Emulator settings: a flag saying whether input data is compared, and a list of entries that each
 * pair a method name with input and output strings.
 */
using Macross.Json.Extensions;

using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Emulator
{
    public class EmulatorInfo
    {
        [JsonPropertyName("needCompareInputData")]
        public bool NeedCompareInputData { get; set; }

        /// <summary>
        /// Stays null when "methodInfo" is missing, so readers must handle a null list.
        /// </summary>
        [JsonPropertyName("methodInfo")]
        public List<MethodDesc> MethodInfo { get; set; }
    }

    public class MethodDesc
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("input")]
        public string Input { get; set; }

        [JsonPropertyName("output")]
        public string Output { get; set; }
    }
}
