using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.Wpf.Controls
{
	// CardLibrary alone would name the card-library registration class of the enclosing namespace.
	using CardLibrary = CalleFen.Platform.ObjectManager.Metadata.CardLibrary;

	public partial class CardTypeTree : UserControl
	{
		public CardTypeTree()
		{
			InitializeComponent();
		}
	}

	// Класс обеспечивает управление TreeView, предоставляющим доступ к дереву видов карточек 
	internal class CardTypeTreeData
	{
		#region Данные дерева

		// Возвращает или задает коллекцию выбранных видов карточек
		public ObservableCollection<Guid> SelectedCardTypes
		{
			get;
			set;
		}

		// Возвращает или задает функцию для фильтрации видов карточек в составе добовляемых в дерево библиотек
		public Func<CardType, Boolean> CardTypesFilter
		{
			get;
			set;
		}

		// Возвращает сессию пользователя, в контексте которой отображается дерево видов карточек
		public UserSession Session
		{
			get;
			private set;
		}

		#endregion

		#region Конструктор

		// Конструктор класса
		public CardTypeTreeData( UserSession session )
		{
			// Проверяем, что сессия пользователя не равна null, если это так, то генерируем исключение
			if( session == null )
				Error.ArgumentNull( "session" );

			// Tree nodes read selection and the filter through this object, so all nodes share one
			// selection state.
			Session = session;
		}

		#endregion

		#region Операции с видами карточек

		// Возвращает True, если указанный вид карточек выделен, иначе - false
		public Boolean IsCardTypeSelected( Guid typeId )
		{
			// Проверяем, что задан идентификатор вида карточек
			if( typeId == Guid.Empty )
				Error.ArgumentNull( "typeId" );

			// Selection is kept as a flat set of card type ids; library state is derived from it
			// and never stored.
			return SelectedCardTypes.Contains( typeId );
		}

		// Выделяет указанный вид карточек
		public void SelectCardType( Guid typeId )
		{
			// Проверяем, что задан идентификатор вида карточек
			if( typeId == Guid.Empty )
				Error.ArgumentNull( "typeId" );

			// The check keeps the collection free of duplicates, so a single Remove always clears
			// the id.
			if( !IsCardTypeSelected( typeId ) )
				SelectedCardTypes.Add( typeId );
		}

		// Снимает выделение с указанного вида карточки
		public void UnSelectCardType( Guid typeId )
		{
			// Проверяем, что задан идентификатор вида карточек
			if( typeId == Guid.Empty )
				Error.ArgumentNull( "typeId" );

			if(IsCardTypeSelected( typeId ))
				SelectedCardTypes.Remove( typeId );
		}

		// Выделяет указанную библиотеку, а именно - помечает все её карточки выделенными
		public void SelectCardLibrary( Guid libraryId )
		{
			ProcessCardLibrary( libraryId, SelectCardType );
		}

		// Снимает выделение с указанной библиотеки, а именно - снимает выделения со всех её видов карточек
		public void UnSelectCardLibrary( Guid libraryId )
		{
			ProcessCardLibrary( libraryId, UnSelectCardType );
		}

		// Проверяет, что все, части или нет ни одного из, видов карточек указанной библиотеки отмечены.
		// Выдает True, если отмечены все виды карточек, кроме отфильтрованных, false - если нет ни одного отмеченного, 
		// и null - если часть видов
		public Boolean? IsCardLibrarySelected( Guid libraryId )
		{
			// Проверяем, что задан идентификатор библиотеки карточек
			if( libraryId == Guid.Empty )
				Error.ArgumentNull( "libraryId" );

			// Определяем выделения
			CardLibrary lib = Session.CardManager.CardLibraries[libraryId];

			// The loop stops as soon as both flags are set, because the mixed state cannot change
			// after that.
			Boolean selected = false;
			Boolean unSelected = false;

			// Only types that pass the filter count; a library with no such types reports false.
			foreach( CardType cardType in lib.CardTypes.Where( x => CardTypesFilter( x ) ) )
			{
				if( IsCardTypeSelected( cardType.Id ) )
					selected = true;
				else
					unSelected = true;

				if( selected & unSelected )
					break;
			}

			if( selected & unSelected )
				// - Нет состояния
				return null;
			else
				if( selected )
					// - Все выделены
					return true;
				else
					// - Ничего не выделено
					return false;
		}

		private void ProcessCardLibrary( Guid libraryId, Action<Guid> cardTypeAction )
		{
			// Проверяем, что задан идентификатор библиотеки карточек
			if( libraryId == Guid.Empty )
				Error.ArgumentNull( "libraryId" );

			// Applies the action only to types that pass the filter, so hidden types keep their
			// current selection.
			foreach( CardType cardType in Session.CardManager.CardLibraries[libraryId].CardTypes.Where( x => CardTypesFilter( x ) ) )
			{
				cardTypeAction( cardType.Id );
			}
		}

		#endregion
	}

	// Класс предоставляет видо модель для управления CardTypeTree
	public class CardTypeTreeViewModel : INotifyPropertyChanged
	{
		#region Операции с деревом

		// Инициализация данных для отображения дерева видов карточек
		public void Initialize( UserSession session, Func<CardType, Boolean> cardTypesFilter,
			IEnumerable<Guid> searchableCardTypes )
		{
			// Проверяем, что сессия пользователя задана
			if( session == null )
				throw Error.ArgumentNull( "session" );

			// Проверяем, что функция фильтрации видов карточек задана
			if( cardTypesFilter == null )
				throw Error.ArgumentNull( "cardTypesFilter" );

			// Проверяем, что коллекция выделяемых типов задана
			if( searchableCardTypes == null )
				throw Error.ArgumentNull( "searchableCardTypes" );

			// Must be called before Children or SelectedCardTypes is read; both use the session
			// and data set here.
			currentSession = session;
			
			data = new CardTypeTreeData( session )
				{
					SelectedCardTypes = new ObservableCollection<Guid>( searchableCardTypes ),
					CardTypesFilter = cardTypesFilter
				};
		}

		// Возвращает набор, добавленных в дерево библиотек
		internal ObservableCollection<TreeNode> GetRootItems()
		{
			ObservableCollection<TreeNode> nodes = new ObservableCollection<TreeNode>();

			foreach (CardLibrary cardLibrary in this.currentSession.CardManager.CardLibraries)
			{
				// Проверяем является ли отображаемый вид карточки искомым
				if( cardLibrary.CardTypes.Any( cardType => Data.CardTypesFilter( cardType ) ) )
					nodes.Add( new CardLibraryTreeNode( Data, cardLibrary ) );
			}

			return nodes;
		}

		#endregion

		#region Свойства

		// Возвращает или задает коллекцию видов карточек, отображаемых в дереве
		public ObservableCollection<TreeNode> Children
		{
			get
			{
				// Root nodes are built on the first read and rebuilt after the selection is
				// replaced.
				if( childrens == null )
					childrens = GetRootItems();

				return childrens;
			}
			private set
			{
				childrens = value;
				OnPropertyChanged( "Children" );
			}
		}

		// Возвращает или задает текущую сессию
		private UserSession currentSession;

		// Возвращает данные для дерева видов карточек
		internal CardTypeTreeData Data
		{
			get { return data; }
		}

		// Возвращает или задает идентификаторы выбранного вида карточки
		public IEnumerable<Guid> SelectedCardTypes
		{
			get
			{
				// Returns a snapshot, so callers cannot change the selection through the result.
				return this.data.SelectedCardTypes.ToArray();
			}
			set
			{
				// Nodes built so far are subscribed to the old collection, so the children are
				// dropped and rebuilt against the new one.
				data.SelectedCardTypes = new ObservableCollection<Guid>( value );
				Children = null;
			}
		}

		// Признак, указывающий текущее состояние дерева: доступно для замены или нет
		public Boolean EditEnabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				OnPropertyChanged( "EditEnabled" );
			}
		}
		#endregion

		#region Данные

		private ObservableCollection<TreeNode> childrens;

		// состояние TreeView - доступно ли для изменения, по умолчанию - да.
		private Boolean enabled = true;

		private CardTypeTreeData data;

		#endregion

		#region Реализация INotifyPropertyChanged

		private void OnPropertyChanged( String prop )
		{
			if( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( prop ) );
		}

		// Событие, сигнализирующее об изменении данных
		public event PropertyChangedEventHandler PropertyChanged;
		
		#endregion
	}
}
