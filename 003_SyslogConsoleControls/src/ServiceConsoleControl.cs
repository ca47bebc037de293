/*
 * User control that shows the state of the Windows service wrapped by SyslogServiceProcess. It
 * lets the user start the service with one parameter string, stop, pause or resume it, and change
 * its startup type. Load creates the wrapper and disables the control if that throws
 * InvalidOperationException. A 3-second timer calls UpdateServiceStatus, which refreshes the
 * wrapper, re-reads the startup type unless a change is waiting for Apply, and enables only the
 * buttons that fit the current status. Each button handler calls the wrapper and then updates the
 * display straight away instead of waiting for the next tick.
 */
using System;
using System.ServiceProcess;
using System.Security;
using System.Windows.Forms;

namespace Syslog.Console.Controls
{
	/// <summary>
	/// Managed Syslog Server サービスを制御するユーザーコントローラを
	///  表現します。
	/// </summary>
	public class ServiceConsoleControl : System.Windows.Forms.UserControl
	{
		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox ServiceGroup;
		private System.Windows.Forms.Label CurrentStatusLabel;
		private System.Windows.Forms.Label CurrentStatus;
		private System.Windows.Forms.Label StartupModeLabel;
		private System.Windows.Forms.Label StartArgumentLabel;
		private System.Windows.Forms.TextBox StartArgument;
		private System.Windows.Forms.ComboBox StartupMode;
		private System.Windows.Forms.Button StartButton;
		private System.Windows.Forms.Button StopButton;
		private System.Windows.Forms.Button PauseButton;
		private System.Windows.Forms.Button RestartButton;
		private System.Windows.Forms.Button ApplyButton;
		private System.Windows.Forms.Timer StatusPollingTimer;
		private System.Windows.Forms.ToolTip StatusControllerTip;

		#endregion

		/// <summary>
		/// Stays null if the wrapper's constructor throws in Load.
		/// </summary>
		private SyslogServiceProcess SyslogService = null;

