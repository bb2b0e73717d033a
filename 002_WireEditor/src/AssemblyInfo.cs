using System.Windows;

[assembly: ThemeInfo(
    ResourceDictionaryLocation.None, //テーマ固有のリソース ディクショナリが配置される場所
                                     //(リソースがページ、
                                     //またはアプリケーション リソース ディクショナリ内に見つからない場合に使用されます)
    ResourceDictionaryLocation.SourceAssembly //汎用のリソース ディクショナリが配置される場所
                                              //(リソースがページ、
                                              //アプリケーション、またはいずれかのテーマ固有のリソース ディクショナリ内に見つからない場合に使用されます)
)]
