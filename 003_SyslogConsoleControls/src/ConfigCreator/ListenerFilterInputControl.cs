/*
 * Shows the description of the listener filter section and wraps the XML produced by its child
 * items in a filters element. ToString parses innerString as markup, places it inside filters, and
 * returns the whole element as text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Syslog.Console.Controls.ConfigCreator
{
	public class ListenerFilterInputControl : Syslog.Console.Controls.ConfigCreator.ConfigInfoControl
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ListenerFilterInputControl()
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
			this.ConfigDescription.Text = "Managed Syslog Listener Filter を設定します。\r\nListener Filter は受信した Syslog" +
				" パケットを読み取って各種の事前処理を行います。";
			// 
			// InputGroup
			// 
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Managed Syslog Listener Filters";
			// 
			// ListenerFilterInputControl
			// 
			this.Name = "ListenerFilterInputControl";
		}
		#endregion

		public override string ToString(string innerString)
		{
			/*
			 * 入力アイテム表示用XML
			  <filters>
				<assembly>...</assembly>
				<assembly>...</assembly>
				...
			  </filters>
			*/

			XmlDocument xmlDoc = new XmlDocument();
			XmlElement filters = xmlDoc.CreateElement("filters");
			// Setting InnerXml parses innerString as element content, so it may contain several
			// sibling assembly elements. Malformed markup makes it throw, and an empty string
			// leaves filters with no children.
			filters.InnerXml = innerString;
			
			xmlDoc.AppendChild(filters);

			return xmlDoc.OuterXml;
		}
	}
}
