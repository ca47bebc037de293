/*
 * Shows the description of the listener section and wraps the XML produced by its child items in a
 * listener element. ToString parses innerString into that element's content and returns the
 * element's markup.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Syslog.Console.Controls.ConfigCreator
{
	public class ListenerInputControl : Syslog.Console.Controls.ConfigCreator.ConfigInfoControl
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ListenerInputControl()
		{
			//
			// Windows フォーム デザイナ サポートに必須です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// ConfigDescription
			// 
			this.ConfigDescription.Name = "ConfigDescription";
			this.ConfigDescription.Text = "Managed Syslog Listener の設定を行います。\n主に Syslog パケットの受信設定を行う" +
				"ことができます。";
			// 
			// InputGroup
			// 
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Syslog Listener";
			// 
			// ListenerInputControl
			// 
			this.Name = "ListenerInputControl";
		}
		#endregion

		public override string ToString(string innerString)
		{
			/*
			 * 入力アイテム表示用XML
			  <listener>
				<assembly>...</assembly>
				<assembly>...</assembly>
				...
			  </listener>
			*/

			XmlDocument xmlDoc = new XmlDocument();
			XmlElement listener = xmlDoc.CreateElement("listener");
			// innerString is parsed here rather than copied as text, so any number of sibling
			// elements may appear inside listener. Text that is not well formed causes an
			// exception, and an empty string gives an element with no children.
			listener.InnerXml = innerString;
			xmlDoc.AppendChild(listener);

			return xmlDoc.OuterXml;
		}		
	}
}
