namespace Processor.Interfaces.Support
{
    /// <summary>
    /// Информация об используемых лицензиях и сертификатах
    /// </summary>
    public interface ICertificateLicenseInfo
    {
        /// <summary>
        /// Признак, говорящий о том, что операция выполнялась закрытым ключом
        /// </summary>
        bool PrivateKeyUsed { get; set; }
        
        /// <summary>
        /// Признак, говорящий о том, что все использованные сертификаты имеют лицензию
        /// </summary>
        bool AreAllCertsWithCpLicense { get; set; }
        
        /// <summary>
        /// Очистка данных
        /// </summary>
        void Reset();
    } 
}
