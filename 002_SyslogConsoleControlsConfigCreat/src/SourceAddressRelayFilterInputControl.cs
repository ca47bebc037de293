/*
 * Edits the address and port pairs from which Syslog messages are accepted, and writes them as
 * "allow" elements inside an assembly element built by AssemblyElementCreator. The list starts
 * with two entries. New pairs come from the address box and port spinner, through the Add button
 * or the Enter key. Selecting a row copies it back into the inputs, and Delete removes the
 * selected rows. Every addition goes through AddIPAddress, which parses the address and returns
 * the existing row instead of adding a duplicate pair.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Net;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Syslog.Console.Controls.ConfigCreator
{
	public class SourceAddressRelayFilterInputControl : ConfigInputControl
	{
		protected System.Windows.Forms.Label SourceAddressFilterLabel;
		private System.Windows.Forms.Label IPAddressLabel;
		private Syslog.Console.Controls.IPAddressBox IPAddressTextBox;
		private System.Windows.Forms.Label PortLabel;
		private System.Windows.Forms.NumericUpDown PortUpDown;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Button DeleteButton;
		private System.Windows.Forms.ListView IPAddressList;
		private System.Windows.Forms.ColumnHeader IPAddressColumn;
		private System.Windows.Forms.ColumnHeader PortColumn;
		
		private System.ComponentModel.Container components = null;

		public SourceAddressRelayFilterInputControl()
		{
			InitializeComponent();

			// Both literals parse, so the constructor cannot hit the FormatException that
			// AddButton_Click catches.
			this.AddIPAddress("::", 514);
			this.AddIPAddress("127.0.0.1", 514);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナ生成コード
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SourceAddressRelayFilterInputControl));
			this.SourceAddressFilterLabel = new System.Windows.Forms.Label();
			this.IPAddressLabel = new System.Windows.Forms.Label();
			this.IPAddressTextBox = new Syslog.Console.Controls.IPAddressBox();
			this.PortLabel = new System.Windows.Forms.Label();
			this.PortUpDown = new System.Windows.Forms.NumericUpDown();
			this.AddButton = new System.Windows.Forms.Button();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.IPAddressList = new System.Windows.Forms.ListView();
			this.IPAddressColumn = new System.Windows.Forms.ColumnHeader();
			this.PortColumn = new System.Windows.Forms.ColumnHeader();
			this.InputGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PortUpDown)).BeginInit();
			// 
			// InputGroup
			// 
			this.InputGroup.Controls.Add(this.IPAddressList);
			this.InputGroup.Controls.Add(this.DeleteButton);
			this.InputGroup.Controls.Add(this.AddButton);
			this.InputGroup.Controls.Add(this.PortUpDown);
			this.InputGroup.Controls.Add(this.PortLabel);
			this.InputGroup.Controls.Add(this.IPAddressTextBox);
			this.InputGroup.Controls.Add(this.IPAddressLabel);
			this.InputGroup.Controls.Add(this.SourceAddressFilterLabel);
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Source Address Filter";
			// 
			// SourceAddressFilterLabel
			// 
			this.SourceAddressFilterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SourceAddressFilterLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.SourceAddressFilterLabel.Location = new System.Drawing.Point(24, 32);
			this.SourceAddressFilterLabel.Name = "SourceAddressFilterLabel";
			this.SourceAddressFilterLabel.Size = new System.Drawing.Size(280, 23);
			this.SourceAddressFilterLabel.TabIndex = 0;
			this.SourceAddressFilterLabel.Text = "Syslog メッセージを受け入れるリモートホスト";
			// 
			// IPAddressLabel
			// 
			this.IPAddressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.IPAddressLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.IPAddressLabel.Location = new System.Drawing.Point(24, 56);
			this.IPAddressLabel.Name = "IPAddressLabel";
			this.IPAddressLabel.Size = new System.Drawing.Size(160, 23);
			this.IPAddressLabel.TabIndex = 1;
			this.IPAddressLabel.Text = "IPアドレス(&A):";
			// 
			// IPAddressTextBox
			// 
			this.IPAddressTextBox.Address = ((System.Net.IPAddress)(resources.GetObject("IPAddressTextBox.Address")));
			this.IPAddressTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.IPAddressTextBox.Error = "";
			this.IPAddressTextBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.IPAddressTextBox.IconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
			this.IPAddressTextBox.IconPadding = 0;
			this.IPAddressTextBox.Location = new System.Drawing.Point(24, 80);
			this.IPAddressTextBox.Name = "IPAddressTextBox";
			this.IPAddressTextBox.Size = new System.Drawing.Size(240, 22);
			this.IPAddressTextBox.TabIndex = 2;
			this.IPAddressTextBox.Text = "";
			this.IPAddressTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IPAddressTextBox_KeyPress);
			this.IPAddressTextBox.TextChanged += new System.EventHandler(this.IPAddressTextBox_TextChanged);
			// 
			// PortLabel
			// 
			this.PortLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PortLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.PortLabel.Location = new System.Drawing.Point(272, 56);
			this.PortLabel.Name = "PortLabel";
			this.PortLabel.Size = new System.Drawing.Size(64, 23);
			this.PortLabel.TabIndex = 3;
			this.PortLabel.Text = "ポート(&P):";
			// 
			// PortUpDown
			// 
			this.PortUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PortUpDown.Location = new System.Drawing.Point(272, 80);
			this.PortUpDown.Maximum = new System.Decimal(new int[] {
																	   65535,
																	   0,
																	   0,
																	   0});
			this.PortUpDown.Name = "PortUpDown";
			this.PortUpDown.Size = new System.Drawing.Size(64, 22);
			this.PortUpDown.TabIndex = 4;
			this.PortUpDown.Value = new System.Decimal(new int[] {
																	 514,
																	 0,
																	 0,
																	 0});
			this.PortUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PortUpDown_KeyPress);
			this.PortUpDown.Enter += new System.EventHandler(this.PortUpDown_Enter);
			// 
			// AddButton
			// 
			this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.AddButton.Enabled = false;
			this.AddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.AddButton.Location = new System.Drawing.Point(88, 112);
			this.AddButton.Name = "AddButton";
			this.AddButton.Size = new System.Drawing.Size(75, 32);
			this.AddButton.TabIndex = 5;
			this.AddButton.Text = "追加(&A)";
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			// 
			// DeleteButton
			// 
			this.DeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.DeleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.DeleteButton.Location = new System.Drawing.Point(184, 112);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.Size = new System.Drawing.Size(75, 32);
			this.DeleteButton.TabIndex = 6;
			this.DeleteButton.Text = "削除(&D)";
			this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// IPAddressList
			// 
			this.IPAddressList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.IPAddressList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.IPAddressColumn,
																							this.PortColumn});
			this.IPAddressList.FullRowSelect = true;
			this.IPAddressList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.IPAddressList.HideSelection = false;
			this.IPAddressList.Location = new System.Drawing.Point(16, 152);
			this.IPAddressList.Name = "IPAddressList";
			this.IPAddressList.Size = new System.Drawing.Size(312, 97);
			this.IPAddressList.TabIndex = 7;
			this.IPAddressList.View = System.Windows.Forms.View.Details;
			this.IPAddressList.SelectedIndexChanged += new System.EventHandler(this.IPAddressList_SelectedIndexChanged);
			// 
			// IPAddressColumn
			// 
			this.IPAddressColumn.Text = "IPアドレス";
			this.IPAddressColumn.Width = 200;
			// 
			// PortColumn
			// 
			this.PortColumn.Text = "ポート番号";
			this.PortColumn.Width = 80;
			// 
			// SourceAddressRelayFilterInputControl
			// 
			this.Name = "SourceAddressRelayFilterInputControl";
			this.Load += new System.EventHandler(this.SourceAddressRelayFilterInputControl_Load);
			this.InputGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PortUpDown)).EndInit();

		}
		#endregion

		#region 内容のXML化
		/// <summary>
		/// innerString is ignored. Each list row becomes one allow element, with column 0 as the
		/// address and column 1 as the port, in list order.
		/// </summary>
		public override string ToString(string innerString)
		{
			XmlDocument exportDoc = new XmlDocument();
			XmlDocumentFragment filterNode = exportDoc.CreateDocumentFragment();
			foreach(ListViewItem item in this.IPAddressList.Items)
			{
				XmlAttribute addressAttr = exportDoc.CreateAttribute("address");
				addressAttr.Value = item.SubItems[0].Text;
				XmlAttribute portAttr = exportDoc.CreateAttribute("port");
				portAttr.Value = item.SubItems[1].Text;
				XmlElement ipAddress = exportDoc.CreateElement("allow");
				ipAddress.Attributes.Append(addressAttr);
				ipAddress.Attributes.Append(portAttr);
				filterNode.AppendChild(ipAddress);
			}

			AssemblyElementCreator creator = new AssemblyElementCreator("srcaddress-filter", "Syslog.Relay.Filter.SourceAddressFilter", "mlog_relay");
			// ToNode imports the fragment's children, so the allow elements become direct children
			// of assembly. For example: <assembly id="srcaddress-filter" ...><allow address="::"
			// port="514" /></assembly>. The result belongs to the creator's document, so it is
			// imported again into exportDoc.
			XmlNode filterElement = exportDoc.ImportNode(creator.ToNode(filterNode), true);
			exportDoc.AppendChild(filterElement);

			return exportDoc.OuterXml;
		}
		#endregion

		#region コントロールイベント
		#region ロードイベント
		private void SourceAddressRelayFilterInputControl_Load(object sender, System.EventArgs e)
		{
			// Clearing the text also fires TextChanged, which disables Add until something is
			// typed.
			this.IPAddressTextBox.Clear();
			this.IPAddressList.SelectedItems.Clear();
		}
		#endregion

		#region IPAドレステキストボックスイベント
		private void IPAddressTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			this.PressEnterKey(e);
		}

		private void IPAddressTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Add is enabled by text length only. Text that is not an address is left in the
			// box when Add is clicked.
			if(this.IPAddressTextBox.TextLength > 0)
				this.AddButton.Enabled = true;
			else
				this.AddButton.Enabled = false;
		}
		#endregion

		#region ポート数値ボックスイベント
		private void PortUpDown_Enter(object sender, System.EventArgs e)
		{
			// Selects every digit of the current value so typing replaces it; for 514 the first
			// three characters are selected.
			this.PortUpDown.Select(0, this.PortUpDown.Value.ToString().Length);
		}

		private void PortUpDown_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			this.PressEnterKey(e);
		}
		#endregion

		#region 追加ボタンイベント
		private void AddButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// IPAddress.Parse throws FormatException on unparsable text. The catch leaves that
				// text in the box to be corrected, and focus returns to the box either way.
				this.AddIPAddress(this.IPAddressTextBox.Text, (int)this.PortUpDown.Value);
				this.IPAddressTextBox.Clear();
			}
			catch(FormatException) {}
			this.IPAddressTextBox.Focus();
		}
		#endregion

		#region 削除ボタンイベント
		private void DeleteButton_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in this.IPAddressList.SelectedItems)
			{
				item.Remove();
			}
			// Selecting the focused row keeps Delete enabled, and through SelectedIndexChanged it
			// loads that row into the inputs.
			if(this.IPAddressList.FocusedItem != null)
			{
				this.IPAddressList.FocusedItem.Selected = true;
				this.IPAddressList.FocusedItem.EnsureVisible();
			}
		}
		#endregion

		#region IPリストイベント
		private void IPAddressList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.IPAddressList.SelectedItems.Count > 0)
			{
				this.DeleteButton.Enabled = true;
				// Setting Text fires TextChanged, so Add becomes enabled, and pressing it again
				// re-finds this same row.
				this.IPAddressTextBox.Text = this.IPAddressList.SelectedItems[0].Text;
				this.PortUpDown.Value = decimal.Parse(this.IPAddressList.SelectedItems[0].SubItems[1].Text);
			}
			else
				this.DeleteButton.Enabled = false;
		}
		#endregion
		#endregion

		#region IPAドレスの追加
		private ListViewItem AddIPAddress(string address, int port)
		{
			// Parsing normalizes the text, for example "0:0::0" becomes "::", so duplicate checks
			// compare canonical forms.
			return this.AddIPAddress(IPAddress.Parse(address), port);
		}

		private ListViewItem AddIPAddress(IPAddress address, int port)
		{
			ListViewItem item = new ListViewItem(address.ToString());
			item.SubItems.Add(port.ToString());

			// Cleared first, so afterwards at most the matched existing row is selected; a newly
			// added row is only focused.
			this.IPAddressList.SelectedItems.Clear();

			//既存のIPアドレス数だけループ
			foreach(ListViewItem i in this.IPAddressList.Items)
			{
				//アドレスが同じだったら
				if(i.Text == item.Text)
				{
					//ポート番号も同じだったら
					foreach(ListViewItem.ListViewSubItem p in i.SubItems)
					{
						// Every subitem is compared with the port text, the address column
						// included; for the new pair "::" 514, the row ("::", "514") matches on
						// its second subitem.
						if(p.Text == port.ToString())
						{
							//フォーカスして終了
							i.Selected = true;
							i.Focused = true;
							i.EnsureVisible();
							return i;
						}
					}
				}
			}

			//無かったらリストに追加してフォーカス
			ListViewItem result = this.IPAddressList.Items.Add(item);
			// The new row is appended at the end, focused and scrolled into view but not selected,
			// so Delete does not become enabled.
			result.Focused = true;
			result.EnsureVisible();
			return result;
		}
		#endregion

		#region キープレス処理
		/// <summary>
		/// Enter arrives as '\r' in both the address box and the port spinner. PerformClick does
		/// nothing while Add is disabled, and Handled stops the key's default handling.
		/// </summary>
		private void PressEnterKey(System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				this.AddButton.PerformClick();
				e.Handled = true;
			}
		}
		#endregion
	}
}
