/*
 * Shows a fixed, read-only page for the default collector plugin: the constructor only sets the
 * group caption and the description text, and the page adds no input fields.
 */
using System;

namespace Syslog.Console.Controls.ConfigCreator
{
	/// <summary>
	/// 既定のコレクタ プラグインの説明を表示します。コレクタは RelayController が常に
	/// "##collector" として加え、設定を持たないので、このページは何も書き出しません。
	/// </summary>
	public class DefaultCollectorPluginInputControl : ConfigInfoControl
	{
		public DefaultCollectorPluginInputControl()
		{
			this.InputGroup.Text = "Default Collector Plugin";
			this.ConfigDescription.Text = "受信したメッセージは、常に既定のコレクタ プラグイン (ID: ##collector) に中継され、"
				+ "Collector の各ライタで出力されます。このプラグインに設定はありません。";
		}
	}
}
