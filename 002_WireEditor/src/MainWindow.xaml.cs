using System.Windows;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Layout.Serialization;

namespace WireEditor
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
  {
    public MainWindow()
    {
      // The workspace is created by the DataContext inside InitializeComponent.
      InitializeComponent();
    }
    }
}
