namespace CalleFen.Platform {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически с помощью StronglyTypedResourceBuilder
    // Класса с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CalleFen.Platform.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на False.
        /// </summary>
        internal static string Bool_False {
            get {
                return ResourceManager.GetString("Bool_False", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на True.
        /// </summary>
        internal static string Bool_True {
            get {
                return ResourceManager.GetString("Bool_True", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимое значение.
        /// </summary>
        internal static string Error_ArgumentOutOfRange {
            get {
                return ResourceManager.GetString("Error_ArgumentOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не инициализирован обязательный сервис {0}.
        /// </summary>
        internal static string Error_MissingService {
            get {
                return ResourceManager.GetString("Error_MissingService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип карточки.
        /// </summary>
        internal static string FilterColumn_CardType {
            get {
                return ResourceManager.GetString("FilterColumn_CardType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дата создания.
        /// </summary>
        internal static string FilterColumn_Created {
            get {
                return ResourceManager.GetString("FilterColumn_Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Цифровой код.
        /// </summary>
        internal static string FilterColumn_Digest {
            get {
                return ResourceManager.GetString("FilterColumn_Digest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дата изменения.
        /// </summary>
        internal static string FilterColumn_Modified {
            get {
                return ResourceManager.GetString("FilterColumn_Modified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Между.
        /// </summary>
        internal static string FilterConditionOperation_Between {
            get {
                return ResourceManager.GetString("FilterConditionOperation_Between", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сод..
        /// </summary>
        internal static string FilterConditionOperation_Contains {
            get {
                return ResourceManager.GetString("FilterConditionOperation_Contains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на =.
        /// </summary>
        internal static string FilterConditionOperation_Equals {
            get {
                return ResourceManager.GetString("FilterConditionOperation_Equals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ≥.
        /// </summary>
        internal static string FilterConditionOperation_GreaterEqual {
            get {
                return ResourceManager.GetString("FilterConditionOperation_GreaterEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &gt;.
        /// </summary>
        internal static string FilterConditionOperation_GreaterThan {
            get {
                return ResourceManager.GetString("FilterConditionOperation_GreaterThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Является потомком.
        /// </summary>
        internal static string FilterConditionOperation_IsChildOf {
            get {
                return ResourceManager.GetString("FilterConditionOperation_IsChildOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задано.
        /// </summary>
        internal static string FilterConditionOperation_IsNotNull {
            get {
                return ResourceManager.GetString("FilterConditionOperation_IsNotNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Является предком.
        /// </summary>
        internal static string FilterConditionOperation_IsParentOf {
            get {
                return ResourceManager.GetString("FilterConditionOperation_IsParentOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ≤.
        /// </summary>
        internal static string FilterConditionOperation_LessEqual {
            get {
                return ResourceManager.GetString("FilterConditionOperation_LessEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &lt;.
        /// </summary>
        internal static string FilterConditionOperation_LessThan {
            get {
                return ResourceManager.GetString("FilterConditionOperation_LessThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не между.
        /// </summary>
        internal static string FilterConditionOperation_NotBetween {
            get {
                return ResourceManager.GetString("FilterConditionOperation_NotBetween", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не сод..
        /// </summary>
        internal static string FilterConditionOperation_NotContains {
            get {
                return ResourceManager.GetString("FilterConditionOperation_NotContains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ≠.
        /// </summary>
        internal static string FilterConditionOperation_NotEquals {
            get {
                return ResourceManager.GetString("FilterConditionOperation_NotEquals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не является потомком.
        /// </summary>
        internal static string FilterConditionOperation_NotIsChildOf {
            get {
                return ResourceManager.GetString("FilterConditionOperation_NotIsChildOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не является предком.
        /// </summary>
        internal static string FilterConditionOperation_NotIsParentOf {
            get {
                return ResourceManager.GetString("FilterConditionOperation_NotIsParentOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не одно из.
        /// </summary>
        internal static string FilterConditionOperation_NotOneOf {
            get {
                return ResourceManager.GetString("FilterConditionOperation_NotOneOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Одно из.
        /// </summary>
        internal static string FilterConditionOperation_OneOf {
            get {
                return ResourceManager.GetString("FilterConditionOperation_OneOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на С... (регистр значения не учитывается).
        /// </summary>
        internal static string FilterConditionOperation_StartsWith {
            get {
                return ResourceManager.GetString("FilterConditionOperation_StartsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на = (ст.).
        /// </summary>
        internal static string FilterConditionOperation_StrEquals {
            get {
                return ResourceManager.GetString("FilterConditionOperation_StrEquals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на = (ст.): регистр значения не учитывается.
        /// </summary>
        internal static string FilterConditionOperation_StrEqualsInSensitive {
            get {
                return ResourceManager.GetString("FilterConditionOperation_StrEqualsInSensitive", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на = (ст.): регистр значения учитывается.
        /// </summary>
        internal static string FilterConditionOperation_StrEqualsSensitive {
            get {
                return ResourceManager.GetString("FilterConditionOperation_StrEqualsSensitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ≠ (ст.).
        /// </summary>
        internal static string FilterConditionOperation_StrNotEquals {
            get {
                return ResourceManager.GetString("FilterConditionOperation_StrNotEquals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ≠ (ст.): регистр значения не учитывается.
        /// </summary>
        internal static string FilterConditionOperation_StrNotEqualsInSensitive {
            get {
                return ResourceManager.GetString("FilterConditionOperation_StrNotEqualsInSensitive", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на ≠ (ст.): регистр значения учитывается.
        /// </summary>
        internal static string FilterConditionOperation_StrNotEqualsSensitive {
            get {
                return ResourceManager.GetString("FilterConditionOperation_StrNotEqualsSensitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не содержит (ст.).
        /// </summary>
        internal static string FilterConditionOperation_StrNotSearch {
            get {
                return ResourceManager.GetString("FilterConditionOperation_StrNotSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Содержит (ст.).
        /// </summary>
        internal static string FilterConditionOperation_StrSearch {
            get {
                return ResourceManager.GetString("FilterConditionOperation_StrSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карточки типа &quot;{0}&quot;.
        /// </summary>
        internal static string SearchQuery2 {
            get {
                return ResourceManager.GetString("SearchQuery2", resourceCulture);
            }
        }
    }
}
