/*
 * User control that shows a topic heading. Topic is a dependency property, and a change to it is
 * copied into the TextTopic element.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
	/// <summary>
	/// Interaction logic for SeparatorTopicUC.xaml
	/// </summary>
	public partial class SeparatorTopicUC : UserControl
	{
		public SeparatorTopicUC()
		{
			InitializeComponent();
		}

		public string Topic
		{
			get { return (string)GetValue(TopicProperty); }
			set { SetValue(TopicProperty, value); }
		}
		
		public static readonly DependencyProperty TopicProperty =
		   DependencyProperty.Register("Topic", typeof(string), typeof(SeparatorTopicUC), 
									   new PropertyMetadata(string.Empty, OnTopicChanged));

		/// <summary>
		/// WPF calls this only when the value changes, so the empty default is never pushed to
		/// TextTopic.
		/// </summary>
		private static void OnTopicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SeparatorTopicUC info = (SeparatorTopicUC)d;
			info.TextTopic.Text = e.NewValue.ToString();
		}
	}
}
