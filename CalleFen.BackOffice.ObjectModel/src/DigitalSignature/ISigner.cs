namespace CalleFen.BackOffice.DigitalSignature
{
	/// <summary>
	/// Соответствует интерфейсу подписчика.
	/// </summary>
	internal interface ISigner
	{
		/// <summary>
		/// Подписывает заданные данные.
		/// </summary>
		/// <param name="signatureData">Подписываемые данные.</param>
		/// <returns>Подпись в виде массива байт.</returns>
		byte[] Sign( ISignatureData signatureData );
	}
}
