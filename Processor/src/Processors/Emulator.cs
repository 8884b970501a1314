/*
 * Acts as the fallback handler: having no method list, it receives every method name that no
 * concrete handler in Processor claims. Each call rereads emulatorData.json from the assembly
 * directory and finds the scenario whose name equals the request's method name. It can also check
 * that the stored input matches the request, and it returns the stored output as the answer. A
 * missing file, unreadable content, missing method name, unknown method or empty output throws.
 */
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Helpers.FileSystem;
using Processor.Interfaces.DTO.Emulator;
using Helpers.Exceptions;
using Processor.Interfaces.DTO.BaseInfo;
using System;

namespace Processor.Processors
{
    public class Emulator : ProcessHandlerBase<string, string>
    {
        /// <summary>
        /// Null, not an empty array, is what marks this handler as the universal one.
        /// </summary>
        public override string[] Methods => null;
        private readonly ILogger<Emulator> _logger;
        private readonly string _emulatorFileName = "emulatorData.json";

        public Emulator(ILogger<Emulator> logger)
        {
            _logger = logger;
        }
        
        public override async Task<string> Handler(string input)
        {
            _logger.LogInformation($"Пришли в эмулятор с входными данными {input}");
            var pathToFile = System.IO.Path.Combine(ApplicationAssemblyPath.AssemblyDirectory, _emulatorFileName);
            if (!System.IO.File.Exists(pathToFile))
            {
                throw new System.IO.FileNotFoundException($"Не найден файл описания сценариев [{pathToFile}]");
            }
            var fileContent = await System.IO.File.ReadAllTextAsync(pathToFile);
            var emulatorInfo = JsonSerializer.Deserialize<EmulatorInfo>(fileContent);
            if (emulatorInfo == null)
            {
                throw new Exception($"Не получен контент из файла [{pathToFile}] либо его не удалось преобразовать \n" + fileContent);
            }
            var inputMethodInfo = JsonSerializer.Deserialize<MinimalInputUniversalObjectDto>(input);
            if (inputMethodInfo == null) 
            {
                throw new Exception("Входные данные не валидны с точки зрения минимальности наследования объектов!");
            }
            if (string.IsNullOrEmpty(inputMethodInfo.MethodName))
            {
                throw new Exception("Не были переданы названия методов!");
            }
            _logger.LogInformation($"Будет выполнена работа над методом [{inputMethodInfo.MethodName}]");
            // The match is case-sensitive and uses the method name as sent, not the lower-cased
            // name Processor uses for routing; the first matching entry is used.
            var objectOfMethod = emulatorInfo.MethodInfo.FirstOrDefault(q => q.Name == inputMethodInfo.MethodName);
            if (objectOfMethod == null)
            {
                throw new Exception($"Для метода [{inputMethodInfo.MethodName}] не найдено данных для эмуляции!");
            }
            // When enabled, the whole request text must equal the stored input ignoring case, so
            // differing whitespace or property order fails.
            if (emulatorInfo.NeedCompareInputData)
            {
                if (!string.Equals(input, objectOfMethod.Input, StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new Exception($"Данные записанные в файле эмуляциии не совпадают для метода [{inputMethodInfo.MethodName}]");
                }
            }

            if (string.IsNullOrEmpty(objectOfMethod.Output))
            {
                throw new Exception($"Для метода [{inputMethodInfo.MethodName}] не найдено выходных данных!");
            }

            return objectOfMethod.Output;
        }
        
    }
}
