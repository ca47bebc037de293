/*
 * Lets the user build a list of source IP address and text encoding pairs, and writes them out as
 * XML. An address and an encoding are added with the Add button or the Enter key. AddEncoding
 * parses both, then either updates the row that already has that address or appends a new row.
 * Selecting a row copies it back into the inputs and enables Delete. The list view holds the only
 * state: column 0 has the address text and column 1 has the encoding's web name. ToString reads
 * those two columns into one select element per row and wraps them in the element that
 * AssemblyElementCreator builds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Syslog.Console.Controls.ConfigCreator
{
	public class EncodingSelectorInputControl : Syslog.Console.Controls.ConfigCreator.ConfigInputControl
	{
		private System.Windows.Forms.Label EncodingSelectorDescriptionLabel;
		private System.Windows.Forms.Label IPAddressLabel;
		private System.Windows.Forms.Label EncodingLabel;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Button DeleteButton;
		private System.Windows.Forms.ColumnHeader IPAddressColumn;
		private System.Windows.Forms.ColumnHeader EncodingColumn;
		private System.Windows.Forms.ListView EncodingListView;
		private Syslog.Console.Controls.IPAddressBox IPAddressTextBox;
		private Syslog.Console.Controls.ConfigCreator.EncodingSelectorComboBox EncodingCombo;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public EncodingSelectorInputControl()
		{
			//
			// Windows フォーム デザイナ サポートに必須です。
			//
			InitializeComponent();
			base.CreateControl();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EncodingSelectorInputControl));
			this.EncodingSelectorDescriptionLabel = new System.Windows.Forms.Label();
			this.IPAddressLabel = new System.Windows.Forms.Label();
			this.EncodingLabel = new System.Windows.Forms.Label();
			this.EncodingListView = new System.Windows.Forms.ListView();
			this.IPAddressColumn = new System.Windows.Forms.ColumnHeader();
			this.EncodingColumn = new System.Windows.Forms.ColumnHeader();
			this.AddButton = new System.Windows.Forms.Button();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.IPAddressTextBox = new Syslog.Console.Controls.IPAddressBox();
			this.EncodingCombo = new Syslog.Console.Controls.ConfigCreator.EncodingSelectorComboBox();
			this.InputGroup.SuspendLayout();
			this.InputGroup.Controls.Add(this.EncodingCombo);
			this.InputGroup.Controls.Add(this.IPAddressTextBox);
			this.InputGroup.Controls.Add(this.DeleteButton);
			this.InputGroup.Controls.Add(this.AddButton);
			this.InputGroup.Controls.Add(this.EncodingListView);
			this.InputGroup.Controls.Add(this.EncodingLabel);
			this.InputGroup.Controls.Add(this.IPAddressLabel);
			this.InputGroup.Controls.Add(this.EncodingSelectorDescriptionLabel);
			// 
			// InputGroup
			// 
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Encoding Selector";
			// 
			// EncodingSelectorDescriptionLabel
			// 
			this.EncodingSelectorDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.EncodingSelectorDescriptionLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EncodingSelectorDescriptionLabel.Location = new System.Drawing.Point(24, 32);
			this.EncodingSelectorDescriptionLabel.Name = "EncodingSelectorDescriptionLabel";
			this.EncodingSelectorDescriptionLabel.Size = new System.Drawing.Size(304, 23);
			this.EncodingSelectorDescriptionLabel.TabIndex = 0;
			this.EncodingSelectorDescriptionLabel.Text = "ソースアドレスに基づいて利用する文字コードを変更します。";
			// 
			// IPAddressLabel
			// 
			this.IPAddressLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.IPAddressLabel.Location = new System.Drawing.Point(24, 56);
			this.IPAddressLabel.Name = "IPAddressLabel";
			this.IPAddressLabel.Size = new System.Drawing.Size(88, 23);
			this.IPAddressLabel.TabIndex = 1;
			this.IPAddressLabel.Text = "IPアドレス(&A):";
			// 
			// EncodingLabel
			// 
			this.EncodingLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EncodingLabel.Location = new System.Drawing.Point(24, 88);
			this.EncodingLabel.Name = "EncodingLabel";
			this.EncodingLabel.Size = new System.Drawing.Size(88, 23);
			this.EncodingLabel.TabIndex = 3;
			this.EncodingLabel.Text = "文字コード(&E):";
			// 
			// EncodingListView
			// 
			this.EncodingListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.EncodingListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.IPAddressColumn,
																							   this.EncodingColumn});
			this.EncodingListView.FullRowSelect = true;
			this.EncodingListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.EncodingListView.HideSelection = false;
			this.EncodingListView.Location = new System.Drawing.Point(16, 160);
			this.EncodingListView.Name = "EncodingListView";
			this.EncodingListView.Size = new System.Drawing.Size(320, 88);
			this.EncodingListView.TabIndex = 7;
			this.EncodingListView.View = System.Windows.Forms.View.Details;
			this.EncodingListView.SelectedIndexChanged += new System.EventHandler(this.EncodingListView_SelectedIndexChanged);
			// 
			// IPAddressColumn
			// 
			this.IPAddressColumn.Text = "IPアドレス";
			this.IPAddressColumn.Width = 180;
			// 
			// EncodingColumn
			// 
			this.EncodingColumn.Text = "文字コード";
			this.EncodingColumn.Width = 120;
			// 
			// AddButton
			// 
			this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.AddButton.Enabled = false;
			this.AddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.AddButton.Location = new System.Drawing.Point(168, 120);
			this.AddButton.Name = "AddButton";
			this.AddButton.Size = new System.Drawing.Size(75, 32);
			this.AddButton.TabIndex = 5;
			this.AddButton.Text = "追加(&A)";
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			// 
			// DeleteButton
			// 
			this.DeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.DeleteButton.Enabled = false;
			this.DeleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.DeleteButton.Location = new System.Drawing.Point(256, 120);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.Size = new System.Drawing.Size(75, 32);
			this.DeleteButton.TabIndex = 6;
			this.DeleteButton.Text = "削除(&D)";
			this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// IPAddressTextBox
			// 
			this.IPAddressTextBox.Address = ((System.Net.IPAddress)(resources.GetObject("IPAddressTextBox.Address")));
			this.IPAddressTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.IPAddressTextBox.Error = "";
			this.IPAddressTextBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.IPAddressTextBox.IconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleLeft;
			this.IPAddressTextBox.IconPadding = 0;
			this.IPAddressTextBox.Location = new System.Drawing.Point(112, 56);
			this.IPAddressTextBox.Name = "IPAddressTextBox";
			this.IPAddressTextBox.Size = new System.Drawing.Size(224, 22);
			this.IPAddressTextBox.TabIndex = 2;
			this.IPAddressTextBox.Text = "";
			this.IPAddressTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IPAddressTextBox_KeyPress);
			this.IPAddressTextBox.TextChanged += new System.EventHandler(this.IPAddressTextBox_TextChanged);
			// 
			// EncodingCombo
			// 
			this.EncodingCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.EncodingCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.EncodingCombo.Location = new System.Drawing.Point(112, 88);
			this.EncodingCombo.Name = "EncodingCombo";
			this.EncodingCombo.Size = new System.Drawing.Size(224, 22);
			this.EncodingCombo.TabIndex = 4;
			this.EncodingCombo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EncodingCombo_KeyPress);
			// 
			// EncodingSelectorInputControl
			// 
			this.Name = "EncodingSelectorInputControl";
			this.Load += new System.EventHandler(this.EncodingSelectorInputControl_Load);
			this.InputGroup.ResumeLayout(false);

		}
		#endregion

		public override string ToString(string innerString)
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlDocumentFragment docFrag = xmlDoc.CreateDocumentFragment();

			foreach(ListViewItem item in this.EncodingListView.Items)
			{
				XmlAttribute sourceAttr = xmlDoc.CreateAttribute("source");
				sourceAttr.Value = item.SubItems[0].Text;

				XmlAttribute encodingAttr = xmlDoc.CreateAttribute("encoding");
				encodingAttr.Value = item.SubItems[1].Text;

				XmlElement encoding = xmlDoc.CreateElement("select");
				encoding.Attributes.Append(sourceAttr);
				encoding.Attributes.Append(encodingAttr);
				
				docFrag.AppendChild(encoding);
			}

			AssemblyElementCreator creator = new AssemblyElementCreator("encoding-selector-filter", "Syslog.Listener.Filter.EncodingSelector", "mlog_listen");
			// ImportNode with deep set to true copies the node and all its descendants into
			// xmlDoc, so it can be appended whichever document created it.
			XmlNode creatorNode = xmlDoc.ImportNode(creator.ToNode(docFrag), true);

			xmlDoc.AppendChild(creatorNode);

			return xmlDoc.OuterXml;
		}

		private void EncodingSelectorInputControl_Load(object sender, System.EventArgs e)
		{
			this.EncodingCombo.SetDefaultSelection();
		}

		private void IPAddressTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Add is enabled only while the box has text. The text itself is not checked until
			// AddEncoding parses it.
			if ( this.IPAddressTextBox.TextLength > 0 )
				this.AddButton.Enabled = true;
			else
				this.AddButton.Enabled = false;
		}

		private void IPAddressTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			this.PressEnterKey(e);
		}

		private void EncodingCombo_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			this.PressEnterKey(e);
		}

		private void AddButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// If the address does not parse, no encoding is selected, or the encoding name is
				// unknown, the exception is caught before Clear runs. No row is added and the
				// typed text stays in the box. Focus returns to the box in every case.
				this.AddEncoding(this.IPAddressTextBox.Text, this.EncodingCombo.SelectedValue.ToString());
				this.IPAddressTextBox.Clear();
			}
			catch(Exception) {}

			this.IPAddressTextBox.Focus();
		}

		private void DeleteButton_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in this.EncodingListView.SelectedItems)
			{
				item.Remove();
			}

			// After the rows are removed, the focused row that remains is selected again and
			// scrolled into view. This lets the user keep deleting without clicking the list
			// again.
			if (this.EncodingListView.FocusedItem != null)
			{
				this.EncodingListView.FocusedItem.Selected = true;
				this.EncodingListView.FocusedItem.EnsureVisible();
			}
		}
			
		private void EncodingListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( EncodingListView.SelectedItems.Count > 0 )
			{
				this.DeleteButton.Enabled = true;
				// Setting the text raises TextChanged, so Add becomes enabled for the copied
				// address.
				this.IPAddressTextBox.Text = this.EncodingListView.SelectedItems[0].SubItems[0].Text;
				// The stored web name is turned back into an Encoding, and its EncodingName is
				// searched for by prefix in the combo. If nothing matches, FindString returns -1,
				// which clears the combo's selection.
				this.EncodingCombo.SelectedIndex = this.EncodingCombo.FindString(System.Text.Encoding.GetEncoding(this.EncodingListView.SelectedItems[0].SubItems[1].Text).EncodingName);
			}
			else
				this.DeleteButton.Enabled = false;
		}

		private ListViewItem AddEncoding(string address, string encoding)
		{
			// IPAddress.Parse throws on malformed text and Encoding.GetEncoding throws on an
			// unknown name. AddButton_Click catches both.
			return this.AddEncoding(System.Net.IPAddress.Parse(address), System.Text.Encoding.GetEncoding(encoding));
		}

		private ListViewItem AddEncoding(System.Net.IPAddress address, System.Text.Encoding encoding)
		{
			// Clearing the selection first means a matched row ends up as the only selected row.
			this.EncodingListView.SelectedItems.Clear();
			
			foreach(ListViewItem item in EncodingListView.Items)
			{
				// Rows are matched by the parsed address's ToString form, so each address appears
				// at most once. Adding an existing address only overwrites that row's encoding.
				if (item.Text == address.ToString())
				{
					if (item.SubItems[1].Text != encoding.WebName)
						item.SubItems[1].Text = encoding.WebName;

					item.Selected = true;
					item.Focused = true;
					item.EnsureVisible();
					
					return item;
				}
			}
			
			ListViewItem newItem = new ListViewItem(address.ToString());
			newItem.SubItems.Add(encoding.WebName);
			newItem.Focused = true;

			ListViewItem retObj = this.EncodingListView.Items.Add(newItem);
			retObj.EnsureVisible();

			return retObj;
		}

		/// <summary>
		/// Both input boxes route Enter here, so pressing it acts like clicking Add. Marking the
		/// key handled stops the control from processing the carriage return itself.
		/// </summary>
		private void PressEnterKey(System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') // enter
			{
				this.AddButton.PerformClick();
				e.Handled = true;
			}
		}
	}
}
