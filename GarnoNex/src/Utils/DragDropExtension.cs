/*
 * Attached property that makes an element auto-scroll vertically while something is dragged near
 * its top or bottom edge. Setting it hooks PreviewDragOver on the element. Each drag-over event is
 * throttled, finds the first ScrollViewer inside the element, and scrolls it by a step scaled by
 * how deep the pointer sits in the edge band.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace GarnoNex.Utils
{
    public static class DragDropExtension
    {
        public static readonly DependencyProperty ScrollOnDragDropProperty = DependencyProperty.RegisterAttached(
            "ScrollOnDragDrop", typeof(Boolean), typeof(DragDropExtension), new PropertyMetadata(false, HandleScrollOnDragDropChanged));

        /// <summary>
        /// Shared by every subscribed element, so a scroll in one element also delays the next
        /// scroll in any other.
        /// </summary>
        private static DateTime s_lastTime = DateTime.MinValue;

        public static bool GetScrollOnDragDrop(DependencyObject element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            return (bool)element.GetValue(ScrollOnDragDropProperty);
        }

        public static void SetScrollOnDragDrop(DependencyObject element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            element.SetValue(ScrollOnDragDropProperty, value);
        }

        /// <summary>
        /// Depth-first pre-order search: each child is tested before its own children, and the
        /// first match in that order wins. The start element itself is never tested, and null is
        /// returned for a null start or when nothing matches.
        /// </summary>
        public static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    T childItem = GetFirstVisualChild<T>(child);
                    if (childItem != null) return childItem;
                }
            }
            return null;
        }

        private static void HandleScrollOnDragDropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement container = d as FrameworkElement;
            if (container == null) return;

            // Unsubscribing first means setting true twice still leaves one handler, and false
            // leaves none.
            Unsubscribe(container);

            if (true.Equals(e.NewValue))
            {
                Subscribe(container);
            }
        }

        private static void Subscribe(FrameworkElement container)
        {
            container.PreviewDragOver += OnContainerPreviewDragOver;
        }

        private static void Unsubscribe(FrameworkElement container)
        {
            container.PreviewDragOver -= OnContainerPreviewDragOver;
        }

        private static void OnContainerPreviewDragOver(Object sender, DragEventArgs e)
        {
            FrameworkElement container = sender as FrameworkElement;
            if (container == null) return;

            // Read from the container. When true the ScrollViewer scrolls by item, so the longer
            // 300 ms gap and the 3.35 step apply; otherwise the gap is 20 ms and the step is 30
            // pixels.
            bool canContentScroll = (bool)container.GetValue(ScrollViewer.CanContentScrollProperty);

            /*
             1. scroll через некоторый интервал времени. иначе при наползании слишком быстро скроллиться.
             2. для ScrollOverpassDataGrid разный шаг таймингов. иначе конфликтует с AWSelectionDataGrid_PreviewKeyDown - если поставить на скролл-1секунда,
             то прокрутка не сработает из-за задержек между нажатия и исполнения команды.
            */
            if ((DateTime.UtcNow - s_lastTime).TotalMilliseconds < (canContentScroll ? 300 : 20))
                return;
            s_lastTime = DateTime.UtcNow;

            ScrollViewer scrollViewer = GetFirstVisualChild<ScrollViewer>(container);

            if (scrollViewer == null)
                return;

            // viewer
            double viewerHeight = scrollViewer.ActualHeight;
            // A 100 px viewer gives a 25 px band; a 400 px viewer is capped at 40 px.
            double scrollMargin = Math.Min(40.0, viewerHeight * 0.25); // sort of auto 25% or 40px

            // pos
            double dragPosition = e.GetPosition(scrollViewer).Y;

            // 1 date - 30ms. настройка скорости прокрутки при наведении. у Datagrid - в 10 раз медленнее.
            double scrollStep = canContentScroll ? 3.35 : 30.0;

            // The step scales with depth in the band. With a 40 px band, a pointer at 10 px gives
            // (40 - 10) / 40 = 0.75, so a step of 30 becomes 22.5. The full step applies at the
            // very edge and almost none at the band's inner edge.
            if (dragPosition < scrollMargin)
            {
                // top proximity
                scrollStep *= (scrollMargin - dragPosition) / scrollMargin; // slower near border scroll up

                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - scrollStep);
            }
            else if (dragPosition > viewerHeight - scrollMargin)
            {
                // button proximity
                scrollStep *= (scrollMargin - (viewerHeight - dragPosition)) / scrollMargin; // slower near border scroll down

                // Mirrors the top case: a 400 px viewer with the pointer at 390 px is 10 px from
                // the bottom, which again gives a factor of 0.75.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + scrollStep);
            }
        }
    }
}
