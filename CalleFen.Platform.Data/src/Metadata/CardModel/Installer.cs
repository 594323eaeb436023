using System;

using CalleFen.Platform.Xml;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Представляет объект установщика пакета карточки.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public sealed class Installer : CardObject, ICloneable
	{
		/// <summary>
		/// Инициализирует новый экземпляр объекта <see cref="Installer"/>.
		/// </summary>
		public Installer()
        {
        }

		/// <summary>
		/// Получает или задает идентификатор пакета.
		/// </summary>
		public string PackageId
		{
			get;
			set;
		}

		/// <summary>
		/// Получает или задает код продукта MSI.
		/// </summary>
        public string MsiProductCode
        {
			get;
			set;
        }

		/// <summary>
		/// Получает или задает наименование пакета MSI.
		/// </summary>
		public string MsiPackageName
		{
			get;
			set;
		}

		/// <summary>
		/// Получает или задает порядковый номер установщика MSI.
		/// </summary>
		public Int32 Order
		{
			get;
			set;
        }

		/// <summary>
		/// Получает или задает признак установки пакета для всех пользователей.
		/// </summary>
		public Boolean AllUsers
		{
			get;
			set;
		}

		/// <summary>
		/// Получает версию пакета.
		/// </summary>
		public Int32 Version
        {
			get;
			set;
        }

        /// <summary>
        /// Передает интерфейсу <see cref="CardObjectVisitor"/> объект, предоставляющий
        /// доступ к составу данного объекта.
        /// </summary>
        /// <param name="visitor">Объект <see cref="CardObjectVisitor"/>, через который
        /// осуществляется доступ к данному объекту.</param>
        /// <exception cref="ArgumentNullException">Объект <paramref name="visitor"/> не задан (равен
        /// <b>null</b> в .NET, или <b>Nothing</b> в Visual Basic .NET).</exception>
        public override void Accept(CardObjectVisitor visitor)
        {
            if(visitor == null)
                throw Error.ArgumentNull("visitor");

            if( visitor.PreVisit(this) )
                visitor.Visit(this);
        }

		/// <summary>
		/// Создает копию объекта <see cref="Installer"/>.
		/// </summary>
		/// <returns>Копия объекта <see cref="Installer"/>.</returns>
        public Installer Clone()
        {
			// MemberwiseClone copies every field, including Parent and UserData, which are reset
			// below.
			Installer clone = (Installer) this.MemberwiseClone();

			// Сбрасываем значения Parent и UserData.
			clone.UserData = null;
			// A clone with no parent can be added to a collection that rejects items that already
			// have a parent.
			clone.Parent = null;

			return clone;
        }

		internal void LoadSchema(Xml.Schemas.InstallersTypeInstaller installerDef)
		{
			// AllUsers keeps its current value when the attribute is absent from the XML.
			if(installerDef.AllUsersSpecified)
				this.AllUsers = installerDef.AllUsers;

			// The product code is read from and written to the XML field named MsiPackageCode.
			this.MsiProductCode = installerDef.MsiPackageCode;
			this.MsiPackageName = installerDef.MsiPackageName;
			this.Order = installerDef.Order;
			this.PackageId = installerDef.PackageID;
			this.Version = installerDef.Version;
		}

		internal Xml.Schemas.InstallersTypeInstaller SaveSchema()
		{
			Xml.Schemas.InstallersTypeInstaller installerDef = new Xml.Schemas.InstallersTypeInstaller();

			// AllUsers is always written, even when false, so a load followed by a save adds the
			// attribute.
			installerDef.AllUsersSpecified = true;
			installerDef.AllUsers = this.AllUsers;
			installerDef.MsiPackageCode = this.MsiProductCode;
			installerDef.MsiPackageName = this.MsiPackageName;
			installerDef.Order = this.Order;
			installerDef.PackageID = this.PackageId;
			installerDef.Version = this.Version;
			return installerDef;
		}

		#region ICloneable explicit implementations
		object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion ICloneable explicit implementations
	}
}
