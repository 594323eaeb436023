using System.Diagnostics.CodeAnalysis;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    /// <summary>
    /// Типы сообщений при передаче секций карточек
    /// </summary>
    public enum ContentTypeEnum
    {
        /// <summary>
        /// Обычное сообщение
        /// </summary>
        Regular,
        /// <summary>
        /// Сообщение только с заголовком
        /// </summary>
        Digest,
    }
}
