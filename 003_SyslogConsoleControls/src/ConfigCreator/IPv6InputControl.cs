/*
 * Shows one checkbox in the inherited InputGroup box and, when asked, turns its state into a
 * configuration fragment. ToString yields either an empty string or a system.net element holding
 * settings and an ipv6 element with an enabled attribute. The checkbox starts checked, so by
 * default the fragment is produced.
 */
namespace Syslog.Console.Controls.ConfigCreator {
    using System;
    using System.Drawing;
    using System.Xml;
    using System.Windows.Forms;

    public class IPv6InputControl : ConfigInputControl {
        private System.Windows.Forms.Label IPv6Label;
        private System.Windows.Forms.CheckBox IPv6Check;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public IPv6InputControl() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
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
            this.IPv6Label = new System.Windows.Forms.Label();
            this.IPv6Check = new System.Windows.Forms.CheckBox();
            this.InputGroup.SuspendLayout();
            // 
            // InputGroup
            // 
            this.InputGroup.Controls.Add(this.IPv6Check);
            this.InputGroup.Controls.Add(this.IPv6Label);
            this.InputGroup.Name = "InputGroup";
            this.InputGroup.Text = "IPv6";
            // 
            // IPv6Label
            // 
            this.IPv6Label.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.IPv6Label.Location = new System.Drawing.Point(24, 40);
            this.IPv6Label.Name = "IPv6Label";
            this.IPv6Label.Size = new System.Drawing.Size(112, 23);
            this.IPv6Label.TabIndex = 0;
            this.IPv6Label.Text = "IPv6 有効化(&I):";
            // 
            // IPv6Check
            // 
            this.IPv6Check.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.IPv6Check.Checked = true;
            this.IPv6Check.CheckState = System.Windows.Forms.CheckState.Checked;
            this.IPv6Check.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.IPv6Check.Location = new System.Drawing.Point(152, 40);
            this.IPv6Check.Name = "IPv6Check";
            this.IPv6Check.Size = new System.Drawing.Size(160, 24);
            this.IPv6Check.TabIndex = 1;
            this.IPv6Check.Text = "IPv6 を有効にする";
            this.IPv6Check.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // IPv6InputControl
            // 
            this.Name = "IPv6InputControl";
            this.InputGroup.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Convert specified configuration settings to string of .NET CAL.
        /// </summary>
        /// <param name="innerString">Inner XML string rendered by outer method.</param>
        public override string ToString( string innerString ) {
            // When the box is unchecked nothing is emitted at all, not an element with
            // enabled="false".
            if ( IPv6Check.Checked == false )
                return string.Empty;

            XmlDocument document  = new XmlDocument();
            XmlElement configRoot = document.CreateElement( "system.net" );
            XmlElement configSettings = document.CreateElement( "settings" );
            XmlElement configIPv6     = document.CreateElement( "ipv6" );

            XmlAttribute configEnabled = document.CreateAttribute( "enabled" );
            // Only a checked box reaches this line, so the value is always "true": bool.ToString
            // gives "True", and ToLower turns it into the lowercase form XML config uses.
            configEnabled.Value = IPv6Check.Checked.ToString().ToLower();
            configIPv6.Attributes.Append( configEnabled );
            configSettings.AppendChild( configIPv6 );

            configRoot.AppendChild( configSettings );
            document.AppendChild( configRoot );

            // No XML declaration was added, so OuterXml is the bare element on one line, such as
            // <system.net><settings><ipv6 enabled="true" /></settings></system.net>.
            return document.OuterXml;
        }
    }
}
