/*
 * Holds one bank account of a partner company: bank name, account number, correspondent account,
 * BIK and comments. Each of these is a string kept in the ObjectBase store under a registered
 * property. The account stores no link to its company; Unit finds the enclosing PartnersCompany
 * whenever it is read.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>Банковский счет</summary>
	public class PartnersBankAccount : ObjectBase
	{
		/// <summary>
		/// All five are registered as string, so each getter's cast accepts null as well as text;
		/// nothing in this class checks the format or length of any value.
		/// </summary>
		public static ObjectProperty BankNameProperty = ObjectProperty.Register("BankName",           typeof(string),  typeof(PartnersBankAccount));
		public static ObjectProperty AccountProperty = ObjectProperty.Register("Account",            typeof(string),  typeof(PartnersBankAccount));
		public static ObjectProperty CorrespondentAccountProperty = ObjectProperty.Register("CorrespondentAccount", typeof(string),  typeof(PartnersBankAccount));
		public static ObjectProperty BIKProperty = ObjectProperty.Register("BIK",                  typeof(string),  typeof(PartnersBankAccount));
		public static ObjectProperty CommentsProperty = ObjectProperty.Register("Comments",            typeof(string),  typeof(PartnersBankAccount));

		/// <summary>
		/// The constructors are internal, so instances are created only inside this assembly; the
		/// second one passes initialization data to ObjectBase.
		/// </summary>
		internal PartnersBankAccount() { }

		internal PartnersBankAccount(ObjectInitializationData data) : base(data) { }
		
		/// <summary>Название банка</summary>
		public string BankName
		{
			get { return (string)GetValue(BankNameProperty); }
			set { SetValue(BankNameProperty, value); }
		}
		
		/// <summary>Счет</summary>
		public string Account
		{
			get { return (string)GetValue(AccountProperty); }
			set { SetValue(AccountProperty, value); }
		}
		
		/// <summary>Корреспондентский счет</summary>
		public string CorrespondentAccount
		{
			get { return (string)GetValue(CorrespondentAccountProperty); }
			set { SetValue(CorrespondentAccountProperty, value); }
		}
		
		/// <summary>БИК</summary>
		public string BIK
		{
			get { return (string)GetValue(BIKProperty); }
			set { SetValue(BIKProperty, value); }
		}
		
		/// <summary>Комментарии</summary>
		public string Comments
		{
			get { return (string)GetValue(CommentsProperty); }
			set { SetValue(CommentsProperty, value); }
		}
		
		public PartnersCompany Unit
		{
			// Read-only and computed on each access by ObjectHelper.GetParent rather than stored,
			// so setting the account's fields never changes which company it belongs to.
			get { return ObjectHelper.GetParent<PartnersCompany>(this); }
		}
	}
}
