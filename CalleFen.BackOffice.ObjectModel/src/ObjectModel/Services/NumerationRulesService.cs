using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Xsl;
using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;

namespace CalleFen.BackOffice.ObjectModel.Services
{
    internal sealed partial class NumerationRulesService : ContextService, INumerationRulesService
    {
        #region Private Declarations

        private static readonly Guid BusyNumbersSection = new Guid("{D47F2C38-6553-4864-BAFF-0BC4D3A85290}");

        #endregion

        #region Properties

        private NumerationRules NumerationRules
        {
            get
            {
                return this.Context.GetObject<NumerationRules>(CardLib.CardDefs.RefNumerationRules.ID);
            }
        }

        private IStaffService StaffService
        {
            get
            {
                return this.Context.GetService<IStaffService>();
            }
        }

        private UserSession UserSession
        {
            get
            {
                return this.Context.GetService<UserSession>();
            }
        }

        private IMetadataProvider MetadataProvider
        {
            get
            {
                return this.Context.GetService<IMetadataProvider>();
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Добавляет новое условие, которое вычисляет применимость правила
        /// </summary>
        /// <param name="ruleItem">Правило для которого будет выполняться добавление</param>
        /// <returns>Новое условие</returns>
        public NumerationRulesRuleItemCondition AddNewCondition(NumerationRulesRuleItem ruleItem)
        {
            if (ruleItem == null)
                throw Error.ArgumentNull("ruleItem");

            var condition = new NumerationRulesRuleItemCondition();
            ruleItem.Conditions.Add(condition);
            return condition;
        }

        /// <summary>
        /// Удаляет условие, которое вычисляет применимость правила
        /// </summary>
        /// <param name="condition">Условие которое должно быть удалено</param>
        /// <param name="ruleItem">Правило для которого будет выполняться удаление</param>
        public void DeleteCondition(NumerationRulesRuleItemCondition condition, NumerationRulesRuleItem ruleItem)
        {
            if (condition == null)
                throw Error.ArgumentNull("condition");

            if (ruleItem == null)
                throw Error.ArgumentNull("ruleItem");

            if (ruleItem.Conditions.Contains(condition))
                ruleItem.Conditions.Remove(condition);
        }

        /// <summary>
        /// Возвращает номер, созданный для  указанной карточки по указанному правилу
        /// </summary>
        /// <param name="baseCard">Карточка, к которой привязан номер</param>
        /// <param name="numberId">Ид созданного номера</param>
        /// <returns> Возвращает номер, созданный для указанной карточки </returns>
        public BaseCardNumber GetNumber(BaseCard baseCard, Guid numberId)
        {
            if (baseCard == null)
                throw ServiceError.ArgumentNull("baseCard");

            if (numberId == Guid.Empty)
                throw ServiceError.ArgumentNull("numberId");

            return baseCard.Numbers.FirstOrDefault(item => Context.GetObjectRef(item).Id == numberId);
        }

        /// <summary>
        /// Создает номер для  указанной карточки по указанному правилу
        /// </summary>
        /// <param name="cardData">Карточка, для которой создается номер</param>
        /// <param name="baseCard">Карточка, вторая копия cardData, для которой создается номер</param>
        /// <param name="rule">Правило, по которому создается номер</param>
        /// <returns> Возвращает номер, созданный для указанной карточки </returns>
        public BaseCardNumber CreateNumber(CardData cardData, BaseCard baseCard, NumerationRulesRule rule)
        {
            BaseCardNumber result = null;
            Guid numberId;
            string numberString;
            if (GetNumber(cardData, rule, out numberId, out numberString))
            {
                result = new BaseCardNumber() { Number = numberString, NumericPart = numberId };
                baseCard.Numbers.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Создает указанный номер для  указанной карточки
        /// </summary>
        /// <param name="baseCard">Карточка, к которой привязан номер</param>
        /// <param name="text">Текст номера будущего номера</param>
        /// <returns> Возвращает номер, созданный для указанной карточки </returns>
        public BaseCardNumber CreateTextNumber(BaseCard baseCard, string text)
        {
            BaseCardNumber result = new BaseCardNumber() { Number = text };
            baseCard.Numbers.Add(result);

            return result;
        }

        /// <summary>
        /// Освобождает по возможности указанный номер для  указанной карточки
        /// </summary>
        /// <param name="number">Номер который нужно освободить</param>
        public void DeleteNumber(BaseCardNumber number)
        {
            if (number != null)
            {
                if (number.NumericPart != Guid.Empty)
                {
                    ReleaseNumber(number.NumericPart);
                }
            }
            // The number is removed from its parent card even when it has no numeric part. In that
            // case only the text is removed, and nothing is released.
            ObjectHelper.GetParent<BaseCard>(number).Numbers.Remove(number);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Получает номер для указанной карточки по полученному правилу
        /// </summary>
        /// <param name="cardData">Карточка для которой получается номер</param>
        /// <param name="rule">Правило по которому получается номер</param>
        /// <param name="numberId">Возвращает идентификатор созданного номера</param>
        /// <param name="numberString">Возвращает строковое значение созданного номера</param>
        /// <returns> Возвращает истину, если номер создан успешно. Возвращает ложь, если правило не применимо </returns>
        private bool GetNumber(CardData cardData, NumerationRulesRule rule, out Guid numberId, out string numberString)
        {
            if (rule == null)
                throw new ArgumentNullException("rule");

            // Only rules that belong to the current NumerationRules object are accepted.
            if (NumerationRules.Rules.Contains(rule) == false)
                throw new ArgumentException("Rule not exist", "rule");

            numberId = Guid.Empty;
            numberString = string.Empty;

            // Reloads the card data before checking conditions, so that conditions and XSLT
            // prefixes see stored values rather than stale ones.
            cardData.Refresh(true);
            // Items are tried in ascending Order, and the first item whose conditions all hold
            // wins. Reordering items therefore changes which numerator is used.
            var selectedoEcnumeratorItem = rule.Items
                .OrderBy(i => i.Order)
                .FirstOrDefault((ruleItem) => { return CheckConditions(cardData, ruleItem); });

            if (selectedoEcnumeratorItem == null)
                return false;

            var numerator = GetNumerator(selectedoEcnumeratorItem);

            if (numerator == null)
                throw new ArgumentNullException("numerator");

            // An XSLT prefix or suffix is computed from the card's XML. Otherwise the stored text
            // is used literally.
            string prefix = selectedoEcnumeratorItem.PrefixType == NumerationRulesRuleItemLexeme.Xslt ? GetCardXslt(cardData, selectedoEcnumeratorItem.Prefix) : selectedoEcnumeratorItem.Prefix;
            string suffix = selectedoEcnumeratorItem.SuffixType == NumerationRulesRuleItemLexeme.Xslt ? GetCardXslt(cardData, selectedoEcnumeratorItem.Suffix) : selectedoEcnumeratorItem.Suffix;
            var numeratorCard = (NumeratorCard)UserSession.CardManager.GetCard(numerator.NumeratorCardId);
            string zoneName = GetZoneName(cardData, numerator, numeratorCard);
            // Zones are matched by name without regard to case. A missing zone is created on first
            // use, so each new period starts its own zone.
            var zone = numeratorCard.Zones.FirstOrDefault(zoneDef => string.Equals(zoneDef.Name, zoneName, StringComparison.OrdinalIgnoreCase));
            if (zone == null)
                zone = numeratorCard.Zones.AddNew(zoneName);
            var employee = Context.GetObjectRef(this.StaffService.GetCurrentEmployee());
            // The number is taken from the zone on behalf of the current employee. numberId
            // identifies the busy-number row, which later allows the number to be released.
            int index = zone.GetNumber(employee.Id, true, out numberId);
            // Leading zeros pad the index to as many digits as EndNumber has. For example,
            // EndNumber 5000 has 4 digits, so index 7 becomes "0007". They apply only when
            // EndNumber is positive; otherwise the index is written without padding.
            string indexString = (rule.LeadingZeros && numeratorCard.EndNumber > 0) ? index.ToString("D" + numeratorCard.EndNumber.ToString("D").Length) : index.ToString();
            numberString = prefix + indexString + suffix;

            return true;
        }

        /// <summary>
        /// Получает нумератор по его имени
        /// </summary>
        /// <param name="item">Объект, для которого получается нумератор</param>
        /// <returns>Возвращает полученный нумератор. NULL иначе</returns>
        private NumerationRulesNumerator GetNumerator(NumerationRulesRuleItem item)
        {
            if (item.NumeratorRef == Guid.Empty)
                return null;

            return Context.GetObject<NumerationRulesNumerator>(item.NumeratorRef);
        }

        /// <summary>
        /// Освобождает по возможности указанный номер. т.е удаляет его из таблицы занятых номеров. 
        /// </summary>
        /// <param name="numberId">Ид номера который должен быть освобожден</param>
        private void ReleaseNumber(Guid numberId)
        {
            if (numberId == Guid.Empty)
                throw new ArgumentNullException("numberId");

            CardData numberData;
            try
            {
                numberData = UserSession.CardManager.GetCardData(numberId, BusyNumbersSection);
            }
            catch (StorageServerException e)
            {
                // Error code 1347 from the storage server causes a silent return, so a number with
                // no busy-number record is released as a no-op. Any other storage error is
                // rethrown.
                if (e.ErrorCode == 1347)
                    return;

                throw;
            }
            RowData numberRow = numberData.Sections[BusyNumbersSection].GetRow(numberId);

            var numeratorCard = (NumeratorCard)UserSession.CardManager.GetCard(numberData.Id);
            // The busy-number row sits in a subsection whose parent row id is the id of the zone
            // that issued it.
            numeratorCard.Zones[numberRow.SubSection.ParentRow.Id].ReleaseNumber(numberId);
        }

        /// <summary>
        /// Проверяет выполняется ли какое ни будь из условий для указанного элемента правила
        /// </summary>
        /// <param name="cardData">Карточка, которая проверяется</param>
        /// <param name="ruleItem">Элемент записи нумерации, который проверяется</param>
        /// <returns>Возвращает истину, если какое ни будь условие из указанного выполняется для указанной карточки. Возвращает ложь, иначе.</returns>
        private bool CheckConditions(CardData cardData, NumerationRulesRuleItem ruleItem)
        {
            // Conditions are grouped by section. Within one section, a single row must satisfy all
            // of the section's conditions together. Each section must have such a row.
            var condSectionPair = new Dictionary<Guid, List<NumerationRulesRuleItemCondition>>();

            foreach (var condition in ruleItem.Conditions)
            {
                var sectionId = condition.SectionId;
                if (condSectionPair.ContainsKey(sectionId))
                {
                    condSectionPair[sectionId].Add(condition);
                }
                else
                {
                    var l = new List<NumerationRulesRuleItemCondition>() { condition };
                    condSectionPair.Add(sectionId, l);
                }
            }

            foreach (var condListPair in condSectionPair)
            {
                // If the card lacks a section that a condition refers to, the item never applies.
                // An item with no conditions always applies.
                if (!cardData.Sections.Contains(condListPair.Key)) return false;

                var section = cardData.Sections[condListPair.Key];
                var sectionType = MetadataProvider.GetSection(section.Id);

                if (!section.GetAllRows().Any(row =>
                        condListPair.Value.All(condition => this.CheckRowCondition(sectionType, row, condition.FieldName, condition.Operation, condition.Value))))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Проверяет является ли секция создаваемого правила такой же как и секция в значении указанного условия
        /// </summary>
        /// <param name="sectionType">Секция объекта метаданных, которая проверяется</param>
        /// <param name="rowData">Строка секции, которая проверяется</param>
        /// <param name="conditionValue">Условие, в которое входит секция проверяемого правила</param>
        /// <returns>Возвращает истину, если для указанной строки секции выполняется указанное условие. Возвращает ложь, иначе.</returns>
        private bool CheckRowCondition(CalleFen.Platform.Data.Metadata.CardModel.CardSection sectionType, RowData rowData, string fieldAlias, string operationName, object value)
        {
            // A field missing from the row or from the metadata makes the condition false, rather
            // than raising an error.
            if (!rowData.Section.Fields.Contains(fieldAlias)) return false;

            var field = sectionType.FindField(fieldAlias);

            if (field == null) return false;
            if (CompareValues(field.FieldType, rowData[fieldAlias], operationName, value)) return true;
            else return false;
        }

        /// <summary>
        /// Производит сравнение условия
        /// </summary>
        /// <param name="fieldType">Тип поля карточки</param>
        /// <param name="fieldValue">Значение карточки</param>
        /// <param name="operationName">Название операции</param>
        /// <param name="conditionValue">Значение условия</param>
        /// <returns>Возвращает истину если выражение вычеслилось положительно. Возвращает ложь, иначе.</returns>
        private bool CompareValues(CalleFen.Platform.Data.Metadata.CardModel.FieldType fieldType, object fieldValue, string operationName, object conditionValue)
        {

            // A null field value matches an empty or null string condition and fails any other
            // string condition, whatever the operation.
            if (fieldValue == null && conditionValue is string) return string.IsNullOrEmpty((string)conditionValue);
            if (conditionValue == null && fieldValue is string) return string.IsNullOrEmpty((string)fieldValue);

            var computer = new NumerationRuleComputer(this.Context);

            // A blank operation name is treated as equality.
            if (string.IsNullOrWhiteSpace(operationName))
                operationName = "Equals";

            switch (fieldType)
            {
                //Выпадающий список, состоящий список организаций.
                case CalleFen.Platform.Data.Metadata.CardModel.FieldType.RefId:
                //Выпадающий список, состоящий список пользователей.
                case CalleFen.Platform.Data.Metadata.CardModel.FieldType.UserId:
                case CalleFen.Platform.Data.Metadata.CardModel.FieldType.RefCardId:
                case CalleFen.Platform.Data.Metadata.CardModel.FieldType.FileId:
                //Выпадающий список, состоящий список видов документа
                case CalleFen.Platform.Data.Metadata.CardModel.FieldType.UniqueId:
                    // Reference-like fields are compared as Guids. Values that cannot be parsed
                    // become null before being passed to the computer.
                    return computer.ExecuteOperation(GetGuid(fieldValue), GetGuid(conditionValue), operationName);
                
                case CalleFen.Platform.Data.Metadata.CardModel.FieldType.Int:
                    return computer.ExecuteOperation(GetInt(fieldValue), GetInt(conditionValue), operationName);
                case CalleFen.Platform.Data.Metadata.CardModel.FieldType.Float:
                    return computer.ExecuteOperation(GetDouble(fieldValue), GetDouble(conditionValue), operationName);
                case CalleFen.Platform.Data.Metadata.CardModel.FieldType.Bool:
                    return computer.ExecuteOperation(GetBoolean(fieldValue), GetBoolean(conditionValue), operationName);
                case CalleFen.Platform.Data.Metadata.CardModel.FieldType.Date:
                case CalleFen.Platform.Data.Metadata.CardModel.FieldType.DateTime:
                    return computer.ExecuteOperation(GetDateTime(fieldValue), GetDateTime(conditionValue), operationName);
            }
            // Field types not listed above are compared as raw objects.
            return computer.ExecuteOperation<object, object>(fieldValue, conditionValue, operationName);
        }

        /// <summary>
        /// Выполняет преобразование значения к DateTime
        /// </summary>
        /// <param name="val">Значение для преобразования</param>
        /// <returns>Возвращает преобразованное значение</returns>
        private static DateTime? GetDateTime(object val)
        {
            if (val is DateTime)
                return (DateTime)val;
            string s = val as string;
            DateTime d;
            if (s != null && DateTime.TryParse(s, out d))
                return d;
            return null;
        }

        /// <summary>
        /// Выполняет преобразование значения к Double
        /// </summary>
        /// <param name="val">Значение для преобразования</param>
        /// <returns>Возвращает преобразованное значение</returns>
        private static double? GetDouble(object val)
        {
            // Integers are widened without loss. Strings are parsed first with the current
            // culture, then with "." and then with "," as the decimal separator, so "1.5" and
            // "1,5" both parse under any culture.
            if (val is int)
                return (int)val;
            if (val is double)
                return (double)val;
            if (val is float)
                return (float)val;
            string s = val as string;
            if (s != null)
            {
                double d;
                if (double.TryParse(s, out d))
                    return d;

                // С точкой в качестве десятичного разделителя
                var numFormat = new System.Globalization.NumberFormatInfo();
                numFormat.NumberDecimalSeparator = ".";
                if (double.TryParse(s, System.Globalization.NumberStyles.Any, numFormat, out d))
                    return d;

                // С запятой в качестве десятичного разделителя
                numFormat.NumberDecimalSeparator = ",";
                if (double.TryParse(s, System.Globalization.NumberStyles.Any, numFormat, out d))
                    return d;
            }

            return null;
        }

        /// <summary>
        /// Выполняет преобразование значения к Boolean
        /// </summary>
        /// <param name="val">Значение для преобразования</param>
        /// <returns>Возвращает преобразованное значение</returns>
        private static bool? GetBoolean(object val)
        {
            if (val is bool)
                return (bool)val;
            // Numbers are tested before text, so "0" gives false and "5" gives true. Only text
            // that is not an integer reaches bool.TryParse.
            int? intVal = GetInt(val);
            if (intVal != null)
                return ((int)intVal != 0);
            if (val is string)
            {
                bool b;
                if (bool.TryParse((string)val, out b))
                    return b;
            }
            return null;
        }

        /// <summary>
        /// Выполняет преобразование значения к Integer
        /// </summary>
        /// <param name="val">Значение для преобразования</param>
        /// <returns>Возвращает преобразованное значение</returns>
        private static int? GetInt(object val)
        {
            if (val is int)
                return (int)val;
            // Doubles and floats are truncated toward zero, so 2.9 becomes 2. Strings must be
            // whole integers, so "2.5" gives null.
            if (val is double)
                return (int)(double)val;
            if (val is float)
                return (int)(float)val;
            if (val is string)
            {
                int i;
                if (int.TryParse((string)val, out i))
                    return i;
            }
            return null;
        }

        /// <summary>
        /// Выполняет преобразование значения к Guid
        /// </summary>
        /// <param name="val">Значение для преобразования</param>
        /// <returns>Возвращает преобразованное значение</returns>
        private static Guid? GetGuid(object val)
        {
            if (val is Guid)
                return (Guid)val;
            if (val is string)
            {
                Guid i;
                if (Guid.TryParse((string)val, out i))
                    return i;
            }
            return null;
        }

        /// <summary>
        /// Производит преобразование произвольного xml фрагмента
        /// </summary>
        /// <param name="cardData">Карточка над которой выполняется преобразование</param>
        /// <param name="xsltText">Фрагмент хслт для преобразования</param>
        /// <returns>Возвращает преобразованное значение</returns>
        private string GetCardXslt(CardData cardData, string xsltText)
        {
            var stream = new MemoryStream();
            // Only the card's own non-empty sections are exported, so the XSLT sees a compact
            // document. The stream is rewound before it is loaded.
            cardData.SaveXml(stream, ExportFlags.CardSections | ExportFlags.SkipNullFields | ExportFlags.SkipEmptyValues | ExportFlags.SkipOtherSections);
            stream.Seek(0, SeekOrigin.Begin);
            var sourceXmlDoc = new XmlDocument();
            sourceXmlDoc.Load(stream);

            var xsltDoc = new XmlDocument();
            xsltDoc.LoadXml(xsltText);
            var xslt = new XslCompiledTransform();
            // The XsltSettings disable embedded script and document(). No resolver is
            // passed, so imports and includes cannot be resolved.
            xslt.Load(xsltDoc, new XsltSettings(false, false), null);

            var strb = new System.Text.StringBuilder();
            var writerSettings = new XmlWriterSettings
            {
                ConformanceLevel = ConformanceLevel.Fragment
            };

            // Fragment conformance lets the XSLT produce plain text or several top-level nodes.
            var wr = XmlWriter.Create(strb, writerSettings);
            xslt.Transform(sourceXmlDoc, wr);
            // Line breaks are removed, so multi-line XSLT output still forms a single-line prefix
            // or suffix.
            return strb.ToString().Replace("\r", null).Replace("\n", null);
        }

        /// <summary>
        /// Производит преобразование названия для указанной зоны нумерации
        /// </summary>
        /// <param name="cardData">Карточка которая обрабатывается</param>
        /// <param name="numeratorRow">Назначение зоны нумерации</param>
        /// <returns>Сгенерированное название зоны</returns>
        private string GetZoneName(CardData cardData, NumerationRulesNumerator numeratorRow, NumeratorCard numeratorCard)
        {
            int interval = numeratorRow.ZoneInterval;
            int zoneDay = numeratorRow.ZoneDay;
            DateTime date = GetRegistrationDate(cardData);
            DateTime zoneTrickyDate = date;
            DateTime startDate = numeratorRow.ZoneDate;
            NumerationRulesNumeratorZoneType zoneType = numeratorRow.ZoneType;

            switch (zoneType)
            {
                case NumerationRulesNumeratorZoneType.Daily:
                    {
                        if (interval > 1)
                        {
                            // Snaps the date back to the start of its multi-day period counted
                            // from ZoneDate. For example, with an interval of 3 days, a date 7
                            // days after ZoneDate gives 7/3*3 = 6, so the zone starts 6 days after
                            // ZoneDate. Integer division truncates toward zero, so dates before
                            // ZoneDate round toward it rather than back.
                            zoneTrickyDate = startDate.AddDays(((zoneTrickyDate - startDate).Days / interval) * interval);
                        }

                        // The zone number is the year times 1000 plus the day of year. For
                        // example, 5 February 2024 gives 2024036. DayOfYear never exceeds 366, so
                        // different days never collide.
                        var zoneNumber = zoneTrickyDate.Year * 1000 + zoneTrickyDate.DayOfYear;
                        return "D" + zoneNumber;
                    }
                case NumerationRulesNumeratorZoneType.Weekly:
                    {
                        if (interval > 1)
                        {
                            // This is the same snapping as in the daily case, with a period of
                            // interval*7 days.
                            zoneTrickyDate = startDate.AddDays(((zoneTrickyDate - startDate).Days / (interval * 7)) * (interval * 7));
                        }

                        var calendar = System.Globalization.CultureInfo.CurrentUICulture.Calendar;
                        // The week number comes from the current UI culture's calendar, with weeks
                        // starting on Monday. Year*100 keeps weeks of different years apart, since
                        // weeks never exceed 53.
                        var zoneNumber = zoneTrickyDate.Year * 100 + calendar.GetWeekOfYear(zoneTrickyDate, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                        int dayOfWeek = (int)date.DayOfWeek;
                        // Remaps DayOfWeek (Sunday=0 … Saturday=6) so that Saturday becomes 0 and
                        // every other day shifts up by one (Sunday=1 … Friday=6). ZoneDay is
                        // compared on this scale.
                        dayOfWeek = dayOfWeek == 6 ? 0 : dayOfWeek + 1;

                        // A registration day at or before ZoneDay on this scale belongs to the
                        // previous week's zone. Decrementing only lowers the number, so the first
                        // week of a year can give a number ending in 00, such as W202400, rather
                        // than the last week of the prior year.
                        if (dayOfWeek <= zoneDay)
                        {
                            zoneNumber--;
                        }

                        return "W" + zoneNumber;
                    }
                case NumerationRulesNumeratorZoneType.Monthly:
                    {
                        if (interval > 1)
                        {
                            // This is the same snapping as in the daily case, counted in
                            // months (years times 12 plus months) from ZoneDate.
                            zoneTrickyDate = startDate.AddMonths((((zoneTrickyDate.Year - startDate.Year) * 12 + zoneTrickyDate.Month - startDate.Month) / interval) * interval);
                        }

                        var zoneNumber = zoneTrickyDate.Year * 100 + zoneTrickyDate.Month;

                        // Days before ZoneDay count toward the previous month's zone. The
                        // decrement works on year*100+month, so January with an early day gives a
                        // number ending in 00, for example M202400.
                        if (date.Day < zoneDay)
                        {
                            zoneNumber--;
                        }

                        return "M" + zoneNumber;
                    }
                case NumerationRulesNumeratorZoneType.Yearly:
                    {
                        if (interval > 1)
                        {
                            zoneTrickyDate = startDate.AddYears(((zoneTrickyDate.Year - startDate.Year) / interval) * interval);
                        }

                        var zoneNumber = zoneTrickyDate.Year;
                        // ZoneDay is read here as an OLE Automation date, and only its month and
                        // day are compared, with the registration date placed in year 2000.
                        // Because 2000 is a leap year, 29 February can be built. Dates before that
                        // day go to the previous year's zone.
                        if (new DateTime(2000, date.Month, date.Day) < DateTime.FromOADate(zoneDay))
                        {
                            zoneNumber--;
                        }

                        return "Y" + zoneNumber;
                    }
                default:
                    {
                        // берем последнюю зону
                        if (numeratorCard.Zones.Count > 0)
                        {
                            return numeratorCard.Zones[numeratorCard.Zones.Count - 1].Name;
                        }
                        else 
                        {
                            // пустой список зон, возвращаем год даты регистрации
                            return "Y" + date.Year;
                        }
                    }
            }
        }

        /// <summary>
        /// Получает дату регистрации карточки
        /// </summary>
        /// <param name="cardData">Карточка для которой получается дата регистрации</param>
        /// <returns>Возвращает полученную дату регистрации</returns>
        private DateTime GetRegistrationDate(CardData cardData)
        {
            foreach (var section in cardData.Type.Sections)
            {
                if (section.Type == SectionType.Struct)
                {
                    foreach (var field in section.Fields)
                    {
                        // The registration date is the first DateTime field aliased "RegDate"
                        // (case-insensitive) in a struct section. If that field is null, or no
                        // such field exists, the card's creation date is used.
                        if (string.Compare(field.Alias, "RegDate", StringComparison.OrdinalIgnoreCase) == 0
                            && field.Type == FieldType.DateTime)
                        {
                            var res = cardData.Sections[section.Id].FirstRow.GetDateTime(field.Alias);
                            return res.HasValue ? res.Value : cardData.CreateDate;
                        }
                    }
                }

            }
            return cardData.CreateDate;
        }

        #endregion

        #region INumerationRulesService Members

        /// <summary>
        /// Добавляет новый нумератор
        /// </summary>
        /// <returns>Новый нумератор</returns>
        public NumerationRulesNumerator AddNewNumerator()
        {
            var numerator = new NumerationRulesNumerator();
            this.NumerationRules.Numerators.Add(numerator);
            return numerator;
        }

        /// <summary>
        /// Удаляет нумератор
        /// </summary>
        /// <param name="numerator">Нумератор который должен быть удален</param>
        /// <returns>Возвращает истину, если нумератор удален успешно. Возвращает ложь, иначе.</returns>
        public bool DeleteNumerator(NumerationRulesNumerator numerator)
        {
            if (numerator == null)
                throw Error.ArgumentNull("numerator");

            if (this.NumerationRules.Numerators.Contains(numerator))
            {
                this.NumerationRules.Numerators.Remove(numerator);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Добавляет новое условие для правила нумерации
        /// </summary>
        /// <param name="rule">Правило для которого добавляется условие</param>
        /// <returns>Новое добавленное условие</returns>
        public NumerationRulesRuleItem AddNewRuleItem(NumerationRulesRule rule)
        {
            if (rule == null)
                throw Error.ArgumentNull("rule");

            var item = new NumerationRulesRuleItem();
            rule.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Удаляет условие для правила нумерации
        /// </summary>
        /// <param name="ruleItem">Условие которое нужно удалить</param>
        /// <param name="rule">Правило из которого должно быть удалено условие</param>
        public void DeleteRuleItem(NumerationRulesRuleItem ruleItem, NumerationRulesRule rule)
        {
            if (rule == null)
                throw Error.ArgumentNull("rule");

            if (ruleItem == null)
                throw Error.ArgumentNull("ruleItem");

            if (rule.Items.Contains(ruleItem))
                rule.Items.Remove(ruleItem);
        }

        /// <summary>
        /// Добавляет новое правило нумерации
        /// </summary>
        /// <returns> Возвращает новое правило нумерации </returns>
        public NumerationRulesRule AddNewRule()
        {
            var rule = new NumerationRulesRule();
            this.NumerationRules.Rules.Add(rule);
            return rule;
        }

        /// <summary>
        /// Удаляет указанное правило нумерации
        /// </summary>
        /// <param name="rule">Правило нумерации которое должно быть удалено</param>
        public void DeleteRule(NumerationRulesRule rule)
        {
            if (rule == null)
                throw Error.ArgumentNull("rule");

            if (this.NumerationRules.Rules.Contains(rule))
                this.NumerationRules.Rules.Remove(rule);
        }

        /// <summary>
        /// Возвращает правило нумерации, в котором находится  правило
        /// </summary>
        /// <param name="ruleItem"> Правило нумерации, родителя которого необходимо получить</param>
        /// <returns>Возвращает правило нумерации, в котором находится указанное правило</returns>
        public NumerationRulesRule FindRuleBy(NumerationRulesRuleItem ruleItem)
        {
            return ObjectHelper.GetParent<NumerationRulesRule>(ruleItem);
        }

        #endregion
    }

    internal sealed class NumeratorCardService : ContextService, INumeratorCardService
    {
        private static Guid NUMERATOR_TYPE = new Guid("959FF5E2-7E47-4F6F-9CF6-E1E477CD01CF"); //Идентификатор карточки "Нумератор"

        private UserSession UserSession
        {
            get
            {
                return Context.GetService<UserSession>();
            }
        }

        private CardManager CardManager
        {
            get
            {
                return Context.GetService<UserSession>().CardManager;
            }
        }
        #region INumeratorCardService Members

        /// <summary>
        /// Создает карточку нумератора.
        /// </summary>
        /// <returns>Созданная карточка нумератора.</returns>
        public NumeratorCard AddNumeratorCard()
        {
            return CardManager.CreateCard(NUMERATOR_TYPE) as NumeratorCard;
        }

        /// <summary>
        /// Возвращает карточку нумератора.
        /// </summary>
        /// <param name="cardId">Идентификатор карточки.</param>
        /// <returns>Полученная карточка нумератора.</returns>
        public NumeratorCard GetNumeratorCard(Guid cardId)
        {
            return CardManager.GetCard(cardId) as NumeratorCard;
        }

        /// <summary>
        /// Удаляет карточку нумератора.
        /// </summary>
        /// <param name="cardId">Идентификатор карточки.</param>
        public void DeleteNumeratorCard(Guid cardId)
        {
            CardManager.DeleteCard(cardId);
        }

        /// <summary>
        /// Удаляет карточку нумератора.
        /// </summary>
        /// <param name="card">Карточка для удаления.</param>
        public void DeleteNumeratorCard(NumeratorCard card)
        {
            if (card == null)
                throw Error.ArgumentNull("card");

            CardManager.DeleteCard(card.Id);
        }

        /// <summary>
        /// Возвращает ситину, если карточка нумератора доступна только для чтения.
        /// </summary>
        /// <param name="card">Карточка для проверки доступа.</param>
        /// <returns>Ложь, если карточка доступна на чтение и запись.</returns>
        public bool NumeratorCardReadOnly(NumeratorCard card)
        {
            bool Result = false;
            // Write access to the card's sections is checked with access flag value 2. When that
            // check fails, the card is reported as read-only.
            if (!UserSession.AccessManager.AccessCheck(
                CalleFen.Platform.Security.AccessControl.SecureObjectType.Sections, card.Id, Guid.Empty,
                2))
            {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Добавляет новый диапазон номеров в карточку нумератора.
        /// </summary>
        /// <param name="card">Карточка, для которой необходимо выполнить добавление.</param>
        /// <param name="startNumber">Нижняя граница нового диапазона.</param>
        /// <param name="endNumber">Верхняя граница нового диапазона.</param>
        /// <param name="ownerId">Идентификатор владельца диапазона.</param>
        /// <returns>Возвращает добавленный диапазон.</returns>
        public NumeratorRange AddNumeratorRange(NumeratorCard card, int startNumber, int endNumber, Guid ownerId)
        {
            if (card == null)
                throw Error.ArgumentNull("card");

            return card.Ranges.AddNew(startNumber, endNumber, ownerId);
        }

        /// <summary>
        /// Удаляет определенный диапазон из карточки нумератора.
        /// </summary>
        /// <param name="range">Диапазон для удаления.</param>
        /// <param name="card">Карточка, из которой должно выполняться удаление.</param>
        public void DeleteNumeratorRange(NumeratorRange range, NumeratorCard card)
        {
            if (card == null)
                throw Error.ArgumentNull("card");

            if (range == null)
                throw Error.ArgumentNull("range");

            // Ranges and zones are removed by id. The card object passed in is where the removal
            // takes place.
            card.Ranges.Remove(range.Id);
        }

        /// <summary>
        /// Добавляет новую зону в карточку нумератора.
        /// </summary>
        /// <param name="card">Карточка нумератора, в которую должна быть добавлена зона.</param>
        /// <param name="name">Имя новой зоны.</param>
        /// <returns>Возвращает добавленную зону.</returns>
        public NumeratorZone AddNumeratorZone(NumeratorCard card, string name)
        {
            if (card == null)
                throw Error.ArgumentNull("card");

            return card.Zones.AddNew(name);
        }

        /// <summary>
        /// Удаляет определенную зону из карточки нумератора.
        /// </summary>
        /// <param name="zone">Зона для удаления.</param>
        /// <param name="card">Карточка, из которой выполняется удаление.</param>
        public void DeleteNumeratorZone(NumeratorZone zone, NumeratorCard card)
        {
            if (card == null)
                throw Error.ArgumentNull("card");

            if (zone == null)
                throw Error.ArgumentNull("zone");

            card.Zones.Remove(zone.Id);
        }

        #endregion
    }
}
