/*
 * Window code-behind that hands docking-layout work to the WireWorkspace held in DataContext. On
 * load it restores the layout, which also fills the parts palette. On closing it saves changed
 * documents first and then writes the layout.
 */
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
      InitializeComponent();
    }

    /// <summary>
    /// 起動時にレイアウトを読み込む（部品パレットもここで初期化される）
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      ((WireWorkspace)DataContext).LoadLayout(_dockingManager);
    }

    /// <summary>
    /// 終了時に変更されたドキュメントを保存し、レイアウトを書き出す
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // DataContext must be a WireWorkspace; the cast throws otherwise.
      var workspace = (WireWorkspace)DataContext;
      workspace.SaveAllDocuments();
      workspace.SaveLayout(_dockingManager);
    }
    }
}
