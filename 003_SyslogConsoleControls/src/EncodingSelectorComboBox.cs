/*
 * Drop-down list bound to a fixed array of ten text encodings, showing each one's EncodingName and
 * using its WebName as the selected value. The constructor fixes the style to DropDownList, sets
 * the display and value members, then binds the array. DataSource and Items are re-declared to
 * hide them from both the property grid and designer serialization, and ValueMember only from the
 * property grid. SetDefaultSelection can be called any time after construction, since the list is
 * already bound by then.
 */
using System;

namespace Syslog.Console.Controls.ConfigCreator
{
	/// <summary>
	/// エンコーディング選択コンボボックスを提供します。
	/// </summary>
	public class EncodingSelectorComboBox : System.Windows.Forms.ComboBox
	{
		/// <summary>
		/// プルダウンに表示するすべてのエンコーディングリストを取得します。
		/// </summary>
		private readonly System.Text.Encoding[] EncodingList =
			new System.Text.Encoding[] {
				System.Text.Encoding.ASCII,
				System.Text.Encoding.GetEncoding("latin1"),
				System.Text.Encoding.GetEncoding("Windows-1252"),
				System.Text.Encoding.Unicode,
				System.Text.Encoding.BigEndianUnicode,
				System.Text.Encoding.UTF7,
				System.Text.Encoding.UTF8,
				System.Text.Encoding.GetEncoding("shift_jis"),
				System.Text.Encoding.GetEncoding("euc-jp"),
				System.Text.Encoding.GetEncoding("iso-2022-jp")};

		#region Component Designer generated code

		/// <summary>
		/// Never filled in this class; Dispose checks it for null before disposing it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		public EncodingSelectorComboBox()
		{
			InitializeComponent();

			this.DisplayMember = "EncodingName";
			// SelectedValue therefore yields the WebName string, for example "utf-8" for
			// Encoding.UTF8.
			this.ValueMember = "WebName";
			// EncodingList is an instance field, so each combo box is bound to its own array.
			this.DataSource = this.EncodingList;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		}

		[System.ComponentModel.BrowsableAttribute(false)]
		[System.ComponentModel.DesignerSerializationVisibility(
		    System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public new object DataSource
		{
			get { return base.DataSource; }
			set { base.DataSource = value; }
		}

		[System.ComponentModel.BrowsableAttribute(false)]
		[System.ComponentModel.DesignerSerializationVisibility(
		    System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public new System.Windows.Forms.ComboBox.ObjectCollection Items
		{
			get { return base.Items; }
		}

		[System.ComponentModel.BrowsableAttribute(false)]
		public new string ValueMember
		{
			get { return base.ValueMember; }
			set { base.ValueMember = value; }
		}

		/// <summary>
		/// FindString matches the start of the display text and returns -1 when nothing matches,
		/// which clears the selection instead of throwing.
		/// </summary>
		public void SetDefaultSelection()
		{
			this.SelectedIndex = this.FindString(
              System.Text.Encoding.GetEncoding("euc-jp").EncodingName);
		}

	}

}
