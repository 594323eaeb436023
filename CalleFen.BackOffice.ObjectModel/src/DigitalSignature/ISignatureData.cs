namespace CalleFen.BackOffice.DigitalSignature
{
	/// <summary>
	/// Данные для создания подписи. Каждый подписчик принимает только свой тип данных и сам приводит
	/// к нему полученный экземпляр.
	/// </summary>
	internal interface ISignatureData
	{
	}
}
