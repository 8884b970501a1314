using System;
using System.IO;

namespace Processor.Interfaces.Logging
{
    /// <summary>
    /// Определяет класс, отвечающий за логгирование информации о вызове методов напрямую и запросах
    /// </summary>
    public interface IRequestLogProvider
    {
        /// <summary>
        /// Фиксация прямого вызова метода сокета
        /// </summary>
        void LogSocketMethodCalled(string methodName, string requestId);
        
        /// <summary>
        /// Фиксация ответа со статусом 204
        /// </summary>
        void LogEmptyResponse(string requestId);
        
        /// <summary>
        /// Фиксация окончания обработки запроса
        /// </summary>
        void LogRequestEnd(string methodName, string requestId, TimeSpan elapsed);
        
        /// <summary>
        /// Фиксация возникновения исключений при обработке
        /// </summary>
        void LogGeneralError(Exception ex, string methodName, string requestId, Stream request);
        
        /// <summary>
        /// Фиксация отмены обработки запроса
        /// </summary>
        void LogRequestCancelled(string methodName, string requestId, TimeSpan elapsed, Stream request);

        /// <summary>
        /// Фиксация получения запроса и данных по нему
        /// </summary>
        void LogRequest(string methodName, string requestId, System.IO.Stream request);
        
        /// <summary>
        /// Фиксация сформированного ответа
        /// </summary>
        void LogResponse(string methodName, string requestId, System.IO.Stream response);

        /// <summary>
        /// Фиксация попытки обращения к методу, которого не существует
        /// </summary>
        /// <param name="requestId">Идентификатор запроса</param>
        /// <param name="request">Данные запроса</param>
        /// <param name="ex">Исключение</param>
        void LogWhenMethodNotFound(string requestId, Stream request, Exception ex);
    }
}
