/*
 * Selects one employee row from the staff card's Employees section and keeps three linked values
 * in step: the row Guid, the account name and the email. UpdateStatus fills in whichever side is
 * missing, reading the account name and email from the Guid, or finding the Guid and email from
 * the account name. All three values are saved together with the reference ids through
 * SaveSettings and restored by LoadSettings. Card data is read first through the object context's
 * object manager service and then through the session's card manager, and both row lookups go
 * through that path.
 */
using System;
using System.Linq;
using System.Text;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel.Persistence.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    public class CommunicativeChooseBoxView : RowChooseBoxView
    {
        private string accountName = string.Empty;

        private string email = string.Empty;

        /// <summary>
        /// Row Guid of the chosen employee; Guid.Empty means no row is chosen by id.
        /// </summary>
        private Guid value = Guid.Empty;

        public string AccountName
        {
            get { return accountName; }
            set { accountName = value; }
        }

        /// <summary>
        /// Read-only from outside, because the email changes only through UpdateStatus or
        /// LoadSettings.
        /// </summary>
        public string Email
        {
            get { return email; }
        }

        public Guid Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public void UpdateStatus()
        {
            // The Guid takes priority over the account name: when both are set, the account name
            // is overwritten from the row found by the Guid.
            if (value != Guid.Empty)
            {
                var rowData = GetRowData(RefStaff.ID, RefStaff.Employees.ID, value);

                if (rowData != null)
                {
                    accountName = rowData.GetString("AccountName");
                    email = rowData.GetString("Email");
                }
                else
                {
                    // A Guid that no longer matches a row clears both the account name and the
                    // email but keeps the Guid.
                    accountName = email = string.Empty;
                }
            }
            else if (!string.IsNullOrEmpty(accountName))
            {
                // Only the default employee record for the account is looked up; when none is
                // found, all three values stay as they were.
                var rowData = GetRowDataFromAccountName(accountName);
                if (rowData != null)
                {
                    value = rowData.Id;
                    email = rowData.GetString("Email");
                }
            }
        }

        public override string GetDisplayString<T>(T rawData)
        {
            var rowData = rawData as RowData;
            if (rowData != null)
            {
                // The DisplayString field is read only when the reference section defines it; if
                // it is empty, the row's own display string is used, and then the base
                // implementation.
                var displayString = RefSection.Fields.Contains("DisplayString") ? rowData.GetString("DisplayString") : string.Empty;
                var s = string.IsNullOrEmpty(displayString) ? rowData.DisplayString : displayString;
                if (!string.IsNullOrEmpty(s))
                {
                    return s;
                }
            }

            return base.GetDisplayString(rawData);
        }

        /// <summary>
        /// Получить карточку с данными
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        public override CardData GetCardData(Guid cardId)
        {
            CardData cardData = null;
            if (ObjectContext != null)
            {
                // Any exception from the object manager lookup is swallowed so that the session's
                // card manager can be tried next.
                try
                {
                    var objectManagerService = ServiceUtil.QueryService<IObjectManagerService>(ObjectContext);
                    if (objectManagerService != null)
                    {
                        cardData = objectManagerService.GetCardData(cardId, false);
                    }
                }
                catch
                {
                }
            }

            // This branch is also reached when the service returned null; with neither a context
            // nor a session, the result is null.
            if (cardData == null && Session != null)
            {
                cardData = Session.CardManager.GetCardData(cardId, false);
            }

            return cardData;
        }

        /// <summary>
        /// Получить информационную строку
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="sectionId">Идентификтор секции</param>
        /// <param name="rowId">Идентификтор информационной строки</param>
        public RowData GetRowData(Guid cardId, Guid sectionId, Guid rowId)
        {
            RowData rowData = null;
            var cardData = GetCardData(cardId);
            if (cardData != null)
            {
                var section = cardData.Sections[sectionId];
                // GetRow is called only after RowExists, so a missing row gives null instead of a
                // lookup failure.
                if (section.RowExists(rowId))
                {
                    rowData = section.GetRow(rowId);
                }
            }
            return rowData;
        }

        public override string SaveSettings()
        {
            // Employee values and reference ids are stored together so that LoadSettings can
            // restore the control without another staff lookup.
            var serializeSettings = new CommunicativeChooseBoxSettings()
            {
                AccountName = AccountName,
                Email = Email,
                Value = Value,
                CardInstanceId = CardInstanceId,
                ReferenceCardTypeId = ReferenceCardTypeId,
                ReferenceSectionTypeId = ReferenceSectionTypeId
            };
            return Serialize(serializeSettings);
        }

        public override void LoadSettings(string settings)
        {
            if (string.IsNullOrEmpty(settings))
            {
                return;
            }

            // Restored values are assigned straight to the fields, and nothing is re-read from the
            // staff card here; UpdateStatus does that when it is called.
            var deserializeSettings = this.Deserialize<CommunicativeChooseBoxSettings>(settings);
            accountName = deserializeSettings.AccountName;
            email = deserializeSettings.Email;
            value = deserializeSettings.Value;
            ReferenceCardTypeId = deserializeSettings.ReferenceCardTypeId;
            CardInstanceId = deserializeSettings.CardInstanceId;
            ReferenceSectionTypeId = deserializeSettings.ReferenceSectionTypeId;
        }

        /// <summary>
        /// Находит пользователя по учетной записи
        /// </summary>
        /// <param name="accountName">Учетная запись пользователя</param>
        private RowData GetRowDataFromAccountName(string accountName)
        {
            var cardData = GetCardData(RefStaff.ID);
            if (cardData != null)
            {
                SectionData sectionData = cardData.Sections[RefStaff.Employees.ID];
                // The query asks for the first row whose AccountName equals the given name and
                // whose IsDefault is true, with both conditions joined by And.
                var sectionQuery = Session.CreateSectionQuery();
                sectionQuery.Operation = Platform.ObjectManager.SearchModel.SectionQueryOperation.GetFirstRow;
                sectionQuery.SectionId = sectionData.Id;
                sectionQuery.ConditionGroup.Operation = Platform.ObjectManager.SearchModel.ConditionGroupOperation.And;
                sectionQuery.ConditionGroup.Conditions.AddNew("AccountName", Platform.ObjectManager.Metadata.FieldType.String, Platform.ObjectManager.SearchModel.ConditionOperation.Equals, accountName);
                sectionQuery.ConditionGroup.Conditions.AddNew("IsDefault", Platform.ObjectManager.Metadata.FieldType.Boolean, Platform.ObjectManager.SearchModel.ConditionOperation.Equals, true);

                var rows = sectionData.FindRows(sectionQuery.GetXml(null, true));
                // FirstOrDefault gives null when no row matches, and UpdateStatus then leaves its
                // values unchanged.
                return rows.FirstOrDefault();
            }
            return null;
        }
    }
}
