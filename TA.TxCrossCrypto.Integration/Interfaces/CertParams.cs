namespace TA.TxCrossCrypto.Integration.Interfaces
{
    /// <summary>
    /// What a certificate is looked up by.
    /// </summary>
    public enum CertParams
    {
        /// <summary>
        /// By the subject name (or a part of it)
        /// </summary>
        subjectName,

        /// <summary>
        /// By the thumbprint, in the request's store
        /// </summary>
        personalCertThumb,

        /// <summary>
        /// By the certificate itself, given as base64 DER
        /// </summary>
        publicKeyBase64
    }
}
