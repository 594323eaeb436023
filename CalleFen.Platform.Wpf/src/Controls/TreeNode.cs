using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Media;
using System.Windows;
using System.Collections.Specialized;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.Wpf.Controls
{
	// CardLibrary alone would name the card-library registration class of the enclosing namespace.
	using CardLibrary = CalleFen.Platform.ObjectManager.Metadata.CardLibrary;

	// Класс, представляющий элемент вида карточки в дереве видов карточек
	public abstract class TreeNode : INotifyPropertyChanged
	{
		// Инициализация элемента дерева
		internal TreeNode( CardTypeTreeData data )
		{
			// Проверяем что данные дерева созданы, если нет, то генерируем исключение
			if( data == null )
				throw Error.ArgumentNull( "data" );

			// Data must be assigned before subscribing, because AdviseEvents reads it.
			this.data = data;
			// Подписываемся на событие изменения данных 
			AdviseEvents();
		}

		#region Реализация получения Id, name и иконки

		// Получение идентификатора элемента дерева
		protected abstract Guid GetId();

		// Получение отображаемого имени элемента дерева
		protected abstract String GetName();

		// Получения иконки элемента дерева
		protected abstract Icon GetIcon();

		// Получения иконки по умолчанию для элемента дерева
		protected abstract Icon GetDefaultIcon();

		#endregion

		#region Реализация работы с потомками выделения

		// Получает коллекцию потомков
		protected abstract ObservableCollection<TreeNode> GetChildren();

		// Получает состояние выделения узла
		protected abstract Boolean? GetIsChecked();

		// Изменяет состояние выделения узла
		protected abstract void SetIsChecked( Boolean? isChecked );

		#endregion

		#region Публичные свойства

		// Возвращает идентификатор вида карточки
		public Guid Id
		{
			// Read from the underlying object on every access and not cached.
			get { return GetId(); }
		}

		// Возвращает коллекцию потомков, то есть для библиотеки это коллекция видов,
		// а для вида - пустую коллекцию.		
		public ObservableCollection<TreeNode> Children
		{
			get
			{
				// Built once per node; filter changes after that are not reflected.
				if( children == null )
					children = GetChildren();
				return children;
			}
		}

		// Возвращает имя вида карточек
		public String Name
		{
			get { return GetName(); }
		}

		// Иконка, отображаемая в дереве
		public ImageSource ItemIcon
		{
			get
			{
				// The image is converted once and cached, so the icon is loaded at most once per
				// node.
				if( nodeImage == null )
				{
					Icon value = null;
					try
					{
						// Any exception while reading the icon is treated like a missing icon.
						value = GetIcon();
					}
					catch
					{
					}

					// Если при получении иконки произошла ошибка, надо использовать иконку по умолчанию
					if( value == null )
						value = GetDefaultIcon();

					this.nodeImage = ImageConvertHelper.ToImageSource( value );
				}

				return nodeImage;
			}
		}

		// Данные TreeNode
		internal CardTypeTreeData Data
		{
			get { return this.data; }
		}

		// Возвращает или задает состояние развернутости узла
		public Boolean IsNodeExpanded { get; set; }

		// Вычисляет отмечен элемент, имеет ли потомки, отмеченные в дереве или не отмечен
		public Boolean? IsChecked
		{
			get { return GetIsChecked(); }
			set { SetIsChecked( value ); }
		}
		#endregion

		#region Внутренняя реализация

		#region Реализация инфраструктуры работы с событиями

		// Подписывается на события изменения данных элемента
		private void AdviseEvents()
		{
			// The subscription is tied to the collection current at construction; after the
			// selection collection is replaced, this node no longer receives updates.
			data.SelectedCardTypes.CollectionChanged += OnDataChanged;
		}

		// Отписывается от событий изменения данных элемента
		private void UnadviseEvents()
		{
			this.data.SelectedCardTypes.CollectionChanged -= OnDataChanged;
		}

		// Обработчик события, возникающего при изменении данных
		private void OnDataChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
			// Any change in the selection refreshes IsChecked on every subscribed node, so library
			// checkboxes follow changes made to their types.
			OnPropertyChanged( "IsChecked" );
		}

		#endregion

		#region Данные

		private ObservableCollection<TreeNode> children;
		private CardTypeTreeData data;	// данные TreeView
		private ImageSource nodeImage; // иконка узла дерева

		#endregion

		#endregion

		#region Реализация INotifyPropertyChanged

		// Уведомляет об изменении данных для определенного свойства
		protected void OnPropertyChanged( String prop )
		{
			if( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( prop ) );
		}

		// Событие, сигнализирующее об изменении данных
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
	}

	// Класс, представляющий библиотеку карточек в дереве видов карточек
	sealed class CardLibraryTreeNode : TreeNode
	{
		private CardLibrary cardLibrary;

		public CardLibraryTreeNode( CardTypeTreeData data, CardLibrary cardLibrary ) :
			base( data )
		{
			if( cardLibrary == null )
				throw Error.ArgumentNull( "cardLibrary" );

			this.cardLibrary = cardLibrary;
		}

		protected override Guid GetId()
		{
			return this.cardLibrary.Id;
		}

		protected override Icon GetIcon()
		{
			return this.cardLibrary.Icon;
		}

		protected override Icon GetDefaultIcon()
		{
			return Resources.Icon_CardLibrary;
		}

		protected override String GetName()
		{
			return this.cardLibrary.Name;
		}

		protected override ObservableCollection<TreeNode> GetChildren()
		{
			ObservableCollection<TreeNode> nodes = new ObservableCollection<TreeNode>();

			// Children use the same filter as IsCardLibrarySelected, so the library state matches
			// the visible types.
			foreach( CardType cardType in this.cardLibrary.CardTypes )
			{
				// Проверяем является ли отображаемый вид карточки искомым
				if( Data.CardTypesFilter( cardType ) )
					nodes.Add( new CardTypeTreeNode( Data, cardType ) );
			}

			return nodes;
		}

		protected override Boolean? GetIsChecked()
		{
			return Data.IsCardLibrarySelected(Id);
		}

		protected override void SetIsChecked( Boolean? isChecked )
		{
			// Only true selects the library; false and the mixed null state both clear all its
			// visible types.
			if( isChecked == true )
				Data.SelectCardLibrary( Id );
			else
				Data.UnSelectCardLibrary( Id);
		}
	}

	// Класс, представляют элемент вида карточки в дереве видов карточек
	sealed class CardTypeTreeNode : TreeNode
	{
		private CardType cardType;

		public CardTypeTreeNode( CardTypeTreeData data, CardType cardType )
			: base( data )
		{
			if( cardType == null )
				throw Error.ArgumentNull( "cardType" );

			this.cardType = cardType;
		}

		protected override Guid GetId()
		{
			return this.cardType.Id;
		}

		protected override String GetName()
		{
			return this.cardType.Name;
		}

		protected override Icon GetIcon()
		{
			return this.cardType.Icon;
		}

		protected override Icon GetDefaultIcon()
		{
			return Resources.Icon_CardType;
		}

		protected override Boolean? GetIsChecked()
		{
			return Data.IsCardTypeSelected( Id );
		}

		protected override void SetIsChecked( Boolean? value )
		{
			// Null is treated as unchecked, because a card type has no mixed state.
			if( value == true )
				Data.SelectCardType( Id );
			else
				Data.UnSelectCardType( Id );
		}

		protected override ObservableCollection<TreeNode> GetChildren()
		{
			return new ObservableCollection<TreeNode>();
		}
	}
}
