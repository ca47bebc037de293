/*
 * Edits the rows of a priority filter and writes them as XML. Each Add click appends one row of
 * target, facility and severity taken from the inputs. Delete removes the selected rows and is
 * enabled only while a row is selected. ToString turns every row, in list order, into a priority
 * element inside the assembly element that AssemblyElementCreator builds. The list starts with one
 * row that has only severity Debug.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Xml;

namespace Syslog.Console.Controls.ConfigCreator
{
	/// <summary>
	/// Priority Filter の項目 (ターゲットのプラグイン ID, ファシリティ, Severity) を入力します。
	/// 空の値は書き出さないので、その項目はすべてのプラグイン/ファシリティ/Severity に当てはまります。
	/// </summary>
	public class PriorityFilterInputControl : ConfigInputControl
	{
		private System.Windows.Forms.Label TargetLabel;
		private System.Windows.Forms.TextBox TargetTextBox;
		private System.Windows.Forms.Label FacilityLabel;
		private System.Windows.Forms.ComboBox FacilityCombo;
		private System.Windows.Forms.Label SeverityLabel;
		private System.Windows.Forms.ComboBox SeverityCombo;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Button DeleteButton;
		private System.Windows.Forms.ListView PriorityList;
		private System.Windows.Forms.ColumnHeader TargetColumn;
		private System.Windows.Forms.ColumnHeader FacilityColumn;
		private System.Windows.Forms.ColumnHeader SeverityColumn;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public PriorityFilterInputControl()
		{
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();

			// 既定ではすべてのメッセージを通す
			this.AddPriority(string.Empty, string.Empty, "Debug");
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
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
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.TargetLabel = new System.Windows.Forms.Label();
			this.TargetTextBox = new System.Windows.Forms.TextBox();
			this.FacilityLabel = new System.Windows.Forms.Label();
			this.FacilityCombo = new System.Windows.Forms.ComboBox();
			this.SeverityLabel = new System.Windows.Forms.Label();
			this.SeverityCombo = new System.Windows.Forms.ComboBox();
			this.AddButton = new System.Windows.Forms.Button();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.PriorityList = new System.Windows.Forms.ListView();
			this.TargetColumn = new System.Windows.Forms.ColumnHeader();
			this.FacilityColumn = new System.Windows.Forms.ColumnHeader();
			this.SeverityColumn = new System.Windows.Forms.ColumnHeader();
			this.InputGroup.SuspendLayout();
			// 
			// InputGroup
			// 
			this.InputGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.PriorityList,
				this.DeleteButton,
				this.AddButton,
				this.SeverityCombo,
				this.SeverityLabel,
				this.FacilityCombo,
				this.FacilityLabel,
				this.TargetTextBox,
				this.TargetLabel});
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Priority Filter";
			// 
			// TargetLabel
			// 
			this.TargetLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.TargetLabel.Location = new System.Drawing.Point(16, 24);
			this.TargetLabel.Name = "TargetLabel";
			this.TargetLabel.Size = new System.Drawing.Size(104, 23);
			this.TargetLabel.TabIndex = 0;
			this.TargetLabel.Text = "ターゲット(&T):";
			// 
			// TargetTextBox
			// 
			this.TargetTextBox.Location = new System.Drawing.Point(16, 48);
			this.TargetTextBox.Name = "TargetTextBox";
			this.TargetTextBox.Size = new System.Drawing.Size(104, 22);
			this.TargetTextBox.TabIndex = 1;
			this.TargetTextBox.Text = "";
			// 
			// FacilityLabel
			// 
			this.FacilityLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.FacilityLabel.Location = new System.Drawing.Point(128, 24);
			this.FacilityLabel.Name = "FacilityLabel";
			this.FacilityLabel.Size = new System.Drawing.Size(104, 23);
			this.FacilityLabel.TabIndex = 2;
			this.FacilityLabel.Text = "ファシリティ(&F):";
			// 
			// FacilityCombo
			// 
			this.FacilityCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.FacilityCombo.Items.AddRange(new object[] {
				"", "Kern", "User", "Mail", "Daemon", "Auth", "Syslog", "Lpr", "News", "Uucp", "Cron", "AuthPriv", "Ftp", "Ntp", "Security", "Alert", "Console",
				"Local_0", "Local_1", "Local_2", "Local_3", "Local_4", "Local_5", "Local_6", "Local_7"});
			this.FacilityCombo.Location = new System.Drawing.Point(128, 48);
			this.FacilityCombo.Name = "FacilityCombo";
			this.FacilityCombo.Size = new System.Drawing.Size(104, 22);
			this.FacilityCombo.TabIndex = 3;
			// 
			// SeverityLabel
			// 
			this.SeverityLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.SeverityLabel.Location = new System.Drawing.Point(240, 24);
			this.SeverityLabel.Name = "SeverityLabel";
			this.SeverityLabel.Size = new System.Drawing.Size(96, 23);
			this.SeverityLabel.TabIndex = 4;
			this.SeverityLabel.Text = "Severity(&S):";
			// 
			// SeverityCombo
			// 
			this.SeverityCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SeverityCombo.Items.AddRange(new object[] {
				"", "Emerg", "Alert", "Crit", "Err", "Warning", "Notice", "Info", "Debug"});
			this.SeverityCombo.Location = new System.Drawing.Point(240, 48);
			this.SeverityCombo.Name = "SeverityCombo";
			this.SeverityCombo.Size = new System.Drawing.Size(96, 22);
			this.SeverityCombo.TabIndex = 5;
			// 
			// AddButton
			// 
			this.AddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.AddButton.Location = new System.Drawing.Point(88, 80);
			this.AddButton.Name = "AddButton";
			this.AddButton.Size = new System.Drawing.Size(75, 32);
			this.AddButton.TabIndex = 6;
			this.AddButton.Text = "追加(&A)";
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			// 
			// DeleteButton
			// 
			this.DeleteButton.Enabled = false;
			this.DeleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.DeleteButton.Location = new System.Drawing.Point(184, 80);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.Size = new System.Drawing.Size(75, 32);
			this.DeleteButton.TabIndex = 7;
			this.DeleteButton.Text = "削除(&D)";
			this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// PriorityList
			// 
			this.PriorityList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PriorityList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.TargetColumn,
				this.FacilityColumn,
				this.SeverityColumn});
			this.PriorityList.FullRowSelect = true;
			this.PriorityList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.PriorityList.HideSelection = false;
			this.PriorityList.Location = new System.Drawing.Point(16, 120);
			this.PriorityList.Name = "PriorityList";
			this.PriorityList.Size = new System.Drawing.Size(320, 128);
			this.PriorityList.TabIndex = 8;
			this.PriorityList.View = System.Windows.Forms.View.Details;
			this.PriorityList.SelectedIndexChanged += new System.EventHandler(this.PriorityList_SelectedIndexChanged);
			// 
			// TargetColumn
			// 
			this.TargetColumn.Text = "ターゲット";
			this.TargetColumn.Width = 104;
			// 
			// FacilityColumn
			// 
			this.FacilityColumn.Text = "ファシリティ";
			this.FacilityColumn.Width = 104;
			// 
			// SeverityColumn
			// 
			this.SeverityColumn.Text = "Severity";
			this.SeverityColumn.Width = 96;
			// 
			// PriorityFilterInputControl
			// 
			this.Name = "PriorityFilterInputControl";
			this.InputGroup.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 一覧の 1 行ごとに、値のある属性だけを持つ priority 要素を書き出します。
		/// </summary>
		public override string ToString( string innerString )
		{
			XmlDocument doc = new XmlDocument();
			XmlDocumentFragment entries = doc.CreateDocumentFragment();
			string[] attributeNames = { "target", "facility", "severity" };

			foreach(ListViewItem item in this.PriorityList.Items)
			{
				XmlElement priority = doc.CreateElement( "priority" );
				for(int i = 0; i < attributeNames.Length; i++)
				{
					// SubItems[0] is the item's own text, so index i lines up with attributeNames
					// as target, facility, severity. Example: the row ("rec", "Mail", "") gives
					// <priority target="rec" facility="Mail" />.
					if(item.SubItems[i].Text != string.Empty)
						priority.SetAttribute( attributeNames[i], item.SubItems[i].Text );
				}
				entries.AppendChild( priority );
			}

			AssemblyElementCreator creator = new AssemblyElementCreator( "priority-filter", "Syslog.Relay.Filter.PriorityFilter", "mlog_relay" );
			// ImportNode gives doc a deep copy that it owns; an XmlDocument appends only nodes
			// that belong to it.
			XmlNode node = doc.ImportNode( creator.ToNode( entries ), true );
			doc.AppendChild( node );

			return doc.OuterXml;
		}

		private ListViewItem AddPriority(string target, string facility, string severity)
		{
			ListViewItem item = new ListViewItem( target );
			item.SubItems.Add( facility );
			item.SubItems.Add( severity );
			return this.PriorityList.Items.Add( item );
		}

		private void AddButton_Click(object sender, System.EventArgs e)
		{
			// Only the target is trimmed, so " rec " is stored as "rec". A combo with nothing
			// picked gives empty Text, and that attribute is dropped on output. Rows are not
			// checked for duplicates, so a repeated row is written again.
			this.AddPriority( this.TargetTextBox.Text.Trim(), this.FacilityCombo.Text, this.SeverityCombo.Text );
		}

		private void DeleteButton_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in this.PriorityList.SelectedItems)
			{
				item.Remove();
			}
		}

		private void PriorityList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.DeleteButton.Enabled = (this.PriorityList.SelectedItems.Count > 0);
		}
	}
}
