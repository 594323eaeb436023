namespace CalleFen.BackOffice.DigitalSignature
{
	/// <summary>
	/// Данные для проверки подписи, упакованные шаблоном подписи. Каждый проверяющий принимает только
	/// свой тип данных и сам приводит к нему полученный экземпляр.
	/// </summary>
	internal interface IDataToVerify
	{
	}
}
