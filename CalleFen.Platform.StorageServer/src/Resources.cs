#pragma warning disable 1591

namespace CalleFen.Platform.StorageServer {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т. д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Holds the lookup object once it has been built; it stays null until the first read of
        /// ResourceManager.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// A null culture here means every lookup uses the calling thread's CurrentUICulture, so
        /// messages follow the UI language of the request thread unless Culture is assigned.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// An empty instance constructor; all members are static, so creating an instance adds
        /// nothing.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            // Builds the ResourceManager lazily, so the assembly's resources are not touched until
            // the first message is needed.
            get {
                // There is no lock here, so two threads arriving together may each build a
                // manager. Whichever assignment lands last is kept, and both read the same
                // embedded resources.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource name in this assembly
                    // exactly. If it is renamed, every property below fails at lookup with
                    // MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CalleFen.Platform.StorageServer.Resources", typeof(Resources).Assembly);
                    // Publishing through a local first means other readers only ever see a fully
                    // constructed manager.
                    resourceMan = temp;
                }
                // Every property below goes through this getter, so the first string read pays the
                // construction cost.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            // Returns whatever was last assigned, or null when nothing was; null means the
            // thread's UI culture applies.
            get {
                return resourceCulture;
            }
            // Assigning affects every later lookup from every thread, because the field is static
            // and not per request.
            set {
                // Assigning null restores the default of following each thread's CurrentUICulture.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь к папке для автономных файлов не может быть пустым. Пожалуйста, проверьте соответствующий раздел настроек приложения..
        /// </summary>
        internal static string Err_EmptyOfflineFolderPath {
            get {
                // Takes no format arguments and can be shown as returned.
                return ResourceManager.GetString("Err_EmptyOfflineFolderPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь к папке для автономных файлов слишком длинный. Пожалуйста, выберите другую папку в соответствующем разделе настроек приложения и убедитесь, что в пути используются только короткие имена папок, т.е. для всех компонентов пути состоящих из 8 буквенно-цифровых символов и более, указанны короткие имена(8.3 формат).
        ///Например при пути C:\OfflineFiles\VeryLongSubFolderName\ короткое имя будет C:\OfflineFiles\veryls~1\.
        ///Чтобы получить короткое имя для определённой папки, введите в интеркативном окне коман [остальной текст не уместился].
        /// </summary>
        internal static string Err_LongOfflineFolderPath {
            get {
                // The text carries an example path and instructions and runs long; it takes no
                // format arguments.
                return ResourceManager.GetString("Err_LongOfflineFolderPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при архивировании группы карточек..
        /// </summary>
        internal static string Error_ArchiveCardGroup {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_ArchiveCardGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при архивировании группы файлов..
        /// </summary>
        internal static string Error_ArchiveFileGroup {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_ArchiveFileGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сборка {0} не найдена.
        /// </summary>
        internal static string Error_AssemblyNotExists {
            get {
                // Has one placeholder, {0}, for the assembly name, so String.Format must get at
                // least one argument.
                return ResourceManager.GetString("Error_AssemblyNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Базовая информация о глобальных объектах для этого объекта не найдена. Пожалуйста, обратитесь к разработчику приложения с данной ошибкой..
        /// </summary>
        internal static string Error_BaseGlobalInfoMissing {
            get {
                // Takes no format arguments; it tells the user to contact the application
                // developer.
                return ResourceManager.GetString("Error_BaseGlobalInfoMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка рассинхронизации базовой версии. Пожалуйста, обновите указатель на базовую версию до последней версии приложения..
        /// </summary>
        internal static string Error_BaseVersionMismatch {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_BaseVersionMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при разархивировании группы файлов..
        /// </summary>
        internal static string Error_BringOnlineFileGroup {
            // The key says BringOnline, but the text is about unarchiving a file group; callers
            // pick by key, not by text.
            get {
                return ResourceManager.GetString("Error_BringOnlineFileGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при копировании группы карточек..
        /// </summary>
        internal static string Error_CopyCardGroup {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_CopyCardGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка создания дескриптора с наследованием прав для подчиненного объекта.
        /// </summary>
        internal static string Error_CreateInheritedDescriptor {
            get {
                // This is the short user-facing form; Trace_ErrCreateInheritedDescriptor is the
                // three-argument trace form of the same failure.
                return ResourceManager.GetString("Error_CreateInheritedDescriptor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка создания дескриптора наследования прав для подчиненного объекта.
        /// </summary>
        internal static string Error_CreateInheritedOnlyDescriptor {
            get {
                // Short user-facing form; Trace_ErrCreateInheritedOnlyDescriptor carries the
                // object type, ID and detail.
                return ResourceManager.GetString("Error_CreateInheritedOnlyDescriptor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при удалении архива группы карточек..
        /// </summary>
        internal static string Error_DearchiveCardGroup {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_DearchiveCardGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при удалении архива группы файлов..
        /// </summary>
        internal static string Error_DearchiveFileGroup {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_DearchiveFileGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при удалении группы карточек..
        /// </summary>
        internal static string Error_DeleteCardGroup {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_DeleteCardGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка обработки запроса к базе данных..
        /// </summary>
        internal static string Error_GenericSqlError {
            get {
                // A general database failure message with no placeholders, so no SQL detail
                // reaches the text.
                return ResourceManager.GetString("Error_GenericSqlError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка инициализации расширения контекста событий сервера, обеспечивающего поддержку модели безопасности. Пожалуйста, обратитесь к разработчику приложения с данной ошибкой..
        /// </summary>
        internal static string Error_InitializeSecurityContextExtension {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_InitializeSecurityContextExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка инициализации расширения контекста событий сервера, выполняющего функции контроля доступа. Пожалуйста, обратитесь к разработчику приложения с данной ошибкой..
        /// </summary>
        internal static string Error_InitializeUserInfoExtension {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_InitializeUserInfoExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка внутренняя ошибка: {0}.
        /// </summary>
        internal static string Error_InternalException {
            get {
                // Has one placeholder, {0}, for the inner error text.
                return ResourceManager.GetString("Error_InternalException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный вид агрегированной выборки: {0}..
        /// </summary>
        internal static string Error_InvalidAggregationType {
            get {
                // Has one placeholder, {0}, for the aggregation kind that was rejected.
                return ResourceManager.GetString("Error_InvalidAggregationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный псевдоним: {0}.
        /// </summary>
        internal static string Error_InvalidAlias {
            get {
                // Has one placeholder, {0}, for the alias.
                return ResourceManager.GetString("Error_InvalidAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное базовое значение {0};.
        /// </summary>
        internal static string Error_InvalidBase {
            get {
                // The text ends in a semicolon after {0}, so callers appending more text get a
                // separator already.
                return ResourceManager.GetString("Error_InvalidBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректные двоичные данные.
        /// </summary>
        internal static string Error_InvalidBinary {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_InvalidBinary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное значение логического типа: {0}.
        /// </summary>
        internal static string Error_InvalidBool {
            get {
                // {0} receives the raw value that failed to parse as a boolean.
                return ResourceManager.GetString("Error_InvalidBool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное значение логической константы: {0}.
        /// </summary>
        internal static string Error_InvalidBooleanValue {
            get {
                // {0} receives the constant text.
                return ResourceManager.GetString("Error_InvalidBooleanValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректная карточка {0}..
        /// </summary>
        internal static string Error_InvalidCard {
            get {
                // {0} receives the card identifier or name.
                return ResourceManager.GetString("Error_InvalidCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректная информация об области выборки: {0}..
        /// </summary>
        internal static string Error_InvalidColumnInfo {
            get {
                // {0} receives the column description.
                return ResourceManager.GetString("Error_InvalidColumnInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректная операция вычисления: {0}..
        /// </summary>
        internal static string Error_InvalidComputeOperation {
            get {
                // {0} receives the operation.
                return ResourceManager.GetString("Error_InvalidComputeOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный тип условия: {0}..
        /// </summary>
        internal static string Error_InvalidConditionOperation {
            get {
                // {0} receives the condition kind.
                return ResourceManager.GetString("Error_InvalidConditionOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректная строка подключения: {0}; Возможные варианты атрибутов: &lt;{1}&gt;..
        /// </summary>
        internal static string Error_InvalidConnectionString {
            get {
                // Needs two arguments: {0} is the connection string and {1} the list of allowed
                // attributes. In the XML comment the angle brackets around {1} are escaped, but
                // the returned text has plain angle brackets.
                return ResourceManager.GetString("Error_InvalidConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное значение типа DateTime: {0}.
        /// </summary>
        internal static string Error_InvalidDateTime {
            get {
                // {0} receives the raw DateTime text.
                return ResourceManager.GetString("Error_InvalidDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное значение числа с десятичной точкой: {0}.
        /// </summary>
        internal static string Error_InvalidDecimal {
            get {
                // {0} receives the raw decimal text.
                return ResourceManager.GetString("Error_InvalidDecimal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при вызове расширения {0}::{1}(): {2}; Stack trace: {3}.
        /// </summary>
        internal static string Error_InvalidExtensionMethod {
            get {
                // Needs four arguments: {0} type, {1} method, {2} message and {3} stack trace.
                // Passing fewer throws FormatException.
                return ResourceManager.GetString("Error_InvalidExtensionMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный параметр {1} {0}::{2}().
        /// </summary>
        internal static string Error_InvalidExtensionMethodParameter {
            get {
                // Needs three arguments in an unusual order: {1} is printed before {0}::{2}(), so
                // the argument order does not follow the reading order.
                return ResourceManager.GetString("Error_InvalidExtensionMethodParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный аргумент: некорректное имя расширения «{0}»..
        /// </summary>
        internal static string Error_InvalidExtensionName {
            get {
                // {0} is printed inside guillemet quotes.
                return ResourceManager.GetString("Error_InvalidExtensionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный аргумент: некорректный идентификатор расширения «{0}» - ожидалась функция или условие..
        /// </summary>
        internal static string Error_InvalidExtensionType {
            get {
                // {0} is the extension identifier; the text says a function or condition was
                // expected.
                return ResourceManager.GetString("Error_InvalidExtensionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное имя поля: {0};.
        /// </summary>
        internal static string Error_InvalidFieldName {
            get {
                // Ends in a semicolon after {0}, like Error_InvalidBase.
                return ResourceManager.GetString("Error_InvalidFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный подтип поля: {0}.
        /// </summary>
        internal static string Error_InvalidFieldSubType {
            get {
                // {0} receives the subtype.
                return ResourceManager.GetString("Error_InvalidFieldSubType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный тип поля: {0}.
        /// </summary>
        internal static string Error_InvalidFieldType {
            get {
                // {0} receives the field type.
                return ResourceManager.GetString("Error_InvalidFieldType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное значение числа с плавающей точкой: {0}.
        /// </summary>
        internal static string Error_InvalidFloat {
            get {
                // {0} receives the raw floating-point text.
                return ResourceManager.GetString("Error_InvalidFloat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректная функция: {0}..
        /// </summary>
        internal static string Error_InvalidFunction {
            get {
                // {0} receives the function name.
                return ResourceManager.GetString("Error_InvalidFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректные параметры функции {0}().
        /// </summary>
        internal static string Error_InvalidFunctionParameters {
            get {
                // {0} is followed by "()" in the text, so pass the bare function name.
                return ResourceManager.GetString("Error_InvalidFunctionParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректная операция группировки: {0}..
        /// </summary>
        internal static string Error_InvalidGroupOperation {
            get {
                // {0} receives the grouping operation.
                return ResourceManager.GetString("Error_InvalidGroupOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное значение типа GUID: {0}.
        /// </summary>
        internal static string Error_InvalidGuid {
            get {
                // {0} receives the raw GUID text.
                return ResourceManager.GetString("Error_InvalidGuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное значение целого числа: {0}.
        /// </summary>
        internal static string Error_InvalidInt {
            get {
                // {0} receives the raw integer text.
                return ResourceManager.GetString("Error_InvalidInt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный параметр: должен быть задан {0}.
        /// </summary>
        internal static string Error_InvalidParameter {
            get {
                // {0} names the parameter that must be given.
                return ResourceManager.GetString("Error_InvalidParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректная информация о родительском объекте: {0}.
        /// </summary>
        internal static string Error_InvalidParentSecurityInfo {
            get {
                // {0} receives the parent object description.
                return ResourceManager.GetString("Error_InvalidParentSecurityInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный псевдоним области: {0}.
        /// </summary>
        internal static string Error_InvalidSectionAlias {
            get {
                // {0} receives the section alias.
                return ResourceManager.GetString("Error_InvalidSectionAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректная информация о состоянии объекта безопасности: {0}.
        /// </summary>
        internal static string Error_InvalidSecurityInfo {
            get {
                // {0} receives the security state description.
                return ResourceManager.GetString("Error_InvalidSecurityInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный указатель на объект сессии: {0}.
        /// </summary>
        internal static string Error_InvalidSessionObjectType {
            get {
                // {0} receives the session object reference.
                return ResourceManager.GetString("Error_InvalidSessionObjectType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное значение типа string: {0}.
        /// </summary>
        internal static string Error_InvalidString {
            get {
                // {0} receives the string value.
                return ResourceManager.GetString("Error_InvalidString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное имя системного поля: {0};.
        /// </summary>
        internal static string Error_InvalidSystemField {
            get {
                // Ends in a semicolon after {0}.
                return ResourceManager.GetString("Error_InvalidSystemField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное имя системной таблицы: {0}.
        /// </summary>
        internal static string Error_InvalidSystemTable {
            get {
                // {0} receives the system table name.
                return ResourceManager.GetString("Error_InvalidSystemTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное имя таблицы: {0}.
        /// </summary>
        internal static string Error_InvalidTableName {
            get {
                // {0} receives the table name.
                return ResourceManager.GetString("Error_InvalidTableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное поле, соединения внутри группы: {0} - требовался псевдоним области.
        /// </summary>
        internal static string Error_InvalidTreeField {
            get {
                // {0} is the field; the text says a section alias was required.
                return ResourceManager.GetString("Error_InvalidTreeField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное соединение (нет базового объекта соединения): {0}..
        /// </summary>
        internal static string Error_InvalidTreeJoin {
            get {
                // {0} describes the join that has no base object.
                return ResourceManager.GetString("Error_InvalidTreeJoin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректная область в поддереве выборки: {0}, ожидалась /group/joins/.
        /// </summary>
        internal static string Error_InvalidTreeSection {
            get {
                // {0} is the section; the expected form is quoted literally as /group/joins/.
                return ResourceManager.GetString("Error_InvalidTreeSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректная операция с типом вычисления: {0}, {1}..
        /// </summary>
        internal static string Error_InvalidTypeComputeOperation {
            get {
                // Needs two arguments: {0} and {1}.
                return ResourceManager.GetString("Error_InvalidTypeComputeOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный тип поля области запроса: {0}.
        /// </summary>
        internal static string Error_InvalidViewRequestColumnType {
            get {
                // {0} receives the column type.
                return ResourceManager.GetString("Error_InvalidViewRequestColumnType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный тип источника области запроса: {0}.
        /// </summary>
        internal static string Error_InvalidViewSourceType {
            get {
                // {0} receives the source type.
                return ResourceManager.GetString("Error_InvalidViewSourceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Такое соединение уже существует: {0} {1}..
        /// </summary>
        internal static string Error_JoinAlreadyExists {
            get {
                // Needs two arguments, {0} and {1}, separated by a space.
                return ResourceManager.GetString("Error_JoinAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при блокировке группы карточек..
        /// </summary>
        internal static string Error_LockGroup {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_LockGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Действие заблокировано из-за ошибки лицензирования системы. Представленное вами консольное приложение может выполняться только авторизованными пользователями системы. Пожалуйста, обратитесь к администратору для разъяснения данной ситуации..
        /// </summary>
        internal static string Error_NotCalleFenUser {
            get {
                // Takes no format arguments; it is shown when a licensing check blocks the action.
                return ResourceManager.GetString("Error_NotCalleFenUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно получить файловый поток SQL-сервера для записи данных вложения..
        /// </summary>
        internal static string Error_OpenSqlFileStream {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_OpenSqlFileStream", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при обработке столбца {0}.
        /// </summary>
        internal static string Error_ProcessColumn {
            get {
                // {0} receives the column.
                return ResourceManager.GetString("Error_ProcessColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при восстановлении группы карточек..
        /// </summary>
        internal static string Error_RestoreCardGroup {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_RestoreCardGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсутствует объект Диспетчер безопасности в объекте сессии..
        /// </summary>
        internal static string Error_SecurityManagerIsMissing {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_SecurityManagerIsMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсутствует схема безопасности {0} в объекте сессии..
        /// </summary>
        internal static string Error_SecuritySchemaIsMissing {
            get {
                // {0} receives the schema name.
                return ResourceManager.GetString("Error_SecuritySchemaIsMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно получить значение свойства Session объекта Связанного пользователя. Пожалуйста, обратитесь к разработчику приложения с данной ошибкой..
        /// </summary>
        internal static string Error_SessionSettingReadOnly {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_SessionSettingReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при скачивании группы файлов..
        /// </summary>
        internal static string Error_TakeOfflineFileGroup {
            get {
                // The key says TakeOffline, and the text speaks of downloading a file group.
                return ResourceManager.GetString("Error_TakeOfflineFileGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка: невозможно преобразовать тип поля области запроса {0}..
        /// </summary>
        internal static string Error_UnableToConvertViewReqColType {
            get {
                // {0} receives the column type.
                return ResourceManager.GetString("Error_UnableToConvertViewReqColType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка обработки объекта {0} в источнике области запроса - таблица {1}.
        /// </summary>
        internal static string Error_UnableToConvertViewSource {
            get {
                // Needs two arguments: {0} is the object and {1} the table.
                return ResourceManager.GetString("Error_UnableToConvertViewSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно создать соединение {0} для источника области запроса {1}..
        /// </summary>
        internal static string Error_UnableToCreateLink {
            get {
                // Needs two arguments: {0} is the link and {1} the source.
                return ResourceManager.GetString("Error_UnableToCreateLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно получить значение по умолчанию для типа:{0}.
        /// </summary>
        internal static string Error_UnableToGetDefaultValue {
            get {
                // {0} follows a colon with no space.
                return ResourceManager.GetString("Error_UnableToGetDefaultValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка: в поддереве выборки доступ к полю за пределами соединения, к объекту с псевдонимом {0}..
        /// </summary>
        internal static string Error_UnknownJoinAlias {
            get {
                // {0} receives the alias that lies outside the join.
                return ResourceManager.GetString("Error_UnknownJoinAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при разблокировке группы карточек..
        /// </summary>
        internal static string Error_UnlockGroup {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_UnlockGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка: область {0} не имеет первичного ключа..
        /// </summary>
        internal static string Error_UnspecifiedSectionPrimaryKey {
            get {
                // {0} receives the section.
                return ResourceManager.GetString("Error_UnspecifiedSectionPrimaryKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при попытке использования неподдерживаемой функции: {0}..
        /// </summary>
        internal static string Error_UnsupportedFunction {
            get {
                // {0} receives the function.
                return ResourceManager.GetString("Error_UnsupportedFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при обновлении кэша прав доступа..
        /// </summary>
        internal static string Error_UpdateAccessCache {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Error_UpdateAccessCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} Сессия {1} создана.
        /// </summary>
        internal static string SessionCreated {
            get {
                // Two arguments: {0} comes before the session text and {1} is the session.
                return ResourceManager.GetString("SessionCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} Сессия {1} восстановлена.
        /// </summary>
        internal static string SessionRestored {
            get {
                // Same two-argument layout as SessionCreated.
                return ResourceManager.GetString("SessionRestored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка создания дескриптора с наследованием прав для подчиненного объекта [ObjType: {0}, ObjID: {1}]: {2}.
        /// </summary>
        internal static string Trace_ErrCreateInheritedDescriptor {
            get {
                // Needs three arguments: {0} object type, {1} object ID and {2} detail.
                return ResourceManager.GetString("Trace_ErrCreateInheritedDescriptor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка создания дескриптора наследования прав для подчиненного объекта [ObjType: {0}, ObjID: {1}]: {2}.
        /// </summary>
        internal static string Trace_ErrCreateInheritedOnlyDescriptor {
            get {
                // Same three-argument layout as Trace_ErrCreateInheritedDescriptor.
                return ResourceManager.GetString("Trace_ErrCreateInheritedOnlyDescriptor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при удалении сохраненного пользовательского поиска с ID {0}: {1}.
        /// </summary>
        internal static string Trace_ErrDeleteSearch {
            get {
                // {0} is the search ID and {1} the error.
                return ResourceManager.GetString("Trace_ErrDeleteSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при сохранении списка представлений карточки с ID {0}: {1}.
        /// </summary>
        internal static string Trace_ErrDeleteView {
            get {
                // {0} is the card ID and {1} the error; the text speaks of saving even though the
                // key says delete.
                return ResourceManager.GetString("Trace_ErrDeleteView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при загрузке расширения {0} из файла {1} для метода {2}.
        /// </summary>
        internal static string Trace_ErrLoadExtension {
            get {
                // Needs three arguments: {0} extension, {1} file and {2} method.
                return ResourceManager.GetString("Trace_ErrLoadExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при обработке записи {0} при догрузке объектов безопасности из группы.
        /// </summary>
        internal static string Trace_FailedItem {
            get {
                // {0} receives the record.
                return ResourceManager.GetString("Trace_FailedItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скрипт программы не загружен для области поиска «{0}». Обратитесь к администратору..
        /// </summary>
        internal static string Trace_InvalidSearchScript {
            get {
                // {0} appears inside guillemet quotes.
                return ResourceManager.GetString("Trace_InvalidSearchScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скрипт программы не загружен для области представления «{0}». Обратитесь к администратору..
        /// </summary>
        internal static string Trace_InvalidViewScript {
            get {
                // {0} appears inside guillemet quotes.
                return ResourceManager.GetString("Trace_InvalidViewScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сброс кэша дескрипторов [TotalDescCount: {0}].
        /// </summary>
        internal static string Trace_ReduceDescriptorCache {
            get {
                // {0} is the total descriptor count.
                return ResourceManager.GetString("Trace_ReduceDescriptorCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Восстановление соединения с сервером SQL..
        /// </summary>
        internal static string Trace_SqlClusterFailover {
            get {
                // Takes no format arguments.
                return ResourceManager.GetString("Trace_SqlClusterFailover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при удалении папки {0}: {1}.
        /// </summary>
        internal static string Trace_UnableToDeleteFolder {
            get {
                // {0} is the folder and {1} the error.
                return ResourceManager.GetString("Trace_UnableToDeleteFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при удалении ярлыка {0}: {1}.
        /// </summary>
        internal static string Trace_UnableToDeleteShortcut {
            get {
                // {0} is the shortcut and {1} the error.
                return ResourceManager.GetString("Trace_UnableToDeleteShortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при загрузке расширения {0} из файла {1}: {2}.
        /// </summary>
        internal static string Trace_UnableToLoadExtension {
            get {
                // Three arguments: {0} extension, {1} file and {2} error.
                return ResourceManager.GetString("Trace_UnableToLoadExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удается обработать ошибку: {0}/{1}.
        /// </summary>
        internal static string Trace_UnableToProcessError {
            get {
                // Two arguments, {0} and {1}, joined by a slash.
                return ResourceManager.GetString("Trace_UnableToProcessError", resourceCulture);
            }
        }
    }
}
