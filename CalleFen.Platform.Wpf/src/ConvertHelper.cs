/*
 * Static conversions for the WPF layer: Guids to and from braced upper-case strings, icons to and
 * from bytes, and the platform's message enums to and from WPF MessageBox enums. It also wraps
 * native card-subtype objects for managed code and unwraps them again. None of the methods keeps
 * state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;

using CalleFen.Platform.CardHost;
using static CalleFen.Platform.Interop.NativeMethods;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Wpf
{
	public static class ConvertHelper
	{
		#region Guid и string
		public static string GuidToString( Guid value )
		{
			// Format "B" gives the braced, hyphenated form, which is then upper-cased, e.g.
			// {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}.
			return value.ToString( "B" ).ToUpperInvariant();
		}

		public static Guid StringToGuid( string value )
		{
			// Null or empty text maps to Guid.Empty rather than throwing. Any other text that is
			// not a Guid makes the Guid constructor throw.
			if( String.IsNullOrEmpty( value ) )
				return Guid.Empty;

			// The braces are trimmed, so both braced and bare forms are accepted.
			return new Guid( value.Trim( '{', '}' ) );
		}

		/// <summary>
		/// Accepts a string array or a single string. Any other value, null included, gives an
		/// empty array.
		/// </summary>
		public static Guid[] GetGuids( object value )
		{
			Guid[] guids;
			string[] stringGuids = value as string[];

			if( stringGuids != null )
			{
				guids = new Guid[stringGuids.Length];
			
				for( int i = 0; i < stringGuids.Length; i++ )
				{
					guids[i] = ConvertHelper.StringToGuid( ( string )stringGuids[i] );
				}
			}
			else if( value is string )
			{
				guids = new Guid[] { ConvertHelper.StringToGuid( value as string ) };
			}
			else
			{
				guids = new Guid[0];
			}

			return guids;
		}
		#endregion

		#region Иконки
		public static byte[] GetIconBytes( Icon icon )
		{
			// A null icon gives null bytes, and GetIcon maps null bytes back to a null icon.
			if( icon == null )
				return null;

			using (MemoryStream memory = new MemoryStream())
			{
				icon.Save(memory);
				return memory.ToArray();
			}
		}

		public static Icon GetIcon( byte[] iconBytes )
		{
			if( iconBytes == null )
				return null;

			return new Icon(new MemoryStream(iconBytes));
		}
		#endregion

		#region MessageBox
		public static MessageBoxImage GetMessageBoxIcon( MessageType messageType )
		{
			switch( messageType )
			{
				case MessageType.Error:
					// Error maps to Hand, and any type not listed falls back to Asterisk.
					return MessageBoxImage.Hand;
				case MessageType.Exclamation:
					return MessageBoxImage.Exclamation;
				case MessageType.Question:
					return MessageBoxImage.Question;
				default:
					return MessageBoxImage.Asterisk;
			}
		}

		public static MessageBoxButton GetMessageBoxButtons( MessageButtons buttons )
		{
			// Only the bits under TypeMask choose the button set, so other flags are ignored here;
			// an unlisted combination gives OK.
			switch( buttons & MessageButtons.TypeMask )
			{
				case MessageButtons.OKCancel:
					return MessageBoxButton.OKCancel;
				case MessageButtons.YesNoCancel:
					return MessageBoxButton.YesNoCancel;
				case MessageButtons.YesNo:
					return MessageBoxButton.YesNo;
				default:
					return MessageBoxButton.OK;
			}
		}

		public static MessageResult GetMessageResult( MessageBoxResult dialogResult )
		{
			switch( dialogResult )
			{
				case MessageBoxResult.OK:
					return MessageResult.OK;
				case MessageBoxResult.Yes:
					return MessageResult.Yes;
				case MessageBoxResult.No:
					return MessageResult.No;
				// Cancel, None and any other result all become Cancel.
				default:
					return MessageResult.Cancel;
			}
		}
		#endregion

		// Прием/Передача сложных объектов между managed и native кодом
		public static object MarshalToNative( object obj )
		{
			NavCardTypeCollection navCardTypeCollection = obj as NavCardTypeCollection;

			// A managed collection wrapper is unwrapped to its native object, and anything else
			// passes through unchanged.
			return navCardTypeCollection != null ? navCardTypeCollection.NativeObj : obj;
		}

		// Прием/Передача сложных объектов между managed и native кодом
		public static object MarshalFromNative( UserSession session, object obj )
		{
			INavCardSubTypesExtension extension = obj as INavCardSubTypesExtension;

			// The reverse of MarshalToNative: a native subtype extension is wrapped together with
			// the session, and other objects pass through.
			return extension != null ? new NavCardTypeCollection( session, extension ) : obj;
		}
	}
}
