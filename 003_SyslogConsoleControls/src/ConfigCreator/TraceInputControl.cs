/*
 * Collects trace output settings and turns them into a system.diagnostics configuration fragment.
 * The user picks a trace log path and two filter levels. These are a source address filter and a
 * priority filter, each chosen from Off, Error, Warning, Info and Verbose. Every input except the
 * enable checkbox starts disabled, and toggling that checkbox enables or disables the rest
 * together. A Validating handler rejects path text that Path.GetFullPath cannot parse. ToString
 * builds the fragment from a trace element, made by GetTracingSetting, and a switches element,
 * made by GetTraceSwitchesSetting. Both are built in one shared XmlDocument.
 */
namespace Syslog.Console.Controls.ConfigCreator {
    using System;
    using System.IO;
    using System.Reflection;
    using System.Drawing;
    using System.Xml;
    using System.Windows.Forms;
    using System.ComponentModel;

    public class TraceInputControl : ConfigInputControl {
        private System.Windows.Forms.Label SourceAddressFilterLabel;
        private System.Windows.Forms.ComboBox SourceAddressFilterCombo;
        private System.Windows.Forms.ComboBox PriorityFilterCombo;
        private System.Windows.Forms.Label PriorityFilterLabel;
        private System.Windows.Forms.CheckBox TraceEnabledCheck;
        private System.Windows.Forms.Label TraceEnabledLabel;
        private System.Windows.Forms.TextBox TraceFilePathTextBox;
        private System.Windows.Forms.Label TraceFilePathLabel;
        private System.Windows.Forms.Button FilePathDialogButton;
        private System.Windows.Forms.Label TraceLevelLabel;
        private System.Windows.Forms.SaveFileDialog TraceFilePathDialog;
        private System.Windows.Forms.ErrorProvider TraceErrorProvider;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public TraceInputControl() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // The default log path is Trace.log in the directory of the assembly that contains
            // this control.
            TraceFilePathTextBox.Text = Path.Combine( Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ), "Trace.log" );
            TraceFilePathTextBox.SelectAll();

