using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Dialog to edit the name translations of a WIMS cache: a server or tag name as it comes in
    /// a file, and the name that the cache stores for it. The list is kept as XML in
    /// WIMSCacheElement.TranslationListXML, in the form
    /// &lt;Translations&gt;&lt;Translation From="name in file" To="name in cache" /&gt;&lt;/Translations&gt;.
    /// </summary>
    public class WIMSCacheNameTranslation : System.Windows.Forms.Form
    {
        private System.Windows.Forms.DataGridView dgridTranslations;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFrom;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTo;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private bool canceled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="WIMSCacheNameTranslation"/> class.
        /// </summary>
        public WIMSCacheNameTranslation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.dgridTranslations = new System.Windows.Forms.DataGridView();
            this.colFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgridTranslations)).BeginInit();
            this.SuspendLayout();
            // 
            // dgridTranslations
            // 
            this.dgridTranslations.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFrom,
            this.colTo});
            this.dgridTranslations.Location = new System.Drawing.Point(12, 12);
            this.dgridTranslations.Name = "dgridTranslations";
            this.dgridTranslations.Size = new System.Drawing.Size(460, 300);
            this.dgridTranslations.TabIndex = 0;
            // 
            // colFrom
            // 
            this.colFrom.HeaderText = "Name in File";
            this.colFrom.Name = "colFrom";
            this.colFrom.Width = 200;
            // 
            // colTo
            // 
            this.colTo.HeaderText = "Name in Cache";
            this.colTo.Name = "colTo";
            this.colTo.Width = 200;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(316, 320);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(397, 320);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // WIMSCacheNameTranslation
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 352);
            this.Controls.Add(this.dgridTranslations);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "WIMSCacheNameTranslation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Name Translations";
            ((System.ComponentModel.ISupportInitialize)(this.dgridTranslations)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gets whether the dialog was closed without OK.
        /// </summary>
        public bool Canceled
        {
            get { return canceled; }
        }

        /// <summary>
        /// Gets or sets the translation list as XML; the rows of the grid in between.
        /// </summary>
        public string TranslationListInXML
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("Translations");
                doc.AppendChild(root);
                foreach (DataGridViewRow row in dgridTranslations.Rows)
                {
                    // The new row at the bottom of the grid and rows without an incoming name are
                    // not kept.
                    string from = row.Cells[0].Value as string;
                    if (row.IsNewRow || string.IsNullOrEmpty(from))
                    {
                        continue;
                    }
                    XmlElement translation = doc.CreateElement("Translation");
                    translation.SetAttribute("From", from);
                    translation.SetAttribute("To", (row.Cells[1].Value as string) ?? "");
                    root.AppendChild(translation);
                }
                return doc.OuterXml;
            }
            set
            {
                dgridTranslations.Rows.Clear();
                foreach (KeyValuePair<string, string> pair in ParseTranslations(value))
                {
                    dgridTranslations.Rows.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Reads a translation list; an empty or missing list gives no translations.
        /// </summary>
        /// <param name="translationListXML">The list as kept in WIMSCacheElement.TranslationListXML</param>
        /// <returns>The name in the cache for each name in a file</returns>
        public static Dictionary<string, string> ParseTranslations(string translationListXML)
        {
            Dictionary<string, string> translations = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(translationListXML))
            {
                return translations;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(translationListXML);
            foreach (XmlElement translation in doc.DocumentElement.GetElementsByTagName("Translation"))
            {
                translations[translation.GetAttribute("From")] = translation.GetAttribute("To");
            }
            return translations;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            canceled = false;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            canceled = true;
            this.Close();
        }
    }
}
