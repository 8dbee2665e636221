/*
 * Lets the user pick several .nse files and converts them one by one, adding one row per file to
 * the list. Every conversion shares the Messenger made in the constructor, so one dialog session
 * writes all its messages to the same log. An exception from one file is logged and shown as
 * Error, and the loop goes on to the next file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// The -NEMA dialog: Convert asks for one or more .nse files and converts each with
    /// NemaFileConverter, listing the result and the output file. The converter's messages go to
    /// the log file named at the top.
    /// </summary>
    public class BatchConvert : Form
    {
        private System.Windows.Forms.Label lblLog;
        private System.Windows.Forms.ListView listResults;
        private System.Windows.Forms.ColumnHeader colFile;
        private System.Windows.Forms.ColumnHeader colResult;
        private System.Windows.Forms.ColumnHeader colOutput;
        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;

        Messenger messenger = null;

        public BatchConvert()
        {
            InitializeComponent();
            // No message panel here, so the messages are only logged.
            messenger = new Messenger("NEMALog.txt");
            // GetFullPath resolves the log's name against the current directory, so the label
            // shows a full path.
            lblLog.Text = "Log file: " + Path.GetFullPath(messenger.LogFileWriter.FileName);
        }

        private void InitializeComponent()
        {
            this.lblLog = new System.Windows.Forms.Label();
            this.listResults = new System.Windows.Forms.ListView();
            this.colFile = new System.Windows.Forms.ColumnHeader();
            this.colResult = new System.Windows.Forms.ColumnHeader();
            this.colOutput = new System.Windows.Forms.ColumnHeader();
            this.btnConvert = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // lblLog
            // 
            this.lblLog.AutoSize = true;
            this.lblLog.Location = new System.Drawing.Point(12, 9);
            this.lblLog.Name = "lblLog";
            // 
            // listResults
            // 
            this.listResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colFile,
            this.colResult,
            this.colOutput});
            this.listResults.FullRowSelect = true;
            this.listResults.Location = new System.Drawing.Point(12, 30);
            this.listResults.Name = "listResults";
            this.listResults.Size = new System.Drawing.Size(536, 229);
            this.listResults.TabIndex = 0;
            this.listResults.UseCompatibleStateImageBehavior = false;
            this.listResults.View = System.Windows.Forms.View.Details;
            // 
            // colFile
            // 
            this.colFile.Text = "File";
            this.colFile.Width = 260;
            // 
            // colResult
            // 
            this.colResult.Text = "Result";
            this.colResult.Width = 80;
            // 
            // colOutput
            // 
            this.colOutput.Text = "Output File";
            this.colOutput.Width = 180;
            // 
            // btnConvert
            // 
            this.btnConvert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConvert.Location = new System.Drawing.Point(392, 267);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(75, 23);
            this.btnConvert.TabIndex = 1;
            this.btnConvert.Text = "Convert...";
            this.btnConvert.UseVisualStyleBackColor = true;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(473, 267);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "nse";
            this.openFileDialog1.Filter = "NEMA files|*.nse";
            this.openFileDialog1.Multiselect = true;
            this.openFileDialog1.RestoreDirectory = true;
            this.openFileDialog1.Title = "Convert";
            // 
            // BatchConvert
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(560, 302);
            this.Controls.Add(this.lblLog);
            this.Controls.Add(this.listResults);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.btnClose);
            this.MinimumSize = new System.Drawing.Size(400, 200);
            this.Name = "BatchConvert";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NEMA File Converter";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Converts each file beside itself and adds a row: file, result, output file. A new
        /// converter is made for each file, since one keeps state from the file before.
        /// </summary>
        public void ConvertFiles(string[] fileNames)
        {
            foreach (string file in fileNames)
            {
                // Starts empty so that a file whose conversion throws still gets a blank Output
                // File cell.
                string outputName = "";
                ErrorLevel result;
                try
                {
                    NemaFileConverter converter = new NemaFileConverter(messenger);
                    result = converter.convertFile(Path.GetDirectoryName(file), Path.GetFileName(file), ref outputName);
                }
                catch (Exception ex)
                {
                    messenger.WriteMessage(ErrorLevel.Error, "Error converting " + file + ": " + ex.Message, "BatchConvert::ConvertFiles()");
                    result = ErrorLevel.Error;
                }
                // result.ToString() gives the ErrorLevel member name, such as Error, as the Result
                // text.
                listResults.Items.Add(new ListViewItem(new string[] { file, result.ToString(), outputName }));
            }
        }

        private void btnConvert_Click(object sender, System.EventArgs e)
        {
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                // Conversion runs on the UI thread, so the form stays busy until every chosen file
                // is done. The wait cursor marks that time.
                this.Cursor = Cursors.WaitCursor;
                ConvertFiles(openFileDialog1.FileNames);
                this.Cursor = Cursors.Default;
            }
        }
    }
}
