namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Отображение параметров завершения заданий в диалоговом окне
	/// </summary>
	public enum CompletionParameterDemand
	{
		/// <summary>
		/// Необходимо заполнять (не отображать в панели выполнения заданий)
		/// </summary>	   
		Required = 0,
		/// <summary>
		/// Предлагать заполнить (отображать в панели выполнения заданий)
		/// </summary>	   
		Prompt = 1
	}
}