            // CreateControl creates the handle and child controls now; a UserControl raises Load
            // from that step, so both filter combos get index 0 during construction.
            CreateControl();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if ( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SourceAddressFilterLabel = new System.Windows.Forms.Label();
            this.SourceAddressFilterCombo = new System.Windows.Forms.ComboBox();
            this.PriorityFilterCombo = new System.Windows.Forms.ComboBox();
            this.PriorityFilterLabel = new System.Windows.Forms.Label();
            this.TraceEnabledCheck = new System.Windows.Forms.CheckBox();
            this.TraceEnabledLabel = new System.Windows.Forms.Label();
            this.TraceFilePathTextBox = new System.Windows.Forms.TextBox();
            this.TraceFilePathLabel = new System.Windows.Forms.Label();
            this.FilePathDialogButton = new System.Windows.Forms.Button();
            this.TraceLevelLabel = new System.Windows.Forms.Label();
            this.TraceFilePathDialog = new System.Windows.Forms.SaveFileDialog();
            this.TraceErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.InputGroup.SuspendLayout();
            // 
            // InputGroup
            // 
            this.InputGroup.Controls.Add(this.FilePathDialogButton);
            this.InputGroup.Controls.Add(this.TraceFilePathTextBox);
            this.InputGroup.Controls.Add(this.TraceEnabledCheck);
            this.InputGroup.Controls.Add(this.TraceEnabledLabel);
            this.InputGroup.Controls.Add(this.SourceAddressFilterCombo);
            this.InputGroup.Controls.Add(this.SourceAddressFilterLabel);
            this.InputGroup.Controls.Add(this.PriorityFilterCombo);
            this.InputGroup.Controls.Add(this.PriorityFilterLabel);
            this.InputGroup.Controls.Add(this.TraceFilePathLabel);
            this.InputGroup.Controls.Add(this.TraceLevelLabel);
            this.TraceErrorProvider.SetIconAlignment(this.InputGroup, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.InputGroup.Name = "InputGroup";
            this.InputGroup.Text = "Trace";
            // 
            // SourceAddressFilterLabel
            // 
            this.SourceAddressFilterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.SourceAddressFilterLabel.Enabled = false;
            this.SourceAddressFilterLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.SourceAddressFilterLabel.Location = new System.Drawing.Point(24, 192);
            this.SourceAddressFilterLabel.Name = "SourceAddressFilterLabel";
            this.SourceAddressFilterLabel.Size = new System.Drawing.Size(120, 22);
            this.SourceAddressFilterLabel.TabIndex = 6;
            this.SourceAddressFilterLabel.Text = "ソースアドレス フィルタ:";
            // 
            // SourceAddressFilterCombo
            // 
            this.SourceAddressFilterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SourceAddressFilterCombo.Enabled = false;
            this.SourceAddressFilterCombo.Items.AddRange(new object[] {
                                                                          "Off",
                                                                          "Error",
                                                                          "Warning",
                                                                          "Info",
                                                                          "Verbose"});
            this.SourceAddressFilterCombo.Location = new System.Drawing.Point(152, 192);
            this.SourceAddressFilterCombo.Name = "SourceAddressFilterCombo";
            this.SourceAddressFilterCombo.Size = new System.Drawing.Size(152, 22);
            this.SourceAddressFilterCombo.TabIndex = 7;
            // 
            // PriorityFilterCombo
            // 
            this.PriorityFilterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PriorityFilterCombo.Enabled = false;
            this.PriorityFilterCombo.Items.AddRange(new object[] {
                                                                     "Off",
                                                                     "Error",
                                                                     "Warning",
                                                                     "Info",
                                                                     "Verbose"});
            this.PriorityFilterCombo.Location = new System.Drawing.Point(152, 224);
            this.PriorityFilterCombo.Name = "PriorityFilterCombo";
            this.PriorityFilterCombo.Size = new System.Drawing.Size(152, 22);
            this.PriorityFilterCombo.TabIndex = 9;
            // 
            // PriorityFilterLabel
            // 
            this.PriorityFilterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.PriorityFilterLabel.Enabled = false;
            this.PriorityFilterLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.PriorityFilterLabel.Location = new System.Drawing.Point(24, 224);
            this.PriorityFilterLabel.Name = "PriorityFilterLabel";
            this.PriorityFilterLabel.Size = new System.Drawing.Size(120, 22);
            this.PriorityFilterLabel.TabIndex = 8;
            this.PriorityFilterLabel.Text = "プライオリティ フィルタ:";
            // 
            // TraceEnabledCheck
            // 
            this.TraceEnabledCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.TraceEnabledCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.TraceEnabledCheck.Location = new System.Drawing.Point(152, 40);
            this.TraceEnabledCheck.Name = "TraceEnabledCheck";
            this.TraceEnabledCheck.Size = new System.Drawing.Size(160, 24);
            this.TraceEnabledCheck.TabIndex = 1;
            this.TraceEnabledCheck.Text = "トレース出力 を有効にする";
            this.TraceEnabledCheck.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.TraceEnabledCheck.CheckedChanged += new System.EventHandler(this.TraceEnabledCheck_CheckedChanged);
            // 
            // TraceEnabledLabel
            // 
            this.TraceEnabledLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.TraceEnabledLabel.Location = new System.Drawing.Point(24, 40);
            this.TraceEnabledLabel.Name = "TraceEnabledLabel";
            this.TraceEnabledLabel.Size = new System.Drawing.Size(112, 23);
            this.TraceEnabledLabel.TabIndex = 0;
            this.TraceEnabledLabel.Text = "トレース出力(&T):";
            // 
            // TraceFilePathTextBox
            // 
            this.TraceFilePathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.TraceFilePathTextBox.Enabled = false;
            this.TraceErrorProvider.SetIconAlignment(this.TraceFilePathTextBox, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.TraceFilePathTextBox.Location = new System.Drawing.Point(40, 96);
            this.TraceFilePathTextBox.Name = "TraceFilePathTextBox";
            this.TraceFilePathTextBox.Size = new System.Drawing.Size(296, 22);
            this.TraceFilePathTextBox.TabIndex = 3;
            this.TraceFilePathTextBox.Text = "";
            this.TraceFilePathTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.TraceFilePathTextBox_Validating);
            // 
            // TraceFilePathLabel
            // 
            this.TraceFilePathLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.TraceFilePathLabel.Enabled = false;
            this.TraceFilePathLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.TraceFilePathLabel.Location = new System.Drawing.Point(24, 72);
            this.TraceFilePathLabel.Name = "TraceFilePathLabel";
            this.TraceFilePathLabel.Size = new System.Drawing.Size(208, 23);
            this.TraceFilePathLabel.TabIndex = 2;
            this.TraceFilePathLabel.Text = "トレース出力先 ファイル名(&F):";
            // 
            // FilePathDialogButton
            // 
            this.FilePathDialogButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.FilePathDialogButton.Enabled = false;
            this.FilePathDialogButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.FilePathDialogButton.Location = new System.Drawing.Point(240, 128);
            this.FilePathDialogButton.Name = "FilePathDialogButton";
            this.FilePathDialogButton.Size = new System.Drawing.Size(93, 30);
            this.FilePathDialogButton.TabIndex = 4;
            this.FilePathDialogButton.Text = "参照(&R)";
            this.FilePathDialogButton.Click += new System.EventHandler(this.FilePathDialogButton_Click);
            // 
            // TraceLevelLabel
            // 
            this.TraceLevelLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.TraceLevelLabel.Enabled = false;
            this.TraceLevelLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.TraceLevelLabel.Location = new System.Drawing.Point(24, 168);
            this.TraceLevelLabel.Name = "TraceLevelLabel";
            this.TraceLevelLabel.Size = new System.Drawing.Size(208, 23);
            this.TraceLevelLabel.TabIndex = 5;
            this.TraceLevelLabel.Text = "トレース出力レベル (フィルタ)";
            // 
            // TraceFilePathDialog
            // 
            this.TraceFilePathDialog.DefaultExt = "log";
            this.TraceFilePathDialog.Filter = "トレース ログファイル (*.log)|*.log|すべてのファイル|*.*";
            // 
            // TraceErrorProvider
            // 
            this.TraceErrorProvider.ContainerControl = this;
            // 
            // TraceInputControl
            // 
            this.Name = "TraceInputControl";
            this.Load += new System.EventHandler(this.TraceInputControl_Load);
            this.InputGroup.ResumeLayout(false);

        }
        #endregion

        #region -- Form_Load --

        /// <summary>
        /// Index 0 is "Off", so unless the user picks another level, both switches are written with
        /// value "0".
        /// </summary>
        private void TraceInputControl_Load( object sender, EventArgs e ) {
            // Trace switches initialization
            SourceAddressFilterCombo.SelectedIndex = 0;
            PriorityFilterCombo.SelectedIndex = 0;
        }

        #endregion

        #region -- Interactive Events --

        /// <summary>
        /// Every child of InputGroup follows the checkbox, including the label and the checkbox
        /// itself. Those two are re-enabled afterwards; otherwise unchecking would disable the
        /// checkbox and it could never be checked again.
        /// </summary>
        private void TraceEnabledCheck_CheckedChanged( object sender, System.EventArgs e ) {
            foreach ( Control childControl in InputGroup.Controls ) {
                childControl.Enabled = TraceEnabledCheck.Checked;
            }
            TraceEnabledLabel.Enabled = true;
            TraceEnabledCheck.Enabled = true;
        }

        private void FilePathDialogButton_Click( object sender, System.EventArgs e ) {
            if ( DialogResult.OK == TraceFilePathDialog.ShowDialog() ) {
                // GetFullPath turns the dialog's file name into an absolute path before it is
                // shown.
                TraceFilePathTextBox.Text = Path.GetFullPath( TraceFilePathDialog.FileName );
            }
        }

        private void TraceFilePathTextBox_Validating( object sender, CancelEventArgs e ) {
            // The text is trimmed only for this check, and blank text is let through. GetFullPath
            // is called just to see if it throws. If it does, its message is shown by the error
            // provider and e.Cancel keeps focus in the box.
            string path = TraceFilePathTextBox.Text.Trim();
            if ( path.Length > 0 ) {
                try {
                    Path.GetFullPath( path );
                    TraceErrorProvider.SetError( TraceFilePathTextBox, string.Empty );
                }
                catch ( Exception ex ) {
                    TraceErrorProvider.SetError( TraceFilePathTextBox, ex.Message );
                    e.Cancel = true;
                }
            }
        }

        #endregion

        #region -- Setting methods --

        public override string ToString( string innerString ) {
            // A disabled trace section yields an empty string instead of an element. When enabled,
            // trace comes before switches inside the root element.
            if ( TraceEnabledCheck.Checked == false )
                return string.Empty;

            XmlDocument document  = new XmlDocument();
            XmlElement configRoot = document.CreateElement( "system.diagnostics" );

            configRoot.AppendChild( GetTracingSetting( document ) );
            configRoot.AppendChild( GetTraceSwitchesSetting( document ) );
            document.AppendChild( configRoot );

            return document.OuterXml;
        }

        private XmlNode GetTracingSetting( XmlDocument trace ) {
            // Every node is created from the caller's document, because ToString appends the
            // result to that same document's root.
            XmlElement configTrace      = trace.CreateElement( "trace" );
            XmlAttribute configAutoFlush   = trace.CreateAttribute( "autoflush" );
            configAutoFlush.Value = "true";
            XmlAttribute configIndentSize  = trace.CreateAttribute( "indentsize" );
            configIndentSize.Value = "4";
            configTrace.Attributes.Append( configAutoFlush );
            configTrace.Attributes.Append( configIndentSize );

            XmlElement configListeners  = trace.CreateElement( "listeners" );
            XmlElement configAdd        = trace.CreateElement( "add" );
            XmlAttribute configAddName     = trace.CreateAttribute( "name" );
            configAddName.Value  = "TextTraceListener";
            XmlAttribute configAddType     = trace.CreateAttribute( "type" );
            configAddType.Value  = "System.Diagnostics.TextWriterTraceListener";
            XmlAttribute configFilePath    = trace.CreateAttribute( "initializeData" );
            // The listener's initializeData is the raw text box text, untrimmed, with whatever
            // path the user left there.
            configFilePath.Value = TraceFilePathTextBox.Text;
            configAdd.Attributes.Append( configAddName );
            configAdd.Attributes.Append( configAddType );
            configAdd.Attributes.Append( configFilePath );
	
            configListeners.AppendChild( configAdd );
            configTrace.AppendChild( configListeners );

            return configTrace;
        }

        private XmlNode GetTraceSwitchesSetting( XmlDocument switches ) {
            XmlElement configSwitches        = switches.CreateElement( "switches" );
            // Two separate add elements and four separate attributes are needed, because an
            // attribute node can belong to only one element.
            XmlElement configSourceAddress   = switches.CreateElement( "add" );
            XmlElement configPriority        = switches.CreateElement( "add" );
            XmlAttribute configSourceAddrName   = switches.CreateAttribute( "name" );
            configSourceAddrName.Value  = "SourceAddressFilterTraceSwitch";
            XmlAttribute configPriorityName     = switches.CreateAttribute( "name" );
            configPriorityName.Value  = "PriorityFilterTraceSwitch";
            XmlAttribute configSourceAddrFilter = switches.CreateAttribute( "value" );
            // The stored value is the combo index, not its label. The list order Off, Error,
            // Warning, Info, Verbose gives 0 to 4, which matches the numeric
            // System.Diagnostics.TraceLevel values. For example, choosing "Warning" writes
            // value="2".
            configSourceAddrFilter.Value = SourceAddressFilterCombo.SelectedIndex.ToString();
            XmlAttribute configPrioritySwitch   = switches.CreateAttribute( "value" );
            configPrioritySwitch.Value = PriorityFilterCombo.SelectedIndex.ToString();
            configSourceAddress.Attributes.Append( configSourceAddrName );
            configSourceAddress.Attributes.Append( configSourceAddrFilter );
            configPriority.Attributes.Append( configPriorityName );
            configPriority.Attributes.Append( configPrioritySwitch );

            configSwitches.AppendChild( configSourceAddress );
            configSwitches.AppendChild( configPriority );

            return configSwitches;
        }

        #endregion

    }
}
