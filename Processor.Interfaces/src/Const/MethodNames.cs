/*
 * Holds the fixed strings that name the operations the processor can be asked to run: certificate
 * and store access, signing and signature checks, hashing, encryption and decryption, token
 * handling, PIN input, key backup and service status. Each member is a static read-only property
 * whose expression body returns a string literal, so every read yields the same text and the class
 * keeps no state.
 */
namespace Processor.Interfaces.Const
{
    /// <summary>
    /// Every member is static, but the class itself is not marked static, so it can still be
    /// instantiated. Because the members are properties rather than const fields, they cannot be
    /// used as switch case labels or attribute arguments.
    /// </summary>
    public class MethodNames
    {
        /// <summary>
        /// Property name and returned text are identical here and for most members, so nameof would
        /// give the same string; the exceptions below are the ones to watch.
        /// </summary>
        public static string MrGetCertsInfoFromSign => "MrGetCertsInfoFromSign";
        
        public static string MrGetCertificate => "MrGetCertificate";
        
        public static string GetCertificateType => "GetCertificateType";
        
        /// <summary>
        /// Объединенный метод для получения списка сертификатов
        /// </summary>
        public static string GetCertificatesFromStore => "GetCertificatesFromStore";
        
        /// <summary>
        /// Добавление сертификата в хранилище
        /// </summary>
        public static string AddCertToStore => "AddCertToStore";
        
        public static string TokenSign => "TokenSign";

        public static string TokenSignAttach => "TokenSignAttach";

        public static string TokenSignByHash => "TokenSignByHash";

        public static string TokenDecrypt => "TokenDecrypt";

        /// <summary>
        /// Объединенный метод для получения списка сертификатов
        /// </summary>
        public static string TokenGetCertificates => "TokenGetCertificates";
        
        /// <summary>
        /// Метод проверки наличия токенов и загрузки nks-карт в память
        /// </summary>
        public static string TokenInitialize => "TokenInitialize";
        
        public static string MrUnpackSignedFile => "MrUnpackSignedFile";
        
        public static string GetVersion => "GetVersion";
        
        public static string GetRecipientInfo => "GetRecipientInfo";
        
        public static string GetExtVersion => "GetExtVersion";
        
        /// <summary>
        /// The returned text writes the abbreviation in capitals, "GetCSPVersion", so it differs
        /// from nameof(GetCspVersion). Code comparing against this value must use the property, not
        /// the property name.
        /// </summary>
        public static string GetCspVersion => "GetCSPVersion";
        
        /// <summary>
        /// The value is "SignXML", with the abbreviation in capitals, unlike the property name.
        /// </summary>
        public static string SignXml => "SignXML";
        
        public static string SignSoap => "SignSoap";
        
        public static string SignData => "SignData";
        
        public static string MrSign => "MrSign";
        
        public static string MrSignByHash => "MrSignByHash";
        
        public static string MrSignAttach => "MrSignAttach";
        
        /// <summary>
        /// The value is "VerifySignatureSOAP", in capitals at the end, not the property name's
        /// casing.
        /// </summary>
        public static string VerifySignatureSoap => "VerifySignatureSOAP";
        
        public static string MrCheckSignWithCert => "MrCheckSignWithCert";
        
        public static string MrCheckSign => "MrCheckSign";
        
        public static string MrCheckSignByHash => "MrCheckSignByHash";
        
        public static string CheckSignature => "CheckSignature";
        
        public static string ClientSidePinInputSupport => "ClientSidePinInputSupport";
        
        /// <summary>
        /// Установка кода PIN-кода
        /// </summary>
        public static string ClientPinInput => "ClientPinInput";
        
        public static string ReleaseHash => "ReleaseHash";
        
        public static string MrCalcHash => "MrCalcHash";
        
        public static string MrCalcHashCert => "MrCalcHashCert";
        
        public static string MrCalcHashThumb => "MrCalcHashThumb";
        
        /// <summary>
        /// Хэш от данных
        /// </summary>
        public static string HashData => "HashData";
        
        /// <summary>
        /// Хэш по гост3411-2012 (взят из метода HashData без параметра алгоритма)
        /// </summary>
        public static string Gost3411GetHash => "Gost3411GetHash";
        
        /// <summary>
        /// Хэш с параметрами
        /// </summary>
        public static string GetHashTyped => "GetHashTyped";
        
        public static string GetHashObject => "GetHashObject";
        
        public static string GetHashObjectByHash => "GetHashObjectByHash";
        
        public static string GetHash => "GetHash";

        public static string MrEncrypt => "MrEncrypt";
        
        /// <summary>
        /// The value is "EncryptXML", in capitals at the end, unlike the property name.
        /// </summary>
        public static string EncryptXml => "EncryptXML";
        
        /// <summary>
        /// The value is "EncryptSOAP", in capitals at the end, unlike the property name.
        /// </summary>
        public static string EncryptSoap => "EncryptSOAP";
        
        public static string EncryptData => "EncryptData";

        /// <summary>
        /// This is a separate string from EncryptData; the two values are never equal, so each
        /// names its own operation.
        /// </summary>
        public static string EncryptData2 => "EncryptData2";

        public static string MrDecrypt => "MrDecrypt";
        
        /// <summary>
        /// This value keeps the property's mixed case, while DecryptSoap below returns
        /// "DecryptSOAP"; the two strings differ in both suffix and casing.
        /// </summary>
        public static string DecryptSoapMy => "DecryptSoapMy";
        
        /// <summary>
        /// The value is "DecryptSOAP", in capitals at the end, unlike the property name.
        /// </summary>
        public static string DecryptSoap => "DecryptSOAP";
        
        public static string DecryptData => "DecryptData";
        
        /// <summary>
        /// This is a separate string from DecryptData; the two values are never equal.
        /// </summary>
        public static string DecryptData2 => "DecryptData2";

        public static string SignAttach => "SignAttach";
        
        public static string DeleteContainerFromCsp => "DeleteContainerFromCsp";
        
        public static string FindExistingCertificateInToken => "FindExistingCertificateInToken";
        
        public static string GetStoragesInfo => "GetStoragesInfo";

        /// <summary>
        /// Метод проверки запуска сервиса Docliner на надежность
        /// </summary>
        public static string CheckDoclinerService => "CheckDoclinerService";
        
        public static string TestMethod => "TestMethod";
        
        /// <summary>
        /// Попытка запуска лаунчера doclinksvc через запрос прав администратора 
        /// </summary>
        public static string TryLaunchAsAdmin => "TryLaunchAsAdmin";
        
        public static string CreateCertificateRequest => "CreateCertificateRequest";
        
        public static string GetCertificateByThumb => "GetCertificateByThumb";
        
        /// <summary>
        /// Добавить сертификат
        /// </summary>
        public static string InstallCertificate => "InstallCertificate";

        /// <summary>
        /// Загружает списком все сертификаты, для которых существует закрытый ключ.
        /// </summary>
        public static string LoadAllCerts => "LoadAllCerts";
        
        /// <summary>
        /// Резервное копирование ключей (сертификата по thumb'у)
        /// </summary>
        public static string BackupKey => "BackupKey";
    }
}
