/////////////////////////////////////////////////////////////////////////////
// AvalonDock でドキュメントとして扱うクラス
/////////////////////////////////////////////////////////////////////////////
using System.Windows;
using AvalonDockUtil;
using System.IO;

namespace WireEditor
{
  /// <summary>
  /// AvalonDock でドキュメントとして扱うクラス
  /// </summary>
  public class WireDocument : DocumentContent
  {
    /// <summary>
    /// Created once in the constructor and never replaced, so ViewModel is never null after
    /// construction.
    /// </summary>
    WireViewModel m_viewModel = null;

    public WireViewModel ViewModel
    {
      get { return m_viewModel; }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public WireDocument(Livet.Messaging.InteractionMessenger messenger)
      : base()
    {
      m_viewModel = new WireViewModel(messenger);
      // Keeps the tab title in step with the file: a Path of "work\a.wire" sets Title to "a.wire".
      // This relies on the view model raising exactly the name "Path".
      m_viewModel.PropertyChanged += (o, e) => {
        if (e.PropertyName == "Path")
          Title = Path.GetFileName(m_viewModel.Path);
      };
    }

        bool IsEditable
        {
            get { return true; }
        }
    }
}
