/*
 * Makes a ListView whose rows can be reordered by dragging one row onto another. The constructor
 * gives every item container a style that allows drops and routes left-button presses and drops
 * back to this control. A press records where the drag started, mouse moves past the system drag
 * threshold start a drag carrying the row's DataContext, and a drop works out the source and
 * target positions. Move then changes the CodeStructVM collection in the DataContext and asks the
 * view model to refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using System.Collections.ObjectModel;

namespace GarnoNex.Views.GeneralViews
{
	/// <summary>  
	//  Derived from
	///  http://www.switchonthecode.com/tutorials/wpf-tutorial-implementing-drag-and-drop-in-listviews
	/// </summary>  
	/// <typeparam name="T">Type of items in ListView</typeparam>  
	public class DragAndDropListBox<T> : ListView where T : CodeStructItem
	{
		/// <summary>
		/// Position of the last left-button press on an item, relative to the window root; it is
		/// compared with later mouse positions.
		/// </summary>
		private Point dragStartPoint;

		/// <summary>
		/// Starts from the child's parent, so the child itself is never returned; returns null on
		/// reaching the top of the visual tree without a match.
		/// </summary>
		private P FindVisualParent<P>(DependencyObject child) where P : DependencyObject
		{
			var parentObject = VisualTreeHelper.GetParent(child);
			if (parentObject == null) return null;

			var parent = parentObject as P;
			return parent != null ? parent : FindVisualParent<P>(parentObject);
		}


		public DragAndDropListBox()
			: base()
		{
			// Drag and Drop functionality
			this.PreviewMouseMove += ListBox_PreviewMouseMove;
			// Each generated ListViewItem gets this style, which turns on AllowDrop and hooks up
			// the press and drop handlers.
			var style = new Style(typeof(System.Windows.Controls.ListViewItem));
			style.Setters.Add(new Setter(ListViewItem.AllowDropProperty, true));
			style.Setters.Add(new EventSetter(ListViewItem.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(ListBoxItem_PreviewMouseLeftButtonDown)));
			style.Setters.Add(new EventSetter(ListViewItem.DropEvent, new DragEventHandler(ListBoxItem_Drop)));
			this.ItemContainerStyle = style;
		}

		private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			Point position = e.GetPosition(null);
			Vector diff = dragStartPoint - position;

			// A drag starts only while the left button is down and the pointer has moved past the
			// system minimum in either direction.
			if (e.LeftButton == MouseButtonState.Pressed &&
				 (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
				  Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
			{
				// The pointer may be over a child element of the row, so the search goes up to the
				// enclosing ListViewItem.
				var lb = this.FindVisualParent<System.Windows.Controls.ListViewItem>((DependencyObject)e.OriginalSource);
				if (lb != null)
				{
					DragDrop.DoDragDrop(lb, lb.DataContext, DragDropEffects.Move);
				}
			}
		}

		private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			dragStartPoint = e.GetPosition(null);
		}

		private void ListBoxItem_Drop(object sender, DragEventArgs e)
		{
			if (sender is System.Windows.Controls.ListViewItem)
			{
				// The data is looked up by each of the three item types in turn, so only those
				// three kinds of payload are recognised.
				var source = e.Data.GetData(typeof(ConstantCodeStructItem)) as CodeStructItem;
				if (source == null)
				{
					source = e.Data.GetData(typeof(MandatoryCodeStructItem)) as CodeStructItem;
					if (source == null)
					{
						source = e.Data.GetData(typeof(ProductCodeCodeStructItem)) as CodeStructItem;
					}
				}
				var target = ((System.Windows.Controls.ListViewItem)(sender)).DataContext as T;

				int sourceIndex = this.Items.IndexOf(source);
				int targetIndex = this.Items.IndexOf(target);

				// A payload that is not in this list is ignored.
				if (sourceIndex == -1) return;

				Move(source, sourceIndex, targetIndex);
			}
		}

		/// <summary>
		/// The indices come from Items but are applied to CodeStructTableStrings, so both must hold
		/// the same items in the same order.
		/// </summary>
		private void Move(CodeStructItem source, int sourceIndex, int targetIndex)
		{
			if (sourceIndex < targetIndex)
			{
				ObservableCollection<CodeStructItem> items = (this.DataContext as CodeStructVM)?.CodeStructTableStrings;
				if (items != null)
				{
					// Moving down: the copy goes in after the target and the original, which sits
					// before it, is then removed; [A,B,C,D] with A dropped on C gives [A,B,C,A,D]
					// and then [B,C,A,D].
					items.Insert(targetIndex + 1, source);
					items.RemoveAt(sourceIndex);
				}

			}
			else
			{
				ObservableCollection<CodeStructItem> items = (this.DataContext as CodeStructVM)?.CodeStructTableStrings;
				if (items != null)
				{
					// Moving up: inserting at the target pushes the original one place down;
					// [A,B,C,D] with D dropped on B gives [A,D,B,C,D], and removing index 4 gives
					// [A,D,B,C].
					int removeIndex = sourceIndex + 1;
					if (items.Count + 1 > removeIndex)
					{
						items.Insert(targetIndex, source);
						items.RemoveAt(removeIndex);
					}
				}
			}

			((CodeStructVM)this.DataContext).UpdateVisibleCodeStruct();
		}
	}

	/// <summary>
	/// A non-generic type with T fixed to CodeStructItem, which XAML markup can name directly.
	/// </summary>
	public class ItemDragAndDropListBox : DragAndDropListBox<CodeStructItem>
	{
		public ItemDragAndDropListBox() : base() { }
	}
}
