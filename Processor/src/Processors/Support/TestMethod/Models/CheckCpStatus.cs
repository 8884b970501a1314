namespace Processor.Processors.Support.TestMethod.Models
{
    /// <summary>
    /// Outcome of the provider check; the Checker statuses come before the agent restart,
    /// IntServiceError after it.
    /// </summary>
    public enum CheckCpStatus
    {
        /// <summary>
        /// Unknown (Не определен)
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Ok (Все работает отлично)
        /// </summary>
        Ok = 1,

        /// <summary>
        /// ServiceError (Checker - Служба телеметрии не отвечает)
        /// </summary>
        ServiceError = 2,

        /// <summary>
        /// IntServiceCheckError (Checker - Служба телеметрии отвечает с ошибкой)
        /// </summary>
        IntServiceCheckError = 3,

        /// <summary>
        /// NeedRestart (Checker - Нужен перезапуск)
        /// </summary>
        NeedRestart = 4,

        /// <summary>
        /// IntServiceError (После перезапуска Агент - Служба телеметрии не отвечает)
        /// </summary>
        IntServiceError = 5
    }

    /// <summary>
    /// How the provider status was determined; values are stored as numbers, so existing ones must
    /// not be renumbered.
    /// </summary>
    public enum CpStatus
    {
        /// <summary>
        /// StatusUnknown (Не удалось определить статус. Ошибка)
        /// </summary>
        StatusUnknown = -1,

        /// <summary>
        /// StatusOk (Все работает отлично)
        /// </summary>
        StatusOk = 1,

        /// <summary>
        /// CheckIntService (Для проверки используем службу телеметрии)
        /// </summary>
        CheckIntService = 2,

        /// <summary>
        /// CheckIntServiceError (Служба телеметрии, используемая для проверки, вернула ошибку)
        /// </summary>
        CheckIntServiceError = 3 
    }
}
