/*
 * Lets the user pick one Windows event log and a polling interval, and writes them out as XML. The
 * combo is bound to the machine's event logs; it shows LogDisplayName and returns Log as the
 * value. The spinner accepts 1000 to 600000 ms in steps of 1000 and starts at 30000. ToString puts
 * both values on an eventlog element and wraps it with AssemblyElementCreator.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;

namespace Syslog.Console.Controls.ConfigCreator
{
	public class EventLogListenerInputControl : Syslog.Console.Controls.ConfigCreator.ConfigInputControl
	{
		private System.Windows.Forms.Label EventLogListenerLabel;
		private System.Windows.Forms.ComboBox EventLogListCombo;
		private System.Windows.Forms.Label PollingIntervalLabel;
		private System.Windows.Forms.NumericUpDown PollingIntervalUpDown;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public EventLogListenerInputControl()
		{
			//
			// Windows フォーム デザイナ サポートに必須です。
			//
			InitializeComponent();

			// The logs are read once, at construction. Logs created later do not appear until a
			// new control is made.
			this.EventLogListCombo.DataSource = System.Diagnostics.EventLog.GetEventLogs();
			this.EventLogListCombo.DisplayMember = "LogDisplayName";
			this.EventLogListCombo.ValueMember = "Log";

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
			this.EventLogListenerLabel = new System.Windows.Forms.Label();
			this.EventLogListCombo = new System.Windows.Forms.ComboBox();
			this.PollingIntervalLabel = new System.Windows.Forms.Label();
			this.PollingIntervalUpDown = new System.Windows.Forms.NumericUpDown();
			this.InputGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PollingIntervalUpDown)).BeginInit();
			this.InputGroup.Controls.Add(this.PollingIntervalUpDown);
			this.InputGroup.Controls.Add(this.EventLogListCombo);
			this.InputGroup.Controls.Add(this.EventLogListenerLabel);
			this.InputGroup.Controls.Add(this.PollingIntervalLabel);
			// 
			// InputGroup
			// 
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Simple EventLog Listener";
			// 
			// EventLogListenerLabel
			// 
			this.EventLogListenerLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EventLogListenerLabel.Location = new System.Drawing.Point(24, 32);
			this.EventLogListenerLabel.Name = "EventLogListenerLabel";
			this.EventLogListenerLabel.Size = new System.Drawing.Size(152, 23);
			this.EventLogListenerLabel.TabIndex = 0;
			this.EventLogListenerLabel.Text = "変換するイベントログ(&E):";
			// 
			// EventLogListCombo
			// 
			this.EventLogListCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.EventLogListCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.EventLogListCombo.Location = new System.Drawing.Point(184, 32);
			this.EventLogListCombo.Name = "EventLogListCombo";
			this.EventLogListCombo.Size = new System.Drawing.Size(152, 22);
			this.EventLogListCombo.TabIndex = 1;
			// 
			// PollingIntervalLabel
			// 
			this.PollingIntervalLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.PollingIntervalLabel.Location = new System.Drawing.Point(24, 64);
			this.PollingIntervalLabel.Name = "PollingIntervalLabel";
			this.PollingIntervalLabel.Size = new System.Drawing.Size(152, 23);
			this.PollingIntervalLabel.TabIndex = 2;
			this.PollingIntervalLabel.Text = "ポーリング間隔(ms) (&I):";
			// 
			// PollingIntervalUpDown
			// 
			this.PollingIntervalUpDown.Increment = new System.Decimal(new int[] {
																					1000,
																					0,
																					0,
																					0});
			this.PollingIntervalUpDown.Location = new System.Drawing.Point(184, 64);
			this.PollingIntervalUpDown.Maximum = new System.Decimal(new int[] {
																				  600000,
																				  0,
																				  0,
																				  0});
			this.PollingIntervalUpDown.Minimum = new System.Decimal(new int[] {
																				  1000,
																				  0,
																				  0,
																				  0});
			this.PollingIntervalUpDown.Name = "PollingIntervalUpDown";
			this.PollingIntervalUpDown.Size = new System.Drawing.Size(88, 22);
			this.PollingIntervalUpDown.TabIndex = 3;
			this.PollingIntervalUpDown.Value = new System.Decimal(new int[] {
																				30000,
																				0,
																				0,
																				0});
			this.PollingIntervalUpDown.Enter += new System.EventHandler(this.PollingIntervalUpDown_Enter);
			// 
			// EventLogListenerInputControl
			// 
			this.Name = "EventLogListenerInputControl";
			this.InputGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PollingIntervalUpDown)).EndInit();

		}
		#endregion

		private void PollingIntervalUpDown_Enter(object sender, System.EventArgs e)
		{
			// Entering the spinner selects all of its text so typing replaces the value. For a
			// value of 30000, five characters are selected.
			this.PollingIntervalUpDown.Select(0, this.PollingIntervalUpDown.Value.ToString().Length);
		}

		public override string ToString(string innerString)
		{
			XmlDocument xmlDoc = new XmlDocument();

			XmlElement eventlog = xmlDoc.CreateElement("eventlog");
			XmlAttribute targetAttr = xmlDoc.CreateAttribute("target");
			// SelectedValue is the bound Log name, not the display name. The interval is written
			// as the decimal's text, for example 30000. innerString is not used.
			targetAttr.Value = this.EventLogListCombo.SelectedValue.ToString();
			XmlAttribute intervalAttr = xmlDoc.CreateAttribute("interval");
			intervalAttr.Value = this.PollingIntervalUpDown.Value.ToString();

			eventlog.Attributes.Append(targetAttr);
			eventlog.Attributes.Append(intervalAttr);

			AssemblyElementCreator creator = new AssemblyElementCreator("eventlog-listener", "Syslog.Listener.SimpleEventLogListener", "mlog_listen");
			XmlNode creatorNode = xmlDoc.ImportNode(creator.ToNode(eventlog), true);

			xmlDoc.AppendChild(creatorNode);

			return xmlDoc.OuterXml;
		}
	}
}
