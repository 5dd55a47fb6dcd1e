using System.Windows.Forms;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Classes
{
    /// <summary>
    /// Control to configure an SFTP server as a source or a target: the FTP settings plus a
    /// private key file.
    /// </summary>
    public class SFTPConfigControl : FTPConfigControl
    {
        private System.Windows.Forms.CheckBox chkPK;
        private System.Windows.Forms.Label lblPK;
        private System.Windows.Forms.TextBox txtPK;

        /// <summary>
        /// Initializes a new instance of the <see cref="SFTPConfigControl"/> class.
        /// </summary>
        public SFTPConfigControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.chkPK = new System.Windows.Forms.CheckBox();
            this.lblPK = new System.Windows.Forms.Label();
            this.txtPK = new System.Windows.Forms.TextBox();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkPK
            // 
            this.chkPK.AutoSize = true;
            this.chkPK.Location = new System.Drawing.Point(6, 92);
            this.chkPK.Name = "chkPK";
            this.chkPK.Size = new System.Drawing.Size(105, 17);
            this.chkPK.TabIndex = 5;
            this.chkPK.Text = "Use Private Key";
            this.chkPK.UseVisualStyleBackColor = true;
            this.chkPK.CheckedChanged += new System.EventHandler(this.chkPK_CheckedChanged);
            // 
            // lblPK
            // 
            this.lblPK.AutoSize = true;
            this.lblPK.Location = new System.Drawing.Point(7, 118);
            this.lblPK.Name = "lblPK";
            this.lblPK.Size = new System.Drawing.Size(80, 13);
            this.lblPK.TabIndex = 6;
            this.lblPK.Text = "Private Key File";
            // 
            // txtPK
            // 
            this.txtPK.Enabled = false;
            this.txtPK.Location = new System.Drawing.Point(115, 115);
            this.txtPK.Name = "txtPK";
            this.txtPK.Size = new System.Drawing.Size(266, 20);
            this.txtPK.TabIndex = 7;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkPK);
            this.groupBox2.Controls.Add(this.lblPK);
            this.groupBox2.Controls.Add(this.txtPK);
            this.groupBox2.Size = new System.Drawing.Size(392, 145);
            // 
            // SFTPConfigControl
            // 
            this.Name = "SFTPConfigControl";
            this.Size = new System.Drawing.Size(401, 260);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Only the key box follows the private key choice.
        /// </summary>
        private void chkPK_CheckedChanged(object sender, System.EventArgs e)
        {
            txtPK.Enabled = chkPK.Checked;
        }

        /// <summary>
        /// Gets or sets the private key file.
        /// </summary>
        public string PK
        {
            get { return txtPK.Text; }
            set { txtPK.Text = value; }
        }

        /// <summary>
        /// Gets or sets whether the login uses the private key.
        /// </summary>
        public bool UsePK
        {
            get { return chkPK.Checked; }
            set { chkPK.Checked = value; }
        }
    }
}
