using System.Windows.Forms;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Control to configure a folder on this machine as a source or a target.
    /// </summary>
    public class FileSystemConfigControl : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtWorkingPath;
        private System.Windows.Forms.Label lblDateFormat;
        private System.Windows.Forms.TextBox txtFileNameDateFormat;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemConfigControl"/> class.
        /// </summary>
        public FileSystemConfigControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtWorkingPath = new System.Windows.Forms.TextBox();
            this.lblDateFormat = new System.Windows.Forms.Label();
            this.txtFileNameDateFormat = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtWorkingPath);
            this.groupBox1.Controls.Add(this.lblDateFormat);
            this.groupBox1.Controls.Add(this.txtFileNameDateFormat);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(392, 100);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "File System";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Working Directory:";
            // 
            // txtWorkingPath
            // 
            this.txtWorkingPath.Location = new System.Drawing.Point(10, 32);
            this.txtWorkingPath.Name = "txtWorkingPath";
            this.txtWorkingPath.Size = new System.Drawing.Size(371, 20);
            this.txtWorkingPath.TabIndex = 1;
            // 
            // lblDateFormat
            // 
            this.lblDateFormat.AutoSize = true;
            this.lblDateFormat.Location = new System.Drawing.Point(7, 55);
            this.lblDateFormat.Name = "lblDateFormat";
            this.lblDateFormat.Size = new System.Drawing.Size(330, 13);
            this.lblDateFormat.TabIndex = 2;
            this.lblDateFormat.Text = "File Name Date Format, before the extension (e.g. _yyyyMMdd):";
            // 
            // txtFileNameDateFormat
            // 
            this.txtFileNameDateFormat.Location = new System.Drawing.Point(10, 71);
            this.txtFileNameDateFormat.Name = "txtFileNameDateFormat";
            this.txtFileNameDateFormat.Size = new System.Drawing.Size(371, 20);
            this.txtFileNameDateFormat.TabIndex = 3;
            // 
            // FileSystemConfigControl
            // 
            this.Controls.Add(this.groupBox1);
            this.Name = "FileSystemConfigControl";
            this.Size = new System.Drawing.Size(401, 110);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gets or sets the folder that files are read from or written to.
        /// </summary>
        public string WorkingPath
        {
            get { return txtWorkingPath.Text; }
            set { txtWorkingPath.Text = value; }
        }

        /// <summary>
        /// Gets or sets the date format stamped on the names of the files written to a target.
        /// </summary>
        public string FileNameDateFormat
        {
            get { return txtFileNameDateFormat.Text; }
            set { txtFileNameDateFormat.Text = value; }
        }

        /// <summary>
        /// Shows the date format only where the control configures a target.
        /// </summary>
        /// <param name="managerType">The side of the transfer that the control configures</param>
        public void SetAsManagerType(ManagerTypes managerType)
        {
            bool isTarget = (managerType == ManagerTypes.Target);
            lblDateFormat.Visible = isTarget;
            txtFileNameDateFormat.Visible = isTarget;
        }
    }
}
