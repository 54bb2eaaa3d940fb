namespace ZwSybleConfiger
{
	partial class WebDavLoginForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lbWebDavAddress = new System.Windows.Forms.Label();
			this.lbUserName = new System.Windows.Forms.Label();
			this.labelUserPassword = new System.Windows.Forms.Label();
			this.tbWebDavAddress = new System.Windows.Forms.TextBox();
			this.tbUserName = new System.Windows.Forms.TextBox();
			this.tbUserPassword = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbWebDavAddress
			// 
			this.lbWebDavAddress.AutoSize = true;
			this.lbWebDavAddress.Location = new System.Drawing.Point(48, 40);
			this.lbWebDavAddress.Name = "lbWebDavAddress";
			this.lbWebDavAddress.Size = new System.Drawing.Size(47, 12);
			this.lbWebDavAddress.TabIndex = 5;
			this.lbWebDavAddress.Text = "Address";
			// 
			// lbUserName
			// 
			this.lbUserName.AutoSize = true;
			this.lbUserName.Location = new System.Drawing.Point(48, 80);
			this.lbUserName.Name = "lbUserName";
			this.lbUserName.Size = new System.Drawing.Size(53, 12);
			this.lbUserName.TabIndex = 6;
			this.lbUserName.Text = "UserName";
			// 
			// labelUserPassword
			// 
			this.labelUserPassword.AutoSize = true;
			this.labelUserPassword.Location = new System.Drawing.Point(48, 120);
			this.labelUserPassword.Name = "labelUserPassword";
			this.labelUserPassword.Size = new System.Drawing.Size(53, 12);
			this.labelUserPassword.TabIndex = 7;
			this.labelUserPassword.Text = "Password";
			// 
			// tbWebDavAddress
			// 
			this.tbWebDavAddress.Location = new System.Drawing.Point(112, 38);
			this.tbWebDavAddress.Name = "tbWebDavAddress";
			this.tbWebDavAddress.Size = new System.Drawing.Size(256, 21);
			this.tbWebDavAddress.TabIndex = 0;
			// 
			// tbUserName
			// 
			this.tbUserName.Location = new System.Drawing.Point(112, 78);
			this.tbUserName.Name = "tbUserName";
			this.tbUserName.Size = new System.Drawing.Size(256, 21);
			this.tbUserName.TabIndex = 1;
			// 
			// tbUserPassword
			// 
			this.tbUserPassword.Location = new System.Drawing.Point(112, 118);
			this.tbUserPassword.Name = "tbUserPassword";
			this.tbUserPassword.PasswordChar = '*';
			this.tbUserPassword.Size = new System.Drawing.Size(256, 21);
			this.tbUserPassword.TabIndex = 2;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(204, 160);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(74, 27);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(293, 160);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 27);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// WebDavLoginForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(423, 200);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tbUserPassword);
			this.Controls.Add(this.tbUserName);
			this.Controls.Add(this.tbWebDavAddress);
			this.Controls.Add(this.labelUserPassword);
			this.Controls.Add(this.lbUserName);
			this.Controls.Add(this.lbWebDavAddress);
			this.Name = "WebDavLoginForm";
			this.Text = "WebDavLoginForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label lbWebDavAddress;
		private System.Windows.Forms.Label lbUserName;
		private System.Windows.Forms.Label labelUserPassword;
		private System.Windows.Forms.TextBox tbWebDavAddress;
		private System.Windows.Forms.TextBox tbUserName;
		private System.Windows.Forms.TextBox tbUserPassword;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}