		public ServiceConsoleControl()
		{
			InitializeComponent();

			ServiceStartupModeType[] items = new ServiceStartupModeType[]{
				new ServiceStartupModeType(ServiceStartupMode.Automatic),
				new ServiceStartupModeType(ServiceStartupMode.Manual),
				new ServiceStartupModeType(ServiceStartupMode.Disabled)};

			// ApplyButton_Click casts SelectedValue to ServiceStartupMode, so ValueMember must
			// name the member that holds that value.
			this.StartupMode.DataSource = items;
			this.StartupMode.DisplayMember = "DisplayName";
			this.StartupMode.ValueMember = "Mode";
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		///  デザイナ サポートに必要なメソッドです。コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ServiceGroup = new System.Windows.Forms.GroupBox();
			this.StartButton = new System.Windows.Forms.Button();
			this.StartupMode = new System.Windows.Forms.ComboBox();
			this.StartArgument = new System.Windows.Forms.TextBox();
			this.CurrentStatus = new System.Windows.Forms.Label();
			this.CurrentStatusLabel = new System.Windows.Forms.Label();
			this.StartupModeLabel = new System.Windows.Forms.Label();
			this.StartArgumentLabel = new System.Windows.Forms.Label();
			this.StopButton = new System.Windows.Forms.Button();
			this.PauseButton = new System.Windows.Forms.Button();
			this.RestartButton = new System.Windows.Forms.Button();
			this.ApplyButton = new System.Windows.Forms.Button();
			this.StatusPollingTimer = new System.Windows.Forms.Timer(this.components);
			this.StatusControllerTip = new System.Windows.Forms.ToolTip(this.components);
			this.ServiceGroup.SuspendLayout();
			this.SuspendLayout();
			//
			// ServiceGroup
			//
			this.ServiceGroup.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((((System.Windows.Forms.AnchorStyles.Top | 
				System.Windows.Forms.AnchorStyles.Bottom)
				 | System.Windows.Forms.AnchorStyles.Left) 
				 | System.Windows.Forms.AnchorStyles.Right)));
			this.ServiceGroup.Controls.Add(this.StartButton);
			this.ServiceGroup.Controls.Add(this.StartupMode);
			this.ServiceGroup.Controls.Add(this.StartArgument);
			this.ServiceGroup.Controls.Add(this.CurrentStatus);
			this.ServiceGroup.Controls.Add(this.CurrentStatusLabel);
			this.ServiceGroup.Controls.Add(this.StartupModeLabel);
			this.ServiceGroup.Controls.Add(this.StartArgumentLabel);
			this.ServiceGroup.Controls.Add(this.StopButton);
			this.ServiceGroup.Controls.Add(this.PauseButton);
			this.ServiceGroup.Controls.Add(this.RestartButton);
			this.ServiceGroup.Controls.Add(this.ApplyButton);
			this.ServiceGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ServiceGroup.Location = new System.Drawing.Point(8, 8);
			this.ServiceGroup.Name = "ServiceGroup";
			this.ServiceGroup.Size = new System.Drawing.Size(584, 336);
			this.ServiceGroup.TabIndex = 0;
			this.ServiceGroup.TabStop = false;
			this.ServiceGroup.Text = "Managed Syslog Server";
			//
			// StartButton
			//
			this.StartButton.Enabled = false;
            this.StartButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.StartButton.Location = new System.Drawing.Point(56, 256);
			this.StartButton.Name = "StartButton";
			this.StartButton.Size = new System.Drawing.Size(104, 32);
			this.StartButton.TabIndex = 7;
			this.StartButton.Text = "開始(&S)";
			this.StatusControllerTip.SetToolTip(this.StartButton,
				"停止中の Managed Syslog Server サービスを開始します");
			this.StartButton.Click += new System.EventHandler(StartButton_Click);
			//
			// StartupMode
			//
			this.StartupMode.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((System.Windows.Forms.AnchorStyles.Top
				| System.Windows.Forms.AnchorStyles.Left)
				 | System.Windows.Forms.AnchorStyles.Right));
			this.StartupMode.DropDownStyle =
                                System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.StartupMode.Location = new System.Drawing.Point(200, 94);
			this.StartupMode.Name = "StartupMode";
			this.StartupMode.Size = new System.Drawing.Size(320, 22);
			this.StartupMode.TabIndex = 3;
			this.StatusControllerTip.SetToolTip(this.StartupMode,
				"Managed Syslog Server サービスの開始の種類を選択します");
			this.StartupMode.SelectionChangeCommitted += new
				System.EventHandler(StartupMode_SelectionChangeCommitted);
			//
			// StartArgument
			//
			this.StartArgument.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((System.Windows.Forms.AnchorStyles.Top
				 | System.Windows.Forms.AnchorStyles.Left) 
				 | System.Windows.Forms.AnchorStyles.Right)); 
			this.StartArgument.Enabled = false;
			this.StartArgument.Location = new System.Drawing.Point(200, 200);
			this.StartArgument.Name = "StartArgument";
			this.StartArgument.Size = new System.Drawing.Size(320, 22);
			this.StartArgument.TabIndex = 5;
			this.StartArgument.Text = "";
			this.StatusControllerTip.SetToolTip(this.StartArgument,
				"Managed Syslog Server サービスの開始時に開始パラメータを渡します");
			this.StartArgument.EnabledChanged += new
				System.EventHandler(StartArgument_EnabledChanged);
			this.StartArgument.KeyPress += new
				System.Windows.Forms.KeyPressEventHandler(
					StartArgument_KeyPress);
			//
			// CurrentStatus
			//
			this.CurrentStatus.FlatStyle =
				System.Windows.Forms.FlatStyle.System;
			this.CurrentStatus.Location = new System.Drawing.Point(200, 48);
			this.CurrentStatus.Name = "CurrentStatus";
			this.CurrentStatus.Size = new System.Drawing.Size(216, 23);
			this.CurrentStatus.TabIndex = 1;
			this.CurrentStatus.Text = "サービスがインストールされていません。";
			this.StatusControllerTip.SetToolTip(this.CurrentStatus,
				"Managed Syslog Server サービスの状態が表示されます");
			//
			// CurrentStatusLabel
			//
			this.CurrentStatusLabel.FlatStyle =
				System.Windows.Forms.FlatStyle.System;
			this.CurrentStatusLabel.Location = new System.Drawing.Point(56, 48);
			this.CurrentStatusLabel.Name = "CurrentStatusLabel";
			this.CurrentStatusLabel.Size = new System.Drawing.Size(136, 23);
			this.CurrentStatusLabel.TabIndex = 0;
			this.CurrentStatusLabel.Text = "サービスの状態:";
			this.StatusControllerTip.SetToolTip(this.CurrentStatusLabel,
				"Managed Syslog Server サービスの状態が表示されます");
			//
			// StartupModeLabel
			//
			this.StartupModeLabel.FlatStyle =
				System.Windows.Forms.FlatStyle.System;
			this.StartupModeLabel.Location = new System.Drawing.Point(56, 88);
			this.StartupModeLabel.Name = "StartupModeLabel";
			this.StartupModeLabel.Size = new System.Drawing.Size(136, 23);
			this.StartupModeLabel.TabIndex = 2;
			this.StartupModeLabel.Text = "スタートアップの種類(&E):";
			this.StatusControllerTip.SetToolTip(this.StartupModeLabel,
				"Managed Syslog Server サービスの開始の種類を選択します");
			//
			// StartArgumentLabel
			//
			this.StartArgumentLabel.Enabled = false;
			this.StartArgumentLabel.FlatStyle =
				System.Windows.Forms.FlatStyle.System;
			this.StartArgumentLabel.Location = new System.Drawing.Point(56, 200);
			this.StartArgumentLabel.Name = "StartArgumentLabel";
			this.StartArgumentLabel.Size = new System.Drawing.Size(136, 23);
			this.StartArgumentLabel.TabIndex = 4;
			this.StartArgumentLabel.Text = "開始パラメータ(&M):";
			this.StatusControllerTip.SetToolTip(this.StartArgumentLabel,
				"Managed Syslog Server サービスの開始時に開始パラメータを渡します");
			//
			// StopButton
			//
			this.StopButton.Enabled = false;
			this.StopButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.StopButton.Location = new System.Drawing.Point(176, 256);
			this.StopButton.Name = "StopButton";
			this.StopButton.Size = new System.Drawing.Size(104, 32);
			this.StopButton.TabIndex = 8;
			this.StopButton.Text = "停止(&T)";
			this.StatusControllerTip.SetToolTip(this.StopButton,
				"実行中の Managed Syslog Server サービスを停止します");
			this.StopButton.Click += new System.EventHandler(StopButton_Click);
			//
			// PauseButton
			//
			this.PauseButton.Enabled = false;
			this.PauseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.PauseButton.Location = new System.Drawing.Point(296, 256);
			this.PauseButton.Name = "PauseButton";
			this.PauseButton.Size = new System.Drawing.Size(104, 32);
			this.PauseButton.TabIndex = 9;
			this.PauseButton.Text = "一時停止(&P)";
			this.StatusControllerTip.SetToolTip(this.PauseButton,
				"実行中の Managed Syslog Server サービスを一時停止します");
			this.PauseButton.Click += new System.EventHandler(PauseButton_Click);
			//
			// RestartButton
			//
			this.RestartButton.Enabled = false;
			this.RestartButton.FlatStyle =
				System.Windows.Forms.FlatStyle.System;
			this.RestartButton.Location = new System.Drawing.Point(416, 256);
			this.RestartButton.Name = "RestartButton";
			this.RestartButton.Size = new System.Drawing.Size(104, 32);
			this.RestartButton.TabIndex = 10;
			this.RestartButton.Text = "再開(&R)";
			this.StatusControllerTip.SetToolTip(this.RestartButton,
				"一時停止した Managed Syslog Server サービスを再開します");
			this.RestartButton.Click += new
				System.EventHandler(RestartButton_Click);
			//
			// ApplyButton
			//
			this.ApplyButton.Anchor = ((System.Windows.Forms.AnchorStyles)
				(System.Windows.Forms.AnchorStyles.Top
				 | System.Windows.Forms.AnchorStyles.Right));
			this.ApplyButton.Enabled = false;
			this.ApplyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ApplyButton.Location = new System.Drawing.Point(416, 134);
			this.ApplyButton.Name = "ApplyButton";
			this.ApplyButton.Size = new System.Drawing.Size(104, 32);
			this.ApplyButton.TabIndex = 6;
			this.ApplyButton.Text = "適用(&A)";
			this.StatusControllerTip.SetToolTip(this.ApplyButton,
				"スタートアップの種類を登録します");
			this.ApplyButton.Click += new
				System.EventHandler(ApplyButton_Click);
			//
			// StatusPollingTimer
			//
			this.StatusPollingTimer.Enabled = true;
			this.StatusPollingTimer.Interval = 3000;
			this.StatusPollingTimer.Tick += new
				System.EventHandler(StatusPollingTimer_Tick);
			//
			// ServiceConsoleControl
			//
			this.Controls.Add(this.ServiceGroup);
			this.Font = new System.Drawing.Font("Tahoma",
				9.0F, System.Drawing.FontStyle.Regular,
				System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ServiceConsoleControl";
			this.Size = new System.Drawing.Size(600, 350);
			this.Load += new System.EventHandler(ServiceConsoleControl_Load);
			this.ServiceGroup.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#region 内部イベントハンドラ

		private void ServiceConsoleControl_Load(object sender,
			System.EventArgs e)
		{
			try
			{
				this.SyslogService = new SyslogServiceProcess();
				// Besides the constructor, the StartupMode getter also throws
				// InvalidOperationException when the service's registry key is missing. That case
				// is caught here too.
				this.UpdateServiceStatus();
			}
			catch (System.InvalidOperationException)
			{
				// Managed Syslog Server がインストールされていない場合、
				// SyslogService クラスの初期化に失敗するため、
				// ServiceConsoleControl を無効にする
				this.Enabled = false;
			}
		}

		private void StartupMode_SelectionChangeCommitted(object sender,
			System.EventArgs e)
		{
			// SelectionChangeCommitted fires only for user picks, not for SelectedIndex set in
			// code. Polling resyncs therefore never enable Apply.
			this.ApplyButton.Enabled = true;
		}

		private void StartArgument_EnabledChanged(object sender,
			System.EventArgs e)
		{
			this.StartArgumentLabel.Enabled = this.StartArgument.Enabled;
		}

		private void StartArgument_KeyPress(object sender,
			System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter in the parameter box starts the service only when Start is enabled. Handled
			// stops the key from also reaching the text box.
			if (e.KeyChar == '\r' && this.StartButton.Enabled)
			{
				this.StartButton.Select();
				this.StartButton.PerformClick();
				e.Handled = true;
			}
		}

		private void ApplyButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.SyslogService.StartupMode =
					(ServiceStartupMode)
						this.StartupMode.SelectedValue;
				// Apply is disabled only after the registry write succeeds. While it stays
				// enabled, polling leaves the user's pick in place.
				this.ApplyButton.Enabled = false;
				this.StartupMode.Focus();
			}
			catch (SecurityException ex)
			{
				MessageBox.Show("サービスの設定を変更するための権限を持っていません。" +
					"\r\n管理者権限を持ったアカウントで実行してください。",
					ex.Message);
			}
		}

		private void StartButton_Click(object sender, System.EventArgs e)
		{
			// The text is always passed as one argument, even when it is empty.
			this.SyslogService.Start(new string[]{this.StartArgument.Text});
			this.UpdateServiceStatus();
		}

		private void StopButton_Click(object sender, System.EventArgs e)
		{
			this.SyslogService.Stop();
			this.UpdateServiceStatus();
		}

		private void PauseButton_Click(object sender, System.EventArgs e)
		{
			this.SyslogService.Pause();
			this.UpdateServiceStatus();
		}

		private void RestartButton_Click(object sender, System.EventArgs e)
		{
			this.SyslogService.Continue();
			this.UpdateServiceStatus();
		}

		private void StatusPollingTimer_Tick(object sender, System.EventArgs e)
		{
			// Disabling the control moves focus away, so the focused child is saved here and
			// restored after a successful poll.
			Control control = this.ActiveControl;
			try
			{
				this.UpdateServiceStatus();
				// A later poll that succeeds re-enables the control after a failed one.
				this.Enabled = true;
				this.ActiveControl = control;
			}
			catch
			{
				this.Enabled = false;
			}
		}

		#endregion

		private void UpdateServiceStatus()
		{
			// Refresh must come first, or Status returns the value cached at the previous refresh.
			this.SyslogService.Refresh();

			// Every poll resets the selection to the registry value, unless a new selection waits
			// for Apply. A value outside the three listed modes gives -1 and clears the selection.
			if (!this.ApplyButton.Enabled)
				this.StartupMode.SelectedIndex =
					this.StartupMode.FindString(
						ServiceStartupModeType.ToString(
							this.SyslogService.StartupMode));

			this.UpdateServiceControlStatus(this.SyslogService.Status);
		}

		private void UpdateServiceControlStatus(ServiceControllerStatus status)
		{
			// Only the Stopped case turns the parameter box back on. EnabledChanged keeps its
			// label in step.
			this.StartArgument.Enabled = false;

			// All seven ServiceControllerStatus values are handled. Every pending state disables
			// all four action buttons until a later poll sees a settled state.
			switch (status)
			{
			case ServiceControllerStatus.Stopped:
				this.CurrentStatus.Text = "停止";
				this.StartArgument.Enabled = true;
				this.StartButton.Enabled = true;
				this.StopButton.Enabled = false;
				this.PauseButton.Enabled = false;
				this.RestartButton.Enabled = false;
				break;

			case ServiceControllerStatus.Running:
				this.CurrentStatus.Text = "開始";
				this.StartButton.Enabled = false;
				this.StopButton.Enabled = true;
				this.PauseButton.Enabled = true;
				this.RestartButton.Enabled = false;
				break;
			
			case ServiceControllerStatus.Paused:
				this.CurrentStatus.Text = "一時停止";
				this.StartButton.Enabled = false;
				this.StopButton.Enabled = true;
				this.PauseButton.Enabled = false;
				this.RestartButton.Enabled = true;
				break;

			case ServiceControllerStatus.StartPending:
				this.CurrentStatus.Text = "開始しています...";
				this.StartButton.Enabled = false;
				this.StopButton.Enabled = false;
				this.PauseButton.Enabled = false;
				this.RestartButton.Enabled = false;
				break;

			case ServiceControllerStatus.StopPending:
				this.CurrentStatus.Text = "停止しています...";
				this.StartButton.Enabled = false;
				this.StopButton.Enabled = false;
				this.PauseButton.Enabled = false;
				this.RestartButton.Enabled = false;
				break;

			case ServiceControllerStatus.ContinuePending:
				this.CurrentStatus.Text = "再開しています...";
				this.StartButton.Enabled = false;
				this.StopButton.Enabled = false;
				this.PauseButton.Enabled = false;
				this.RestartButton.Enabled = false;
				break;

			case ServiceControllerStatus.PausePending:
				this.CurrentStatus.Text = "一時停止しています...";
				this.StartButton.Enabled = false;
				this.StopButton.Enabled = false;
				this.PauseButton.Enabled = false;
				this.RestartButton.Enabled = false;
				break;
			}
		}

	}

}
